/*
 * Hands a failed formula control to handlers: the formula that was checked, the
 * ControlFormulaResult with its alarm lists, and a Result code. The parameterless constructor
 * passes null for both objects.
 */
using System;
using System.Runtime.InteropServices;
namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12569BE8-E12A-69C1-A52E-E72C2615F938")]
    public class DispensigFormulaControlFailedEventArgs : ComDispensigFormulaControlFailedEventArgsInterface
    {
        private ControlFormulaResult _ControlResult;
        private DispensingFormula _Formula;
        /// <summary>
        /// No constructor sets this, so it holds the enum's zero value until a handler or the
        /// raiser assigns Result.
        /// </summary>
        private E_DispensigFormulaControlFailed _Result;
        #region ConstructorS
        public DispensigFormulaControlFailedEventArgs() : this(null, null) { }
        public DispensigFormulaControlFailedEventArgs(DispensingFormula pFormula, ControlFormulaResult pControlResult)
            : base() 
        {
            _Formula = pFormula;
            _ControlResult = pControlResult;
        }
        #endregion ConstructorS
        public ControlFormulaResult ControlResult
        {
            get { return _ControlResult; }
            set { _ControlResult = value; }
        }
        public DispensingFormula Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }
        public E_DispensigFormulaControlFailed Result 
        {
            get { return _Result; }
            set { _Result = value; }
        }
    }
}
