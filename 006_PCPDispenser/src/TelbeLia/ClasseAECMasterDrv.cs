/*
 * Lets a serial ModBus slave stand in the same driver list as a USB device by adapting the ModBus
 * driver to the shared two-protocol contract. Each area call first checks the AEC availability
 * flag in its arguments. It sends through the ModBus base only when that flag is set. Any
 * exception thrown is turned into a RunTimeException result instead of escaping.
 */
using System;
using VelvoVex;
using System.IO.Ports;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class AECMasterDrv : ModBusDrv, ISaetAecMasterDrv
    {

        #region Costruttori
        public AECMasterDrv()
            : base()
        {

        }
        public AECMasterDrv(int pSlaveAddress)
            : base(pSlaveAddress)
        {

        }
        public AECMasterDrv(int pSlaveAddress, SerialPort pSP)
            : base(pSlaveAddress, pSP)
        {

        }
        #endregion
        #region Metodi
        #region Metodi di Area
        /// <summary>
        /// Delegates to the ModBus read and copies each field of its result into a result tagged
        /// AEC_ModBus, so callers of the shared contract get the same result type from either
        /// driver.
        /// </summary>
        public SaetAecReadAreaResult ReadArea(SaetAecReadAreaArgs pReadArea)
        {
            SaetAecReadAreaResult ris = new SaetAecReadAreaResult(E_SaetAecCommunicationType.AEC_ModBus);
            try
            {
                if (pReadArea.AECAvailable)
                {
                    ModBusReadAreaResult reAR = base.ReadArea(pReadArea);
                    ris.WordList = reAR.WordList;
                    ris.eResult = reAR.eResult;
                    ris.MsgDataMasterSend = reAR.MsgDataMasterSend;
                    ris.MsgDataSlaveResponse = reAR.MsgDataSlaveResponse;
                    ris.MsgFullMasterSend = reAR.MsgFullMasterSend;
                    ris.MsgFullSlaveResponse = reAR.MsgFullSlaveResponse;
                    ris.NackErrorCode = reAR.NackErrorCode;
                    ris.NumberOfSends = reAR.NumberOfSends;
                    ris.RunTimeException = reAR.RunTimeException;
                }
                else
                {
                    // Nothing is sent when the flag is off; the caller gets IOException with no
                    // message data.
                    ris.eResult = E_MessageResult.IOException;
                }
            }
            catch (Exception ex)
            {
                ris.eResult = E_MessageResult.RunTimeException;
                ris.RunTimeException = ex;
            }
            return ris;
        }
        public SendMessageResult WriteArea(SaetAecWriteAreaArgs pWriteArea)
        {
            SendMessageResult ris = new SendMessageResult();
            try
            {
                if (pWriteArea.AECAvailable)
                {
                    // The base result replaces the empty one built above, so every field comes
                    // from the ModBus send.
                    ris = base.WriteArea(pWriteArea);
                }
                else
                {
                    ris.eResult = E_MessageResult.IOException;
                }
            }
            catch (Exception ex)
            {
                ris.eResult = E_MessageResult.RunTimeException;
                ris.RunTimeException = ex;
            }
            return ris;
        }
        #endregion

        #endregion
        #region Properties
        /// <summary>
        /// Fixed value; the driver list reads it before casting to AECMasterDrv to share a serial
        /// port or to write the single bit used when saving to EEPROM.
        /// </summary>
        public E_SaetAecCommunicationType CommunicationType
        {
            get { return E_SaetAecCommunicationType.AEC_ModBus; }
        }
        #endregion
    }
}
