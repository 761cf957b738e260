/*
 * Synchronises the tester POS record between the local XML files and the dispenser's boards.
 * Construction loads the saved list and prepares the driver, and OpenConnection must succeed
 * before Read or Write. Read and Write walk the boards by index, pairing board i with DataList[i],
 * and return one status per board; a board with no matching slot ends as RunTimeError because the
 * list indexer throws. Read stores what it decodes and saves all files afterwards, while Write
 * sends each record, commits it to EEPROM and saves that record's file.
 */
using System;
using System.Collections.Generic;
using TelbeLia;

namespace HERO_SynchTestPOS
{
    public class SynchTestPOS 
    {
        /// <summary>
        /// Created in Initialise and set to null by Dispose; Read, Write, OpenConnection and
        /// IsSupported all go through it.
        /// </summary>
        private AECDispenser _Drv;
        private int _NumberOfCanisters;
        private string _DataPath = "";
        
        public SynchTestPOS(int pNumberOfCanisters, string pDataPath)
        {
            _NumberOfCanisters = pNumberOfCanisters;
            _DataPath = pDataPath;
            Initialise();
        }
        public SynchDataList DataList { get; set; }
        public List<E_ReadWriteResult> Read()
        {
            List<E_ReadWriteResult> Results = new List<E_ReadWriteResult>();
            try
            {
                 E_ReadWriteResult ReadWriteResult = E_ReadWriteResult.Ok;

                 // Each board appends exactly one status, in board order, so callers can match
                 // statuses to boards by index. An exception outside the per-board handling adds a
                 // trailing Failed instead.
                 for (int i = 0; i < _Drv.BoardVersion.Boards.Count; i++)
                 {
                     try
                     {
                        if (IsSupported(i))
                        {
                            // The decoder's Data object itself becomes the list element, so its
                            // parent is DataList.
                            GetTesterPOSSynchDataResult Res = new GetTesterPOSSynchDataResult(DataList);
                            SaetAecReadAreaArgs args = new SaetAecReadAreaArgs(Res);
                            SaetAecReadAreaResult AECCmdResult = _Drv.BoardCmdDrv.SPDrv[i].ReadArea(args);

                            if (AECCmdResult.eResult == VelvoVex.E_MessageResult.E_OK)
                            {
                                if (Res.FromSaetAecReadAreaResult(AECCmdResult))
                                {
                                    DataList[i] = Res.Data;
                                    // ElementIndex must be reset here because the decoder's record
                                    // was created with index 0, and the index selects which
                                    // Board_i.xml file Save writes.
                                    DataList[i].ElementIndex = i;
                                    // A record with count 0, type 0 and a serial of only NUL
                                    // characters is reported as DataEmpty. The serial getter
                                    // decodes every stored byte, so eight zero bytes come back as
                                    // eight \0 characters, which is why Replace is needed.
                                    if (DataList[i].CanistersNumber == 0 && DataList[i].DispenserType == 0 &&
                                        DataList[i].SerialNumber.Replace("\0", "").Equals(""))
                                    {
                                        ReadWriteResult = E_ReadWriteResult.DataEmpty;
                                    }
                                    else
                                    {
                                        ReadWriteResult = E_ReadWriteResult.Ok;
                                    }
                                }
                                else
                                {
                                    ReadWriteResult = E_ReadWriteResult.Failed;
                                }
                            }
                            else
                            {
                                ReadWriteResult = E_ReadWriteResult.Failed;
                            }
                        }
                        else
                        {
                            ReadWriteResult = E_ReadWriteResult.NotSupported;
                        }
                     }
                     catch
                     {
                         ReadWriteResult = E_ReadWriteResult.RunTimeError;
                     }

                     Results.Add(ReadWriteResult);
                 }

                 // Saves every slot, including those left unchanged because their board was
                 // unsupported or failed, and runs even when every board failed; its return value
                 // is not checked.
                 DataList.Save();
               }
            catch (Exception )
            {
                Results.Add(E_ReadWriteResult.Failed);
            }
            return Results;
        }

        public List<E_ReadWriteResult> Write()
        {
            List<E_ReadWriteResult> Results = new List<E_ReadWriteResult>();
            try
            {
                E_ReadWriteResult ReadWriteResult = E_ReadWriteResult.Ok;
                for (int i = 0; i < _Drv.BoardVersion.Boards.Count; i++)
                {
                    try
                    {
                        if (IsSupported(i))
                        { 
                            AECCmdResult AECCmdResult = new AECCmdResult();
                            
                            SetTesterPOSSynchDataArgs tArgs = new SetTesterPOSSynchDataArgs();
                            tArgs.Data = DataList[i];
                            SaetAecWriteAreaArgs Args = new SaetAecWriteAreaArgs(tArgs);
                            VelvoVex.SendMessageResult res = _Drv.BoardCmdDrv.SPDrv[i].WriteArea(Args);

                            if (res.eResult == VelvoVex.E_MessageResult.E_OK)
                            {
                                // The EEPROM commit goes through BoardCmdDrv as a whole rather
                                // than SPDrv[i], and is issued after each successful board write.
                                // The local XML is saved only when the commit succeeds.
                                AECCmdResult = _Drv.BoardCmdDrv.SaveDataOnEEProm();
                                if (AECCmdResult.eResult == VelvoVex.E_MessageResult.E_OK)
                                {
                                    DataList[i].Save();
                                    ReadWriteResult = E_ReadWriteResult.Ok;
                                }
                                else
                                {
                                    ReadWriteResult = E_ReadWriteResult.EEpronError;
                                }
                            }
                            else
                            {
                                ReadWriteResult = E_ReadWriteResult.Failed;
                            }
                        }
                        else
                        {
                            ReadWriteResult = E_ReadWriteResult.NotSupported;
                        }
                    }
                    catch
                    {
                        ReadWriteResult = E_ReadWriteResult.RunTimeError;
                    }
                    Results.Add(ReadWriteResult);
                }
            }
            catch(Exception x)
            {
                throw x;
            }
            return Results;
        }
        public bool OpenConnection()
        {
            try
            {
                // Autodetect opens the connection for the configured canister count, and any
                // exception reaches the caller.
                return _Drv.OpenConnectionWithAutodetect(false, _NumberOfCanisters);                
            }
            catch (Exception x)
            {
                throw x;
            }
        }
        private void Initialise()
        {
            try
            {
                // The list is loaded from disk before the driver exists. If anything here throws,
                // a message box shows the error and construction still completes, possibly leaving
                // _Drv null.
                DataList = new SynchDataList(true, _NumberOfCanisters,_DataPath);
               
                _Drv = new AECDispenser();
                _Drv.Canisters = new VelvoVex.CanisterList();
                _Drv.NumberOfCanisters = this._NumberOfCanisters;
                _Drv.IsNotOpeningConnectionToReadLicenseData = false;
            }
            catch (Exception ex)
            { 
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        private bool IsSupported(int pBoardIndex)
        {
            bool ret = false;
            try
            {
                // Supported boards are MSM01 and SMSW03 from version 1.9, and SAET_ARC1216V,
                // SAET_EUR16V and SAET_PCPPumpDriver from version 2. A version string of "1.9"
                // passes the first group but not the second. The invariant culture reads the
                // decimal point the same way on any locale, and a parse failure yields false.
                if (pBoardIndex < _Drv.BoardVersion.Boards.Count)
                {
                    double val = 0;
                    if (_Drv.BoardVersion.Boards[pBoardIndex].BoardType == E_SaetAecBoardType.MSM01 ||
                        _Drv.BoardVersion.Boards[pBoardIndex].BoardType == E_SaetAecBoardType.SMSW03)
                    {
                        val = double.Parse(_Drv.BoardVersion.Boards[pBoardIndex].GetVersionString(), System.Globalization.CultureInfo.InvariantCulture);
                        if (val >= 1.9)
                            ret = true;
                        else
                            ret = false;
                    }
                    else if (_Drv.BoardVersion.Boards[pBoardIndex].BoardType == E_SaetAecBoardType.SAET_ARC1216V ||
                             _Drv.BoardVersion.Boards[pBoardIndex].BoardType == E_SaetAecBoardType.SAET_EUR16V ||
                             _Drv.BoardVersion.Boards[pBoardIndex].BoardType == E_SaetAecBoardType.SAET_PCPPumpDriver)
                    {
                        val = double.Parse(_Drv.BoardVersion.Boards[pBoardIndex].GetVersionString(), System.Globalization.CultureInfo.InvariantCulture);
                        if (val >= 2)
                            ret = true;
                        else
                            ret = false;
                    }
                    else
                        ret = false;
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
        public bool Dispose()
        {
            bool ret = false;
            try
            {
                // Also returns true when there is no driver, so repeated calls succeed. Errors are
                // shown in a message box and reported as false.
                if (_Drv != null)
                {
                    _Drv.CloseConnection();
                    System.Threading.Thread.Sleep(200);
                    _Drv.Dispose();
                    _Drv = null;
                    ret = true;
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                ret = false;
            }
            return ret;

        }
        
    }
}
