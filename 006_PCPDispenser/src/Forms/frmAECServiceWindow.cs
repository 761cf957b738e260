using System;
using System.Windows.Forms;

namespace TelbeLia
{
    /// <summary>
    /// Dialogo: finestra di servizio (impostazioni avanzate). Il file originale manca; qui solo il costruttore che i chiamanti usano
    /// (il dialogo vero è compito di un'altra issue).
    /// </summary>
    public class frmAECServiceWindow : Form
    {
        public frmAECServiceWindow(AECDispenser pDrv, bool pAllowEditCode)
        {
            Text = "frmAECServiceWindow";
        }
    }
}
