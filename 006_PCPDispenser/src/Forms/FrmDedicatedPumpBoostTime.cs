using System;
using System.Windows.Forms;

namespace TelbeLia
{
    /// <summary>
    /// Dialogo: boost time dedicato di ogni pompa. Il file originale manca; qui solo il costruttore che i chiamanti usano
    /// (il dialogo vero è compito di un'altra issue).
    /// </summary>
    public class FrmDedicatedPumpBoostTime : Form
    {
        public FrmDedicatedPumpBoostTime(AECSettings pSettings, int[] pPumpBoostTime, int pCount)
        {
            Text = "FrmDedicatedPumpBoostTime";
        }
    }
}
