/*
 * Describes one control-and-dispense request: a formula, which pail out of how many, an ID, and
 * fields for partial formulas. GetSubFormula cuts the request down to one dispenser's share, or to
 * null when that share is empty. Clone copies the object and gives the copy its own formula clone.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex
{
    [Serializable()]
    public class ControlAndDispenseFormulaArgs : ICloneable
    {
        private DispensingFormula _Formula = new DispensingFormula();
        private int _TotalPails = 1;
        /// <summary>
        /// variables used for Partial Formula
        /// </summary>
        private int _CurrentPail = 1;
        /// <summary>
        /// Starts at -1 and no constructor sets it; only the property changes it.
        /// </summary>
        private int _PartialTotalPails = -1;
        private int _ID;
        private ControlAndDispenseFormulaResult _PartialResult;
        private bool _SingleCanDispensing;

        public bool IsSent = false; // added to handle Dispensing Formula Queue

        /// <summary>
        /// The shorter constructors chain to the three-argument one, which leaves CurrentPail at
        /// its field value 1, PartialTotalPails at -1 and SingleCanDispensing false.
        /// </summary>
        public ControlAndDispenseFormulaArgs() : this(new DispensingFormula(), 1, 0) { }
        public ControlAndDispenseFormulaArgs(DispensingFormula pFormula) : this(pFormula, 1, 0) { }
        public ControlAndDispenseFormulaArgs(int pTotalPails) : this(new DispensingFormula(), pTotalPails, 0) { }
        public ControlAndDispenseFormulaArgs(DispensingFormula pFormula, int pTotalPails) : this(pFormula, pTotalPails, 0) { }
        /// <summary>
        /// pFormula replaces the instance made by the field initializer, so passing null leaves
        /// Formula null.
        /// </summary>
        public ControlAndDispenseFormulaArgs(DispensingFormula pFormula, int pTotalPails, int pID)
        {
            _Formula = pFormula;
            _TotalPails = pTotalPails;
            _ID = pID;
        }
        /// <param name="pSingleCanDispensing">In this case the caller assume that there is the is the single can all is ready and the Single Component Dispensing is requested</param>
        public ControlAndDispenseFormulaArgs(DispensingFormula pFormula, int pCurrentPail, int pTotalPails, int pID, bool pSingleCanDispensing)
        {
            _Formula = pFormula;
            _CurrentPail = pCurrentPail;
            _TotalPails = pTotalPails;
            _ID = pID;
            _SingleCanDispensing = pSingleCanDispensing;
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public DispensingFormula Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }
        public int TotalPails
        {
            get { return _TotalPails; }
            set { _TotalPails = value; }
        }
        public int CurrentPail
        {
            get { return _CurrentPail; }
            set { _CurrentPail = value; }
        }
        public ControlAndDispenseFormulaResult PartialResult
        {
            get { return _PartialResult; }
            set { _PartialResult = value; }
        }
        public int PartialTotalPails
        {
            get { return _PartialTotalPails; }
            set { _PartialTotalPails = value; }
        }
        public bool SingleCanDispensing
        {
            get { return _SingleCanDispensing; }
            set { _SingleCanDispensing = value; }
        }

        public ControlAndDispenseFormulaArgs GetSubFormula(int pDispenserIndex)
        {
            // Starting from the default constructor means the result has CurrentPail 1,
            // PartialTotalPails -1, SingleCanDispensing false, IsSent false and no PartialResult,
            // whatever this instance holds; only TotalPails, ID and the formula are carried over.
            ControlAndDispenseFormulaArgs mySubCDFormula = new ControlAndDispenseFormulaArgs();
            try
            {
                mySubCDFormula.TotalPails = this.TotalPails;
                mySubCDFormula.ID = this.ID;
                DispensingFormula myFormula = this.Formula.GetSubFormula(pDispenserIndex);
                // A null or empty sub-formula makes the method return null instead of an args
                // object with an empty formula, so callers must check for null.
                if (myFormula != null && myFormula.Count >0)
                    mySubCDFormula.Formula = myFormula;
                else
                    mySubCDFormula = null;
                return mySubCDFormula;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #region ICloneable Members
        //ICloneable Members
        /// <summary>
        /// clone the istance with new instanceof subfields
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            try
            {
                // MemberwiseClone copies every field, including IsSent and CurrentPail; reference
                // fields such as PartialResult still point at the source's objects, and only
                // Formula is then replaced by its own clone, which requires Formula to be
                // non-null.
                ControlAndDispenseFormulaArgs mynew = (ControlAndDispenseFormulaArgs)this.MemberwiseClone();
                //force to new istance all "by Refertence" fields
                mynew.Formula = (DispensingFormula)_Formula.Clone();
                return mynew;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion Clone()
    }
}
