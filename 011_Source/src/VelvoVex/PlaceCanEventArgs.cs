/*
 * Tells handlers which can to place, with first and last flags, a position out of a total, an
 * optional formula, and a Handled flag. Constructors that take a can number derive the flags from
 * it. Constructors that take flags leave both counts at 0.
 */
using System;

namespace VelvoVex
{
    [Serializable()]
    public class PlaceCanEventArgs : EventArgs
    {
        private bool _IsFirstCan = false;
        private bool _IsLastCan = false;
        private int _CurrentCan = 0;
        private int _TotalCans = 0;
        /// <summary>
        /// Set by no constructor, so it starts false until a handler assigns it.
        /// </summary>
        private bool _Handled;
        private DispensingFormula _Formula = null;

        public PlaceCanEventArgs() : this(false, false, 0, 0, null) { }
        public PlaceCanEventArgs(bool pIsFirstCan, bool pIsLastCan) : this(pIsFirstCan, pIsLastCan, 0, 0, null) { }
        /// <summary>
        /// The flags come from the numbers: can 1 of 3 gives first true and last false, and can 3
        /// of 3 gives first false and last true. Can 1 of 1 sets both, while can 0 of 0 gives first
        /// false and last true because 0 &gt;= 0.
        /// </summary>
        public PlaceCanEventArgs(int pCanN, int pTotalCans) : this(pCanN == 1, (pCanN >= pTotalCans), pCanN, pTotalCans, null) { }
        public PlaceCanEventArgs(bool pIsFirstCan, bool pIsLastCan, DispensingFormula pFormula) : this(pIsFirstCan, pIsLastCan, 0, 0, pFormula) { }
        public PlaceCanEventArgs(int pCanN, int pTotalCans, DispensingFormula pFormula) : this(pCanN == 1, (pCanN >= pTotalCans), pCanN, pTotalCans, pFormula) { }
        /// <summary>
        /// Flags and counts are stored independently, so changing CurrentCan later does not
        /// recompute IsFirstCan or IsLastCan.
        /// </summary>
        public PlaceCanEventArgs(bool pIsFirstCan, bool pIsLastCan, int pCanN, int pTotalCans, DispensingFormula pFormula)
        {
            _IsFirstCan = pIsFirstCan;
            _IsLastCan = pIsLastCan;
            _CurrentCan = pCanN;
            _TotalCans = pTotalCans;
            _Formula = pFormula;
        }

        public bool IsFirstCan
        {
            get { return _IsFirstCan; }
            set { _IsFirstCan = value; }
        }
        public bool IsLastCan
        {
            get { return _IsLastCan; }
            set { _IsLastCan = value; }
        }
        public int CurrentCan
        {
            get { return _CurrentCan; }
            set { _CurrentCan = value; }
        }
        public int TotalCans
        {
            get { return _TotalCans; }
            set { _TotalCans = value; }
        }
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
        public DispensingFormula Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }
    }
}
