/*
 * Extends a maintenance row with a purge type and the list of purged circuit numbers. Both are
 * encoded in the addition field together with the inherited start-up marker. The text is laid out
 * as comma-separated circuits, then an optional "(All)" or "(Alarm)" marker, then "StartUp".
 * Parsing removes all markers before reading the numbers.
 */
using System.Collections.Generic;

namespace EvsaBex
{
    public class LogRowMaintenancePurge : LogRowMaintenanceFamily
    {
        #region Fields

        private E_PurgeType _PurgeType = E_PurgeType.Unknown;
        private List<int> _Circuits = new List<int>();

        #endregion

        #region Constructors

        public LogRowMaintenancePurge()
        {
            ;
        }

        public LogRowMaintenancePurge(string pOnFileRow) : base(pOnFileRow)
        {
            ;
        }

        public LogRowMaintenancePurge(LogRowBase pLogRowBase) : base(pLogRowBase)
        {
            ;
        }        

        #endregion

        #region Properties

        public E_PurgeType PurgeType
        {
            get { return _PurgeType; }
            set { _PurgeType = value; }
        }

        public List<int> Circuits
        {
            get { return _Circuits; }
            set { _Circuits = value; }
        }

        #endregion

        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                // "(All)" is checked first, so a text that contains both markers counts as All.
                if (_OnFileAddition.Contains("(All)"))
                {
                    _PurgeType = E_PurgeType.All;
                }
                else if (_OnFileAddition.Contains("(Alarm)"))
                {
                    _PurgeType = E_PurgeType.Alarm;
                }
                                
                // Example: "2,4(Alarm)StartUp" gives Alarm, and removing the markers leaves "2,4",
                // which yields circuits 2 and 4.
                string ll = _OnFileAddition.Replace("StartUp", "").Replace("(All)", "").Replace("(Alarm)", "");

                if (ll != "")
                {
                    string[] tt = ll.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                    if (tt.Length > 0)
                    {
                        // Circuits with no marker mean an explicit selection, so Unknown becomes
                        // Specified. An All or Alarm type is kept.
                        if (_PurgeType == E_PurgeType.Unknown)
                        {
                            _PurgeType = E_PurgeType.Specified;
                        }
                        
                        for (int i = 0; i < tt.Length; i++)
	                    {
                            if(tt[i].Trim() != "")
                            {
                                // int.Parse accepts surrounding spaces, but any other non-numeric
                                // token throws, and the exception is rethrown from this method.
                                _Circuits.Add(int.Parse(tt[i]));
                            }
	                    }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();

                // The base step may have set this field to "StartUp". Clearing it here means the
                // marker is appended once, at the end, after the circuits and the purge marker.
                _OnFileAddition = "";

                if (_Circuits != null && _Circuits.Count > 0)
                {
                    for (int i = 0; i < _Circuits.Count; i++)
                    {
                        if (_OnFileAddition != "")
                        {
                            _OnFileAddition += ",";
                        }

                        _OnFileAddition += _Circuits[i].ToString();
                    }
                }

                // Specified and Unknown write no marker. When read back, a list of circuits on its
                // own is parsed as Specified.
                switch (_PurgeType)
                {
                    case E_PurgeType.All: _OnFileAddition += "(All)"; break;
                    case E_PurgeType.Alarm: _OnFileAddition += "(Alarm)"; break;
                }

                if (_IsOnStartUp)
                {
                    _OnFileAddition += "StartUp";
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnResettingAll()
        {
            base.OnResettingAll();

            // The base call resets the start-up flag and the maintenance result. This step
            // restores the purge fields and gives the row a new, empty circuit list.
            _PurgeType = E_PurgeType.Unknown;
            _Circuits = new List<int>();
        }

    }
}
