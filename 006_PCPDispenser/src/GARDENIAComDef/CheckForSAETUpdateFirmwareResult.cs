using System;
using System.Collections.Generic;

namespace TelbeLia
{
    /// <summary>
    ///     Check for SAET update firmware result
    /// </summary>
    [Serializable()]
    public class CheckForSAETUpdateFirmwareResult
    {

        #region Properties

        /// <summary>
        ///     Latest firmware hex file name
        /// </summary>
        private string _LatestFirmwareHexFileName = "";

        /// <summary>
        ///     Current version
        /// </summary>
        private AECGetVersionResult _CurrentVersion = new AECGetVersionResult();

        /// <summary>
        ///     Hex file firmware version
        /// </summary>
        private AECGetVersionResult _HexFileFirmwareVersion = new AECGetVersionResult();

        /// <summary>
        ///     Indicates if there are more then one board 
        /// </summary>
        public bool HasMoreThenOneBoard
        {
            // Returns true only when Boards holds two or more entries. A null, empty or
            // single-entry list gives false, and the catch means the getter never throws.
            get 
            {
                bool ret_val = false;
                try
                {
                    if (_Boards != null)
                    {
                        if (_Boards.Count > 1)
                        {
                            ret_val = true;
                        }
                    }
                }
                catch
                {
                    ret_val = false;
                }
                return ret_val;
            }

        }

        /// <summary>
        ///     Set of check results by board
        /// </summary>
        private List<CheckForSAETUpdateFirmwareResult> _Boards;

        /// <summary>
        ///     Set of check results by board
        /// </summary>
        public List<CheckForSAETUpdateFirmwareResult> Boards
        {
            // Boards has no initializer, so it is null until set. Each entry is itself a
            // CheckForSAETUpdateFirmwareResult and can carry its own Boards list.
            get { return _Boards; }
            set { _Boards = value; }
        }

        #endregion Properties

        #region Properties

        /// <summary>
        ///     Result
        /// </summary>
        private E_CheckForUpdateFirmwareResult _Result;

        /// <summary>
        ///     Result
        /// </summary>
        public E_CheckForUpdateFirmwareResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        ///     Latest firmware hex file name
        /// </summary>
        public string LatestFirmwareHexFileName
        {
            get { return _LatestFirmwareHexFileName; }
            set { _LatestFirmwareHexFileName = value; }
        }

        /// <summary>
        ///     Current version
        /// </summary>
        public AECGetVersionResult CurrentVersion
        {
            // CurrentVersion and HexFileVersion start as new empty instances rather than null, so
            // reading them straight after construction does not give null.
            get { return _CurrentVersion; }
            set { _CurrentVersion = value; }
        }

       
        /// <summary>
        ///     Hex file firmware version
        /// </summary>
        public AECGetVersionResult HexFileVersion
        {
            // HexFileVersion is backed by _HexFileFirmwareVersion, not by a field of the same
            // name.
            get { return _HexFileFirmwareVersion; }
            set { _HexFileFirmwareVersion = value; }
        }

        #endregion
    }

}
