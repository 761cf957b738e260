/*
 * Lets the raiser ask a COM-visible handler to confirm something. The request type says what is
 * asked, ConfirmResult carries the answer back, and CDFormula optionally names the formula
 * involved.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1C869BE8-E12A-69C0-A22E-E72C2614F938")]
    public class ConfirmRequestEventArgs : ComConfirmRequestEventArgsInterface
    {
        private E_ConfirmRequestType _ConfirmRequestType;
        private bool _ConfirmResult;
        private ControlAndDispenseFormulaArgs _CDFormula;

        /// <summary>
        /// Every constructor funnels into the four-argument one, so an empty instance has type
        /// Undefinited, answer false and no formula.
        /// </summary>
        public ConfirmRequestEventArgs() : this(E_ConfirmRequestType.Undefinited) { }
        public ConfirmRequestEventArgs(E_ConfirmRequestType pConfirmRequestType) 
            : this(pConfirmRequestType, false) { }
        public ConfirmRequestEventArgs(E_ConfirmRequestType pConfirmRequestType, bool pDefaultResult)
            : this(pConfirmRequestType, pDefaultResult, null) { }
        public ConfirmRequestEventArgs(E_ConfirmRequestType pConfirmRequestType, bool pDefaultResult, ControlAndDispenseFormulaArgs pCDFormula)
            : base() 
        {
            // The default result is what the raiser reads back if no handler overwrites
            // ConfirmResult.
            _ConfirmResult = pDefaultResult;
            _ConfirmRequestType = pConfirmRequestType;
            _CDFormula = pCDFormula;
        }
        public E_ConfirmRequestType ConfirmRequestType
        {
            get { return _ConfirmRequestType; }
            set { _ConfirmRequestType = value; }
        }
        public bool ConfirmResult
        {
            get { return _ConfirmResult; }
            set { _ConfirmResult = value; }
        }
        public ControlAndDispenseFormulaArgs CDFormula
        {
            get { return _CDFormula; }
            set { _CDFormula = value; }
        }
    }
}
