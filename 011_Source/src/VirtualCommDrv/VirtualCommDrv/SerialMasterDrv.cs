/*
 * Drives a master on either a serial line or a client socket. It wraps a payload in start,
 * address, check and stop bytes, writes it, and can wait for the slave's reply and check it,
 * retrying a set number of times. Every SendMessage overload ends in ExecuteSendMessage, which
 * builds the frame, waits for the inter-frame gap and writes. It then calls GetResponse to collect
 * bytes and ProcessSlaveResponse to strip the framing, verify the check bytes through CalculateCRC
 * and validate the data. The link is described by _CommunicationMode, _ShouldBeOpened, the
 * SerialPort and the socket fields; an OpenConnection overload must succeed first, and
 * ResetSerialPort reopens only while _ShouldBeOpened is set. Protected virtual hooks let a derived
 * protocol rewrite frames, validate the link and judge replies, while diagnostic counters and a
 * CommunicationError event report outcomes.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;


namespace VelvoVex
{
    public class SerialMasterDrv  : System.IDisposable, IMasterDrv 
    {
        #region Variables.......................
        #region Private 
        /// <summary>
        /// Chooses the algorithm in CalculateCRC; it is set only through CRCType, whose setter also
        /// refreshes _CRCLenght.
        /// </summary>
        private E_CrcType _CRCType;

        /// <summary>
        /// Number of check bytes that sit just before the stop bytes of a reply. GetCRCLenght keeps
        /// it in step with _CRCType, but the CRCLenght setter can overwrite it independently.
        /// </summary>
        private int _CRCLenght;

        /// <summary>
        /// When true in serial mode, a send is refused with SlaveNotDetected unless the CTS line is
        /// held; in socket mode it has no effect.
        /// </summary>
        private bool _ControlSlaveConnectionBeforeSend;
        /// <summary>
        /// These four flags mirror which SerialPort events currently have handlers. The Raise*
        /// setters compare against them so a handler is never attached twice or detached when
        /// absent.
        /// </summary>
        private bool _RaiseSPDataReceivedEvent;
        private bool _RaiseSPError;
        private bool _RaiseSPPinChangedEvent;
        private bool _RaiseSPDisposedEvent;
        private bool _IsBusy;
        /// <summary>
        /// Set by a successful OpenConnection and cleared by CloseConnection. It decides whether
        /// ResetSerialPort may reopen the link, and in socket mode it is all that IsOpen reports.
        /// </summary>
        private bool _ShouldBeOpened;
        #endregion

        #region Protected
        /// <summary>
        /// True only while an OpenConnection overload runs ValidateConnection;
        /// CheckCommunicationError raises no event during that window.
        /// </summary>
        protected bool _ValidatingConnection;
        protected E_CommunicationMode _CommunicationMode;
        /// <summary>
        /// Created by OpenConnection(int) in socket mode and recreated by ResetSerialPort, which
        /// closes the previous instance first.
        /// </summary>
        protected Socket _ClientSocket;
        /// <summary>
        /// Built from the socket settings on open. ReceiveFrom overwrites it with the sender of
        /// each received datagram, and later SendTo calls and TCP reconnects use that value.
        /// </summary>
        protected EndPoint _ServerEndPoint;
        /// <summary>
        /// String mode handed to every SPMessage created here; the SPStringMode setter also pushes
        /// it into the four framing messages.
        /// </summary>
        protected E_SPMessageStringMode _SPStringMode;
        #endregion
        #endregion
        #region Properties....................
        #region Public
        /// <summary>
        /// Starts as a SerialPort with the library's default settings. Any handlers attached by the
        /// Raise* properties belong to whichever instance this field held at that moment.
        /// </summary>
        private SerialPort _SP = new SerialPort();
        /// <summary>
        /// Start bytes open every sent frame; a reply's first bytes are accepted only if they match
        /// these, in order.
        /// </summary>
        private SPMessage _MsgStart = new SPMessage();
        /// <summary>
        /// Address bytes follow the start bytes in each sent frame; they are not stripped from
        /// replies, so they remain in the returned data.
        /// </summary>
        private SPMessage _MsgAddress = new SPMessage();
        /// <summary>
        /// Stop bytes close every sent frame; when non-empty, they also mark the end of a serial
        /// reply.
        /// </summary>
        private SPMessage _MsgStop = new SPMessage();
        /// <summary>
        /// Holds the payload of the most recent send, because ExecuteSendMessage overwrites it, so
        /// the argument-less SendMessage overloads resend that payload.
        /// </summary>
        private SPMessage _MsgData = new SPMessage();

        /// <summary>
        /// Milliseconds of silence after the last byte before GetResponse gives NoAnswer; twice
        /// this value caps the whole wait, measured from the start of GetResponse.
        /// </summary>
        private int _TimeOutOnReceive = 300;
        /// <summary>
        /// Minimum gap in milliseconds between the last byte seen and the next write. It is also
        /// the silence that ends a serial reply that has no stop bytes.
        /// </summary>
        private int _TimeInterFrame = 50;
        private int _TimeInterChar = 40;
        /// <summary>
        /// Maximum write attempts per send, and also the number of reopen tries after an
        /// UnauthorizedAccessException; with zero or less, no write happens at all.
        /// </summary>
        private int _RepeatSend = 3;
        private bool _ControlCRCOnReceive = true;
        /// <summary>
        /// When true, OnSPDataReceived is detached for the span of GetResponse so that it cannot
        /// take reply bytes from the port.
        /// </summary>
        private bool _DisableReceivedEventInGetResponse = true;
        /// <summary>
        /// Counters updated by ExecuteSendMessage: SentMSG once per call, and the outcome counters
        /// once per attempt.
        /// </summary>
        private SPDiagnostic _MSGDiagnostic = new SPDiagnostic();
        /// <summary>
        /// Shared timestamp for send and receive. It is stamped when a frame is written and when
        /// each reply byte is read, and the next write waits TimeInterFrame beyond it.
        /// </summary>
        private DateTime _LastCharTime = DateTime.Now;
        /// <summary>
        /// Serialises each write attempt against the others and against ResetSerialPort.
        /// </summary>
        private object _LockObject = new object() ;
        /// <summary>
        /// Last status reported through CommunicationError; because it starts at Restored, the
        /// first event fires only when a result maps to a different status.
        /// </summary>
        private E_CommunicationErrorStatus _CommunicationErrorStatus = E_CommunicationErrorStatus.Restored;
        protected VSocketSettings _SocketSettings=new VSocketSettings();
        #endregion
        #region Control....................
        /// <summary>
        /// Calls the virtual OnInitializeClass, which by default attaches the pin-changed handler.
        /// A derived override runs before the derived constructor's own body.
        /// </summary>
        public SerialMasterDrv()
        {
            OnInitializeClass();
        }
        
        /// <summary>
        /// The setter only writes the flag and opens nothing; it still changes what IsOpen reports
        /// in socket mode and whether ResetSerialPort acts.
        /// </summary>
        public bool ShouldBeOpened
        {
            get
            {
                return _ShouldBeOpened;
            }
            set 
            {
                _ShouldBeOpened = value;
            }
        }
        /// <summary>
        /// Replacing the port here does not move handlers attached by the Raise* properties; only
        /// OpenConnection(SerialPort) re-attaches the pin-changed handler around its swap.
        /// </summary>
        public virtual SerialPort SP
        {
            get
            {
                return _SP;
            }
            set
            {
                _SP = value;
            }
        }
        /// <summary>
        /// Read straight from the port; SerialPort throws InvalidOperationException when the port
        /// is closed.
        /// </summary>
        public virtual Boolean CtsHolding
        {
            get
            {
                return _SP.CtsHolding;
            }
        }
        public virtual Boolean CDHolding
        {
            get
            {
                return _SP.CDHolding;
            }
        }
        public virtual SPMessage MsgStart
        {
            get
            {
                return _MsgStart;
            }
            set
            {
                _MsgStart = value;
            }
        }
        public virtual SPMessage MsgAddress
        {
            get
            {
                return _MsgAddress;
            }
            set
            {
                _MsgAddress = value;
            }
        }
        public virtual SPMessage MsgStop
        {
            get
            {
                return _MsgStop;
            }
            set
            {
                _MsgStop = value;
            }
        }
        public virtual SPMessage MsgData
        {
            get
            {
                return _MsgData;
            }
            set
            {
                _MsgData = value;
            }
        }
        /// <summary>
        /// Assigning a type also recomputes _CRCLenght, so a manual CRCLenght value has to be set
        /// after this, not before.
        /// </summary>
        public virtual E_CrcType CRCType
        {
            get
            {
                return _CRCType;
            }
            set
            {
                _CRCType = value;
                GetCRCLenght();
            }
        }
        public virtual int TimeOutOnReceive
        {
            get
            {
                return _TimeOutOnReceive;
            }
            set
            {
                _TimeOutOnReceive = value;
            }
        }
        public virtual int TimeInterFrame
        {
            get
            {
                return _TimeInterFrame;
            }
            set
            {
                _TimeInterFrame = value;
            }
        }
        public virtual int TimeInterChar
        {
            get
            {
                return _TimeInterChar;
            }
            set
            {
                _TimeInterChar = value;
            }
        }
        public virtual int RepeatSend
        {
            get
            {
                return _RepeatSend;
            }
            set
            {
                _RepeatSend = value;
            }
        }
        public virtual Boolean ControlCRCOnReceive
        {
            get
            {
                return _ControlCRCOnReceive;
            }
            set
            {
                _ControlCRCOnReceive = value;
            }
        }
        /// <summary>
        /// Used by CheckIfValidCRC and GetDataSlaveResponseMsg to locate and strip the check bytes;
        /// it is overwritten whenever CRCType is assigned.
        /// </summary>
        public virtual int CRCLenght
        {
            get
            {
                return _CRCLenght;
            }
            set
            {
                _CRCLenght = value;
            }
        }
        public virtual Boolean ControlSlaveConnectionBeforeSend
        {
            get
            {
                return _ControlSlaveConnectionBeforeSend;
            }
            set
            {
                _ControlSlaveConnectionBeforeSend = value;
            }
        }
        public virtual Boolean DisableReceivedEventInGetResponse
        {
            get
            {
                return _DisableReceivedEventInGetResponse;
            }
            set
            {
                _DisableReceivedEventInGetResponse = value;
            }
        }
        
        /// <summary>
        /// Attaches or detaches OnSPDisposed on the current _SP only when the value actually
        /// changes, so repeated assignments of true leave a single handler.
        /// </summary>
        public virtual Boolean RaiseSPDisposedEvent
        {
            get
            {
                return _RaiseSPDisposedEvent;
            }
            set
            {
                if(_RaiseSPDisposedEvent != value)
                {
                    if (value == true)
                    {
                        _SP.Disposed += new EventHandler(OnSPDisposed);
                    }
                    else
                    {
                        _SP.Disposed -= new EventHandler(OnSPDisposed);
                    }
                }
                _RaiseSPDisposedEvent = value;
            }
        }
        /// <summary>
        /// Same toggle pattern for DataReceived; GetResponse may detach and reattach this handler
        /// on its own while it reads a reply.
        /// </summary>
        public virtual Boolean RaiseSPDataReceivedEvent
        {
            get
            {
                return _RaiseSPDataReceivedEvent;
            }
            set
            {
                if(_RaiseSPDataReceivedEvent != value)
                {
                    if (value == true)
                    {
                        _SP.DataReceived += new SerialDataReceivedEventHandler(OnSPDataReceived);
                    }
                    else
                    {
                        _SP.DataReceived -= new SerialDataReceivedEventHandler(OnSPDataReceived);
                    }
                }
                _RaiseSPDataReceivedEvent = value;
            }
        }
        /// <summary>
        /// Same toggle pattern for ErrorReceived; OnSPErrorReceived is empty here, so only an
        /// override does anything with these events.
        /// </summary>
        public virtual Boolean RaiseSPError
        {
            get
            {
                return _RaiseSPError;
            }
            set
            {
                if(_RaiseSPError != value)
                {
                    if (value == true)
                    {
                        _SP.ErrorReceived += new SerialErrorReceivedEventHandler(OnSPErrorReceived);
                    }
                    else
                    {
                        _SP.ErrorReceived -= new SerialErrorReceivedEventHandler(OnSPErrorReceived);
                    }
                } 
                _RaiseSPError = value;
            }
        }
        /// <summary>
        /// Enabled by OnInitializeClass; OpenConnection(SerialPort) switches it off and back on so
        /// that the handler moves to the new port.
        /// </summary>
        public virtual Boolean RaiseSPPinChangedEvent
        {
            get
            {
                return _RaiseSPPinChangedEvent;
            }
            set
            {
                if(_RaiseSPPinChangedEvent != value)
                {
                    if (value == true)
                    {
                        _SP.PinChanged += new SerialPinChangedEventHandler(OnSPPinChanged);
                    }
                    else
                    {
                        _SP.PinChanged -= new SerialPinChangedEventHandler(OnSPPinChanged);
                    }
                }
                _RaiseSPPinChangedEvent = value;
            }
        }
        public SPDiagnostic MSGDiagnostic
        {
            get
            {
                return _MSGDiagnostic;
            }
            set
            {
                _MSGDiagnostic = value;
            }
        }
        /// <summary>
        /// The meaning depends on the mode: serial mode gives the port name, socket mode gives the
        /// port number as decimal text, and any other mode gives an empty string.
        /// </summary>
        public string PortName
        {
            get
            {
                String Result;
                Result = "";
                switch (_CommunicationMode)
                {
                    case E_CommunicationMode.SerialPort :
                        Result = _SP.PortName;
                    break;
                    case E_CommunicationMode.Socket :
                        Result = _SocketSettings.port.ToString ();
                    break;
                }
                
                return Result;
            }
            set 
            {
                try
                {
                    switch (_CommunicationMode)
                    {
                        case E_CommunicationMode.SerialPort :
                            _SP.PortName = value;
                            break;
                        case E_CommunicationMode.Socket :
                            // int.Parse throws FormatException or OverflowException for text that
                            // is not a valid number, and the exception reaches the caller.
                            _SocketSettings.port = int.Parse (value);
                            break ;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }
        /// <summary>
        /// In serial mode "COM7" yields 7. A name that still fails to parse after "COM" is removed,
        /// such as a device path, yields 0 because the catch absorbs the parse error.
        /// </summary>
        public int PortNumber
        {
            get 
            {
                int Result ;
                try 
                {
                    switch (_CommunicationMode )
                    {
                        case E_CommunicationMode.SerialPort :
                            Result = int.Parse (_SP.PortName.Replace ("COM", "").Trim());
                        break;
                        case E_CommunicationMode.Socket: 
                            Result = _SocketSettings.port;
                        break;
                        default:
                            Result = 0 ;
                        break;
                           
                    }
                }
                catch 
                {
                    Result = 0;
                }
                return Result;
            }
            set
            {
                try
                {
                    switch (_CommunicationMode)
                    {
                        case E_CommunicationMode.SerialPort :
                            // Assigning 5 sets the serial port name to "COM5"; SerialPort rejects
                            // a name change while the port is open, and that exception is
                            // rethrown.
                            _SP.PortName = "COM" + value.ToString();
                        break;
                        case E_CommunicationMode.Socket :
                            _SocketSettings.port  = value ;
                        break ;
                    }

                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// In socket mode this returns _ShouldBeOpened rather than any state of the socket itself.
        /// </summary>
        public  virtual Boolean  IsOpen
        {
            get
            {
                bool  Result=false ;
                try
                {
                    switch (_CommunicationMode)
                    {
                        case E_CommunicationMode.SerialPort : Result = _SP.IsOpen; break;
                        case E_CommunicationMode.Socket : Result = _ShouldBeOpened ; break ;
                    }
                }
                catch
                {
                    Result = false;
                }
                return Result;
                
            }
        }
        /// <summary>
        /// The mode can change only while the link is neither flagged nor actually open. While
        /// open, assigning the current mode is accepted and a different one throws
        /// InvalidOperationException. OpenConnection(VSocketSettings) and
        /// OpenConnection(VConnectionSettings) write the field directly and skip this check.
        /// </summary>
        public E_CommunicationMode CommunicationMode
        {
            get 
            {
                return _CommunicationMode ;
            }
            set 
            {
                try
                {
                    if (_ShouldBeOpened == false && IsOpen == false)
                    {
                        _CommunicationMode = value;
                    }
                    else
                    {
                        if (value != _CommunicationMode)
                        {
                            throw (new InvalidOperationException());
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        

        public VSocketSettings SocketSettings
        {
            get 
            {
                return _SocketSettings;
            }
            set 
            {

                _SocketSettings = value;
            }
        }
        /// <summary>
        /// Stores the mode and copies it into the four framing messages; exceptions from those
        /// copies are ignored, so the field is updated in any case.
        /// </summary>
        public E_SPMessageStringMode SPStringMode
        {
            get
            {
                return _SPStringMode;
            }
            set
            {
                _SPStringMode = value;
                try
                {
                    _MsgAddress.StringMode = value;
                    _MsgStart.StringMode = value;
                    _MsgStop.StringMode = value;
                    _MsgData.StringMode = value;
                }
                catch
                {
                }
            }
        }
        #endregion
        #endregion
        #region Events.........................
        /// <summary>
        /// SlaveConnectionChanged is raised from OnSPPinChanged when CTS changes;
        /// CommunicationError is raised by CheckCommunicationError when the derived status changes.
        /// </summary>
        public event SlaveConnectionChangedEventHandler SlaveConnectionChanged;
        public event CommunicationErrorEventHandler CommunicationError;
        
        #endregion
        #region Methods.........................
        #region Protected...............
        private void SetBusy()
        {
            _IsBusy = true;
        }
        private void ResetBusy()
        {
            _IsBusy = false;
        }
        private void WaitNotBusy()
        {
            do
            {
            }
            while (_IsBusy);
        }
        /// <summary>
        /// Ejecuta el envio del mensaje
        /// </summary>
        /// <param name="pMsgData"></param>
        /// <param name="pProcessSlaveResponse"></param>
        /// <returns></returns>
        protected virtual SendMessageResult ExecuteSendMessage(SPMessage pMsgData,bool pProcessSlaveResponse)
        {
                        
            // Passes pIsPrimary as true so that one reopen-and-retry pass is allowed. The inner
            // overload catches its own errors, so what reaches this catch comes from
            // CheckCommunicationError, for example a throwing CommunicationError handler, and is
            // returned as RunRimeError.
            try
            {
                return ExecuteSendMessage (pMsgData ,pProcessSlaveResponse,true);
                
            }
            catch (Exception ex)
            {
                SendMessageResult rReturn = new SendMessageResult();
                rReturn.eResult = E_MessageResult.RunRimeError ;
                rReturn.RunTimeException=ex;
                return rReturn ;
            }
        }
        /// <summary>
        /// pIsPrimary is false only for the single retry made after a successful reopen, which
        /// stops a second UnauthorizedAccessException from starting another reopen round.
        /// </summary>
        protected virtual SendMessageResult ExecuteSendMessage(SPMessage pMsgData, bool pProcessSlaveResponse,bool pIsPrimary)
        {
            SendMessageResult rReturn = new SendMessageResult(); 
            try
            {
                OnExecuteSendMessageStart(); //Evento que define la ejecución e inicio del envio
                bool isExecuted;
                // When the link is closed, ResetSerialPort is tried; it returns false unless
                // _ShouldBeOpened is set, and that leads to SPNotAvailable.
                isExecuted = IsOpen; //Se comprueba que el puerto esté abierto
                if (isExecuted == false)
                {
                    isExecuted = ResetSerialPort(); //Se vuelve a abrir
                }
                if (isExecuted)
                {
                    bool SendOk;
                    SendOk = false;
                    // CTS gating applies only to the serial port; sockets always pass this step.
                    if (_ControlSlaveConnectionBeforeSend && _CommunicationMode ==E_CommunicationMode.SerialPort )
                    {
                        SendOk = _SP.CtsHolding;
                    }
                    else
                    {
                        SendOk = true;
                    }
                    if (SendOk)
                    {
                        SendOk = false;
                        // Counted once per call, while the outcome counters below count every
                        // attempt, so their sum can exceed SentMSG.
                        _MSGDiagnostic.SentMSG++;
                        SPMessage MsgTransmit;
                        SPMessage MsgCRC;
                        MsgTransmit = new SPMessage(_SPStringMode);
                        MsgCRC = new SPMessage(_SPStringMode);
                        // Storing the payload here makes the MsgData property and the
                        // argument-less SendMessage overloads reflect the last payload sent.
                        _MsgData = pMsgData;
                        // The frame is built as start, address, data, then check bytes, then stop.
                        // BeforeProcessCRCOnSendMessage may rewrite it before the check bytes are
                        // computed.
                        MsgTransmit.Add(_MsgStart);
                        MsgTransmit.Add(_MsgAddress);
                        MsgTransmit.Add(_MsgData);

                        BeforeProcessCRCOnSendMessage(ref MsgTransmit);

                        // CalculateCRC receives what GetMsgByteArray returns when given the
                        // start-delimiter length, and its result goes before the stop bytes; with
                        // NoCRC the result is empty and nothing is added.
                        MsgCRC.MsgByteArray = CalculateCRC(MsgTransmit.GetMsgByteArray(_MsgStart.MsgByteArray.Length));
                        MsgTransmit.Add(MsgCRC);
                        MsgTransmit.Add(_MsgStop);
                        // The copies are taken before BeforeSendMessage runs, so the result
                        // records the frame as built here, not any rewrite that the hook makes.
                        rReturn.MsgDataMasterSend = _MsgData.Clone();
                        rReturn.MsgFullMasterSend = MsgTransmit.Clone();

                        BeforeSendMessage(ref MsgTransmit);


                        // Attempts repeat until one succeeds or _RepeatSend is used up, and
                        // eResult keeps the last attempt's outcome. With _RepeatSend 3, a NoAnswer
                        // followed by Ok gives NumberOfSends 2, one NoAnswerErrors, one
                        // ExecutedMSG and eResult Ok.
                        rReturn.NumberOfSends = 0;
                        while (SendOk == false && rReturn.NumberOfSends < _RepeatSend)
                        {
                            lock (_LockObject )
                            {
                                rReturn.NumberOfSends += 1;
                                // Waits in a loop until TimeInterFrame has passed since
                                // _LastCharTime. If the last byte arrived at time t and the gap is
                                // 50 ms, the write starts no earlier than t+50 ms.
                                do
                                {
                                }
                                while (DateTime.Now < _LastCharTime.AddMilliseconds(_TimeInterFrame));

                                if (_CommunicationMode == E_CommunicationMode.SerialPort )
                                {
                                    // Discards stale input so that GetResponse sees only bytes
                                    // arriving after this write.
                                    if (SP.BytesToRead > 0)
                                    {
                                        SP.ReadExisting();
                                    }
                                }

                                // Stamped at the write, so that even without reading a reply, the
                                // next attempt or send waits TimeInterFrame from now.
                                _LastCharTime = DateTime.Now;
                                switch (_CommunicationMode)
                                {
                                    case E_CommunicationMode.SerialPort :
                                        SP.Write(MsgTransmit.MsgByteArray, 0, MsgTransmit.MsgByteArray.Length);
                                    break;
                                    case E_CommunicationMode.Socket : 
                                        _ClientSocket.SendTo(MsgTransmit.MsgByteArray, _ServerEndPoint);
                                    break;
                                }
                                if (pProcessSlaveResponse)
                                {
                                    // GetResponse only gathers bytes; ProcessSlaveResponse then
                                    // decides between Ok, CRCError, NACKResponse and RunRimeError
                                    // and fills in the data part.
                                    ReceiveMessageResult respSR = GetResponse();
                                    // The raw reply is kept even when the attempt fails, so a
                                    // caller can inspect partial or corrupt bytes.
                                    rReturn.MsgFullSlaveResponse = respSR.MsgFullSlaveResponse;
                                    if (respSR.eResult == E_MessageResult.Ok)
                                    {
                                        if (ProcessSlaveResponse(ref rReturn))
                                        {
                                            rReturn.eResult = E_MessageResult.Ok;
                                            SendOk = true;
                                        }
                                    }
                                    else
                                    {
                                        rReturn.eResult = respSR.eResult;
                                        rReturn.RunTimeException = respSR.RunTimeException;
                                    }
                                }
                                else
                                {
                                    // When no reply is wanted, a single write counts as success.
                                    SendOk = true;
                                    rReturn.eResult = E_MessageResult.Ok;
                                }
                                switch (rReturn.eResult)
                                {
                                    case E_MessageResult.Ok:
                                        _MSGDiagnostic.ExecutedMSG += 1;
                                        break;
                                    case E_MessageResult.CRCError:
                                        _MSGDiagnostic.CRCErrors += 1;
                                        break;
                                    case E_MessageResult.NACKResponse:
                                        _MSGDiagnostic.NackErrors += 1;
                                        break;
                                    case E_MessageResult.NoAnswer:
                                        _MSGDiagnostic.NoAnswerErrors += 1;
                                        break;
                                    case E_MessageResult.SPNotAvailable:
                                    case E_MessageResult.SlaveNotDetected:
                                    case E_MessageResult.RunRimeError:
                                        _MSGDiagnostic.OtherErrors += 1;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when CTS is low; no write is made and no diagnostic counter
                        // changes.
                        rReturn.eResult = E_MessageResult.SlaveNotDetected;
                    }


                }
                else
                {
                    // The link was neither open nor reopened; no write is made and no counter
                    // changes.
                    rReturn.eResult = E_MessageResult.SPNotAvailable;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Reopen tries sleep before each ResetSerialPort call. With _RepeatSend 3 they
                // sleep 10 ms, then 20 ms, then 30 ms, stopping early at the first success. A
                // successful reopen leads to one repeat of the whole send; failure returns
                // RunRimeError with this exception.
                if (pIsPrimary)
                {
                    bool resetComm;
                    resetComm = false;
                    for (int i = 0; i < _RepeatSend && resetComm == false; resetComm = ResetSerialPort(), i++)
                    {
                        System.Threading.Thread.Sleep((i*10) + 10);
                    } 
                    if (resetComm)
                    {
                        rReturn = ExecuteSendMessage(pMsgData, pProcessSlaveResponse, false);
                    }
                    else
                    {
                        rReturn.eResult = E_MessageResult.RunRimeError;
                        rReturn.RunTimeException = ex;
                    }
                }
                else
                {
                    rReturn.eResult = E_MessageResult.RunRimeError;
                    rReturn.RunTimeException = ex;
                }
                OnExecuteSendMessageEnd(); //Evento que finaliza la ejecución del envio
                
                
            }
            catch (Exception ex)
            {
                rReturn.eResult = E_MessageResult.RunRimeError;
                rReturn.RunTimeException = ex;
            }
            // Every path, success or failure, ends here, so CommunicationError tracks the outcome
            // of each call.
            CheckCommunicationError(rReturn );
            return rReturn;
        }
        /// <summary>
        /// Empty hook for derived classes; it is invoked from the UnauthorizedAccessException
        /// handler.
        /// </summary>
        protected virtual void OnExecuteSendMessageEnd()
        {
        }
        /// <summary>
        /// Empty hook run at the start of each execution, including the retry after a reopen.
        /// </summary>
        protected virtual void OnExecuteSendMessageStart()
        {
        }
        /// <summary>
        /// Reinicia el puerto secuencial o el socket
        /// </summary>
        /// <returns></returns>
        protected virtual bool ResetSerialPort()
        {
            // Does nothing and returns false unless _ShouldBeOpened is set, so after
            // CloseConnection a send cannot reopen the link. Serial mode closes the port, ignoring
            // errors, pauses 10 ms and reopens, returning IsOpen. Socket mode replaces the socket
            // and connects it for TCP, while UDP counts as success without any contact.
            bool Result=false;
            try
            {
                if (_ShouldBeOpened == true)
                {
                    // Takes the same lock as the write attempts, so a reset cannot interleave with
                    // a write made from another thread.
                    lock (_LockObject)
                    {
                        switch (_CommunicationMode)
                        {
                            case E_CommunicationMode.SerialPort:
                                
                                try
                                {
                                    _SP.Close();
                                }
                                catch
                                {
                                }
                                System.Threading.Thread.Sleep(10);
                                try
                                {
                                    _SP.Open();
                                    Result = _SP.IsOpen;
                                }
                                catch
                                {
                                }
                                break;
                            case E_CommunicationMode.Socket:
                                try
                                {
                                    _ClientSocket.Close();
                                }
                                catch
                                {
                                }

                                // The new socket connects to _ServerEndPoint, which was set by the
                                // last OpenConnection or the last ReceiveFrom; it is not rebuilt
                                // from _SocketSettings.
                                _ClientSocket = new Socket(_SocketSettings.ServerIPAddress.AddressFamily, _SocketSettings.socketType, _SocketSettings.protocolType);
                                switch (_SocketSettings.protocolType)
                                {
                                    case ProtocolType.Tcp:
                                        try
                                        {
                                            _ClientSocket.Connect(_ServerEndPoint);
                                            Result = true ;
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    case ProtocolType.Udp:
                                    default:
                                        Result = true;
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Called once from the constructor. The base enables only the pin-changed handler; an
        /// override can set up other subscriptions.
        /// </summary>
        protected virtual void OnInitializeClass()
        {
            RaiseSPPinChangedEvent = true;
        }
        /// <summary>
        /// Sum16, CRC16 and CRCXor each map to 2 check bytes; NoCRC and any other value map to 0.
        /// </summary>
        protected virtual void GetCRCLenght()
        {
            switch (_CRCType)
            {
                case E_CrcType.Sum16:
                case E_CrcType.CRC16:
                case E_CrcType.CRCXor:
                    _CRCLenght = 2;
                    break;
                case E_CrcType.NoCRC:
                default:
                    _CRCLenght = 0;
                    break;
            }
        }
        /// <summary>
        /// Collects one reply and sets Ok or NoAnswer, or RunRimeError on an exception; it does not
        /// check the frame's contents. A serial reply ends on its stop bytes, on TimeOutOnReceive
        /// of silence, after 2 × TimeOutOnReceive in total, or on TimeInterFrame of silence once
        /// some bytes have arrived.
        /// </summary>
        protected virtual ReceiveMessageResult GetResponse()
        {
            ReceiveMessageResult ReceiveResult;
            ReceiveResult = new ReceiveMessageResult(_SPStringMode);
            DateTime Inicio;
            Inicio = DateTime.Now;
            // The handler is detached only if it is currently attached and the mode is serial; the
            // same condition reattaches it at the end.
            if (_DisableReceivedEventInGetResponse && _RaiseSPDataReceivedEvent && _CommunicationMode == E_CommunicationMode.SerialPort)
            {
                _SP.DataReceived -= new SerialDataReceivedEventHandler(OnSPDataReceived);
            }
            try //Se recibe la respuesta del esclavo
            {
                // Restarting the timestamp makes the silence timeout count from the start of the
                // wait rather than from the write.
                _LastCharTime = DateTime.Now;
                ReceiveResult.eResult = E_MessageResult.Ok;
                switch (_CommunicationMode )
                {
                    case E_CommunicationMode.SerialPort :
                        bool flag;
                        flag = true;
                        do
                        {
                            // Reads one byte per pass; the loop checks again at once without
                            // sleeping while it waits.
                            if (SP.BytesToRead > 0)
                            {
                                bool BytesOnTimeInterChar;
                                BytesOnTimeInterChar = DateTime.Now > _LastCharTime.AddMilliseconds(_TimeInterChar);

                                byte ByteReceive;
                                ByteReceive = (byte)SP.ReadByte();
                                _LastCharTime = DateTime.Now;
                                bool AddByte;
                                // Until the start delimiter is complete, a byte is kept only if it
                                // equals the delimiter byte at the current position. With start
                                // {02}, incoming 00 02 41 keeps 02 41 and drops the leading 00; an
                                // empty delimiter keeps every byte.
                                if (ReceiveResult.MsgFullSlaveResponse.MsgByteArray.Length >= _MsgStart.MsgByteArray.Length)
                                {
                                    AddByte = true;
                                }
                                else
                                {
                                    if (_MsgStart.MsgByteArray.Length == 0)
                                    {
                                        AddByte = true;
                                    }
                                    else
                                    {
                                        AddByte = (ByteReceive == _MsgStart.MsgByteArray[ReceiveResult.MsgFullSlaveResponse.MsgByteArray.Length]);
                                    }
                                }
                                if (AddByte)
                                {
                                    ReceiveResult.MsgFullSlaveResponse.Add(ByteReceive);
                                }
                                if (_MsgStop.MsgByteArray.Length > 0)
                                {
                                     bool StopFount=false;
                                    // The stop check needs at least start plus stop bytes, then
                                    // compares the tail with the stop bytes. With start {02} and
                                    // stop {03}, the buffer 02 41 03 has length 3 ≥ 2, and its
                                    // last byte matches, so the reply ends as Ok.
                                    if (ReceiveResult.MsgFullSlaveResponse.MsgByteArray.Length >= _MsgStop.MsgByteArray.Length + _MsgStart.MsgByteArray.Length)
                                    {
                                        StopFount = true;
                                        for (int Index = 0; Index < _MsgStop.MsgByteArray.Length; Index++)
                                        {
                                            if (ReceiveResult.MsgFullSlaveResponse.MsgByteArray[ReceiveResult.MsgFullSlaveResponse.MsgByteArray.Length - (_MsgStop.MsgByteArray.Length - Index)] != _MsgStop.MsgByteArray[Index])
                                            {
                                                StopFount = false;
                                                break;
                                            }
                                        }
                                        if (StopFount)
                                        {
                                            ReceiveResult.eResult = E_MessageResult.Ok;
                                           flag = false;
                                        }
                                        
                                    }
                                }

                            }
                            // These checks run only while no stop sequence has been found. The
                            // NoAnswer tests come first, so when bytes have arrived, the
                            // inter-frame test below can still turn the result to Ok in the same
                            // pass.
                            if (flag)
                            {
                                if (DateTime.Now > _LastCharTime.AddMilliseconds(_TimeOutOnReceive))
                                {
                                    ReceiveResult.eResult = E_MessageResult.NoAnswer;
                                    flag = false;
                                }
                                // A hard cap on the whole wait: with TimeOutOnReceive 300, a slave
                                // that sends a byte every 200 ms is cut off 600 ms after the wait
                                // began.
                                if (DateTime.Now > Inicio.AddMilliseconds(2 * _TimeOutOnReceive))
                                {
                                    ReceiveResult.eResult = E_MessageResult.NoAnswer;
                                    flag = false;
                                }
                                // A reply without stop bytes ends on silence. Once some bytes are
                                // held and TimeInterFrame has passed since the last one, a further
                                // 5 ms pause with nothing pending ends the read as Ok.
                                if (ReceiveResult.MsgFullSlaveResponse.MsgByteArray.Length > 0)
                                {
                                    if (DateTime.Now > _LastCharTime.AddMilliseconds((double)(_TimeInterFrame)))
                                    {
                                        System.Threading.Thread.Sleep(5);
                                        if (this._SP.BytesToRead == 0)
                                        {
                                            ReceiveResult.eResult = E_MessageResult.Ok ;
                                            flag = false ;
                                        }
                                    }
                                }
                            }
                        }
                        while (flag);  
                        break;
                    case E_CommunicationMode.Socket:
                        // ReceiveTimeout is in milliseconds. A single ReceiveFrom call is made,
                        // and any exception it throws, a timeout included, is absorbed and leaves
                        // RealSize at -1, giving NoAnswer.
                        _ClientSocket.ReceiveTimeout = _TimeOutOnReceive;
                        byte[] buffer = new byte[_ClientSocket.ReceiveBufferSize];
                        int RealSize = -1;
                        try
                        {
                            // ReceiveFrom replaces _ServerEndPoint with the sender's endpoint,
                            // which later SendTo calls then target.
                            RealSize = _ClientSocket.ReceiveFrom(buffer, ref _ServerEndPoint);
                        }
                        catch
                        {
                        }
                        if (RealSize > 0)
                        {
                            byte[] TotalMSG;
                            TotalMSG = new byte[RealSize];
                            // Copies only the bytes received out of the buffer, which is sized to
                            // ReceiveBufferSize.
                            for (int i = 0; i < RealSize; i++)
                            {
                                TotalMSG[i] = buffer[i];
                            }

                            ReceiveResult.MsgFullSlaveResponse.MsgByteArray = TotalMSG;
                            ReceiveResult.eResult = E_MessageResult.Ok;
                        }
                        else
                        {
                            ReceiveResult.eResult = E_MessageResult.NoAnswer;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                ReceiveResult.eResult = E_MessageResult.RunRimeError;
                ReceiveResult.RunTimeException = ex;

            }
            // This runs after the catch as well, so the handler is restored even when reading
            // threw.
            if (_DisableReceivedEventInGetResponse && _RaiseSPDataReceivedEvent && _CommunicationMode == E_CommunicationMode.SerialPort)
            {
                _SP.DataReceived += new SerialDataReceivedEventHandler(OnSPDataReceived);
            }
            return ReceiveResult;
        }
        /// <summary>
        /// Applies BeforeProcessReceivedMessage, strips the framing, optionally verifies the check
        /// bytes, applies AfterProcessedCRCOnReceivedMessage and then calls CheckIfValidData. It
        /// returns true with eResult Ok, or false with CRCError, NACKResponse or RunRimeError set
        /// on the passed result.
        /// </summary>
        protected virtual bool ProcessSlaveResponse(ref SendMessageResult pSendMsgResult )
        {
            bool Result;
            Result = false;

            try
            {
                SPMessage MsgSR;
                SPMessage MsgData;
                MsgSR = pSendMsgResult.MsgFullSlaveResponse;
                MsgData = new SPMessage(_SPStringMode);

                // If the hook assigns a new message, only the local MsgSR changes, and
                // pSendMsgResult.MsgFullSlaveResponse still refers to the bytes as received.
                BeforeProcessReceivedMessage(ref MsgSR);

                MsgData = GetDataSlaveResponseMsg(MsgSR);
                pSendMsgResult.MsgDataSlaveResponse = MsgData;
                Result = true;

                // With CRC control off, the data goes straight to the post-CRC hook and the data
                // check.
                if (_ControlCRCOnReceive)
                {
                    if (CheckIfValidCRC(MsgData, MsgSR,pSendMsgResult.MsgDataMasterSend,pSendMsgResult.MsgFullMasterSend))
                    {
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                        pSendMsgResult.eResult = E_MessageResult.CRCError ;
                    }
                }

                if (Result)
                {
                    AfterProcessedCRCOnReceivedMessage(ref MsgData);
                    int NackErrorCode;
                    NackErrorCode = 0;
                    // The base CheckIfValidData accepts everything; an override reports a rejected
                    // reply by returning false and setting the NACK code.
                    if (CheckIfValidData(MsgData, MsgSR, pSendMsgResult.MsgDataMasterSend, pSendMsgResult.MsgFullMasterSend,ref NackErrorCode ))
                    {
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                        pSendMsgResult.eResult = E_MessageResult.NACKResponse;
                        pSendMsgResult.NackErrorCode = NackErrorCode  ;
                    }
                }
            }
            catch (Exception ex)
            {
                Result = false;
                pSendMsgResult.eResult = E_MessageResult.RunRimeError;
                pSendMsgResult.RunTimeException = ex ;
            }
            // Ok is written last so that a passing reply replaces any eResult left over from an
            // earlier attempt, such as NoAnswer.
            if (Result)
            {
                pSendMsgResult.eResult = E_MessageResult.Ok;
            }
            return Result;
        }
        protected virtual bool CheckIfValidCRC(SPMessage pDataSlaveResponseMsg,SPMessage pFullSlaveResponseMsg ,SPMessage pDataMasterSendMsg, SPMessage pFullMasterSendMsg)
        {
            // Recomputes the check over the stripped data and compares it with the bytes just
            // before the stop bytes. With a 10-byte reply, 1 stop byte and _CRCLenght 2, RealIndex
            // is 7 and bytes 7 and 8 are compared. When _CRCLenght is 0 the result is always true.
            try
            {
                bool ControlOk;
                ControlOk = true;
                if (_CRCLenght > 0)
                {
                    SPMessage CRC;
                    CRC = new SPMessage(_SPStringMode);
                    CRC.MsgByteArray  = CalculateCRC(pDataSlaveResponseMsg.MsgByteArray);
                    int RealIndex;
                    RealIndex = pFullSlaveResponseMsg.MsgByteArray.Length - _MsgStop.MsgByteArray.Length - _CRCLenght;
                    // The loop runs over the length of the freshly computed check, so only that
                    // many received bytes are compared.
                    for (int IndexCRC = 0; IndexCRC < CRC.MsgByteArray.Length; IndexCRC++)
                    {
                        if (CRC.MsgByteArray[IndexCRC] != pFullSlaveResponseMsg.MsgByteArray[RealIndex + IndexCRC])
                        {
                            ControlOk = false;
                            break;

                        }
                    }
                }
                return ControlOk;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected virtual bool CheckIfValidData(SPMessage pDataSlaveResponseMsg, SPMessage pFullSlaveResponseMsg , SPMessage pDataMasterSendMsg, SPMessage pFullMasterSendMsg,ref int pNackErrorCode)
        {
            // Base rule: every reply is valid and the NACK code is 0.
            pNackErrorCode = 0;
            return true;
        }
        protected SPMessage GetDataSlaveResponseMsg(SPMessage pFullSlaveResponseMsg)
        {
            // Strips the start bytes from the front, then the stop bytes from the end, then the
            // check bytes before them. With start {02}, stop {03} and 2 check bytes, 02 01 10 20
            // C1 C2 03 becomes 01 10 20, and the address byte stays. Exceptions from RemoveByte go
            // to ProcessSlaveResponse, which reports RunRimeError.
            try
            {
                SPMessage Result;
                Result = pFullSlaveResponseMsg.Clone();
                if (_MsgStart.MsgByteArray.Length > 0)
                {
                    Result.RemoveByte(0, _MsgStart.MsgByteArray.Length);
                }
                if (_MsgStop.MsgByteArray.Length > 0)
                {
                    Result.RemoveByte(Result.MsgByteArray.Length - _MsgStop.MsgByteArray.Length, _MsgStop.MsgByteArray.Length);
                }
                if (_CRCLenght > 0)
                {
                    Result.RemoveByte(Result.MsgByteArray.Length - _CRCLenght, _CRCLenght);
                }
                return Result;
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Send hook that runs after start, address and data are joined and before the check bytes
        /// are computed, so any change it makes is covered by the check.
        /// </summary>
        protected virtual void BeforeProcessCRCOnSendMessage(ref SPMessage pSendMessage)
        {
        }
        /// <summary>
        /// Send hook that runs after the check and stop bytes are added and after the result's
        /// copies are taken, just before the write attempts.
        /// </summary>
        protected virtual void BeforeSendMessage(ref SPMessage pSendMessage)
        {
        }
        /// <summary>
        /// Receive hook that gets the full raw reply before the framing is stripped.
        /// </summary>
        protected virtual void BeforeProcessReceivedMessage(ref SPMessage pReceivedMessage)
        {
        }
        /// <summary>
        /// Receive hook that gets the data part after the check passes, or at once when CRC control
        /// is off, and before CheckIfValidData.
        /// </summary>
        protected virtual void AfterProcessedCRCOnReceivedMessage(ref SPMessage pReceivedMessage)
        {
        }
        /// <summary>
        /// Calcula el CRC-XOR para la trama que se le envie
        /// </summary>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        private byte[] GetCRCXor(byte[] pMessage)
        {
            // XORs the start delimiter bytes and every message byte into one byte, then formats it
            // as uppercase hexadecimal text padded to two characters, so 0x0A becomes "0A". The
            // returned bytes are whatever SPMessage produces from that text in the current string
            // mode.
            try
            {
                SPMessage Result = new SPMessage(_SPStringMode);
                byte CRC = 0; //Almacena el valor en decimal del CRC
                // The start delimiter bytes are folded in whatever pMessage holds; with an empty
                // start and an empty message the value is 0, giving "00".
                for (int Indice = 0; Indice < _MsgStart .MsgByteArray .Length; Indice++)
                {
                    CRC ^= _MsgStart .MsgByteArray [Indice];
                }
                for (int Indice = 0; Indice < pMessage.Length; Indice++)
                {
                    CRC ^= pMessage[Indice];
                }


                string  CRCHex = string .Format ("{1:X}",CRC , CRC) ;
                if (CRCHex.Length == 1)
                {
                    CRCHex = "0" + CRCHex;
                }
                Result.Add(new SPMessage(_SPStringMode,CRCHex));

                return Result.MsgByteArray;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Obtiene el CRC16 para un mensaje
        /// </summary>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        private byte[] GetCRC16(byte[] pMessage)
        {
            // Shifts right with polynomial 0xA001 from an initial 0xFFFF, with no final XOR. An
            // empty message returns {FF, FF}. A single 0x00 byte goes through eight shifts to
            // 0x40BF and returns {BF, 40}.
            try
            {
                byte[] CRC = new byte[2];
                UInt16 crc = 0xffff;
                char temp;
                byte[] data = new byte[pMessage.Length];
                for (int i = 0; i < pMessage.Length; i++)
                {
                    data[i] = pMessage[i];
                }

                for (int i = 0; i < data.Length; i++)
                {
                    crc ^= data[i];
                    for (int j = 0; j < 8; j++)
                    {
                        temp = (char)(crc & 0x0001);
                        crc = (UInt16)((crc >> 1) & 0x7fff);
                        if (temp == 1)
                            crc ^= 0xA001;
                    }

                }
                // The low byte is stored first, the reverse of GetSum16's order.
                CRC[1] = (byte)((crc >> 8) & 0xFF);
                CRC[0] = (byte)(crc & 0xFF);
                
                return CRC;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Obtiene la suma de 16 bits para un mensaje que se le pase
        /// </summary>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        private byte[] GetSum16(byte[] pMessage)
        {
            // The total starts at the message length, then each byte is added; only the low 16
            // bits are kept, high byte first. {01, 02} gives 2+1+2 = 5, so {00, 05}. 300 bytes of
            // 0xFF give 300 + 76500 = 76800 = 0x12C00, so {2C, 00}.
            try
            {
                byte[] CRC = new byte[2];
                Int64 Tot;
                Tot = pMessage.Length;

                for (int i = 0; i < pMessage.Length; i++)
                {
                    Tot += pMessage[i];
                }
                CRC[0] = (byte)((Tot & 0xFF00) / 256);
                CRC[1] = (byte)((Tot & 0xFF));
                return CRC;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        #endregion
        #region Public..................
        /// <summary>
        /// Cierra el puerto de comunicaciones.
        /// </summary>
        public virtual void CloseConnection()
        {
            // Clearing the flag first stops ResetSerialPort from reopening. Both the port and the
            // socket are closed in either mode, with null checks and errors ignored, so the call
            // also works when nothing is open.
            _ShouldBeOpened = false;
            switch (_CommunicationMode)
            {
                case E_CommunicationMode.SerialPort:
                    try
                    {
                        if (_SP != null  &&_SP.IsOpen)
                        {
                            _SP.Close();
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (_ClientSocket != null)
                        {
                            _ClientSocket.Close();
                        }
                    }
                    catch
                    {
                    }
                    break;
                case E_CommunicationMode.Socket:
                    try
                    {
                        if (_ClientSocket != null)
                        {
                            _ClientSocket.Close();
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (_SP != null && _SP.IsOpen)
                        {
                            _SP.Close();
                        }
                    }
                    catch
                    {
                    }
                    break;
            }
        }
        /// <summary>
        /// Abre el puerto de comunicaciones indicado. pasando
        /// </summary>
        /// <param name="pPortNumber">El numero de puerto serie o de socket</param>
        /// <returns>True si lo consigue abrir y que el esclavo conteste</returns>
        public virtual bool OpenConnection(int pPortNumber)
        {
            // Serial mode delegates to the name overload with "COM" plus the number. Socket mode
            // builds the socket and the endpoint from the settings with this port and connects for
            // TCP. Any exception gives false.
            bool Result ;
            Result = false;
            try
            {
                switch (_CommunicationMode)
                {
                    case E_CommunicationMode.SerialPort:
                        Result = OpenConnection("COM" + pPortNumber.ToString());
                        break;
                    case E_CommunicationMode.Socket :
                        _SocketSettings.port = pPortNumber;
                        _ClientSocket = new Socket(_SocketSettings.ServerIPAddress.AddressFamily, _SocketSettings.socketType , _SocketSettings.protocolType);
                        _ServerEndPoint = new IPEndPoint(_SocketSettings.ServerIPAddress, _SocketSettings.port);
                        switch (_SocketSettings.protocolType)
                        {
                            case ProtocolType.Tcp :
                                _ClientSocket.Connect(_ServerEndPoint);
                                break;
                            case ProtocolType.Udp:
                                break;
                        }

                        // For UDP nothing is contacted here, so whether the open succeeds rests
                        // entirely on ValidateConnection.
                        Result = true;
                        _ShouldBeOpened = Result;
                        if (Result)
                        {
                            // While this flag is set, any sends that an overridden
                            // ValidateConnection makes do not raise CommunicationError.
                            _ValidatingConnection = true;
                            Result = ValidateConnection();
                            _ValidatingConnection = false;
                            if (!Result)
                            {
                                // CloseConnection clears _ShouldBeOpened, so a failed validation
                                // leaves the instance fully closed.
                                CloseConnection();
                            }
                        }

                        break;
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Abre el puerto de comunicaciones
        /// </summary>
        /// <param name="pSocketSettings"></param>
        /// <returns></returns>
        public virtual bool OpenConnection(VSocketSettings pSocketSettings)
        {
            bool Result;
            Result = false;
            try
            {
                // Replaces the settings reference and forces socket mode without the
                // CommunicationMode check; OpenConnection() then reads the port from these
                // settings through PortNumber.
                _SocketSettings = pSocketSettings;
                _CommunicationMode = E_CommunicationMode.Socket;
                Result = OpenConnection();
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Abre la conexion pasandole el tipo de la misma
        /// </summary>
        /// <param name="pConnectionSettings"></param>
        /// <returns></returns>
        public virtual bool OpenConnection(VConnectionSettings pConnectionSettings)
        {
            bool Result;
            Result = false;
            try
            {
                // The socket settings are taken even in serial mode. In serial mode the PortNumber
                // setter builds "COMn" and PortName reads it back for the open.
                _SocketSettings = pConnectionSettings.SocketSettings;
                _CommunicationMode = pConnectionSettings.CommunicationMode;
                switch (_CommunicationMode)
                {
                    case E_CommunicationMode.SerialPort:
                        PortNumber = pConnectionSettings.ComPortNumber;
                        Result = OpenConnection(PortName);
                        break;
                    case E_CommunicationMode.Socket:
                        Result = OpenConnection(PortNumber);
                        break;

                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Abre el puerto de comunicaciones
        /// </summary>
        /// <returns></returns>
        public virtual bool OpenConnection()
        {
            bool Result;
            Result = false;
            try
            {
                // Reopens using whatever PortName or PortNumber currently holds for the active
                // mode.
                switch (_CommunicationMode)
                {
                    case E_CommunicationMode.SerialPort:
                        Result = OpenConnection(PortName);
                        break;
                    case E_CommunicationMode.Socket :
                        Result = OpenConnection(PortNumber);
                        break;

                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Abre el puerto de comuniciaciones
        /// </summary>
        /// <param name="pPortName"></param>
        /// <returns></returns>
        public virtual bool OpenConnection(string pPortName)
        {
            bool Result;
            Result = false;
            try
            {
                 // An open serial port is closed first, because SerialPort refuses a name change
                 // while open. Exceptions are absorbed and give false. Socket mode parses the text
                 // as a port number.
                 switch(_CommunicationMode )
                 {
                     case E_CommunicationMode.SerialPort :
                        if (_SP != null)
                        {
                            if (_SP.IsOpen)
                            {
                                _SP.Close();
                            }
                            _SP.PortName = pPortName;
                            _SP.Open();
                 
                            Result = _SP.IsOpen;
                            _ShouldBeOpened = Result;
                            if (Result)
                            {
                                _ValidatingConnection = true;
                                Result = ValidateConnection();
                                _ValidatingConnection = false ;
                                if (!Result)
                                {
                                    CloseConnection();
                                }
                            }
                             
                        }
                     break;
                     case E_CommunicationMode.Socket :
                        Result = OpenConnection(int.Parse(pPortName));
                         break;
                 }
            }
            catch
            {

            }
            return Result;
        }

        /// <summary>
        /// Comprueba que una conexion esta activa y realmente el esclavo contesta cuando se realiza 
        /// una comunicación, se puede sobrecargar para validar la conexión con el protocolo que se 
        /// esta utilizando.
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateConnection()
        {
            // The base only echoes _ShouldBeOpened. An override can exchange a probe frame, and
            // the outcome of that exchange is not reported through CommunicationError while
            // _ValidatingConnection is set.
            bool Result;
            Result = false;
            try
            {
                Result = _ShouldBeOpened;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        public virtual bool OpenConnection(SerialPort pSP)
        {
            bool Result;
            Result = false;
            try
            {
                // Works only in serial mode with a non-null port and returns false otherwise. The
                // given port is adopted, opened if needed, and later disposed by Dispose.
                if (pSP != null && _CommunicationMode ==E_CommunicationMode.SerialPort  )
                {
                    // Switching the flag off detaches the pin-changed handler from the old port,
                    // and restoring it attaches the handler to the new one.
                    bool RaisePinChanged = _RaiseSPPinChangedEvent;
                    RaiseSPPinChangedEvent = false;
                    _SP = pSP;
                    RaiseSPPinChangedEvent = RaisePinChanged;
                    if (!_SP.IsOpen)
                    {
                        _SP.Open();
                    }
                    Result = _SP.IsOpen;
                    _ShouldBeOpened = Result;
                    if (Result)
                    {
                        _ValidatingConnection = true;
                        Result = ValidateConnection();
                        _ValidatingConnection = false;
                        if (!Result)
                        {
                            CloseConnection();
                        }

                    }
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        

        /// <summary>
        /// Calcula el CRC para un mensaje, en función a lo que se halla asignado.
        /// </summary>
        /// <param name="pMessage">El mensaje al que de calculara  el CRC sin control de flujo.</param>
        /// <returns></returns>
        protected virtual byte[] CalculateCRC(byte[] pMessage)
        {
            // The check is chosen by _CRCType; NoCRC and unknown values return an empty array, so
            // nothing is appended on send. The same method serves both building frames and
            // checking replies, so an override changes both sides.
            try
            {
                byte[] CRC;
                switch (this._CRCType)
                {
                    case E_CrcType.Sum16:
                        CRC = GetSum16(pMessage);
                        break;
                    case E_CrcType.CRC16:
                        CRC = GetCRC16(pMessage);
                        break;
                    case E_CrcType.CRCXor:
                        CRC = GetCRCXor(pMessage);
                        break;
                    case E_CrcType.NoCRC:
                    default:
                        CRC = new byte[0];
                        break;
                }
                return CRC;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Envia un mensaje, y si se le indica espera la respuesta del esclavo.
        /// </summary>
        /// <param name="pMsgData">El mensaje</param>
        /// <param name="pProcessSlaveResponse"></param>
        /// <returns></returns>
        public virtual SendMessageResult SendMessage(SPMessage pMsgData, bool pProcessSlaveResponse)
        {
            // Returns a result in every case; errors are reported through eResult and
            // RunTimeException, not thrown.
            return ExecuteSendMessage(pMsgData, pProcessSlaveResponse);
        }
        /// <summary>
        /// Envia el mensaje almacenado en la propiedad MsgData, y si se le indica espera la respuesta del esclavo.
        /// </summary>
        /// <param name="pProcessSlaveResponse"></param>
        /// <returns></returns>
        public virtual SendMessageResult SendMessage(bool pProcessSlaveResponse)
        {
            // Resends _MsgData, which each send overwrites with its own payload, so this repeats
            // the last payload unless MsgData has been assigned since.
            return SendMessage(_MsgData, pProcessSlaveResponse);
        }
        /// <summary>
        /// Envia el mensaje indicado y espera la respuesta
        /// </summary>
        public virtual SendMessageResult SendMessage(SPMessage pMsgData)
        {
            return SendMessage(pMsgData, true);
        }
        /// <summary>
        /// Envia el mensaje almacenado en la propiedad MsgData y espera la respuesta
        /// </summary>
        public virtual SendMessageResult SendMessage()
        {
            return SendMessage(_MsgData, true);
        }

        public virtual void AutoSetTimeInter()
        {
            // Uses a 1 ms offset and a multiplier of 3.
            AutoSetTimeInter(1, 3);
        }
        public virtual void AutoSetTimeInter(int pAddOffsetMsec,double pMulSecurity)
        {
            try
            {
                // Clamps the offset to at least 1 ms and the multiplier to at least 1.
                if (pAddOffsetMsec < 1)
                {
                    pAddOffsetMsec = 1;
                }
                if (pMulSecurity < 1)
                {
                    pMulSecurity = 1;
                }
                // Decimal Math.Round rounds halves to even. At 9600 baud with (1, 3), 1000/9600 ×
                // 115.5 = 12.03 rounds to 12, and adding 1 gives 13 ms; at 115200 baud it gives 1
                // + 1 = 2. A baud rate of 0 makes the value infinite, and Convert.ToDecimal throws
                // OverflowException.
                this._TimeInterFrame = (int)(Math.Round(Convert .ToDecimal (1000d/this._SP.BaudRate *(pMulSecurity *38.5)),0) + pAddOffsetMsec);
                if (this._TimeInterFrame < 2)
                {
                    this._TimeInterFrame = 2;
                }
                // At 9600 baud with (1, 3), 1000/9600 × 49.5 = 5.16 rounds to 5, giving 6 ms. At
                // 115200 baud it rounds to 0, giving 1, which the clamp below raises to 2.
                this._TimeInterChar =  (int)(Math.Round(Convert .ToDecimal (1000d/this._SP.BaudRate *(pMulSecurity *16.5)),0)+pAddOffsetMsec);
                if (this._TimeInterChar < 2)
                {
                    this._TimeInterChar = 2;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Events
        protected virtual void OnSlaveConnectionChanged(SlaveConnectionChangedEventArgs e)
        {
            // Raised only when there are subscribers; handlers run on the calling thread.
            if (SlaveConnectionChanged  != null)
            {
                SlaveConnectionChanged(this, e);
            }
        }
        protected virtual void OnCommunicationError(CommunicationErrorEventArgs e)
        {
            // Raised only when there are subscribers; an exception from a handler rises through
            // CheckCommunicationError to ExecuteSendMessage's outer wrapper.
            if (CommunicationError != null)
            {
                CommunicationError(this, e);
            }
        }
        
        protected virtual void CheckCommunicationError(SendMessageResult pResult)
        {
            // Skipped during validation. Otherwise the result is turned into a status and an event
            // is raised only when it differs from the last one reported, so a run of results with
            // the same status raises one event.
            try
            {
                if (_ValidatingConnection == false)
                {
                    CommunicationErrorEventArgs ICE;
                    ICE = new CommunicationErrorEventArgs(pResult);
                    if (ICE.Status != this._CommunicationErrorStatus)
                    {
                        _CommunicationErrorStatus = ICE.Status;
                        OnCommunicationError(ICE);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual  void OnSPDataReceived(Object sender, SerialDataReceivedEventArgs e)
        {
        }
        public virtual  void OnSPDisposed(object sender, EventArgs e)
        {
            
        }
        public virtual  void OnSPErrorReceived(Object sender, SerialErrorReceivedEventArgs e)
        {

        }
        /// <summary>
        /// Called on the thread that SerialPort uses for its events. Only CTS changes are handled,
        /// and only while the port is open; the event carries whether CTS is now held.
        /// </summary>
        public virtual void OnSPPinChanged(Object sender, SerialPinChangedEventArgs e)
        {
            switch (e.EventType)
            {
                case SerialPinChange.CtsChanged:
                    if (this._SP.IsOpen)
                    {
                        if (this._SP.CtsHolding == true)
                        {
                            OnSlaveConnectionChanged(new SlaveConnectionChangedEventArgs(true,e));
                        }
                        else
                        {
                            OnSlaveConnectionChanged(new SlaveConnectionChangedEventArgs(false, e));
                        }

                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Lists the serial port names known to the system, whatever mode or state this instance is
        /// in.
        /// </summary>
        public static string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }
        #endregion
        #region Destructor...............
        /// <summary>
        /// Descarga te todas las variables en uso.
        /// </summary>
        public virtual void Dispose()
        {
            // Closes both links and then disposes the SerialPort; all errors are absorbed. The
            // socket needs no separate step because Socket.Close disposes it.
            try
            {
                CloseConnection();
                
                if (_SP != null)
                {
                    _SP.Dispose();
                }
            }
            catch
            {
            }

        }
        #endregion
        #endregion
    }
}
