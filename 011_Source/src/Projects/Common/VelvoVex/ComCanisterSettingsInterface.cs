/*
 * Declares the COM contract for a canister's configured data: board address, pump number,
 * capacity, and minimum and advise thresholds in absolute and percentage form. IsExternal sits
 * beside ExtData, whose own Parent points back to a CanisterSettings. Load, Save, ValidateData and
 * CloneInfoFrom manage the stored values.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4686A-13B8-4BC5-AABA-9474A2C3C83F")]
    public interface ComCanisterSettingsInterface
    {
        Canister Parent
        {
            get;
            set;
        }

        int EBoardAddress
        {
            get;
            set;
        }

        int PumpNumber
        {
            get;
            set;
        }

        double Capacity
        {
            get;
            set;
        }

        double MinimumLevelPerc
        {
            get;
            set;
        }

        double AdviseLevelPerc
        {
            get;
            set;
        }

        double MinimumLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Like MinimumLevel beside MinimumLevelPerc, this absolute value sits beside
        /// AdviseLevelPerc.
        /// </summary>
        double AdviseLevel
        {
            get;
            set;
        }

        bool IsExternal
        {
            get;
            set;
        }

        CanisterExternalData ExtData
        {
            get;
            set;
        }

        bool Load();

        bool ValidateData();

        bool Save();

        void CloneInfoFrom(CanisterSettings pSource);

        object Clone();
    }
}
