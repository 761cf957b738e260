/*
 * Holds descriptive data for one formula: base and can codes, barcode, volumes, can dimensions, a
 * range-selection flag, and lists of selection, key and note strings. Strings start as empty
 * strings, lists start empty, and numbers start at zero. Clone gives the copy its own lists so
 * that list edits on one side stay on that side. Every other field is copied as is.
 */
using System;
using System.Collections.Generic;


namespace VelvoVex
{
    [Serializable()]
    public class DispensingFormulaInformation : ICloneable
    {

        /// <summary>
        /// Lists start as empty instances so callers can add without a null check; the setters
        /// still accept null, and Clone keeps a null as null.
        /// </summary>
        private List<string> _SelectionList = new List<string>();
        private List<string> _KeyList = new List<string>();
        private List<string> _NoteList = new List<string>();
        private string _BaseCode = "";
        private string _BaseDescription = "";
        private string _CanCode = "";
        private string _BarCode = "";
        private int _ID;
        private double _CanCapacity;
        private double _BaseMl;
        private double _ColorantsMl;
        /// <summary>
        /// Taken from the local clock when the object is constructed; MemberwiseClone runs no
        /// initializers, so a clone keeps the source's date instead of getting a new one.
        /// </summary>
        private DateTime _CreationDate = DateTime.Now;
        private double _CanHeight;
        private double _CanWidth;
        private double _ForcedCanHeight;
        private bool _CanSelectionByRangeEnabled;

        public DispensingFormulaInformation()
        {
        }

        public List<string> SelectionList
        {
            get { return _SelectionList; }
            set { _SelectionList = value; }
        }
        public List<string> KeyList
        {
            get { return _KeyList; }
            set { _KeyList = value; }
        }
        public List<string> NoteList
        {
            get { return _NoteList; }
            set { _NoteList = value; }
        }
        public string BaseCode
        {
            get { return _BaseCode; }
            set { _BaseCode = value; }
        }
        public string BaseDescription
        {
            get { return _BaseDescription; }
            set { _BaseDescription = value; }
        }
        public string CanCode
        {
            get { return _CanCode; }
            set { _CanCode = value; }
        }
        public string BarCode
        {
            get { return _BarCode; }
            set { _BarCode = value; }
        }
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public double CanCapacity
        {
            get { return _CanCapacity; }
            set { _CanCapacity = value; }
        }
        public double BaseMl
        {
            get { return _BaseMl; }
            set { _BaseMl = value; }
        }
        public double ColorantsMl
        {
            get { return _ColorantsMl; }
            set { _ColorantsMl = value; }
        }
        public DateTime CreationDate
        {
            get { return _CreationDate; }
            set { _CreationDate = value; }
        }
        public double CanHeight
        {
            get { return _CanHeight; }
            set { _CanHeight = value; }
        }
        public double CanWidth
        {
            get { return _CanWidth; }
            set { _CanWidth = value; }
        }
        public double ForcedCanHeight
        {
            get { return _ForcedCanHeight; }
            set { _ForcedCanHeight = value; }
        }
        public bool CanSelectionByRangeEnabled
        {
            get { return _CanSelectionByRangeEnabled; }
            set { _CanSelectionByRangeEnabled = value; }
        }

        #region ICloneable Members
        //ICloneable Members
        /// <summary>
        /// clone the formulacomp istance with new instanceof subfields
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            try
            {
                // MemberwiseClone copies every value field and each string reference; strings are
                // immutable, so sharing them cannot let an edit on one side show on the other.
                DispensingFormulaInformation mynew = (DispensingFormulaInformation)this.MemberwiseClone();
                // Each list is rebuilt as a new List with the same items, so adding to or removing
                // from the copy's list leaves the source's list as it was.
                mynew._SelectionList = _SelectionList == null ? null : new List<string>(_SelectionList);
                mynew._KeyList = _KeyList == null ? null : new List<string>(_KeyList);
                mynew._NoteList = _NoteList == null ? null : new List<string>(_NoteList);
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
