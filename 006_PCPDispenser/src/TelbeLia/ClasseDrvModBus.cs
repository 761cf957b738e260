/*
 * Builds ModBus requests as byte messages and sends them through the serial master base's
 * SendMessage: read registers, write registers and write one coil. The slave address is kept in
 * MsgAddress, and the line and CRC settings are set in OnInitializeClass. Each request method
 * checks its input, then encodes address and count through ModBusAddressNOfWordsStrings before
 * sending. A failed local check is reported as MasterSendNack with NackErrorCode 3, and a slave
 * exception reply is rejected by CheckIfValidData with code 1. Exceptions never leave the request
 * methods; they come back as RunTimeException results.
 */
using System;
using System.IO.Ports;
using VelvoVex;

namespace TelbeLia
{
    public class ModBusDrv : SerialMasterDrv
    {
        /// <summary>
        /// Defaults to slave 1; the setter keeps MsgAddress in step with it.
        /// </summary>
        private int _SlaveAddress = 1;

        #region Costruttori
        public ModBusDrv()
        {

        }
        public ModBusDrv(int pSlaveAddress)
        {
            SlaveAddress = pSlaveAddress;
        }
        public ModBusDrv(int pSlaveAddress, SerialPort pSP)
        {
            SP = pSP;
            SlaveAddress = pSlaveAddress;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Sets the line to 9600 baud, 8 data bits, even parity, one stop bit and no handshake,
        /// with ModBus CRC16 checked on every reply, a 500 ms receive timeout and a repeat count of
        /// 5. It also resets SlaveAddress to 1, so any other address has to be assigned after this
        /// runs.
        /// </summary>
        protected override void OnInitializeClass()
        {
            base.OnInitializeClass();
            SP.BaudRate = 9600;
            SP.Parity = Parity.Even;
            SP.DataBits = 8;
            SP.StopBits = StopBits.One;
            SP.Handshake = Handshake.None;
            CRCType = E_CrcType.MODBusCRC16;
            ControlCRCOnReceive = true;
            ControlSlaveConnectionBeforeSend = false;
            AutoSetTimeInter(5, 5);
            TimeOutOnReceive = 500;
            RepeatSend = 5;
            SlaveAddress = 1;
        }
        /// <summary>
        /// Accepts the reply unless the slave signalled an exception; pNackErrorCode is written
        /// only on rejection.
        /// </summary>
        protected override bool CheckIfValidData(SPMessage pDataSlaveResponseMsg,
                                                  SPMessage pFullSlaveResponseMsg,
                                                  SPMessage pDataMasterSendMsg,
                                                  SPMessage pFullMasterSendMsg,
                                                  ref int pNackErrorCode)
        {
            try
            {
                bool ris = false;
                // Byte 1 of the full reply is the function code, and ModBus sets its high bit in
                // an exception reply; for example, 0x83 answers a failed function 3, so that reply
                // is rejected with code 1.
                if ((pFullSlaveResponseMsg.MsgByteArray[1] & (byte)0x80) != (byte)0x00)
                {
                    ris = false;
                    pNackErrorCode = 1;
                }
                else
                {
                    ris = true;
                }
                return ris;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region Propeties
        public int SlaveAddress
        {
            get { return _SlaveAddress; }
            set
            {
                try
                {
                    // MsgAddress is rebuilt as a single byte; (byte)value keeps only the low 8
                    // bits, so 257 gives address byte 1 while SlaveAddress still reads 257.
                    MsgAddress.Clear();
                    MsgAddress.Add((byte)value);
                    _SlaveAddress = value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }
        #endregion
        #region Metodi di Esecuzione
        #region Read Area
        /// <summary>
        /// Returns MasterSendNack with code 3 for every local check failure and for a reply whose
        /// word count differs from the request; slave exception replies come back through
        /// SendMessage.
        /// </summary>
        public ModBusReadAreaResult ReadArea(ModBusReadAreaArgs pReadArea)
        {
            ModBusReadAreaResult ris = new ModBusReadAreaResult();
            try
            {
                // A zero or negative word count is refused before anything is sent.
                if (pReadArea.NOfWords > 0)
                {
                    SPMessage spm = new SPMessage();
                    // ModBus function 3, read holding registers.
                    spm.Add((byte)3);
                    // The flag is passed as false here, while both write methods pass true.
                    ModBusAddressNOfWordsStrings sanow = new ModBusAddressNOfWordsStrings(
                                                                pReadArea.StartingAddress,
                                                                pReadArea.NOfWords, false);
                    if (sanow.Succesful)
                    {
                        // attenzione ad aggiungere l'address !
                        spm.Add(new SPMessage(sanow.CompleteByteArray));
                        // The base send result is converted into a ModBusReadAreaResult so
                        // WordList can be filled below.
                        ris = ModBusReadAreaResult.FromSendMessageResult(SendMessage(spm));
                        if (ris.eResult == E_MessageResult.Executed)
                        {
                            // The first three bytes of the data reply are dropped and the rest is
                            // decoded as words. If 2 words were asked, the remaining bytes must
                            // decode to exactly 2 words (4 bytes, at two bytes per ModBus
                            // register); otherwise the read is marked MasterSendNack with code 3
                            // even though the slave answered.
                            byte[] msgBy = ris.MsgDataSlaveResponse.MsgByteArray;
                            if (msgBy.Length > 3)
                            {
                                byte[] modWordByte = new byte[msgBy.Length - 3];
                                for (int i = 3; i < msgBy.Length; i++)
                                {
                                    modWordByte[i - 3] = msgBy[i];
                                }
                                ris.WordList.SetModBusByteArray(modWordByte);
                                if (ris.WordList.Count != pReadArea.NOfWords)
                                {
                                    ris.eResult = E_MessageResult.MasterSendNack;
                                    ris.NackErrorCode = 3;
                                }
                            }
                            else
                            {
                                // A reply of three bytes or fewer holds no register data.
                                ris.eResult = E_MessageResult.MasterSendNack;
                                ris.NackErrorCode = 3;
                            }
                        }

                    }
                    else
                    {
                        ris.eResult = E_MessageResult.MasterSendNack;
                        ris.NackErrorCode = 3;
                    }
                }
                else
                {
                    ris.eResult = E_MessageResult.MasterSendNack;
                    ris.NackErrorCode = 3;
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
        #region Write Area
        public SendMessageResult WriteArea(ModBusWriteAreaArgs pWriteArea)
        {
            SendMessageResult ris = new SendMessageResult();
            try
            {
                // An empty word list is refused before sending.
                if (pWriteArea.WordList.Count > 0)
                {
                    SPMessage spm = new SPMessage();
                    // ModBus function 16, write multiple registers: the function byte, then the
                    // encoded address and count, then the word bytes from WordList.
                    spm.Add((byte)16);
                    ModBusAddressNOfWordsStrings sanow = new ModBusAddressNOfWordsStrings(
                                                                    pWriteArea.StartingAddress,
                                                                    pWriteArea.WordList.Count, true);
                    if (sanow.Succesful)
                    {
                        spm.Add(new SPMessage(sanow.CompleteByteArray));
                        spm.Add(new SPMessage(pWriteArea.WordList.ModBusByteArray));
                        ris = SendMessage(spm);
                    }
                    else
                    {
                        ris.eResult = E_MessageResult.MasterSendNack;
                        ris.NackErrorCode = 3;
                    }
                }
                else
                {
                    ris.eResult = E_MessageResult.MasterSendNack;
                    ris.NackErrorCode = 3;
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
        #region Write Single Bit
        public SendMessageResult WriteSingleBit(ModBusWriteSingleBitArgs pWriteSingleBit)
        {
            SendMessageResult ris = new SendMessageResult();
            try
            {
                SPMessage spm = new SPMessage();
                // ModBus function 5, write single coil.
                spm.Add((byte)5);
                // A count of 0 is passed because only the starting address bytes are used below.
                ModBusAddressNOfWordsStrings sanow = new ModBusAddressNOfWordsStrings(pWriteSingleBit.StartingAddress, 0, true);
                if (sanow.Succesful)
                {
                    spm.Add(new SPMessage(sanow.StartingAddressByteArray));
                    // ModBus encodes ON as FF 00 and OFF as 00 00.
                    if (pWriteSingleBit.BitStatus)
                    {
                        spm.Add((byte)0xFF);
                        spm.Add((byte)0x00);
                    }
                    else
                    {
                        spm.Add((byte)0x00);
                        spm.Add((byte)0x00);
                    }
                    // The receive timeout is raised to 1500 ms for this send only, then restored
                    // from sav.
                    int sav = TimeOutOnReceive;
                    TimeOutOnReceive = 1500;
                    ris = SendMessage(spm);
                    TimeOutOnReceive = sav;
                }
                else
                {
                    ris.eResult = E_MessageResult.MasterSendNack;
                    ris.NackErrorCode = 3;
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

    }
}
