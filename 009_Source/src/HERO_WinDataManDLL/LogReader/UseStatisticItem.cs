using System;

namespace EvsaBex
{
    /// <summary>
    /// Class to store the statistics used per item
    /// </summary>
    public class UseStatisticItem : ICloneable
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public UseStatisticItem() : base()
        { }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pCode">Item Code</param>
        public UseStatisticItem(string pCode) : this(pCode, 0.0, 0.0, 0) { }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pCode">Item Code</param>
        /// <param name="pMl">Amount to add on ml to one use.</param>
        /// <param name="pG">Amount to add on g to one use.</param>
        public UseStatisticItem(string pCode, double pMl, double pG) : this(pCode, pMl, pG, 1) { }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pCode">Item Code</param>
        /// <param name="pMl">Amount to add on ml.</param>
        /// <param name="pG">Amount to add on g.</param>
        /// <param name="pUses">Number of times that the item was dispensed.</param>
        public UseStatisticItem(string pCode, double pMl, double pG, int pUses) :
            this(pCode, pMl, pG, pUses, true)
        { }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pCode">Item Code</param>
        /// <param name="pMl">Amount to add on ml.</param>
        /// <param name="pG">Amount to add on g.</param>
        /// <param name="pUses">Number of times that the item was dispensed.</param>
        /// <param name="pQuantityPerOneUse">If true, pMl and pG are added as is to pUses times,
        /// otherwise, pMl and pG are added to the total amount.</param>
        public UseStatisticItem(string pCode, double pMl, double pG, int pUses, bool pQuantityPerOneUse)
        {
            try
            {
                _Code = pCode;
                // Zero amounts add nothing, not even uses, so UseStatisticItem(code) starts with
                // UseCount 0.
                AddUse(pMl, pG, pUses, pQuantityPerOneUse);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region Private Attributes
        private string _Code = "";
        private double _QtyMl;
        private double _QtyG;
        private int _UseCount;
        #endregion

        #region Public Properties
        /// <summary>
        /// Item Code
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        /// <summary>
        /// Accumulated ml usage
        /// </summary>
        public double QtyMl
        {
            get { return _QtyMl; }
            set { _QtyMl = value; }
        }

        /// <summary>
        /// Accumulated g usage
        /// </summary>
        public double QtyG
        {
            get { return _QtyG; }
            set { _QtyG = value; }
        }

        /// <summary>
        /// Number of times that the item was dispensed.
        /// </summary>
        public int UseCount
        {
            get { return _UseCount; }
            set { _UseCount = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds the supplied amounts to the accumulated amount
        /// </summary>
        /// <param name="pMl">Amount to add on ml.</param>
        /// <param name="pG">Amount to add on g.</param>
        public void AddUse(double pMl, double pG)
        {
            try
            {
                // The amounts are counted as a single use.
                this.AddUse(pMl, pG, 1, true);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Adds the supplied amounts and uses to the accumulated amount and uses
        /// </summary>
        /// <param name="pMl">Amount to add on ml.</param>
        /// <param name="pG">Amount to add on g.</param>
        /// <param name="pUses">Number of times that the item was dispensed.</param>
        public void AddUse(double pMl, double pG, int pUses)
        {
            try
            {
                this.AddUse(pMl, pG, pUses, true);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Adds the supplied amounts and uses to the accumulated amount and uses
        /// </summary>
        /// <param name="pMl">Amount to add on ml.</param>
        /// <param name="pG">Amount to add on g.</param>
        /// <param name="pUses">Number of times that the item was dispensed.</param>
        /// <param name="pQuantityPerOneUse">If true, pMl and pG are added as is to pUses times,
        /// otherwise, pMl and pG are added to the total amount.</param>
        public void AddUse(double pMl, double pG, int pUses, bool pQuantityPerOneUse)
        {
            try
            {
                // A use where both amounts are zero is ignored entirely, and UseCount does not
                // change.
                if (pMl != 0.0 || pG != 0.0)
                {
                    if (pQuantityPerOneUse)
                    {
                        // Per-use amounts are multiplied. For example, 2.5 ml with 4 uses adds 10
                        // ml and 4 to UseCount.
                        _QtyMl += pMl * pUses;
                        _QtyG += pG * pUses;
                    }
                    else
                    {
                        // Totals are added once. For example, 10 ml with 4 uses adds 10 ml and 4
                        // to UseCount.
                        _QtyMl += pMl;
                        _QtyG += pG;
                    }
                    _UseCount += pUses;
                }
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a clone of the current instance
        /// </summary>
        /// <returns>A clone of the current instance</returns>
        public object Clone()
        {
            try
            {
                // All fields are value types or strings, so this shallow copy does not share
                // mutable state with the source.
                return MemberwiseClone();
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion
    }
}
