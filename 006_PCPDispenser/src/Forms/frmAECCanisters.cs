#region Using directives

using System;

#endregion

namespace TelbeLia
{
    /// <summary>
    /// Canister del dispenser (AECDispenser.ShowCanisters). Il file originale manca: stessi argomenti di frmAdvCanisters
    /// (driver, modifica del codice colorante permessa), di cui è la forma più semplice: circuiti, uscite esterne e
    /// soglie multicanister, salvati da frmAdvCanisters.
    /// </summary>
    public class frmAECCanisters : frmAdvCanisters
    {
        #region Constructor
        public frmAECCanisters(AECDispenser pDrv, Boolean pAllowEditCode)
            : base(pDrv, pAllowEditCode)
        {
            this.Name = "frmAECCanisters";
            this.Text = "Canisters";
        }
        #endregion
    }
}
