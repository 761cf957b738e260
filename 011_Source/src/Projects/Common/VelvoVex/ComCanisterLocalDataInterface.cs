/*
 * Declares the COM contract for a canister's changing local state: current level in absolute and
 * percent form, a derived AvailableLevel, a step total, a level status and the time of the last
 * movement. HaveDispensed overloads record what was dispensed. FillUp, SetLevelFull and
 * SetLevelEmpty change the level and return a double. The last-movement time is exchanged either
 * as one double or as an int date plus a double time.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4366A-13B8-4725-BC4B-9474A2C3C83F")]
    public interface ComCanisterLocalDataInterface
    {
        Canister Parent
        {
            get;
            set;
        }

        double CurrentLevel
        {
            get;
            set;
        }

        double CurrentLevelPerc
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only, unlike CurrentLevel and CurrentLevelPerc, so callers cannot set it directly.
        /// </summary>
        double AvailableLevel
        {
            get;
        }

        int TotalSteps
        {
            get;
            set;
        }

        E_CanisterLevelStatus LevelStatus
        {
            get;
        }

        /// <summary>
        /// Overloads take a quantity with steps, a quantity alone, or nothing.
        /// </summary>
        void HaveDispensed(double pMl, int pSteps);

        void HaveDispensed(double pMl);

        void HaveDispensed();

        double FillUp(double pML);

        double SetLevelFull();

        double SetLevelEmpty();

        /// <summary>
        /// The three elapsed-time getters give the time since the last movement in minutes,
        /// milliseconds and seconds, all as long.
        /// </summary>
        long MinutesFromLastMovement();

        long MillisecondsFromLastMovement();

        long SecondsFromLastMovement();

        bool CanDispense();

        bool CanDispense(double pML);

        bool Load();

        bool ValidateData();

        bool Save();

        void CloneInfoFrom(CanisterLocalData pSource);

        double GetLastMovementDateTimeInDouble();

        int GetLastMovementDateInInt();

        double GetLastMovementTimeInDouble();

        void SetLastMovementDateTimeFromDouble(double pAODateTime);

        /// <summary>
        /// Takes the date and time separately, matching the int and double returned by
        /// GetLastMovementDateInInt and GetLastMovementTimeInDouble.
        /// </summary>
        void SetLastMovementDateTimeFromIntAndDouble(int pAODate, double pAOTime);

        object Clone();
    }
}
