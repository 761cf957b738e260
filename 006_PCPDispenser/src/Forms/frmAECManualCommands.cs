using System;
using System.Windows.Forms;

namespace TelbeLia
{
    /// <summary>
    /// Dialogo: comandi manuali delle pompe. Il file originale manca; qui solo il costruttore che i chiamanti usano
    /// (il dialogo vero è compito di un'altra issue).
    /// </summary>
    public class frmAECManualCommands : Form
    {
        public frmAECManualCommands(AECDispenser pDrv, int pCircuits, Form pOwnerForm)
        {
            Text = "frmAECManualCommands";
        }
    }
}
