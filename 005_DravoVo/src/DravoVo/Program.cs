/*
 * Starts the program without a main window. It creates the shared translator, builds the starter
 * from the command-line arguments, and runs a message loop with no form unless the starter is
 * already shutting down.
 */
using System;
using System.Windows.Forms;

namespace DravoVo
{
    static class Program
    {
        internal static HERO_Translater.TranslaterDrv _Translater;

        /// <summary>
        /// TintWise Starter: tray icon, no main window
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            _Translater = new HERO_Translater.TranslaterDrv();
            TintWiseStarter myStarter = new TintWiseStarter(args);
            if (myStarter._ShuttingDown == false) { Application.Run(); }
        }
    }
}
