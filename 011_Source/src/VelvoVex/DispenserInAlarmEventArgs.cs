/*
 * Exposes to COM one writable flag, TryToRestore, which starts false and which a handler can set
 * for the event's raiser to read back.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12569BE8-E12A-6DC1-A52E-E72C7355F938")]
    public class DispenserInAlarmEventArgs : ComDispenserInAlarmEventArgsInterface
    {
        bool _TryToRestore;
        public DispenserInAlarmEventArgs()
            : base() { }
        public bool TryToRestore {
            get { return _TryToRestore; }
            set { _TryToRestore = value; }
        }
    }
}
