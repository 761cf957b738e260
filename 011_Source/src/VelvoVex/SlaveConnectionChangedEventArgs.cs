/*
 * Event data telling listeners whether the slave is connected, together with the serial pin-change
 * args passed to it, exposed to COM through ComSlaveConnectionChangedEventArgsInterface.
 */
using System;
using System.IO.Ports;

namespace VelvoVex
{
    [System.Serializable]
    [System.Runtime.InteropServices.GuidAttribute("1D53A3E8-EBBA-33C7-944E-E72A2064F938")] // 1D53A3E8-EBBA-33C7-944E-E72A2064F938
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]

    public class SlaveConnectionChangedEventArgs : ComSlaveConnectionChangedEventArgsInterface
    {
        public SerialPinChangedEventArgs SPe;
        private bool _SlaveConnected;

        /// <summary>
        /// Leaves SlaveConnected false and SPe null; COM creation needs this parameterless form.
        /// </summary>
        public SlaveConnectionChangedEventArgs()
            :base()
        {
        }
        public SlaveConnectionChangedEventArgs(bool pSlaveConnected, SerialPinChangedEventArgs pSPe)
        {
            // Goes through the property setter, so any logic added there applies here too.
            this.SlaveConnected = pSlaveConnected;
            this.SPe = pSPe;
        }
       
        public bool SlaveConnected
        {
            get { return this._SlaveConnected; }
            set { this._SlaveConnected = value; }
        }
    }
}
