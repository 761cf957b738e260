/*
 * Declares the COM contract for an indexed list of VolumetricCalibrationPoint items, with add,
 * replace, remove and clear, and OrderByML taking an E_SortingMode.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Xml.Schema;

    [GuidAttribute("DAA4972A-41C3-A2D5-BC4B-E9672469C83F")]
    public interface ComVolumetricCalibrationPointListInterface
    {
        void Clear();

        int Count
        {
            get;
        }

        VolumetricCalibrationPoint GetItem(int pIndex);

        void SetItem(VolumetricCalibrationPoint pComp, int pIndex);

        void AddItem(VolumetricCalibrationPoint pComp);

        /// <summary>
        /// Takes pSteps as an int, though the point stores Steps as a double.
        /// </summary>
        void AddItemValues(double pML, int pSteps);

        void RemoveItem(int pIndex);

        bool OrderByML(E_SortingMode pSortingMode);
    }
}
