/*
 * Carries an over-dispensed component to handlers, together with a flag saying whether it is the
 * formula's last component. A handler can set InterruptFormula for the raiser to read back.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1C862BE8-E81A-69C0-A44E-E72A2614F938")]
    public class OverDispensedEventArgs : ComOverDispensedEventArgsInterface
    {
        private DispensingFormulaComp _FormulaComp = null;
        /// <summary>
        /// No constructor sets this; it starts false and only a handler or the raiser turns it on.
        /// </summary>
        private bool _InterruptFormula = false;
        private bool _IsLastComponent = false;
        public OverDispensedEventArgs() : base() { }
        public OverDispensedEventArgs(DispensingFormulaComp pFormulaComp, bool pIsLastComponent)
            : base() 
        {
            _FormulaComp = pFormulaComp;
            _IsLastComponent = pIsLastComponent;
        }
        public DispensingFormulaComp FormulaComp
        {
            get { return _FormulaComp; }
            set { _FormulaComp = value; }
        }
        public bool IsLastComponent
        {
            get { return _IsLastComponent; }
            set { _IsLastComponent = value; }
        }
        public bool InterruptFormula
        {
            get { return _InterruptFormula; }
            set { _InterruptFormula = value; }
        }
      
    }
}
