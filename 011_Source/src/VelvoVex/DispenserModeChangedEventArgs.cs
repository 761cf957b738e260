/*
 * Reports a change of dispenser mode as two E_DispenserMode values: the one before and the one now
 * in force. The two-argument constructor stores them through the properties, and the parameterless
 * one leaves both at the enum's zero value.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [Guid("1D56D3E8-E51A-69C7-944E-E7602214F9AA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DispenserModeChangedEventArgs : ComDispenserModeChangedEventArgsInterface
    {
        private E_DispenserMode _PreviousMode;
        private E_DispenserMode _ActualMode;
        public DispenserModeChangedEventArgs() : base() { }
        public DispenserModeChangedEventArgs(E_DispenserMode pPreviousMode, E_DispenserMode pActualMode)
            : base()
        {
            PreviousMode = pPreviousMode;
            ActualMode = pActualMode;
        }
        public E_DispenserMode PreviousMode
        {
            get { return _PreviousMode; }
            set { _PreviousMode = value; }
        }
        public E_DispenserMode ActualMode
        {
            get { return _ActualMode; }
            set { _ActualMode = value; }
        }
    }
}
