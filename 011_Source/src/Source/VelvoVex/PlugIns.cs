/*
 * Declares the handler delegate for steady weight requests, which receives
 * SteadyWeightRequestEventArgs.
 */
using HERO_Translater;
using SelbeBex;
using System.Xml.Serialization;
using HERO_UnitText;
using System.Windows.Forms;

namespace VelvoVex
{
    #region Manejo  de PlugIns
    public delegate void SteadyWeightRequestEventHandler(object sender, SteadyWeightRequestEventArgs e);
    #endregion

}
