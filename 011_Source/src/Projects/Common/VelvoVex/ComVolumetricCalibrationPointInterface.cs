/*
 * Declares the COM contract for one volumetric calibration point as a settable pair of doubles, ML
 * and Steps.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Xml.Schema;

    [GuidAttribute("DAABB72A-43C3-ACC5-BC4B-E4722569C83F")]
    public interface ComVolumetricCalibrationPointInterface
    {
        double ML
        {
            get;
            set;
        }

        double Steps
        {
            get;
            set;
        }
    }
}
