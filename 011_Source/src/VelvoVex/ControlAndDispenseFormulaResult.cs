/*
 * A list of DispensingFormulaReport entries with an ID and run totals attached: dispensed,
 * interrupted, all-dispensed and single-can. GetCorrectionFormula reads one entry's correction
 * formula by position. Clone builds a copy whose entries are clones of the originals, in the same
 * order.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex
{
    [Serializable()]
    public class ControlAndDispenseFormulaResult : List<DispensingFormulaReport>, ICloneable
    {
        private int _ID;
        private int _TotalDispensed;
        private int _Interrupted;
        private bool _AllDispensed;
        private bool _SingleCanDispensing;

        /// <summary>
        /// The parameterless form gives ID 0; the list starts empty either way.
        /// </summary>
        public ControlAndDispenseFormulaResult() : this(0) { }

        public ControlAndDispenseFormulaResult(int pID)
        {
            _ID = pID;
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public int TotalDispensed
        {
            get { return _TotalDispensed; }
            set { _TotalDispensed = value; }
        }
        public int Interrupted
        {
            get { return _Interrupted; }
            set { _Interrupted = value; }
        }
        public bool AllDispensed
        {
            get { return _AllDispensed; }
            set { _AllDispensed = value; }
        }
        public bool SingleCanDispensing
        {
            get { return _SingleCanDispensing; }
            set { _SingleCanDispensing = value; }
        }
        /// <summary>
        /// pIndex must lie within 0..Count-1; otherwise the List indexer throws
        /// ArgumentOutOfRangeException, which the catch passes on.
        /// </summary>
        public DispensingFormula GetCorrectionFormula(int pIndex)
        {
            try
            {
                return this[pIndex].GetCorrectionFormula();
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
                //force to new istance all "by Refertence" fields
                ControlAndDispenseFormulaResult mynew = new ControlAndDispenseFormulaResult(_ID);
                // The copy is built through the constructor rather than MemberwiseClone, so each
                // scalar field has to be copied here by hand.
                mynew._TotalDispensed = _TotalDispensed;
                mynew._Interrupted = _Interrupted;
                mynew._AllDispensed = _AllDispensed;
                mynew._SingleCanDispensing = _SingleCanDispensing;
                mynew.Clear();
                // Each entry is added as its own Clone in the same order, so position i in the
                // copy matches position i here, which is what index-based GetCorrectionFormula
                // relies on.
                for (int i = 0; i < this.Count; i++)
                {
                    mynew.Add((DispensingFormulaReport)this[i].Clone());
                }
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
