using System;
using System.Windows.Forms;

namespace TelbeLia
{
    /// <summary>
    /// Dialogo: canister del dispenser. Il file originale manca; qui solo il costruttore che i chiamanti usano
    /// (il dialogo vero è compito di un'altra issue).
    /// </summary>
    public class frmAECCanisters : Form
    {
        public frmAECCanisters(AECDispenser pDrv, bool pAllowEditCode)
        {
            Text = "frmAECCanisters";
        }
    }
}
