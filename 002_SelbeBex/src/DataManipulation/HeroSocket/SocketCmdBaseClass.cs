using System;
using System.Collections.Generic;

namespace SelbeBex.HeroSocket
{
    /// <summary>
    /// Base class for a socket command.
    /// This class represents the command to be sent.
    /// A command is a sequence of bytes: the first two bytes define command ID (CmdID)
    /// the 3rd one is the packet ID (PacketID) the fourth is the packet type (PacketType), the 5th and the 6th bytes are available
    /// to the protocol used by applications (AvailableProtocolBytes), the 7th, 8th, 9th, 10th form the lenght of the command data (DataLenght)
    /// actual command parameters are sent from the 11th byte to the end of data specified by DataLenght.
    /// </summary>
    public class SocketCmdBaseClass
    {
        #region Enums

        #endregion
        #region Declarations

        /// <summary>
        /// CmdID, PacketID, PacketType, AvailableProtocolBytes, DataLength all have a starting index.
        /// In received commands they show the index of the first byte where the specified field is found.
        /// In sent packets they show the index of the first byte where you should start saving the specified data.
        /// </summary>
        public const int CmdIdByteCount = 2;
        public const int CmdPacketIdByteCount = 1;
        public const int CmdPacketTypeByteCount = 1;
        public const int AvailableProtocolBytesByteCount = 2;
        public const int DataByteLenghtByteCount = 4;

        /// <summary>
        /// Each starting index is the previous index plus the previous field's byte count: 0, 2, 3,
        /// 4, 6, and data at 6 + 4 = 10. Changing one size shifts every later index and
        /// DataStartingIndex.
        /// </summary>
        public const int CmdIdByteStartingIndex = 0;
        public const int CmdPacketIdStartingIndex = 2;
        public const int CmdPacketTypeStartingIndex = 3;
        public const int AvailableProtocolBytesStartingIndex = 4;
        public const int DataByteLenghtStartingIndex = 6;
        public const int DataStartingIndex = 10;

        /// <summary>
        /// Message sent by server, or client, to acknowledge keep alive reception
        /// </summary>
        public const ushort AliveReservedCmd = 65535;
        /// <summary>
        /// Message sent to notify that the client left server
        /// </summary>
        public const ushort LeavingReservedCmd = 61439;


        /// <summary>
        /// A value equal to AliveReservedCmd or LeavingReservedCmd changes how the command is sent
        /// and when it counts as received. See GetSendByteArray and ReceptionComplete.
        /// </summary>
        protected ushort _CmdID;
        protected byte _PacketID;
        protected E_SocketPacketType _PacketType;
        /// <summary>
        /// Grows by one on every AddReceivedBytes call, the first one included. Only Reset sets it
        /// back to zero.
        /// </summary>
        protected int _ReceivedPacketCount;

        protected byte[] _AvailableProtocolBytes = new byte[2];
        protected uint _DataLenght;

        protected List<byte> _Data = new List<byte>();
        /// <summary>
        /// Null until bytes are first received. Reset sets it back to null, and ReceptionComplete
        /// stays false while it is null.
        /// </summary>
        protected List<byte> _ReceivedBytes;

        /// <summary>
        /// Filled by SocketPendingCmd.ReplyReceived when a reply arrives. Reset does not clear it,
        /// so a reused instance keeps the earlier reply.
        /// </summary>
        protected SocketCmdBaseClass _CommandReply;

        #endregion
        #region Properties

        /// <summary>
        /// Command ID
        /// </summary>
        public ushort CmdID
        {
            get { return _CmdID; }
            set { _CmdID = value; }
        }
        /// <summary>
        /// Packet ID
        /// </summary>
        public byte PacketID
        {
            get { return _PacketID; }
            set { _PacketID = value; }
        }
        /// <summary>
        /// Packet Type
        /// </summary>
        public E_SocketPacketType PacketType
        {
            get { return _PacketType; }
            set { _PacketType = value; }
        }
        /// <summary>
        /// Number of received byte chunks used to assemble the command
        /// </summary>
        public int ReceivedPacketCount
        {
            get { return _ReceivedPacketCount; }
            set { _ReceivedPacketCount = value; }
        }
        /// <summary>
        /// Bytes available to protocol without tizning them to this structure
        /// </summary>
        public byte[] AvailableProtocolBytes
        {
            get { return _AvailableProtocolBytes; }
            set { _AvailableProtocolBytes = value; }
        }
        /// <summary>
        /// Lenght of the entire command
        /// </summary>
        public uint TotalLenght
        {
            // Always counts the full 10-byte header, so 5 data bytes give 15. It uses _DataLenght
            // as it was last parsed or computed.
            get { return _DataLenght + DataStartingIndex; }
        }
        /// <summary>
        /// Lenght of command data
        /// </summary>
        public uint DataLenght
        {
            // Overwritten from Data.Count by the main constructor and again by GetSendByteArray. A
            // value set here does not survive a send.
            get { return _DataLenght; }
            set { _DataLenght = value; }
        }
        /// <summary>
        /// Command data
        /// </summary>
        public List<byte> Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// Received bytes used to assemble incoming command
        /// </summary>
        public List<byte> ReceivedBytes
        {
            get { return _ReceivedBytes; }
            set
            {
                try
                {
                    // Assigning replaces the received bytes instead of appending to them. The list
                    // is parsed as a fresh reception, and ReceivedPacketCount still grows by one.
                    // Null is ignored.
                    if (value != null)
                        AddReceivedBytes(value, false);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Did receive entire command ?
        /// </summary>
        public bool ReceptionComplete
        {
            get
            {
                try
                {
                    bool retVal = false;
                    if (_ReceivedBytes != null)
                    {
                        // A reserved CmdID is sent without length or data, so the command is
                        // complete as soon as its two ID bytes are in.
                        if (_ReceivedBytes.Count >= (CmdIdByteCount) && IsReservedCommand)
                        {
                            retVal = true;
                        }
                        else if (_ReceivedBytes.Count >= DataStartingIndex)
                        {
                            // The full 10-byte header is needed before _DataLenght is known, then
                            // header plus data. With _DataLenght 5 the command completes at 15
                            // bytes. Extra bytes still count as complete and remain in
                            // ReceivedBytes and Data.
                            retVal = (_ReceivedBytes.Count >= (DataStartingIndex + _DataLenght));
                        }
                    }
                    return retVal;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Is this the ALIVE reserved command ?
        /// </summary>
        public bool IsAliveReservedCommand
        {
            get
            {
                try
                {
                    return (_CmdID == AliveReservedCmd);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Is this the LEAVING reserved command ?
        /// </summary>
        public bool IsLeavingReservedCommand
        {
            get
            {
                try
                {
                    return (_CmdID == LeavingReservedCmd);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Is this command one of those reserved by the class ?
        /// </summary>
        public bool IsReservedCommand
        {
            get
            {
                try
                {
                    return (IsLeavingReservedCommand || IsAliveReservedCommand);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Is this command marked as waiting for an acknowledge response ?
        /// </summary>
        public virtual bool AckRequired
        {
            get
            {
                try
                {
                    // Overridable. The base answer comes only from the AckRequired bit of
                    // PacketType.
                    return CheckPacketTypeFlag(E_SocketPacketType.AckRequired);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Command that is a reply to this one
        /// </summary>
        public SocketCmdBaseClass CommandReply
        {
            get { return _CommandReply; }
            set { _CommandReply = value; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Main constructor
        /// </summary>
        public SocketCmdBaseClass()
        {
        }
        /// <summary>
        /// Constructor that takes only the command ID
        /// </summary>
        /// <param name="pCmdID"></param>
        public SocketCmdBaseClass(ushort pCmdID)
        {
            // PacketID stays 0 and PacketType keeps the enum's default value.
            _CmdID = pCmdID;
        }
        /// <summary>
        /// Contructor that takes Command ID and Packet ID
        /// </summary>
        /// <param name="pCmdID"></param>
        /// <param name="pPacketID"></param>
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID)
            : this(pCmdID, pPacketID, E_SocketPacketType.Normal)
        {
        }
        /// <summary>
        /// Constructor that takes Command ID, Packet ID and Packet Type
        /// </summary>
        /// <param name="pCmdID"></param>
        /// <param name="pPacketID"></param>
        /// <param name="pPacketType"></param>
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, E_SocketPacketType pPacketType)
        {
            _CmdID = pCmdID;
            _PacketID = pPacketID;
            _PacketType = pPacketType;
        }
        /// <summary>
        /// Contructor that takes a sequence of received bytes and processes them in this class
        /// </summary>
        /// <param name="pReceivedBytes"></param>
        public SocketCmdBaseClass(byte[] pReceivedBytes)
        {
            try
            {
                // The bytes are parsed as a new reception, so ReceivedPacketCount starts at 1.
                AddReceivedBytes(pReceivedBytes, false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Constructor that takes a Command ID, and data in List<byte>
        /// </summary>
        /// <param name="pCmdID"></param>
        /// <param name="pBytesToSend"></param>
        public SocketCmdBaseClass(ushort pCmdID, List<byte> pBytesToSend)
            : this(pCmdID, 0, E_SocketPacketType.Normal, new byte[] { 0, 0 }, pBytesToSend)
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, E_SocketPacketType pPacketType, List<byte> pBytesToSend)
            : this(pCmdID, pPacketID, pPacketType, new byte[] { 0, 0 }, pBytesToSend)
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, List<byte> pBytesToSend)
            : this(pCmdID, pPacketID, E_SocketPacketType.Normal, new byte[] { 0, 0 }, pBytesToSend)
        {
        }
        /// <summary>
        /// Constructor that takes a Command ID, and data in byte[]
        /// </summary>
        /// <param name="pCmdID"></param>
        /// <param name="pBytesToSend"></param>
        public SocketCmdBaseClass(ushort pCmdID, byte[] pBytesToSend)
            : this(pCmdID, 0, E_SocketPacketType.Normal, new byte[] { 0, 0 }, new List<byte>(pBytesToSend))
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, E_SocketPacketType pPacketType, byte[] pBytesToSend)
            : this(pCmdID, pPacketID, pPacketType, new byte[] { 0, 0 }, new List<byte>(pBytesToSend))
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, byte[] pBytesToSend)
            : this(pCmdID, pPacketID, E_SocketPacketType.Normal, new byte[] { 0, 0 }, new List<byte>(pBytesToSend))
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, byte[] pAvailableBytes, List<byte> pBytesToSend)
            : this(pCmdID, pPacketID, E_SocketPacketType.Normal, pAvailableBytes, new List<byte>(pBytesToSend))
        {
        }
        /// <summary>
        /// Every data-carrying constructor ends here.
        /// </summary>
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, E_SocketPacketType pPacketType, byte[] pAvailableBytes, List<byte> pBytesToSend)
        {
            try
            {
                _CmdID = pCmdID;
                _PacketID = pPacketID;
                _PacketType = pPacketType;
                // The array and the list are kept by reference, not copied. Later caller changes
                // show up in the command, and a parsed header writes into this same array.
                _AvailableProtocolBytes = pAvailableBytes;
                _Data = pBytesToSend;

                // With null data, DataLenght stays 0.
                if (_Data != null)
                    _DataLenght = (uint)_Data.Count;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, E_SocketPacketType pPacketType, byte[] pAvailableBytes, byte[] pBytesToSend)
            : this(pCmdID, pPacketID, pPacketType, pAvailableBytes, new List<byte>(pBytesToSend))
        {
        }
        public SocketCmdBaseClass(ushort pCmdID, byte pPacketID, byte[] pAvailableBytes, byte[] pBytesToSend)
            : this(pCmdID, pPacketID, E_SocketPacketType.Normal, pAvailableBytes, new List<byte>(pBytesToSend))
        {
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Is command flagged with given packet flag
        /// </summary>
        /// <param name="pFlag"></param>
        /// <returns></returns>
        public bool CheckPacketTypeFlag(E_SocketPacketType pFlag)
        {
            try
            {
                bool retVal = false;

                // Non-zero flags are tested as a bit mask. All of pFlag's bits must be set, so
                // ReplyResponse | AckRequired matches only when both bits are present.
                if((byte)pFlag == 0)
                    retVal = (pFlag == E_SocketPacketType.Normal);
                else
                    retVal = ((_PacketType & pFlag) == pFlag);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Resets class to original state so as to receive a brand new command
        /// </summary>
        public void Reset()
        {
            try
            {
                _CmdID = 0;
                _PacketID = 0;
                _PacketType = default(E_SocketPacketType);
                _ReceivedPacketCount = 0;
                // Null here makes the next AddReceivedBytes start a new list, even when asked to
                // append.
                _ReceivedBytes = null;
                _AvailableProtocolBytes = new byte[] { 0, 0 };
                _DataLenght = 0;
                _Data = new List<byte>();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Adds an array of bytes to received sequence to assemble a command
        /// </summary>
        /// <param name="pBytes"></param>
        /// <param name="pAppend"></param>
        public void AddReceivedBytes(byte[] pBytes, bool pAppend)
        {
            try
            {
                // -1 takes the whole array.
                AddReceivedBytes(pBytes, pAppend, -1);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Add a received byte array to the one already received
        /// </summary>
        /// <param name="pBytes">Additional bytes to by added</param>
        /// <param name="pAppend">Append data ?</param>
        /// <param name="pLenght">
        /// Lenght in byte to be added to command
        /// -1 for all received bytes
        /// </param>
        public void AddReceivedBytes(byte[] pBytes, bool pAppend, int pLenght)
        {
            try
            {
                // Counted before any parsing, so a call that later throws still counts.
                _ReceivedPacketCount++;

                // Without append, or when nothing has been received yet, earlier bytes are
                // dropped.
                if (!pAppend || _ReceivedBytes == null)
                    _ReceivedBytes = new List<byte>();

                if (pLenght < 0)
                {
                    _ReceivedBytes.AddRange(pBytes);
                }
                else
                {
                    int i;
                    // A length beyond the array is clamped to the array size. A length of 0 adds
                    // nothing but still re-parses the header.
                    for (i = 0; i < Math.Min(pLenght, pBytes.Length); i++)
                    {
                        _ReceivedBytes.Add(pBytes[i]);
                    }
                }

                // The header is parsed again from the whole buffer on every call. Each field is
                // read only once its bytes have arrived, so a partial header leaves the later
                // fields at their previous values.
                byte[] bytes = _ReceivedBytes.ToArray();

                if (_ReceivedBytes.Count >= CmdIdByteCount)
                {
                    // BitConverter uses the machine's byte order, the same one GetSendByteArray
                    // writes with. Both peers must share it.
                    _CmdID = BitConverter.ToUInt16(bytes, CmdIdByteStartingIndex);
                }
                if (_ReceivedBytes.Count >= (CmdPacketIdStartingIndex + CmdPacketIdByteCount))
                {
                    _PacketID = bytes[CmdPacketIdStartingIndex];
                }
                if (_ReceivedBytes.Count >= (CmdPacketTypeStartingIndex + CmdPacketTypeByteCount))
                {
                    _PacketType = (E_SocketPacketType)bytes[CmdPacketTypeStartingIndex];
                }
                // Requires at least 8 bytes before copying bytes 4 and 5. They are written in
                // place into the existing array.
                if (_ReceivedBytes.Count >= (DataByteLenghtStartingIndex + AvailableProtocolBytesByteCount))
                {
                    for (int ii = 0; ii < AvailableProtocolBytesByteCount; ii++)
                    {
                        _AvailableProtocolBytes[ii] = bytes[ii + AvailableProtocolBytesStartingIndex];
                    }
                }
                if (_ReceivedBytes.Count >= (DataByteLenghtStartingIndex + DataByteLenghtByteCount))
                {
                    _DataLenght = BitConverter.ToUInt32(bytes, DataByteLenghtStartingIndex);
                }
               // Data is every byte after the header, copied again on each call and not cut at
               // _DataLenght. With _DataLenght 5 and 18 bytes received, Data holds 8 bytes.
               if (_ReceivedBytes.Count > DataStartingIndex)
                {
                    _Data = new List<byte>(_ReceivedBytes.GetRange(DataStartingIndex, _ReceivedBytes.Count - DataStartingIndex));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Adds a specified number of bytes to received ones
        /// </summary>
        /// <param name="pBytes"></param>
        /// <param name="pLenght"></param>
        public void AddReceivedBytes(byte[] pBytes, int pLenght)
        {
            try
            {
                // This overload always appends.
                AddReceivedBytes(pBytes, true, pLenght);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Adds array of bytes to received ones
        /// </summary>
        /// <param name="pBytes"></param>
        public void AddReceivedBytes(byte[] pBytes)
        {
            try
            {
                AddReceivedBytes(pBytes, true, -1);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void AddReceivedBytes(List<byte> pBytes)
        {
            try
            {
                // Appends the whole list.
                AddReceivedBytes(pBytes.ToArray(), true, -1);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void AddReceivedBytes(List<byte> pBytes, bool pAppend)
        {
            try
            {
                AddReceivedBytes(pBytes.ToArray(), pAppend);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Returns command as a sequence of bytes to be sent
        /// </summary>
        /// <returns></returns>
        public byte[] GetSendByteArray()
        {
            try
            {
                List<byte> retVal = new List<byte>();

                retVal.AddRange(BitConverter.GetBytes(_CmdID));
                retVal.Add(_PacketID);
                retVal.Add((byte)_PacketType);

                // The length is always recomputed from Data, overwriting DataLenght. Null Data
                // sends a zero length.
                if (_Data != null)
                    _DataLenght = (uint)_Data.Count;
                else
                    _DataLenght = 0;

                // Reserved commands are sent as the first four header bytes only. A normal command
                // with 3 data bytes is 10 + 3 = 13 bytes.
                if (!IsReservedCommand)
                {
                    // This must be exactly two bytes, or the length and data land at the wrong
                    // offsets for the receiver.
                    retVal.AddRange(_AvailableProtocolBytes);
                    retVal.AddRange(BitConverter.GetBytes(_DataLenght));

                    if (_DataLenght > 0)
                    {
                        retVal.AddRange(_Data.ToArray());
                    }
                }
                return retVal.ToArray();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Sets an object inside the command data
        /// </summary>
        /// <param name="pSerializableObj"></param>
        public void SetObjectOnData(object pSerializableObj)
        {
            try
            {
                SetObjectOnData(pSerializableObj, 0);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Sets an Object inside the command data
        /// </summary>
        /// <param name="pSerializableObj"></param>
        /// <param name="pStartingDataIndex"></param>
        public void SetObjectOnData(object pSerializableObj, int pStartingDataIndex)
        {
            try
            {
                // A null result from the serializer leaves Data untouched.
                byte[] bytes = Statics.ClassSerialization.ObjectToByteArray(pSerializableObj);

                if (bytes != null)
                {
                    if (_Data == null)
                        _Data = new List<byte>();

                    // Bytes past the end of the new object are dropped, so anything stored after
                    // it is lost. Example: 20 data bytes, start 4 and a 6-byte object leave 10
                    // bytes, with the first 4 kept.
                    for (int i = _Data.Count - 1; i >= pStartingDataIndex + bytes.Length; i--)
                    {
                        _Data.RemoveAt(i);
                    }

                    // Pads with zeros up to the start index when Data is shorter.
                    for (int i = 0; i < pStartingDataIndex; i++)
                    {
                        if (i >= _Data.Count)
                            _Data.Add(0);
                    }

                    // Overwrites existing bytes and appends the rest. DataLenght is not updated
                    // here, because GetSendByteArray recomputes it.
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        if (i + pStartingDataIndex >= _Data.Count)
                            _Data.Add(bytes[i]);
                        else
                            _Data[i + pStartingDataIndex] = bytes[i];
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Gets an object from the data
        /// </summary>
        /// <returns></returns>
        public object GetObjectFromData()
        {
            try
            {
                return GetObjectFromData(0);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Gets an object from the data
        /// </summary>
        /// <param name="pStartingDataIndex"></param>
        /// <returns></returns>
        public object GetObjectFromData(int pStartingDataIndex)
        {
            try
            {
                object retVal = null;

                // Returns null when Data is null or has no byte at or after the index.
                if (_Data != null && _Data.Count > pStartingDataIndex)
                {
                    // Everything from the index to the end goes to the deserializer, so the object
                    // must be the last thing in Data, as SetObjectOnData leaves it.
                    byte[] bytes = new byte[_Data.Count - pStartingDataIndex];

                    for (int i = 0; i < _Data.Count - pStartingDataIndex; i++)
                    {
                        bytes[i] = _Data[pStartingDataIndex + i];
                    }

                    retVal = Statics.ClassSerialization.ByteArrayToObject(bytes);
                }

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Keeps CmdID and PacketID so AckResponseMatches on the original accepts the response.
        /// Overrides must keep both.
        /// </summary>
        public virtual SocketCmdBaseClass GetAckResponse()
        {
            try
            {
                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, E_SocketPacketType.AckResponse);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetAckResponse(byte[] pData)
        {
            try
            {
                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, E_SocketPacketType.AckResponse, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetAckResponse(List<byte> pData)
        {
            try
            {
                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, E_SocketPacketType.AckResponse, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetAckResponse(byte[] pAvailableBytes, byte[] pData)
        {
            try
            {
                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, E_SocketPacketType.AckResponse, pAvailableBytes, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetAckResponse(byte[] pAvailableBytes, List<byte> pData)
        {
            try
            {
                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, E_SocketPacketType.AckResponse, pAvailableBytes, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual bool AckResponseMatches(SocketCmdBaseClass pAckResponse)
        {
            bool retVal = false;

            try
            {
                // Only packets carrying the AckResponse bit count, and any exception gives false.
                if (pAckResponse != null && pAckResponse.CheckPacketTypeFlag(E_SocketPacketType.AckResponse))
                {
                    retVal = (_PacketID == pAckResponse._PacketID && _CmdID == pAckResponse.CmdID);
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// A reply keeps CmdID and PacketID and inherits AckRequired, so a reply to a command that
        /// needs an acknowledge asks for one too.
        /// </summary>
        public virtual SocketCmdBaseClass GetReplyResponse()
        {
            try
            {
                E_SocketPacketType pType = E_SocketPacketType.ReplyResponse;
                if (CheckPacketTypeFlag(E_SocketPacketType.AckRequired))
                    pType = pType | E_SocketPacketType.AckRequired;

                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, pType);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetReplyResponse(byte[] pData)
        {
            try
            {
                E_SocketPacketType pType = E_SocketPacketType.ReplyResponse;
                if (CheckPacketTypeFlag(E_SocketPacketType.AckRequired))
                    pType = pType | E_SocketPacketType.AckRequired;

                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, pType, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetReplyResponse(List<byte> pData)
        {
            try
            {
                E_SocketPacketType pType = E_SocketPacketType.ReplyResponse;
                if (CheckPacketTypeFlag(E_SocketPacketType.AckRequired))
                    pType = pType | E_SocketPacketType.AckRequired;

                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, pType, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetReplyResponse(byte[] pAvailableBytes, byte[] pData)
        {
            try
            {
                E_SocketPacketType pType = E_SocketPacketType.ReplyResponse;
                if (CheckPacketTypeFlag(E_SocketPacketType.AckRequired))
                    pType = pType | E_SocketPacketType.AckRequired;

                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, pType, pAvailableBytes, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public virtual SocketCmdBaseClass GetReplyResponse(byte[] pAvailableBytes, List<byte> pData)
        {
            try
            {
                E_SocketPacketType pType = E_SocketPacketType.ReplyResponse;
                if (CheckPacketTypeFlag(E_SocketPacketType.AckRequired))
                    pType = pType | E_SocketPacketType.AckRequired;

                SocketCmdBaseClass retVal = new SocketCmdBaseClass(_CmdID, _PacketID, pType, pAvailableBytes, pData);

                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Same rule as AckResponseMatches, keyed on the ReplyResponse bit.
        /// </summary>
        public virtual bool ReplyResponseMatches(SocketCmdBaseClass pReplyResponse)
        {
            bool retVal = false;

            try
            {
                if (pReplyResponse != null && pReplyResponse.CheckPacketTypeFlag(E_SocketPacketType.ReplyResponse))
                {
                    retVal = (_PacketID == pReplyResponse._PacketID && _CmdID == pReplyResponse.CmdID);
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
        public static SocketCmdBaseClass GetBaseLeavingCmd()
        {
            try
            {
                // Carries packet ID 0 and the default packet type.
                return new SocketCmdBaseClass(LeavingReservedCmd);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public static SocketCmdBaseClass GetBaseAliveCmd()
        {
            try
            {
                // Flagged AckRequired so the peer has to answer the keep-alive.
                return new SocketCmdBaseClass(AliveReservedCmd, 0, E_SocketPacketType.AckRequired);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }

}
