/*
 * Holds a set of ModBus and MPUSB drivers and runs open, close, read, write and EEPROM-save calls
 * on one driver by index or on all of them, where a negative index means all. When called for all
 * drivers, the single-result methods return the entry picked by NotOkIndex of the collected list,
 * or a new empty result when that index is negative. When _SameComPort is set and the first driver
 * is ModBus, Add creates later ModBus drivers on the first driver's SerialPort with slave
 * addresses 2, 3 and so on, and OpenConnection opens them on that port. ReInitialize rebuilds the
 * set and refuses to run while every driver is open.
 */
using System;
using System.Collections.Generic;
using VelvoVex;
using System.IO.Ports;

namespace TelbeLia
{
    public class SaetAecDrvList : List<ISaetAecMasterDrv>, IDisposable
    {
        /// <summary>
        /// Honoured only for ModBus sets; ReInitialize forces it off for MPUSB.
        /// </summary>
        private bool _SameComPort;
        #region Costruttori
        public SaetAecDrvList()
            : this(1, false)
        {

        }
        public SaetAecDrvList(int pCount)
            : this(pCount, false)
        {

        }
        public SaetAecDrvList(int pCount, bool pSameComPort)
        {
            try
            {
                ReInitialize(pCount, pSameComPort);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public SaetAecDrvList(bool pSameComPort)
            : this(1, false)
        {

        }
        #endregion
        #region Properties
        public bool SameComPort { get { return _SameComPort; } }
        public bool IsConnected
        {
            get
            {
                bool ris = false;
                try
                {
                    if (Count > 0)
                    {
                        ris = true;
                        // The for-body is empty: after each step, ris takes the next driver's
                        // IsOpen, and the condition stops at the first closed driver. With 3
                        // drivers where the second is closed, the loop reads drivers 0 and 1 and
                        // ends false.
                        for (int i = 0; i < Count && ris != false; ris = this[i].IsOpen, i++) ;
                    }
                }
                catch
                {
                    // An exception while checking returns whatever ris held at that point.
                    return ris;

                }

                return ris;
            }
        }
        public SPDiagnostic MSGDiagnostic
        {
            get
            {
                try
                {

                    // A fresh sum is built on each get, so changing it does not touch the drivers'
                    // own counters.
                    SPDiagnostic ris = new SPDiagnostic();
                    for (int i = 0; i < Count; i++)
                    {

                        ris.CRCErrors += this[i].MSGDiagnostic.CRCErrors;
                        ris.ExecutedMSG += this[i].MSGDiagnostic.ExecutedMSG;
                        ris.NackErrors += this[i].MSGDiagnostic.NackErrors;
                        ris.NoAnswerErrors += this[i].MSGDiagnostic.NoAnswerErrors;
                        ris.NotExecutedMSG += this[i].MSGDiagnostic.NotExecutedMSG;
                        ris.OtherErrors += this[i].MSGDiagnostic.OtherErrors;
                        ris.SentMSG += this[i].MSGDiagnostic.SentMSG;
                    }
                    return ris;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }
        #endregion
        #region Metodi
        public void ReInitialize(int pCount, bool pSameComPort)
        {
            try
            {

                // This overload always builds MPUSB drivers, so the constructors never create
                // ModBus ones.
                ReInitialize(E_SaetAecCommunicationType.SAET_MPUSB, pCount, pSameComPort);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void ReInitialize(E_SaetAecCommunicationType pCommunicationType, int pCount, bool pSameComPort)
        {
            try
            {
                // Throws InvalidOperationException when every driver is open; with any driver
                // closed, or none present, all are closed and discarded first.
                if (!IsConnected)
                {
                    CloseConnection();
                    Clear();
                    if (pCommunicationType == E_SaetAecCommunicationType.SAET_MPUSB)
                    {
                        _SameComPort = false;
                    }
                    else
                    {
                        _SameComPort = pSameComPort;
                    }
                    for (int i = 0; i < pCount; i++)
                    {

                        // Goes through Add(type), so with port sharing the second and later ModBus
                        // drivers become slaves 2, 3 and so on, on the first driver's port.
                        Add(pCommunicationType);
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void CloseConnection()
        {
            try
            {
                CloseConnection(-1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void CloseConnection(int pIndex)
        {
            try
            {
                // A negative index closes every driver; the first exception stops the loop and is
                // rethrown.
                if (pIndex < 0)
                {
                    foreach (ISaetAecMasterDrv drv in this)
                    {
                        drv.CloseConnection();
                    }
                }
                else
                {
                    this[pIndex].CloseConnection();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool OpenConnection()
        {
            return OpenConnection(-1);
        }
        public bool OpenConnection(int pIndex)
        {
            bool ris = false;
            try
            {
                if (pIndex < 0)
                {
                    ris = true;
                    bool res;
                    // Drivers are opened in list order; once one fails, the rest are skipped and
                    // the result is false.
                    foreach (ISaetAecMasterDrv drv in this)
                    {
                        if (ris)
                        {
                            res = false;
                            // With sharing on, every ModBus driver, the first included, is opened
                            // on the first driver's SerialPort.
                            if (_SameComPort && drv.CommunicationType == E_SaetAecCommunicationType.AEC_ModBus &&
                                this[0].CommunicationType == E_SaetAecCommunicationType.AEC_ModBus)
                            {
                                res = ((AECMasterDrv)drv).OpenConnection(((AECMasterDrv)this[0]).SP);
                            }
                            else
                            {
                                res = drv.OpenConnection();
                            }
                            if (!res)
                            {
                                ris = false;
                            }
                        }

                    }

                }
                else
                {
                    // Per-index opening shares the port only for index 1 and up; index 0 opens on
                    // its own.
                    if (_SameComPort && pIndex > 0 && this[pIndex].CommunicationType == E_SaetAecCommunicationType.AEC_ModBus &&
                                this[0].CommunicationType == E_SaetAecCommunicationType.AEC_ModBus)
                    {
                        ris = ((AECMasterDrv)this[pIndex]).OpenConnection(((AECMasterDrv)this[0]).SP);
                    }
                    else
                    {
                        ris = this[pIndex].OpenConnection();
                    }
                }
            }
            catch
            {
                // Any exception, such as an index outside the list, makes the result false.
                ris = false;
            }
            return ris;
        }

        public SaetAecReadAreaResult ReadArea(int pIndex, SaetAecReadAreaArgs pReadArea)
        {
            try
            {
                SaetAecReadAreaResult ris = new SaetAecReadAreaResult();
                // A negative index reads from all drivers and returns the result at NotOkIndex; if
                // that index is negative, the empty result built above is returned.
                if (pIndex >= 0)
                {
                    ris = this[pIndex].ReadArea(pReadArea);
                }
                else
                {
                    SaetAecReadAreaResultList raral = ReadArea(pReadArea);
                    int index = raral.NotOkIndex;
                    if (index >= 0)
                    {
                        ris = raral[index];
                    }
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public SaetAecReadAreaResultList ReadArea(SaetAecReadAreaArgs pReadArea)
        {
            try
            {
                SaetAecReadAreaResultList ris = new SaetAecReadAreaResultList();
                for (int i = 0; i < this.Count; i++)
                {
                    // Every driver gets the same arguments and checks its own availability flag in
                    // them.
                    ris.Add(this[i].ReadArea(pReadArea));
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SendMessageResult WriteArea(int pIndex, SaetAecWriteAreaArgs pWriteArea)
        {
            try
            {
                SendMessageResult ris = new SendMessageResult();
                if (pIndex >= 0)
                {
                    ris = this[pIndex].WriteArea(pWriteArea);
                }
                else
                {
                    // Same all-driver selection as ReadArea.
                    SendMessageResultList raral = WriteArea(pWriteArea);
                    int index = raral.NotOkIndex;
                    if (index >= 0)
                    {
                        ris = raral[index];
                    }
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public SendMessageResultList WriteArea(SaetAecWriteAreaArgs pWriteArea)
        {
            try
            {
                SendMessageResultList ris = new SendMessageResultList();
                for (int i = 0; i < this.Count; i++)
                {
                    ris.Add(this[i].WriteArea(pWriteArea));
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Salva la memoria su EEProm
        public SendMessageResult SaveOnEEProm(int pIndex)
        {
            try
            {
                SendMessageResult ris = new SendMessageResult();
                if (pIndex >= 0)
                {
                    AECMasterDrv am;
                    SAETMasterDrv sm;
                    switch (this[pIndex].CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            am = (AECMasterDrv)this[pIndex];
                            // ModBus drivers save by setting the single bit at 0x23BD; MPUSB
                            // drivers call their own EEPROM save. A type matching neither case
                            // returns the empty result.
                            ris = am.WriteSingleBit(new ModBusWriteSingleBitArgs(0x23BD, true));
                            break;
                        case E_SaetAecCommunicationType.SAET_MPUSB:
                            sm = (SAETMasterDrv)this[pIndex];
                            ris = sm.SaveDataOnEEProm();
                            break;
                    }
                }
                else
                {
                    SendMessageResultList srr = SaveOnEEProm();
                    int index = srr.NotOkIndex;
                    if (index >= 0)
                    {
                        ris = srr[index];
                    }
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public SendMessageResultList SaveOnEEProm()
        {
            try
            {
                SendMessageResultList ris = new SendMessageResultList();
                for (int i = 0; i < Count; i++)
                {
                    AECMasterDrv am;
                    SAETMasterDrv sm;

                    // A type matching neither case adds no entry, so the list can be shorter than
                    // Count.
                    switch (this[i].CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            am = (AECMasterDrv)this[i];
                            ris.Add(am.WriteSingleBit(new ModBusWriteSingleBitArgs(0x23BD, true)));
                            break;
                        case E_SaetAecCommunicationType.SAET_MPUSB:
                            sm = (SAETMasterDrv)this[i];
                            ris.Add(sm.SaveDataOnEEProm());
                            break;
                    }

                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        public int[] GetAvailablePortNumbers()
        {
            try
            {
                List<int> ris = new List<int>();
                // USB devices come first as -1, -2 and so on, matching SAETMasterDrv.PortNumber.
                int nOfUSB = SAETMasterDrv.GetDeviceCount();
                for (int i = 0; i < nOfUSB; i++)
                {
                    ris.Add(-(i + 1));
                }
                string[] portNames = SerialMasterDrv.GetPortNames();
                for (int i = 0; i < portNames.Length; i++)
                {
                    try
                    {
                        // The text after the first three characters is parsed; for example,
                        // "COM12" gives 12. Names that do not parse, or are shorter than three
                        // characters, are skipped.
                        int num = int.Parse(portNames[i].Substring(3, portNames[i].Length - 3));
                        ris.Add(num);
                    }
                    catch
                    { }
                }
                return ris.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int[] GetAvailablePortNumbers(bool pOnlyNotUsed)
        {
            try
            {
                List<int> ris = new List<int>();
                ris.AddRange(GetAvailablePortNumbers());
                if (pOnlyNotUsed)
                {
                    // Runs backwards so RemoveAt does not shift entries not yet checked; scan ends
                    // the inner loop once ris[i] is removed, so it is not read again.
                    for (int i = ris.Count - 1; i >= 0; i--)
                    {
                        bool scan = false;
                        for (int j = 0; j < Count && !scan; j++)
                        {
                            // Only open drivers claim a port, so closed ones filter nothing.
                            if (this[j].IsOpen && this[j].PortNumber == ris[i])
                            {
                                scan = true;
                                ris.RemoveAt(i);
                            }
                        }
                    }
                }
                return ris.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 'new' hides List.Add, so this logic applies only when the call is made through a
        /// SaetAecDrvList reference; Add called through List&lt;ISaetAecMasterDrv&gt; skips it.
        /// </summary>
        public new void Add(ISaetAecMasterDrv item)
        {
            try
            {
                if (Count == 0 || !_SameComPort || item.CommunicationType == E_SaetAecCommunicationType.SAET_MPUSB)
                {
                    base.Add(item);
                }
                else
                {
                    if (this[0].CommunicationType == E_SaetAecCommunicationType.AEC_ModBus)
                    {
                        AECMasterDrv am = (AECMasterDrv)this[0];
                        // The passed item is dropped and a new driver is made instead: with two
                        // drivers already in the list, the new one gets slave address 3 and the
                        // first driver's SP.
                        base.Add(new AECMasterDrv(Count + 1, am.SP));
                    }
                    else
                    {
                        base.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Add(E_SaetAecCommunicationType pType)
        {
            try
            {
                switch (pType)
                {
                    case E_SaetAecCommunicationType.AEC_ModBus:
                        // A type matching neither case adds nothing.
                        Add(new AECMasterDrv());
                        break;
                    case E_SaetAecCommunicationType.SAET_MPUSB:
                        Add(new SAETMasterDrv());
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes all drivers and empties the list; any exception is swallowed, so Dispose does not
        /// throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                CloseConnection();
                Clear();
            }
            catch
            { }
            
        }

        #endregion
    }
}
