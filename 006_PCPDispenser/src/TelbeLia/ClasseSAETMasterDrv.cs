/*
 * Wraps one MPUSBDrv USB device behind the shared driver contract and keeps its own message
 * counters. Port numbers are negative so they stay apart from serial port numbers: port -1 maps to
 * driver instance 0, port -2 to instance 1. Reads, writes and EEPROM saves each report a driver
 * failure as MasterSendNack with code 2, a refused request as code 3 and an exception as
 * RunTimeException, and each bumps the matching counter. Firmware updates pass straight through
 * without catching exceptions.
 */
using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class SAETMasterDrv : ISaetAecMasterDrv
    {
        /// <summary>
        /// One driver per wrapper; the static GetDeviceCount uses its own temporary instance
        /// instead.
        /// </summary>
        private MPUSBDrv _Drv=new MPUSBDrv();
        /// <summary>
        /// Counts only this wrapper's calls; the driver list sums them across devices.
        /// </summary>
        private SPDiagnostic _MSGDiagnostic=new SPDiagnostic();

        #region Costruttori
        public SAETMasterDrv()
        {
            OnInitialize();
        }
        #endregion

        #region OnMethods
        protected void OnInitialize()
        {

        }
        #endregion

        #region Metodi
        public void CloseConnection()
        {
            try
            {
                _Drv.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool OpenConnection()
        {
            // Reopens on whatever port was last set.
            return OpenConnection(PortNumber);
        }
        public bool OpenConnection(int pPortNumber)
        {
            bool ris = false;
            try
            {
                PortNumber = pPortNumber;
                // Any exception while opening is reported as false instead of being thrown.
                ris = _Drv.OpenInstance(_Drv.Instance);
            }
            catch
            {
                ris = false;
            }
            return ris;
        }
        #endregion

        #region Properties
        public int PortNumber
        {
            // Instance 0 reads as -1 and instance 2 as -3; the setter inverts this, so -1 sets
            // instance 0.
            get { return -(_Drv.Instance + 1); }
            set
            {
                _Drv.Instance = -value - 1;
            }
        }
        public bool IsOpen
        {
            get { return _Drv.IsOpened; }
        }
        public SPDiagnostic MSGDiagnostic
        {
            get { return _MSGDiagnostic; }
        }
        public E_SaetAecCommunicationType CommunicationType
        {
            get { return E_SaetAecCommunicationType.SAET_MPUSB; }
        }
        #endregion
        #region Funzioni di Esecuzione


        #region Metodi di Area
        public SaetAecReadAreaResult ReadArea(SaetAecReadAreaArgs pReadArea)
        {
            SaetAecReadAreaResult ris = new SaetAecReadAreaResult(E_SaetAecCommunicationType.SAET_MPUSB);
            try
            {
                // When the SAET flag is off, nothing is sent: the result is IOException and
                // OtherErrors is counted.
                if (pReadArea.SAETAvailable)
                {
                    if (pReadArea.SAETNOfBytes > 0)
                    {
                        // Uses SAETAddress and SAETNOfBytes, not the ModBus fields of the same
                        // arguments.
                        MPUSBReadAreaArgs MPUSBRA = new MPUSBReadAreaArgs(pReadArea.SAETAddress, pReadArea.SAETNOfBytes);
                        // Only SaetResult receives the device data; WordList is not filled for
                        // MPUSB reads.
                        ris.SaetResult = _Drv.ReadArea(MPUSBRA);
                        // SentMSG counts only calls that reached the driver, so a rejected byte
                        // count or an unavailable device does not raise it.
                        _MSGDiagnostic.SentMSG += 1;
                        if (ris.SaetResult.Successful)
                        {
                            ris.eResult = E_MessageResult.Executed;
                            _MSGDiagnostic.ExecutedMSG += 1;
                        }
                        else
                        {
                            ris.eResult = E_MessageResult.MasterSendNack;
                            ris.NackErrorCode = 2;
                            _MSGDiagnostic.NackErrors += 1;
                        }

                    }
                    else
                    {
                        ris.eResult = E_MessageResult.MasterSendNack;
                        ris.NackErrorCode = 3;
                        _MSGDiagnostic.NackErrors += 1;
                    }
                }
                else
                {
                    ris.eResult = E_MessageResult.IOException;
                    _MSGDiagnostic.OtherErrors += 1;
                }

            }
            catch (Exception ex)
            {
                ris.eResult = E_MessageResult.RunTimeException;
                ris.RunTimeException = ex;
                _MSGDiagnostic.OtherErrors += 1;
            }
            return ris;
        }
        /// <summary>
        /// Same pattern as ReadArea, but the driver returns only a bool, so no data comes back with
        /// the result.
        /// </summary>
        public SendMessageResult WriteArea(SaetAecWriteAreaArgs pWriteArea)
        {
            SendMessageResult ris = new SendMessageResult();
            try
            {
                if (pWriteArea.SAETAvailable)
                {
                    // The MPUSB write arguments come already built in SaetArgs; their NOfBytes
                    // decides whether anything is sent.
                    MPUSBWriteAreaArgs MPUSBWA = pWriteArea.SaetArgs;
                    if (MPUSBWA.NOfBytes > 0)
                    {
                        bool res = _Drv.WriteArea(MPUSBWA);
                        _MSGDiagnostic.SentMSG += 1;
                        if (res)
                        {
                            ris.eResult = E_MessageResult.Executed;
                            _MSGDiagnostic.ExecutedMSG += 1;
                        }
                        else
                        {
                            ris.eResult = E_MessageResult.MasterSendNack;
                            ris.NackErrorCode = 2;
                            _MSGDiagnostic.NackErrors += 1;
                        }
                    }
                    else
                    {
                        ris.eResult = E_MessageResult.MasterSendNack;
                        ris.NackErrorCode = 3;
                        _MSGDiagnostic.NackErrors += 1;
                    }
                }
                else
                {
                    ris.eResult = E_MessageResult.IOException;
                    _MSGDiagnostic.OtherErrors += 1;
                }
            }
            catch (Exception ex)
            {
                ris.eResult = E_MessageResult.RunTimeException;
                ris.RunTimeException = ex;
                _MSGDiagnostic.OtherErrors += 1;
            }
            return ris;
        }
        #endregion
        #region Salva la memoria su EEProm
        /// <summary>
        /// Same counting and result codes as the area calls, with no availability check.
        /// </summary>
        public SendMessageResult SaveDataOnEEProm()
        {
            SendMessageResult ris = new SendMessageResult();
            try
            {
                bool res = _Drv.SaveOnEEProm();
                _MSGDiagnostic.SentMSG += 1;
                if (res)
                {
                    ris.eResult = E_MessageResult.Executed;
                    _MSGDiagnostic.ExecutedMSG += 1;
                }
                else
                {
                    ris.eResult = E_MessageResult.MasterSendNack;
                    ris.NackErrorCode = 2;
                    _MSGDiagnostic.NackErrors += 1;
                }
            }
            catch (Exception ex)
            {
                ris.eResult = E_MessageResult.RunTimeException;
                ris.RunTimeException = ex;
                _MSGDiagnostic.OtherErrors += 1;
            }
            return ris;
        }
        #endregion
        #region Programmazione
        /// <summary>
        /// Both overloads hand the hex file to the driver and return its answer; this one also
        /// passes the message texts, and exceptions reach the caller.
        /// </summary>
        public bool UpdateFirmware(string pHexFileFullPath,
                                   string pTurnOffDispenserMessage, string pTurnOnDispenserMessage, string pMessageTitle)
        {
            bool ris = false;
            ris = _Drv.ProgramDevice(pHexFileFullPath, pTurnOffDispenserMessage, pTurnOnDispenserMessage, pMessageTitle);
            return ris;
        }
        public bool UpdateFirmware(string pHexFileFullPath)
        {
            bool ris = false;
            ris = _Drv.ProgramDevice(pHexFileFullPath);
            return ris;
        }
        #endregion
        #region Metodi Statici

        /// <summary>
        /// Static, so the list can count devices before any wrapper exists; exceptions are
        /// rethrown.
        /// </summary>
        public static int GetDeviceCount()
        {
            try
            {
                MPUSBDrv drv = new MPUSBDrv();
                return drv.GetDeviceCount();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
