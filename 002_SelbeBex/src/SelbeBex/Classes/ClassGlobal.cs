/*
 * Two plain result holders for the same five slots: components, bases, canister level, canister
 * fill-up and canister capacity. One holds integer IDs and the other holds HERO_UnitText.Unit
 * values.
 */
using HERO_UnitText;
using System.Windows.Forms;

namespace SelbeBex
{
    public class GetTintWiseUnitIdSettingsResult
    {
        #region Vars

        public int ComponentsID;
        public int BasesID;
        public int CanisterLevelID;
        public int CanisterFillUpID;
        public int CanisterCapacityID;

        #endregion
    }

    public class GetTintWiseUnitSettingsResult
    {
        #region Vars

        /// <summary>
        /// Each Unit field starts as its own new instance, so a fresh result has no null units
        /// unless a caller assigns one.
        /// </summary>
        public HERO_UnitText.Unit ComponentsUnit = new Unit();
        public HERO_UnitText.Unit BasesUnit = new Unit();
        public HERO_UnitText.Unit CanisterLevelUnit = new Unit();
        public HERO_UnitText.Unit CanisterFillUpUnit = new Unit();
        public HERO_UnitText.Unit CanisterCapacityUnit = new Unit();

        #endregion
    }
}
