/*
 * Declares the COM view of a formula check result: a settable overall E_ControlFormulaResult plus
 * read-only int arrays listing the components, and separately the circuits, affected by each kind
 * of problem.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("D143976A-43C3-A2D5-BA4B-E65A5922C83F")]
    public interface ComControlFormulaResultInterface
    {
        E_ControlFormulaResult eResult
        {
            get;
            set;
        }

        int[] CompsInAlarmArray
        {
            get;
        }

        int[] CompsInLevelAlarmArray
        {
            get;
        }

        int[] CompsInPurgeAlarmArray
        {
            get;
        }

        int[] CompsNotOptimizedArray
        {
            get;
        }

        int[] CompsDataErrorArray
        {
            get;
        }

        /// <summary>
        /// Circuit arrays exist only for the alarm, level alarm and purge alarm cases;
        /// not-optimized and data-error cases have component arrays only.
        /// </summary>
        int[] CircuitsInAlarmArray
        {
            get;
        }

        int[] CircuitsInLevelAlarmArray
        {
            get;
        }

        int[] CircuitsInPurgeAlarmArray
        {
            get;
        }
    }
}
