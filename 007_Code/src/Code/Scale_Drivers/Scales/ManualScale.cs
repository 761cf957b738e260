using System;


namespace ZalbeTro.Scales
{
    /// <summary>
    /// Bilancia manuale (nessuna comunicazione): 006 la distingue dalle bilance reali in modalità demo
    /// </summary>
    public class ManualScale : VScale
    {
        public override string ScaleCode
        {
            get { return "ManualScale"; }
        }
    }
}
