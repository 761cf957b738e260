using System;

namespace SelbeBex.HeroSocket
{
    /// <summary>
    /// Flags of the packet type byte (4th byte of a command)
    /// </summary>
    [Flags]
    public enum E_SocketPacketType : byte
    {
        Normal = 0,
        /// <summary>the receiver must answer with an acknowledge (same CmdID and PacketID)</summary>
        AckRequired = 1,
        /// <summary>acknowledge of a received command</summary>
        AckResponse = 2,
        /// <summary>reply to a received command</summary>
        ReplyResponse = 4
    }

    /// <summary>
    /// Result of a command send: a bigger value is a worse result (a broadcast keeps the worst one)
    /// </summary>
    public enum E_SocketSendResult
    {
        NotSent = 0,
        Done,
        AckNotReceived,
        AckNotMatches,
        ReplyNotReceived,
        NotConnected,
        ErrorDuringSending
    }

    /// <summary>
    /// Event raised when a client connects, is disconnecting or disconnected
    /// </summary>
    public delegate void SocketClientConnectionEventHandler(object sender, SocketClientConnectionEventArgs e);

    /// <summary>
    /// Event raised when a complete command is received
    /// </summary>
    public delegate void SocketDataReceivedEventHandler(object sender, SocketDataReceivedEventArgs e);
}
