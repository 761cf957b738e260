/*
 * Drives a PLC over a serial port, using CMODE or FINS text framing, or over Ethernet UDP or TCP
 * using FINS, on top of SerialMasterDrv. RefreshVariablesByProtocol derives the framing, CRC use,
 * word limits, socket settings and reply data offset from PortType, the protocol and the unit
 * number. It runs in each OpenConnection overload, on a unit change and on a serial protocol
 * switch. ValidateConnection probes FINS first and falls back to CMODE on a serial port; it caches
 * the PLC model that the FINS area lookups depend on and can put the PLC in Monitor mode. Public
 * reads, writes and mode commands split oversize requests and dispatch to CMODE or FINS builders
 * that call SendMessage, reporting failures in eResult and NackErrorCode instead of throwing. The
 * overridden hooks bump the FINS SID, patch the TCP length and turn reply end codes into NACK
 * codes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;

namespace VelvoVex
{
    public class OmronMasterDrv : SerialMasterDrv
    {
        /// <summary>
        /// Unit number that becomes the first two characters of MsgAddress in both serial framings;
        /// the Ethernet branches build MsgAddress from the header alone, so it has no effect there.
        /// </summary>
        private int _PLCUnitNumber;
        /// <summary>
        /// Selects the branch in RefreshVariablesByProtocol, whether ValidateConnection sends the
        /// TCP handshake, and whether BeforeSendMessage patches the frame length.
        /// </summary>
        private E_OmronCommunicationPortType _PortType;
        /// <summary>
        /// Set by ValidateConnection: true only when the FINS model query succeeds on a serial
        /// port, false after a FINS failure or on Ethernet.
        /// </summary>
        private bool _BothCommunicationProtocolAvailable; //only for serial
        /// <summary>
        /// SetCommunicationProtocol changes this only on a serial port; ValidateConnection resets
        /// it to FINS and may drop it to CMODE on serial.
        /// </summary>
        private E_OmronCommunicationProtocol _CommunicationProtocol = E_OmronCommunicationProtocol.FINS;
        private OmronFINSHeader _FINSHeader = new OmronFINSHeader();
        private OmronGetPLCModelResult _PLCModel = new OmronGetPLCModelResult();
        /// <summary>
        /// Caps on a single request; ReadArea and WriteArea split anything larger.
        /// RefreshVariablesByProtocol overwrites both for the current port and protocol, so a value
        /// set through MaxReadWords or MaxWriteWords lasts only until the next refresh (open, unit
        /// change, protocol change or validation).
        /// </summary>
        private int _MaxWriteWords = OmronConstant.CMODEMaxWriteWords;
        private int _MaxReadWords = OmronConstant.CMODEMaxReadWords;
        /// <summary>
        /// Index in a FINS reply data string where the reply data begins; the four characters just
        /// before it hold the end code read by CheckIfValidData. RefreshVariablesByProtocol
        /// recomputes it from the MsgAddress length, so 34 holds only until the first FINS refresh.
        /// </summary>
        private int _FinsStopHeaderPosition = 34;
        /// <summary>
        /// When true, ValidateConnection reads the status mode and asks for Monitor if the PLC is
        /// in another mode.
        /// </summary>
        private bool _SetMonitorModeAtConnection = true;

        /// <summary>
        /// Keeps _SetMonitorModeAtConnection at its default of true.
        /// </summary>
        public OmronMasterDrv()
        {
        }

        /// <param name="pSetMonitorModeAtConnection">Should set the PLC Status Mode to Monitor at the Connection</param>
        public OmronMasterDrv(bool pSetMonitorModeAtConnection)
        {
            _SetMonitorModeAtConnection = pSetMonitorModeAtConnection;
        }

        /// <summary>
        /// Sets the serial defaults: 7 data bits, even parity, two stop bits, 38400 baud on COM1
        /// with XOR CRC. The closing RefreshVariablesByProtocol sets ControlCRCOnReceive to false
        /// for each port type it handles, so the true set here does not survive it for those types.
        /// </summary>
        protected override void OnInitializeClass()
        {
            SP.DataBits = 7;
            SP.BaudRate = 38400;
            SP.Parity = Parity.Even;
            SP.StopBits = StopBits.Two;
            SP.PortName = "COM1";
            CRCType = E_CrcType.CRCXor;
            ControlCRCOnReceive = true;
            RepeatSend = 7; //il primo e' normale, sottrarre 3 per avere il numero di tentativi fatti
            AutoSetTimeInter(10, 1.5);
            // Also used as the socket ReceiveTimeout, in milliseconds, for the TCP handshake in
            // ValidateConnection.
            TimeOutOnReceive = 1000;
            _PLCUnitNumber = 0;
            RefreshVariablesByProtocol();
        }

        /// <summary>
        /// Each OpenConnection overload rebuilds the framing, word limits and socket settings from
        /// the current PortType, protocol and unit number before calling the base, so these must be
        /// set before opening. Any exception, from the refresh or from the base open, is returned
        /// as false.
        /// </summary>
        public override bool OpenConnection()
        {
            bool lRetValue = false;
            try
            {
                RefreshVariablesByProtocol();
                lRetValue = base.OpenConnection();
            }
            catch
            {
                lRetValue = false;
            }
            return lRetValue;
        }

        public override bool OpenConnection(int pPortNumber)
        {
            bool lRetValue = false;
            try
            {
                RefreshVariablesByProtocol();
                lRetValue = base.OpenConnection(pPortNumber);
            }
            catch
            {
                lRetValue = false;
            }
            return lRetValue;
        }

        public override bool OpenConnection(SerialPort pSP)
        {
            bool lRetValue = false;
            try
            {
                RefreshVariablesByProtocol();
                lRetValue = base.OpenConnection(pSP);
            }
            catch
            {
                lRetValue = false;
            }
            return lRetValue;
        }

        public override bool OpenConnection(string pPortName)
        {
            bool lRetValue = false;
            try
            {
                RefreshVariablesByProtocol();
                lRetValue = base.OpenConnection(pPortName);
            }
            catch
            {
                lRetValue = false;
            }
            return lRetValue;
        }

        /// <summary>
        /// Turns the PLC reply into pNackErrorCode and reports whether the reply counts as valid.
        /// It returns true when the resulting code is 0, or in the single FINS remote-node case
        /// flagged below, and false otherwise. Both protocol branches assign pNackErrorCode on
        /// every path, so the caller's incoming value is overwritten.
        /// </summary>
        protected override bool CheckIfValidData(SPMessage pDataSlaveResponseMsg, SPMessage pFullSlaveResponseMsg, SPMessage pDataMasterSendMsg, SPMessage pFullMasterSendMsg, ref int pNackErrorCode)
        {
            try
            {
                string lTempString = "";
                bool lContinueAfterRemoteError = false;

                switch (_CommunicationProtocol)
                {
                case E_OmronCommunicationProtocol.CMODE:
                    {
                        bool lPLCAnswerIsAnError = false;
                        bool lPLCAnswerIsATestCommAnswer = false;
                        // Characters 2 and 3 of the data reply are compared; a reply shorter than
                        // 4 characters skips both checks and goes straight to the end-code parse
                        // below.
                        if (pDataSlaveResponseMsg.MsgString.Length >= 4) //"@ICRN" se richiesta non eseguita. aggiungo anche il caso strano di solo 4 byte, che non dovrebbe accadere mai
                        {
                            lPLCAnswerIsAnError = pDataSlaveResponseMsg.MsgString.Substring(2, 2).Equals("IC", StringComparison.OrdinalIgnoreCase);
                            lPLCAnswerIsATestCommAnswer = pDataSlaveResponseMsg.MsgString.Substring(2, 2).Equals("TS", StringComparison.OrdinalIgnoreCase);
                        }
                        if (lPLCAnswerIsAnError)
                        {
                            pNackErrorCode = (int)E_DriverInternalNackCodes.CMODEPLCAnswerToCommandDoneIsAnError;
                        }
                        else if (lPLCAnswerIsATestCommAnswer || pDataSlaveResponseMsg.MsgString.Length == 4)
                        {
                            // A test echo, or a reply of exactly 4 characters, gets
                            // ReceivedMsgHasNoData, which is nonzero, so it fails this check;
                            // TestCommunication later turns that NACK back into Ok.
                            pNackErrorCode = (int)E_DriverInternalNackCodes.ReceivedMsgHasNoData;
                        }
                        else //provo ad estrarre dal messaggio di risposta da errore
                        {
                            // The end code is the two hex characters at indexes 5 and 6 of the
                            // full reply, with start and address included. Example: a full reply
                            // beginning '@00RD00' gives '00', which is 0 and passes; '@00RD13'
                            // gives 0x13 = 19 and fails with code 19. Non-hex characters give
                            // CMODEErrorCodeCannotBeRead.
                            lTempString = pFullSlaveResponseMsg.MsgCharArray[5].ToString() + pFullSlaveResponseMsg.MsgCharArray[6].ToString();
                            try
                            {
                                pNackErrorCode = int.Parse(lTempString, System.Globalization.NumberStyles.HexNumber);
                            }
                            catch
                            {
                                pNackErrorCode = (int)E_DriverInternalNackCodes.CMODEErrorCodeCannotBeRead;
                            }
                        }
                        break;
                    }
                case E_OmronCommunicationProtocol.FINS:
                    {
                        // A FINS reply that does not reach _FinsStopHeaderPosition is not parsed
                        // and is reported with the CMODE answer-is-an-error code.
                        if (pDataSlaveResponseMsg.MsgString.Length >= _FinsStopHeaderPosition)
                        {
                            // Takes the 4 hex characters just before the data start. Example: with
                            // _FinsStopHeaderPosition 34 these are characters 30 to 33.
                            lTempString = pDataSlaveResponseMsg.MsgString.Substring(_FinsStopHeaderPosition - 4, 4);
                            try
                            {
                                pNackErrorCode = int.Parse(lTempString, System.Globalization.NumberStyles.HexNumber);

                                // The bits are tested in priority order: 0x8000 for the local
                                // node, 0x0080 for the server node, then 0x0400 for the remote
                                // node. Example: '0000' gives 0 and is valid; '8001' becomes
                                // FINSLocalNodeError; '1001' sets none of these bits, so 0x1001 =
                                // 4097 stays as the NACK code.
                                if ((pNackErrorCode & 0x8000) != 0)
                                {
                                    pNackErrorCode = (int)E_DriverInternalNackCodes.FINSLocalNodeError;
                                }
                                else if ((pNackErrorCode & 0x80) != 0)
                                {
                                    pNackErrorCode = (int)E_DriverInternalNackCodes.FINSServerNodeError;
                                }
                                else if ((pNackErrorCode & 0x0400) != 0) //Transaction Remote Error
                                {
                                    // Mask 0xBF clears bit 0x40 and every bit above bit 7.
                                    // Example: '0440' gives 0x0440 & 0xBF = 0, so the reply is
                                    // marked FINSRemoteNodeError yet still accepted; '0401' gives
                                    // 0x01, so code 1 and the reply is rejected.
                                    if ((pNackErrorCode & 0xBF) == 0)
                                    {
                                        pNackErrorCode = (int)E_DriverInternalNackCodes.FINSRemoteNodeError;
                                        lContinueAfterRemoteError = true;
                                    }
                                    else
                                    {
                                        pNackErrorCode = pNackErrorCode & 0xBF;
                                    }
                                }
                            }
                            catch
                            {
                                pNackErrorCode = (int)E_DriverInternalNackCodes.CMODEErrorCodeCannotBeRead;
                            }
                        }
                        else
                        {
                            pNackErrorCode = (int)E_DriverInternalNackCodes.CMODEPLCAnswerToCommandDoneIsAnError;
                        }
                        break;
                    }
                }

                // A nonzero code is accepted only in the remote-node case flagged above, and even
                // then the code is still handed back through pNackErrorCode.
                return pNackErrorCode == 0 ? true : lContinueAfterRemoteError;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs after the base check succeeds and decides which protocol the PLC answers. FINS is
        /// tried first on every port type; on a serial port a failed FINS model query falls back to
        /// CMODE, while on Ethernet it ends the validation with false. The model read here is
        /// cached in _PLCModel, which the FINS area commands use to look up area codes. Any
        /// exception yields false.
        /// </summary>
        public override bool ValidateConnection()
        {
            bool lOk = false;
            try
            {
                lOk = base.ValidateConnection();
                if (lOk)
                {
                    // Reset so that only a successful model query below can make the validation
                    // pass.
                    lOk = false;
                    if (_PortType == E_OmronCommunicationPortType.EthernetTCP) //See Omron Manual: W421 Section 3-2-4
                    {
                        // On TCP a handshake frame is sent through _ClientSocket and one reply is
                        // read, with TimeOutOnReceive as the receive timeout. The reply content is
                        // not used, but a timeout throws and makes the whole validation false.
                        _ClientSocket.SendTo(new SPMessage(E_SPMessageStringMode.HexView, "46494E530000000C000000000000000000000000").MsgByteArray, _ServerEndPoint);
                        _ClientSocket.ReceiveTimeout = TimeOutOnReceive;
                        byte[] lBuffer = new byte[_ClientSocket.ReceiveBufferSize];
                        _ClientSocket.ReceiveFrom(lBuffer, ref _ServerEndPoint); //dati ricevuti: 54494E53000000100000000100000002000000000000007B46C9
                        //per semplicità, non uso la risposta a questo comando
                    }

                    // Forcing FINS before the refresh makes the framing, word limits and
                    // _FinsStopHeaderPosition match FINS for the model query that follows.
                    _CommunicationProtocol = E_OmronCommunicationProtocol.FINS;
                    RefreshVariablesByProtocol(); //per valutare se il modello supporta il protocollo FINS

                    _PLCModel = FINSGetPLCModel();
                    _BothCommunicationProtocolAvailable = false;
                    if (_PLCModel.eResult == E_MessageResult.Ok)
                    {
                        _BothCommunicationProtocolAvailable = _PortType == E_OmronCommunicationPortType.SerialPort;
                        lOk = true;
                    }
                    else if (_PortType == E_OmronCommunicationPortType.SerialPort)
                    {
                        _BothCommunicationProtocolAvailable = false;
                        // Serial fallback: switching to CMODE and refreshing rebuilds MsgAddress
                        // without the FINS header, and the CMODE model query then decides the
                        // result. The protocol stays CMODE afterwards even if this query also
                        // fails.
                        _CommunicationProtocol = E_OmronCommunicationProtocol.CMODE;
                        RefreshVariablesByProtocol(); //per valutare se il modello supporta il protocollo CMODE
                        _PLCModel = CMODEGetPLCModel();
                        lOk = _PLCModel.eResult == E_MessageResult.Ok;
                    }

                    // The Monitor check runs only after a successful protocol probe. A failed
                    // status read fails the validation, but the validation result does not depend
                    // on the outcome of ChangePLCStatusMode.
                    if (lOk && _SetMonitorModeAtConnection)
                    {
                        OmronGetPLCStatusModeResult lGetPLCStatusResult = GetPLCStatusMode();
                        if (lGetPLCStatusResult.eResult == E_MessageResult.Ok)
                        {
                            if (lGetPLCStatusResult.PLCStatusMode != E_PLCStatusMode.Monitor)
                            {
                                ChangePLCStatusMode(E_PLCStatusMode.Monitor);
                            }
                        }
                        else
                        {
                            lOk = false;
                        }
                    }
                }
            }
            catch
            {
                lOk = false;
            }
            return lOk;
        }

        /// <summary>
        /// Each time this hook runs it bumps the FINS SID through IncrementSIDOnHeader; any
        /// exception is swallowed here.
        /// </summary>
        protected override void OnExecuteSendMessageStart()
        {
            try
            {
                IncrementSIDOnHeader();
            }
            catch
            {
            }
        }

        /// <summary>
        /// On TCP only, writes the number of bytes after the first 8 into bytes 4 to 7 of the
        /// outgoing frame. BitConverter returns the least significant byte first on little-endian
        /// machines, so index 7 - i puts the most significant byte first. Example: a 34-byte frame
        /// gives 26 = 0x1A, and bytes 4 to 7 become 00 00 00 1A. UDP frames are left unchanged.
        /// </summary>
        protected override void BeforeSendMessage(ref SPMessage pSendMessage)
        {
            try
            {
                if (_PortType == E_OmronCommunicationPortType.EthernetTCP)
                {
                    // The frame needs at least 8 bytes; with fewer, writing index 7 throws
                    // IndexOutOfRangeException, which is rethrown.
                    int lFinsDataLenght = pSendMessage.MsgByteArray.Length - 8;
                    byte[] lLenghtByteArray = BitConverter.GetBytes(lFinsDataLenght);

                    for (int i = 0; i < 4; i++)
                    {
                        pSendMessage.MsgByteArray[7 - i] = lLenghtByteArray[i];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool BothCommunicationProtocolAvailable
        {
            get => _BothCommunicationProtocolAvailable;
            set => _BothCommunicationProtocolAvailable = value;
        }

        public int PLCUnitNumber
        {
            get => _PLCUnitNumber;
            set
            {
                // Setting the unit number rebuilds MsgAddress and the other framing fields at
                // once, without a reopen.
                _PLCUnitNumber = value;
                RefreshVariablesByProtocol();
            }
        }

        public E_OmronCommunicationProtocol CommunicationProtocol
        {
            get => _CommunicationProtocol;
            // The internal setter changes only the field. Unlike SetCommunicationProtocol, it
            // neither checks the port type nor refreshes, so the framing keeps the old protocol
            // until the next RefreshVariablesByProtocol.
            internal set => _CommunicationProtocol = value;
        }

        public E_OmronCommunicationPortType PortType
        {
            get => _PortType;
            set
            {
                // Setting PortType switches only CommunicationMode. The framing, word limits and
                // socket settings follow at the next RefreshVariablesByProtocol, which each
                // OpenConnection overload runs.
                _PortType = value;
                switch (_PortType)
                {
                case E_OmronCommunicationPortType.SerialPort:
                    {
                        CommunicationMode = E_CommunicationMode.SerialPort;
                        break;
                    }
                case E_OmronCommunicationPortType.EthernetTCP:
                case E_OmronCommunicationPortType.EthernetUDP:
                    {
                        CommunicationMode = E_CommunicationMode.Socket;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For FINS framing, a replaced header reaches MsgAddress only at the next refresh, which
        /// also overwrites its DA1 and SA1.
        /// </summary>
        public OmronFINSHeader FINSHeader
        {
            get => _FINSHeader;
            set => _FINSHeader = value;
        }

        /// <summary>
        /// The FINS area commands read PLCModel from this object to pick area codes and offsets, so
        /// replacing it changes their lookups.
        /// </summary>
        public OmronGetPLCModelResult PLCModel
        {
            get => _PLCModel;
            set => _PLCModel = value;
        }

        public int MaxWriteWords
        {
            get => _MaxWriteWords;
            set => _MaxWriteWords = value;
        }

        public int MaxReadWords
        {
            get => _MaxReadWords;
            set => _MaxReadWords = value;
        }

        public bool SetMonitorModeAtConnection
        {
            get => _SetMonitorModeAtConnection;
            set => _SetMonitorModeAtConnection = value;
        }

        /// ------------------------------------------------------------------------
        /// <summary>
        ///  Default: FINS
        /// </summary>
        /// <param name="pProtocol">Use E_OmronCommunicationProtocol.FINS [Default] or E_OmronCommunicationProtocol.CMODE.</param>
        /// ------------------------------------------------------------------------
        public void SetCommunicationProtocol(E_OmronCommunicationProtocol pProtocol)
        {

            // The protocol changes only on a serial port. On Ethernet, or when pProtocol is
            // already the current one, the call does nothing and reports nothing.
            try
            {
                // Ok dipende cosa vorrei utilizzare
                if (pProtocol != _CommunicationProtocol && _PortType == E_OmronCommunicationPortType.SerialPort)
                {
                    _CommunicationProtocol = pProtocol;
                    RefreshVariablesByProtocol();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

         /// ------------------------------------------------------------------------
        /// <summary>
        /// Update Variables if PLC Unit number is changed.
        /// </summary>
        /// ------------------------------------------------------------------------
        public void RefreshVariablesByProtocol()
        {
            try
            {
                // Rebuilds everything that depends on port type, protocol and unit number: string
                // mode, CRC settings, word limits, FINS node bytes, MsgStart, MsgAddress and
                // MsgStop, socket settings and _FinsStopHeaderPosition. A _PortType outside the
                // three cases handled leaves all of them untouched.
                switch (_PortType)
                {
                case E_OmronCommunicationPortType.SerialPort:
                    {
                        //Configurazione comune

                        _SPStringMode = E_SPMessageStringMode.Normal;
                        CRCType = E_CrcType.CRCXor;
                        ControlCRCOnReceive = false;

                        CommunicationMode = E_CommunicationMode.SerialPort;

                        switch (_CommunicationProtocol)
                        {
                        case E_OmronCommunicationProtocol.FINS:
                            {
                                // Serial FINS has its own word limits, which replace whatever
                                // MaxReadWords and MaxWriteWords held.
                                _MaxReadWords = OmronConstant.SYSWAYMaxReadWords;
                                _MaxWriteWords = OmronConstant.SYSWAYMaxWriteWords;

                                //FINS/SYSWAY Comunicazione seriale:
                                _FINSHeader.DA1 = 0;
                                _FINSHeader.SA1 = 0;

                                // The serial FINS address text is the two-character unit number,
                                // then 'FA0', then the FINS header string. IncrementSIDOnHeader
                                // later rewrites the last two characters of this text.
                                MsgAddress = new SPMessage(_SPStringMode, Conversion.ResizeHexString(_PLCUnitNumber.ToString(), 2) + "FA0" + _FINSHeader.HeaderString);
                                MsgStop = new SPMessage(_SPStringMode, "*\r");
                                MsgStart = new SPMessage(_SPStringMode, "@");
                                // In serial FINS replies the data starts at the address length
                                // plus 9. Example: with a 25-character MsgAddress the data starts
                                // at index 34, and the end code sits at 30 to 33.
                                _FinsStopHeaderPosition = (MsgAddress.MsgString.Length + 9);

                                break;
                            }

                        case E_OmronCommunicationProtocol.CMODE:
                            {
                                // CMODE limits replace the FINS ones; the FINS header fields and
                                // _FinsStopHeaderPosition keep their last values.
                                _MaxReadWords = OmronConstant.CMODEMaxReadWords;
                                _MaxWriteWords = OmronConstant.CMODEMaxWriteWords;

                                //C-MODE
                                MsgAddress = new SPMessage(_SPStringMode, Conversion.ResizeHexString(_PLCUnitNumber.ToString(), 2));
                                MsgStop = new SPMessage(_SPStringMode, "*\r");
                                MsgStart = new SPMessage(_SPStringMode, "@");

                                //Ovviamente _FinsStopHeaderPosition non serve qui
                                break;
                            }
                        }

                        break;
                    }
                case E_OmronCommunicationPortType.EthernetUDP:
                case E_OmronCommunicationPortType.EthernetTCP:
                    {
                        // Both Ethernet types use hex-view strings and no CRC.
                        // _CommunicationProtocol is not changed here.
                        _SPStringMode = E_SPMessageStringMode.HexView;

                        //Configurazione comune
                        _FINSHeader.DA1 = 0;
                        base.CRCType = E_CrcType.NoCRC;
                        ControlCRCOnReceive = false;
                        CommunicationMode = E_CommunicationMode.Socket;

                        switch (_PortType)
                        {
                        case E_OmronCommunicationPortType.EthernetUDP:
                            {
                                _MaxReadWords = OmronConstant.ETHERNETDirectMaxReadWords;
                                _MaxWriteWords = OmronConstant.ETHERNETDirectMaxWriteWords;

                                _FINSHeader.SA1 = 115;

                                // On Ethernet MsgAddress is the FINS header string alone, so
                                // PLCUnitNumber plays no part in the frame.
                                MsgAddress = new SPMessage(_SPStringMode, _FINSHeader.HeaderString);
                                MsgStop = new SPMessage(_SPStringMode, "");
                                MsgStart = new SPMessage(_SPStringMode, "");

                                SocketSettings.protocolType = ProtocolType.Udp;
                                SocketSettings.socketType = SocketType.Dgram;

                                // The data starts at the header length plus 8 on both Ethernet
                                // types. Example: a 20-character header gives 28.
                                _FinsStopHeaderPosition = (MsgAddress.MsgString.Length + 8);

                                break;
                            }

                        case E_OmronCommunicationPortType.EthernetTCP:
                            {
                                _MaxReadWords = OmronConstant.ETHERNETNetworkMaxReadWords;
                                _MaxWriteWords = OmronConstant.ETHERNETNetworkMaxWriteWords;

                                _FINSHeader.SA1 = 239;

                                MsgAddress = new SPMessage(_SPStringMode, _FINSHeader.HeaderString);
                                MsgStop = new SPMessage(_SPStringMode, "");
                                // A 16-byte start block for TCP; indexes 4 to 7 of the outgoing
                                // frame are the bytes that BeforeSendMessage rewrites with the
                                // length.
                                MsgStart = new SPMessage(_SPStringMode, new byte[] { 70, 73, 78, 83, 0, 0, 0, 1, 0, 0, 0, 2, 0, 0, 0, 0 }); //"46494E53000000010000000200000000"

                                SocketSettings.protocolType = ProtocolType.Tcp;
                                SocketSettings.socketType = SocketType.Stream;

                                _FinsStopHeaderPosition = (MsgAddress.MsgString.Length + 8);

                                break;
                            }
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The single entry for reading words. Requests above _MaxReadWords are split into
        /// consecutive chunks read by recursive calls; smaller ones go to the CMODE or FINS reader
        /// for the current protocol. A count of zero or less is refused with
        /// CmdRequestDataParametersNotValid, and exceptions become RunRimeError in the result.
        /// </summary>
        public OmronReadAreaResult ReadArea(OmronReadAreaArgs pReadArea)
        {
            OmronReadAreaResult lReadAreaResult = new OmronReadAreaResult();
            try
            {
                if (pReadArea.NOfWords > _MaxReadWords)
                {
                    int lAddressShift = 0;
                    bool lIsFirstIterationResultOk = true;

                    // Example with _MaxReadWords 30 and 70 words from address 100: the chunks are
                    // (100, 30), (130, 30) and (160, 10). No chunk exceeds the limit, so the
                    // recursive call never splits again. The loop stops after the first chunk
                    // whose result is not Ok.
                    while (lAddressShift < pReadArea.NOfWords && lIsFirstIterationResultOk != false)
                    {
                        int lNOfWords = _MaxReadWords;
                        if (lAddressShift + lNOfWords > pReadArea.NOfWords)
                        {
                            lNOfWords = pReadArea.NOfWords - lAddressShift;
                        }

                        OmronReadAreaArgs lReadAreaArgs = new OmronReadAreaArgs(pReadArea.eAreaType, pReadArea.StartingAddress + lAddressShift, lNOfWords);

                        OmronReadAreaResult lReadAreaResultTemp = ReadArea(lReadAreaArgs);

                        lIsFirstIterationResultOk = (lReadAreaResultTemp.eResult == E_MessageResult.Ok);

                        // The status and message fields are overwritten on each pass, so the final
                        // result carries the last chunk tried, which after a failure is that
                        // chunk's error.
                        lReadAreaResult.eResult = lReadAreaResultTemp.eResult;
                        lReadAreaResult.MsgDataMasterSend = lReadAreaResultTemp.MsgDataMasterSend;
                        lReadAreaResult.MsgDataSlaveResponse = lReadAreaResultTemp.MsgDataSlaveResponse;
                        lReadAreaResult.MsgFullMasterSend = lReadAreaResultTemp.MsgFullMasterSend;
                        lReadAreaResult.MsgFullSlaveResponse = lReadAreaResultTemp.MsgFullSlaveResponse;
                        lReadAreaResult.NackErrorCode = lReadAreaResultTemp.NackErrorCode;
                        lReadAreaResult.NumberOfSends = lReadAreaResultTemp.NumberOfSends;
                        lReadAreaResult.RunTimeException = lReadAreaResultTemp.RunTimeException;

                        // Words from each chunk are appended in address order, including whatever
                        // the failing chunk returned.
                        lReadAreaResult.WordList.AddRange(lReadAreaResultTemp.WordList);
                        lAddressShift += _MaxReadWords;
                    }
                }
                else if (pReadArea.NOfWords > 0)
                {
                    switch (_CommunicationProtocol)
                    {
                    case E_OmronCommunicationProtocol.CMODE:
                        {
                            lReadAreaResult = CMODEReadArea(pReadArea);
                            break;
                        }
                    case E_OmronCommunicationProtocol.FINS:
                        {
                            lReadAreaResult = FINSReadArea(pReadArea);
                            break;
                        }
                    }
                }
                else
                {
                    lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                    lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataParametersNotValid;
                }
            }
            catch (Exception ex)
            {
                lReadAreaResult.eResult = E_MessageResult.RunRimeError;
                lReadAreaResult.RunTimeException = ex;
            }
            return lReadAreaResult;
        }

        /// <summary>
        /// Reads for an IOmronReadableArea, which supplies the request through GetReadAreaArgs and
        /// receives the outcome. On Ok the result goes to FromReadAreaResult; a false return turns
        /// both the result and the area into a CmdExecMsgResultParamsNotValid NACK with CmdExecuted
        /// false. Any other result reaches the area through FromSendMessageResult.
        /// </summary>
        public OmronReadAreaResult ReadArea(IOmronReadableArea pReadableArea)
        {
            OmronReadAreaResult lReadAreaResult = new OmronReadAreaResult();
            try
            {
                OmronReadAreaArgs lArgs = pReadableArea.GetReadAreaArgs();
                lReadAreaResult = ReadArea(lArgs);

                if (lReadAreaResult.eResult == E_MessageResult.Ok)
                {
                    if (pReadableArea.FromReadAreaResult(lReadAreaResult) == false)
                    {
                        lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                        lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;

                        pReadableArea.eResult = E_MessageResult.NACKResponse;
                        pReadableArea.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                        pReadableArea.CmdExecuted = false;
                    }
                }
                else
                {
                    pReadableArea.FromSendMessageResult(lReadAreaResult);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by the area's own methods, mark both the
                // returned result and the area as RunRimeError.
                lReadAreaResult.eResult = E_MessageResult.RunRimeError;
                lReadAreaResult.RunTimeException = ex;
                pReadableArea.eResult = E_MessageResult.RunRimeError;
                pReadableArea.RunTimeException = ex;
                pReadableArea.CmdExecuted = false;
            }

            return lReadAreaResult;
        }

        /// <summary>
        /// Mirrors ReadArea for writes. Lists above _MaxWriteWords are sent in slices, an empty
        /// list is refused with CmdRequestDataParametersNotValid, and the rest go to CMODEWriteArea
        /// or FINSWriteArea. Only the last slice's SendMessageResult is returned.
        /// </summary>
        public SendMessageResult WriteArea(OmronWriteAreaArgs pWriteArea)
        {
            SendMessageResult lWriteAreaResult = new SendMessageResult();
            try
            {
                if (pWriteArea.WordList.Count > _MaxWriteWords)
                {
                    int lAddressShift = 0;
                    bool lIsFirstIterationResultOk = true;

                    while (lAddressShift < pWriteArea.WordList.Count && lIsFirstIterationResultOk != false)
                    {
                        // Each slice asks GetSubMemoryWordList for _MaxWriteWords words from the
                        // current offset and writes them at StartingAddress plus that offset.
                        // Example with limit 40 and 100 words: offsets 0, 40 and 80, and the last
                        // call asks for 40 from offset 80. Writing stops at the first slice that
                        // is not Ok, and the slices already sent stay written.
                        MemoryWordList lTempWordList = pWriteArea.WordList.GetSubMemoryWordList(lAddressShift, _MaxWriteWords);
                        OmronWriteAreaArgs lWriteAreaArgs = new OmronWriteAreaArgs(pWriteArea.eAreaType, pWriteArea.StartingAddress + lAddressShift, lTempWordList);

                        lWriteAreaResult = WriteArea(lWriteAreaArgs);

                        lIsFirstIterationResultOk = (lWriteAreaResult.eResult == E_MessageResult.Ok);

                        lAddressShift += _MaxWriteWords;
                    }
                }
                else if (pWriteArea.WordList.Count > 0)
                {
                    switch (_CommunicationProtocol)
                    {
                    case E_OmronCommunicationProtocol.CMODE:
                        {
                            lWriteAreaResult = CMODEWriteArea(pWriteArea);
                            break;
                        }
                    case E_OmronCommunicationProtocol.FINS:
                        {
                            lWriteAreaResult = FINSWriteArea(pWriteArea);
                            break;
                        }
                    }
                }
                else
                {
                    lWriteAreaResult.eResult = E_MessageResult.NACKResponse;
                    lWriteAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataParametersNotValid;
                }
            }
            catch (Exception ex)
            {
                lWriteAreaResult.eResult = E_MessageResult.RunRimeError;
                lWriteAreaResult.RunTimeException = ex;
            }
            return lWriteAreaResult;
        }

        /// <summary>
        /// Unlike the readable-area overload, nothing is written back into pWriteableArea; the
        /// outcome appears only in the returned result.
        /// </summary>
        public SendMessageResult WriteArea(IOmronWriteableArea pWriteableArea)
        {
            SendMessageResult lWriteAreaResult = new SendMessageResult();
            try
            {
                OmronWriteAreaArgs lArgs = pWriteableArea.GetWriteAreaArgs();
                lWriteAreaResult = WriteArea(lArgs);
            }
            catch (Exception ex)
            {
                lWriteAreaResult.eResult = E_MessageResult.RunRimeError;
                lWriteAreaResult.RunTimeException = ex;
            }

            return lWriteAreaResult;
        }

        /// <summary>
        /// Delegates with an empty string, which the overload replaces with its default text.
        /// </summary>
        public OmronTestCommunicationResult TestCommunication()
        {
            return TestCommunication("");
        }

        /// <summary>
        /// In serial CMODE, sends a 'TS' echo and compares the reply. In every other combination
        /// pTestString is not sent, and a successful FINS status-mode read counts as a pass.
        /// Exceptions give RunRimeError with TestResult false.
        /// </summary>
        public OmronTestCommunicationResult TestCommunication(string pTestString)
        {
            OmronTestCommunicationResult lRetValue = new OmronTestCommunicationResult();
            try
            {
                // The default text is substituted before either branch, so TestString is never
                // empty in the result.
                if (pTestString == "")
                {
                    pTestString = "SAMPLE COMPANY";
                }

                if (_PortType == E_OmronCommunicationPortType.SerialPort && _CommunicationProtocol == E_OmronCommunicationProtocol.CMODE)
                {
                    string lCompleteString = "TS" + pTestString;

                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lCompleteString);

                    // RepeatSend is lowered to 1 for this single message and restored once
                    // SendMessage returns.
                    int lOldRepeatSend = RepeatSend;
                    RepeatSend = 1;

                    lRetValue = OmronTestCommunicationResult.FromSendMessageResult(SendMessage(lSendMessage));
                    lRetValue.TestString = pTestString;
                    RepeatSend = lOldRepeatSend;
                    // CheckIfValidData gives every 'TS' reply a nonzero code, so a NACK comes back
                    // here even when the echo arrives. This block turns it into Ok and moves one
                    // count from NackErrors to ExecutedMSG in MSGDiagnostic, so the counters
                    // record the exchange as executed.
                    if (lRetValue.eResult == E_MessageResult.NACKResponse) //A volte con OmronCP40E, capita che la risposta non arriva
                    {
                        lRetValue.NackErrorCode = 0;
                        lRetValue.eResult = E_MessageResult.Ok;
                        MSGDiagnostic.NackErrors -= 1;
                        MSGDiagnostic.ExecutedMSG += 1;
                    }
                    if (lRetValue.eResult == E_MessageResult.Ok)
                    {
                        // TestResult is true only if the reply data contains 'TS' followed by the
                        // test text; a converted NACK whose reply lacks the echo gives false.
                        lRetValue.TestResult = lRetValue.MsgDataSlaveResponse.MsgString.Contains(lCompleteString);
                    }
                }
                else
                {
                    // This path calls FINSGetPLCStatusMode directly, whatever
                    // _CommunicationProtocol holds.
                    OmronGetPLCStatusModeResult lGetPLCStatusModeResult = FINSGetPLCStatusMode();
                    lRetValue.TestString = pTestString;
                    lRetValue.eResult = lGetPLCStatusModeResult.eResult;
                    if (lGetPLCStatusModeResult.eResult == E_MessageResult.Ok)
                    {
                        lRetValue.TestResult = true;
                    }
                    else
                    {
                        lRetValue.TestResult = false;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.TestResult = false;
                lRetValue.TestString = pTestString;
            }

            return lRetValue;
        }

        /// <summary>
        /// Dispatches to the CMODE or FINS status reader for the current protocol. An exception
        /// outside those readers gives RunRimeError with an Undefined mode.
        /// </summary>
        public OmronGetPLCStatusModeResult GetPLCStatusMode()
        {
            OmronGetPLCStatusModeResult lRetValue = new OmronGetPLCStatusModeResult();
            try
            {
                switch (_CommunicationProtocol)
                {
                case E_OmronCommunicationProtocol.CMODE:
                    {
                        lRetValue = CMODEGetPLCStatusMode();
                        break;
                    }
                case E_OmronCommunicationProtocol.FINS:
                    {
                        lRetValue = FINSGetPLCStatusMode();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.PLCStatusMode = E_PLCStatusMode.Undefined;
            }
            return lRetValue;
        }

        public OmronGetPLCModelResult GetPLCModel()
        {
            OmronGetPLCModelResult lRetValue = new OmronGetPLCModelResult();
            try
            {
                switch (_CommunicationProtocol)
                {
                case E_OmronCommunicationProtocol.CMODE:
                    {
                        lRetValue = CMODEGetPLCModel();
                        break;
                    }
                case E_OmronCommunicationProtocol.FINS:
                    {
                        lRetValue = FINSGetPLCModel();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            // Unlike the other dispatchers, the result is also stored in _PLCModel even when it
            // failed, and the FINS area lookups use that stored model from then on.
            _PLCModel = lRetValue;
            return lRetValue;
        }

        /// <summary>
        /// The CMODE path refuses modes other than Monitor, Run and Program, while the FINS path
        /// maps any other mode to Monitor.
        /// </summary>
        public SendMessageResult ChangePLCStatusMode(E_PLCStatusMode pNewPLCMode)
        {
            SendMessageResult lRetValue = new SendMessageResult();
            try
            {
                switch (_CommunicationProtocol)
                {
                case E_OmronCommunicationProtocol.CMODE:
                    {
                        lRetValue = CMODEChangePLCStatusMode(pNewPLCMode);
                        break;
                    }
                case E_OmronCommunicationProtocol.FINS:
                    {
                        lRetValue = FINSChangePLCStatusMode(pNewPLCMode);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            return lRetValue;
        }

        /// <summary>
        /// Builds the CMODE write text from the area's write command, the starting address text and
        /// the words' PLCCommunicationString. An area without a CMODE write command gives
        /// CmdRequestNotSupportedByOmronFINSCModeCompatibility; an address or count rejected by
        /// OmronAddressNOfWordsStrings gives CmdRequestDataAddressesNotValid. In either case no
        /// message is sent.
        /// </summary>
        public SendMessageResult CMODEWriteArea(OmronWriteAreaArgs pWriteArea)
        {
            SendMessageResult lWriteAreaResult = new SendMessageResult();
            try
            {
                PLCAreaType lArea = PLCAreas.Item(pWriteArea.eAreaType);
                if (lArea.CModeWriteAreaCommand != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lArea.CModeWriteAreaCommand);

                    OmronAddressNOfWordsStrings lStartingAddressString = new OmronAddressNOfWordsStrings(pWriteArea.StartingAddress, pWriteArea.WordList.Count);
                    if (lStartingAddressString.Succesful)
                    {
                        // Only StartingAddressString is sent here, while CMODEReadArea sends
                        // CompleteString.
                        lSendMessage.Add(new SPMessage(_SPStringMode, lStartingAddressString.StartingAddressString));
                        lSendMessage.Add(new SPMessage(_SPStringMode, pWriteArea.WordList.PLCCommunicationString));

                        lWriteAreaResult = SendMessage(lSendMessage);
                    }
                    else
                    {
                        lWriteAreaResult.eResult = E_MessageResult.NACKResponse;
                        lWriteAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataAddressesNotValid;
                    }
                }
                else
                {
                    lWriteAreaResult.eResult = E_MessageResult.NACKResponse;
                    lWriteAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lWriteAreaResult.eResult = E_MessageResult.RunRimeError;
                lWriteAreaResult.RunTimeException = ex;
            }
            return lWriteAreaResult;
        }

        /// <summary>
        /// Sends the area's CMODE read command followed by CompleteString for the address and
        /// count, then decodes the reply data after its first 6 characters into WordList. The
        /// refusal codes match CMODEWriteArea.
        /// </summary>
        public OmronReadAreaResult CMODEReadArea(OmronReadAreaArgs pReadArea)
        {
            OmronReadAreaResult lReadAreaResult = new OmronReadAreaResult();
            try
            {
                PLCAreaType lArea = PLCAreas.Item(pReadArea.eAreaType);
                if (lArea.CModeReadAreaCommand != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lArea.CModeReadAreaCommand);

                    OmronAddressNOfWordsStrings lStartingAddressString = new OmronAddressNOfWordsStrings(pReadArea.StartingAddress, pReadArea.NOfWords);
                    if (lStartingAddressString.Succesful)
                    {
                        lSendMessage.Add(new SPMessage(_SPStringMode, lStartingAddressString.CompleteString));

                        lReadAreaResult = OmronReadAreaResult.FromSendMessageResult(SendMessage(lSendMessage));

                        if (lReadAreaResult.eResult == E_MessageResult.Ok)
                        {
                            string lResponseString = lReadAreaResult.MsgDataSlaveResponse.MsgString;
                            // The reply data must be longer than 6 characters and must decode to
                            // exactly NOfWords words; otherwise the Ok result becomes a
                            // CmdExecMsgResultParamsNotValid NACK. Example: asking for 3 words and
                            // decoding 2 fails, even though the PLC answered.
                            if (lResponseString.Length > 6)
                            {
                                lReadAreaResult.WordList.SetPLCCommunicationString(lResponseString.Substring(6, lResponseString.Length - 6));
                                if (lReadAreaResult.WordList.Count != pReadArea.NOfWords)
                                {
                                    lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                                    lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                                }
                            }
                            else
                            {
                                lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                                lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                            }
                        }
                    }
                    else
                    {
                        lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                        lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataAddressesNotValid;
                    }
                }
                else
                {
                    lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                    lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lReadAreaResult.eResult = E_MessageResult.RunRimeError;
                lReadAreaResult.RunTimeException = ex;
            }
            return lReadAreaResult;
        }

        /// <summary>
        /// Sends 'MS' and passes the two 2-character fields at indexes 6 and 8 of the reply data to
        /// FromCMODEBytes.
        /// </summary>
        public OmronGetPLCStatusModeResult CMODEGetPLCStatusMode()
        {
            OmronGetPLCStatusModeResult lRetValue = new OmronGetPLCStatusModeResult();
            try
            {
                SPMessage lSendMessage = new SPMessage(_SPStringMode, "MS");
                lRetValue = OmronGetPLCStatusModeResult.FromSendMessageResult(SendMessage(lSendMessage));
                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    string lResponseMessage = lRetValue.MsgDataSlaveResponse.MsgString;
                    // A reply shorter than 10 characters keeps eResult Ok but leaves the mode
                    // Undefined, so callers must check PLCStatusMode as well. ValidateConnection
                    // would then ask for Monitor, because Undefined differs from Monitor.
                    if (lResponseMessage.Length >= 10)
                    {
                        lRetValue.FromCMODEBytes(lResponseMessage.Substring(6, 2), lResponseMessage.Substring(8, 2));
                    }
                    else
                    {
                        lRetValue.PLCProgramAreaSize = E_PLCProgramAreaSize.Undefined;
                        lRetValue.PLCStatusMode = E_PLCStatusMode.Undefined;
                        lRetValue.UMWriteProtected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.PLCStatusMode = E_PLCStatusMode.Undefined;
            }
            return lRetValue;
        }

        /// <summary>
        /// Sends 'MM' and decodes the 2 characters at index 6. A reply shorter than 8 characters
        /// keeps eResult Ok with PLCModel Undefined, which ValidateConnection still accepts as a
        /// successful CMODE probe, since it checks only eResult.
        /// </summary>
        public OmronGetPLCModelResult CMODEGetPLCModel()
        {
            OmronGetPLCModelResult lRetValue = new OmronGetPLCModelResult();
            try
            {
                SPMessage lSendMessage = new SPMessage(_SPStringMode, "MM");
                lRetValue = OmronGetPLCModelResult.FromSendMessageResult(SendMessage(lSendMessage));
                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    string lResponseMessage = lRetValue.MsgDataSlaveResponse.MsgString;
                    if (lResponseMessage.Length >= 8)
                    {
                        lRetValue.FromCMODEByte(lResponseMessage.Substring(6, 2));
                    }
                    else
                    {
                        lRetValue.PLCModel = E_PLCModelCode.Undefined;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.PLCModel = E_PLCModelCode.Undefined;
            }
            return lRetValue;
        }

        /// <summary>
        /// Sends 'MF01' when pErrorClear is true and 'MF00' otherwise, then reads 8 hex characters
        /// from index 6 as the error double word. A reply shorter than 14 characters keeps eResult
        /// Ok with ErrorDoubleWord 0.
        /// </summary>
        public OmronGetPLCErrorResult CMODEGetPLCError(bool pErrorClear)
        {
            OmronGetPLCErrorResult lRetValue = new OmronGetPLCErrorResult();
            try
            {
                string lTempString = "";
                if (pErrorClear)
                {
                    lTempString = "01";
                }
                else
                {
                    lTempString = "00";
                }
                SPMessage lSendMessage = new SPMessage(_SPStringMode, "MF" + lTempString);
                lRetValue = OmronGetPLCErrorResult.FromSendMessageResult(SendMessage(lSendMessage));
                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    string lResponseMessage = lRetValue.MsgDataSlaveResponse.MsgString;
                    if (lResponseMessage.Length >= 14)
                    {
                        lRetValue.FromHexDoubleWord(lResponseMessage.Substring(6, 8));
                    }
                    else
                    {
                        lRetValue.ErrorDoubleWord = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.ErrorDoubleWord = 0;
            }
            return lRetValue;
        }

        /// <summary>
        /// Maps the mode to its CMODE code and sends 'SC' plus that code; for example Run sends
        /// 'SC03'. Any other mode, Undefined included, is refused with
        /// CmdRequestNotSupportedByOmronFINSCModeCompatibility without sending.
        /// </summary>
        public SendMessageResult CMODEChangePLCStatusMode(E_PLCStatusMode pNewPLCMode)
        {
            SendMessageResult lRetValue = new SendMessageResult();
            try
            {
                string lTempString = "";

                switch (pNewPLCMode)
                {
                case E_PLCStatusMode.Monitor:
                    {
                        lTempString = "02";
                        break;
                    }
                case E_PLCStatusMode.Run:
                    {
                        lTempString = "03";
                        break;
                    }
                case E_PLCStatusMode.Program:
                    {
                        lTempString = "00";
                        break;
                    }
                }
                if (lTempString != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, "SC" + lTempString);
                    lRetValue = SendMessage(lSendMessage);
                }
                else
                {
                    lRetValue.eResult = E_MessageResult.NACKResponse;
                    lRetValue.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            return lRetValue;
        }

        /// <summary>
        /// Builds the FINS write text from the MEMORY_AREA_WRITE command, the area's word-memory
        /// code for the current model, the address and count, and then the word data. Area codes
        /// come from PLCAreas.Item with _PLCModel.PLCModel, so the model read by ValidateConnection
        /// or GetPLCModel decides them. An empty command or area code gives
        /// CmdRequestNotSupportedByOmronFINSCModeCompatibility.
        /// </summary>
        public SendMessageResult FINSWriteArea(OmronWriteAreaArgs pWriteArea)
        {
            SendMessageResult lWriteAreaResult = new SendMessageResult();
            try
            {
                PLCAreaType lArea = PLCAreas.Item(pWriteArea.eAreaType, _PLCModel.PLCModel);
                string lAreaCommand = OmronConstant.FinsCommand(E_OmronFinsCommands.MEMORY_AREA_WRITE);
                if (lAreaCommand != "" && lArea.FinsCurrentModelAreaCode.WordMemory != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lAreaCommand + lArea.FinsCurrentModelAreaCode.WordMemory);

                    // The model's AddressOffset is added before encoding; for example,
                    // StartingAddress 100 with an offset of 10 is sent as address 110.
                    OmronAddressNOfWordsStrings lStartingAddressString = new OmronAddressNOfWordsStrings(pWriteArea.StartingAddress + lArea.FinsCurrentModelAreaCode.AddressOffset, pWriteArea.WordList.Count, E_OmronCommunicationProtocol.FINS);
                    if (lStartingAddressString.Succesful)
                    {
                        lSendMessage.Add(new SPMessage(_SPStringMode, lStartingAddressString.CompleteString));
                        lSendMessage.Add(new SPMessage(_SPStringMode, pWriteArea.WordList.PLCCommunicationString));

                        lWriteAreaResult = SendMessage(lSendMessage);
                    }
                    else
                    {
                        lWriteAreaResult.eResult = E_MessageResult.NACKResponse;
                        lWriteAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataAddressesNotValid;
                    }
                }
                else
                {
                    lWriteAreaResult.eResult = E_MessageResult.NACKResponse;
                    lWriteAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lWriteAreaResult.eResult = E_MessageResult.RunRimeError;
                lWriteAreaResult.RunTimeException = ex;
            }
            return lWriteAreaResult;
        }

        /// <summary>
        /// Same request layout as FINSWriteArea, with MEMORY_AREA_READ and no data.
        /// </summary>
        public OmronReadAreaResult FINSReadArea(OmronReadAreaArgs pReadArea)
        {
            OmronReadAreaResult lReadAreaResult = new OmronReadAreaResult();
            try
            {
                PLCAreaType lArea = PLCAreas.Item(pReadArea.eAreaType, _PLCModel.PLCModel);
                string lAreaCommand = OmronConstant.FinsCommand(E_OmronFinsCommands.MEMORY_AREA_READ);

                if (lAreaCommand != "" && lArea.FinsCurrentModelAreaCode.WordMemory != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lAreaCommand + lArea.FinsCurrentModelAreaCode.WordMemory);

                    OmronAddressNOfWordsStrings lStartingAddressString = new OmronAddressNOfWordsStrings(pReadArea.StartingAddress + lArea.FinsCurrentModelAreaCode.AddressOffset, pReadArea.NOfWords, E_OmronCommunicationProtocol.FINS);
                    if (lStartingAddressString.Succesful)
                    {
                        lSendMessage.Add(new SPMessage(_SPStringMode, lStartingAddressString.CompleteString));
                        lReadAreaResult = OmronReadAreaResult.FromSendMessageResult(SendMessage(lSendMessage));

                        if (lReadAreaResult.eResult == E_MessageResult.Ok)
                        {
                            string lResponseString = lReadAreaResult.MsgDataSlaveResponse.MsgString;
                            // Words start at _FinsStopHeaderPosition in the reply data. The reply
                            // must be strictly longer than that and must decode to exactly
                            // NOfWords words, otherwise the result is
                            // CmdExecMsgResultParamsNotValid.
                            if (lResponseString.Length > _FinsStopHeaderPosition)
                            {
                                lReadAreaResult.WordList.SetPLCCommunicationString(lResponseString.Substring(_FinsStopHeaderPosition, lResponseString.Length - _FinsStopHeaderPosition));

                                if (lReadAreaResult.WordList.Count != pReadArea.NOfWords)
                                {
                                    lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                                    lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                                }
                            }
                            else
                            {
                                lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                                lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                            }
                        }
                    }
                    else
                    {
                        lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                        lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataAddressesNotValid;
                    }
                }
                else
                {
                    lReadAreaResult.eResult = E_MessageResult.NACKResponse;
                    lReadAreaResult.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lReadAreaResult.eResult = E_MessageResult.RunRimeError;
                lReadAreaResult.RunTimeException = ex;
            }
            return lReadAreaResult;
        }

        /// <summary>
        /// Sends CPU_UNIT_STATUS_READ and takes the mode from the 2 hex characters after the first
        /// two of the reply data. Codes other than Program, Monitor and Run map to Undefined.
        /// </summary>
        public OmronGetPLCStatusModeResult FINSGetPLCStatusMode()
        {
            OmronGetPLCStatusModeResult lRetValue = new OmronGetPLCStatusModeResult();
            try
            {
                SPMessage lSendMessage = new SPMessage(_SPStringMode, OmronConstant.FinsCommand(E_OmronFinsCommands.CPU_UNIT_STATUS_READ));
                lRetValue = OmronGetPLCStatusModeResult.FromSendMessageResult(SendMessage(lSendMessage));

                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    // This reader does not decode program size or write protection; it sets them
                    // to Undefined and false.
                    lRetValue.PLCProgramAreaSize = E_PLCProgramAreaSize.Undefined;
                    lRetValue.UMWriteProtected = false;

                    // There is no length check here: a reply too short for this Substring throws,
                    // and the result becomes RunRimeError.
                    int lPLCStatusMode = int.Parse(lRetValue.MsgDataSlaveResponse.MsgString.Substring(_FinsStopHeaderPosition + 2, 2), System.Globalization.NumberStyles.HexNumber);
                    switch ((E_FINSPLCStatusMode)lPLCStatusMode)
                    {
                    case E_FINSPLCStatusMode.Program:
                        {
                            lRetValue.PLCStatusMode = E_PLCStatusMode.Program;
                            break;
                        }
                    case E_FINSPLCStatusMode.Monitor:
                        {
                            lRetValue.PLCStatusMode = E_PLCStatusMode.Monitor;
                            break;
                        }
                    case E_FINSPLCStatusMode.Run:
                        {
                            lRetValue.PLCStatusMode = E_PLCStatusMode.Run;
                            break;
                        }
                    default:
                        {
                            lRetValue.PLCStatusMode = E_PLCStatusMode.Undefined;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.PLCStatusMode = E_PLCStatusMode.Undefined;
            }

            return lRetValue;
        }

        /// <summary>
        /// Sends CPU_UNIT_DATA_READ and decodes 40 hex characters from _FinsStopHeaderPosition into
        /// a 20-character text. It trims that text and keeps it in PLCModelFullString, then picks
        /// the first E_PLCModelCode name that has a part contained in the text.
        /// </summary>
        public OmronGetPLCModelResult FINSGetPLCModel()
        {
            OmronGetPLCModelResult lRetValue = new OmronGetPLCModelResult();
            try
            {
                SPMessage lSendMessage = new SPMessage(_SPStringMode, OmronConstant.FinsCommand(E_OmronFinsCommands.CPU_UNIT_DATA_READ));
                lRetValue = OmronGetPLCModelResult.FromSendMessageResult(SendMessage(lSendMessage));

                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    string lResponseMessage = lRetValue.MsgDataSlaveResponse.MsgString;
                    // This check covers only 8 characters; a reply shorter than
                    // _FinsStopHeaderPosition + 40 makes Substring throw, which ends as
                    // RunRimeError.
                    if (lResponseMessage.Length >= 8)
                    {
                        string lTempString = "";
                        for (int i = 0; i < 20; i++)
                        {
                            // Each pair of hex characters becomes one char; for example '41' gives
                            // 0x41, which is 'A'.
                            lTempString = lTempString + (char)int.Parse(lResponseMessage.Substring(_FinsStopHeaderPosition + 2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        lTempString = lTempString.Trim();

                        if (lTempString != "")
                        {
                            lRetValue.PLCModelFullString = lTempString;
                            lTempString = lTempString.ToUpper();
                            lRetValue.PLCModel = E_PLCModelCode.Undefined;
                            var lEnumNames = Enum.GetNames(typeof(E_PLCModelCode));
                            // Walks the enum names in declaration order and splits each on '_';
                            // the first name with any part found in the upper-cased text wins.
                            // Example: a name X_Y matches a text containing X or Y, so earlier
                            // names take priority when several match. If nothing matches, PLCModel
                            // stays Undefined while eResult stays Ok.
                            for (int i = 0; i < lEnumNames.Length && lRetValue.PLCModel == E_PLCModelCode.Undefined; i++)
                            {
                                var lEnumNameParts = lEnumNames[i].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < lEnumNameParts.Length && lRetValue.PLCModel == E_PLCModelCode.Undefined; j++)
                                {
                                    if (lTempString.Contains(lEnumNameParts[j].ToUpper()))
                                    {
                                        lRetValue.PLCModel = (E_PLCModelCode)System.Enum.Parse(typeof(E_PLCModelCode), lEnumNames[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            lRetValue.PLCModelFullString = "";
                            lRetValue.PLCModel = E_PLCModelCode.Undefined;
                        }
                    }
                    else
                    {
                        lRetValue.PLCModel = E_PLCModelCode.Undefined;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
                lRetValue.PLCModel = E_PLCModelCode.Undefined;
            }

            return lRetValue;
        }

        /// <summary>
        /// Run sends CHANGE_TO_RUN_OR_MONITOR with data '04', Program sends CHANGE_TO_PROGRAM with
        /// no data, and Monitor sends CHANGE_TO_RUN_OR_MONITOR with '02'. 'FFFF' always sits
        /// between the command and the data; for example Run sends the command text followed by
        /// 'FFFF04'.
        /// </summary>
        public SendMessageResult FINSChangePLCStatusMode(E_PLCStatusMode pNewPLCMode)
        {
            SendMessageResult lRetValue = new SendMessageResult();
            try
            {
                string lStringCmd = "";
                string lStringDataSection = "";

                switch (pNewPLCMode)
                {
                case E_PLCStatusMode.Run:
                    {
                        lStringCmd = OmronConstant.FinsCommand(E_OmronFinsCommands.CHANGE_TO_RUN_OR_MONITOR);
                        lStringDataSection = "04";
                        break;
                    }
                case E_PLCStatusMode.Program:
                    {
                        lStringCmd = OmronConstant.FinsCommand(E_OmronFinsCommands.CHANGE_TO_PROGRAM);
                        lStringDataSection = "";
                        break;
                    }
                // Undefined and any other value fall here and request Monitor, whereas the CMODE
                // path refuses them.
                case E_PLCStatusMode.Monitor:
                default:
                    {
                        lStringCmd = OmronConstant.FinsCommand(E_OmronFinsCommands.CHANGE_TO_RUN_OR_MONITOR);
                        lStringDataSection = "02";
                        break;
                    }
                }

                SPMessage lSendMessage = new SPMessage(_SPStringMode, lStringCmd + "FFFF" + lStringDataSection);
                lRetValue = SendMessage(lSendMessage);
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            return lRetValue;
        }

        /// <summary>
        /// Fills NOfWords words from StartingAddress with a single value. The request uses
        /// MEMORY_AREA_FILL with the model's area code, address and count as in FINSWriteArea,
        /// followed by one word taken from a one-item MemoryWordList. There is no protocol check,
        /// so it builds FINS text whatever _CommunicationProtocol holds.
        /// </summary>
        public SendMessageResult FINSFillArea(OmronFillAreaArgs pFillArea)
        {
            SendMessageResult lRetValue = new SendMessageResult();
            try
            {
                PLCAreaType lArea = PLCAreas.Item(pFillArea.eAreaType, _PLCModel.PLCModel);
                string lAreaCommand = OmronConstant.FinsCommand(E_OmronFinsCommands.MEMORY_AREA_FILL);
                if (lAreaCommand != "" && lArea.FinsCurrentModelAreaCode.WordMemory != "")
                {
                    SPMessage lSendMessage = new SPMessage(_SPStringMode, lAreaCommand + lArea.FinsCurrentModelAreaCode.WordMemory);

                    OmronAddressNOfWordsStrings lStartingAddressString = new OmronAddressNOfWordsStrings(pFillArea.StartingAddress + lArea.FinsCurrentModelAreaCode.AddressOffset, pFillArea.NOfWords, E_OmronCommunicationProtocol.FINS);
                    if (lStartingAddressString.Succesful)
                    {
                        lSendMessage.Add(new SPMessage(_SPStringMode, lStartingAddressString.CompleteString));

                        MemoryWordList lWrListTemp = new MemoryWordList();
                        lWrListTemp.Add(new MemoryWord(pFillArea.WordValue));

                        // HexStringValue is used here, whereas the write paths use
                        // PLCCommunicationString.
                        lSendMessage.Add(new SPMessage(_SPStringMode, lWrListTemp.HexStringValue));

                        lRetValue = SendMessage(lSendMessage);
                    }
                    else
                    {
                        lRetValue.eResult = E_MessageResult.NACKResponse;
                        lRetValue.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestDataAddressesNotValid;
                    }
                }
                else
                {
                    lRetValue.eResult = E_MessageResult.NACKResponse;
                    lRetValue.NackErrorCode = (int)E_DriverInternalNackCodes.CmdRequestNotSupportedByOmronFINSCModeCompatibility;
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            return lRetValue;
        }

        /// <summary>
        /// Under FINS, advances the service ID and writes it as two hex characters over the last
        /// two characters of MsgAddress. This relies on those characters being the SID slot of the
        /// header string. Under CMODE nothing changes, and an exception leaves the previous text in
        /// place.
        /// </summary>
        private void IncrementSIDOnHeader()
        {
            try
            {
                if (_CommunicationProtocol == E_OmronCommunicationProtocol.FINS) //fins
                {
                    _FINSHeader.SID = _FINSHeader.SID + 1;
                    // Wraps from 255 to 0: 255 + 1 = 256 exceeds 255 and is reset, so the SID
                    // always fits in two hex characters.
                    if (_FINSHeader.SID > 255)
                    {
                        _FINSHeader.SID = 0;
                    }
                    MsgAddress.MsgString = MsgAddress.MsgString.Substring(0, MsgAddress.MsgString.Length - 2) + Conversion.GetHexStringFromInt(_FINSHeader.SID, 2);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends CLOCK_READ and parses seven 2-character fields from _FinsStopHeaderPosition: year,
        /// month, day, hour, minute, second and day of week.
        /// </summary>
        public OmronGetPLCClockDateTimeResult FINSGetPLCClockDateTime()
        {
            OmronGetPLCClockDateTimeResult lRetValue = new OmronGetPLCClockDateTimeResult();
            try
            {
                SPMessage lSendMessage = new SPMessage(_SPStringMode, OmronConstant.FinsCommand(E_OmronFinsCommands.CLOCK_READ));

                lRetValue = OmronGetPLCClockDateTimeResult.FromSendMessageResult(SendMessage(lSendMessage));

                if (lRetValue.eResult == E_MessageResult.Ok)
                {
                    string lResponseString = lRetValue.MsgDataSlaveResponse.MsgString;

                    // The reply needs 14 characters of data; a shorter one becomes a
                    // CmdExecMsgResultParamsNotValid NACK.
                    if (lResponseString.Length >= _FinsStopHeaderPosition + 14)
                    {
                        // int.Parse reads each pair as decimal digits, so '07' gives 7, and a pair
                        // containing a hex letter throws and ends as RunRimeError. Year keeps only
                        // its two digits. Day of week is cast straight to System.DayOfWeek, where
                        // 0 is Sunday.
                        lRetValue.Year = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition, 2));
                        lRetValue.Month = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 2, 2));
                        lRetValue.Day = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 4, 2));
                        lRetValue.Hour = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 6, 2));
                        lRetValue.Minute = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 8, 2));
                        lRetValue.Second = int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 10, 2));
                        lRetValue.DayOfWeek = (DayOfWeek)int.Parse(lResponseString.Substring(_FinsStopHeaderPosition + 12, 2));
                    }
                    else
                    {
                        lRetValue.eResult = E_MessageResult.NACKResponse;
                        lRetValue.NackErrorCode = (int)E_DriverInternalNackCodes.CmdExecMsgResultParamsNotValid;
                    }
                }
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }

            return lRetValue;
        }

        /// <summary>
        /// Uses this machine's local time at the moment of the call.
        /// </summary>
        public SendMessageResult FINSWritePLCClockDateTime()
        {
            return FINSWritePLCClockDateTime(DateTime.Now);
        }

        public SendMessageResult FINSWritePLCClockDateTime(DateTime pDateTime)
        {
            SendMessageResult lRetValue = new SendMessageResult();
            try
            {
                string lCmdStr = OmronConstant.FinsCommand(E_OmronFinsCommands.CLOCK_WRITE);
                // The data is 14 digits: yyMMddHHmmss, then '0', then the .NET day of week (0 for
                // Sunday up to 6). This is the same layout FINSGetPLCClockDateTime reads back.
                string lDataString = pDateTime.ToString("yyMMddHHmmss") + "0" + ((int)pDateTime.DayOfWeek).ToString();

                SPMessage lSendMessage = new SPMessage(_SPStringMode, lCmdStr + lDataString);
                lRetValue = SendMessage(lSendMessage);
            }
            catch (Exception ex)
            {
                lRetValue.eResult = E_MessageResult.RunRimeError;
                lRetValue.RunTimeException = ex;
            }
            return lRetValue;
        }
    }
}
