/*
 * Holds one TesterPOSSynchData per board slot and persists each one to its own XML file under
 * DataPath. The constructor can load at once. Load rebuilds the list from the canister count and
 * Save rewrites every file, and both stop at the first failure.
 */
using System;
using System.Collections.Generic;

namespace HERO_SynchTestPOS
{
    public class SynchDataList : List<TesterPOSSynchData>, ICloneable 
    {
        private int _NumberOfCanisters;
        private string _DataPath = "";
        public SynchDataList(bool pLoad,int pNumberOfCanisters, string pDataPath)
        {
            _NumberOfCanisters = pNumberOfCanisters;
            _DataPath = pDataPath;
            if(pLoad)
                Load();
            
        }
        public string DataPath
        {
            get { return _DataPath; }
        }

        public bool Load()
        {
            bool res = true;
            try
            {
                this.Clear();
                // The slot count is (canisters - 1) / 16 + 1 with truncating integer division: 16
                // gives 1, 17 gives 2, and 0 gives 1. A missing file counts as success and leaves
                // that slot at its defaults.
                for (int i = 0; i < (_NumberOfCanisters - 1) / 16 + 1 && res != false; i++)
                {

                    this.Add(new TesterPOSSynchData(i,this));
                    res = !System.IO.File.Exists(this[i].XmlFullFileName) || this[i].Load();
                }

            }
            catch
            {
                res = false;
            }

            return res;
        }

        public bool Save()
        {
            bool res = true;
            try
            {
                 
                 for (int i = 0; i < this.Count && res != false;i++)
                 {
                     if (System.IO.File.Exists(this[i].XmlFullFileName) )
                     {
                         System.IO.File.Delete(this[i].XmlFullFileName);
                     }
                     res = this[i].Save();
                 }
            }
            catch
            {
                res = false;
            }
            return res;
        }

        #region ICloneable Members

        public object Clone()
        {
            SynchDataList Clone = new SynchDataList(false, this._NumberOfCanisters, this.DataPath);
            for (int i = 0; i < this.Count; i++)
            {
                // Only the element indices carry over, so the cloned elements hold default values,
                // not this list's data.
                Clone.Add(new TesterPOSSynchData(this[i].ElementIndex, Clone));
            }
            return Clone;
        }

        #endregion
    }
}
