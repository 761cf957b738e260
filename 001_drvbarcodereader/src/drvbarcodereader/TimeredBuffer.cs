/*
 * Collects bytes into one message and raises BufferChanged either when input goes quiet for
 * TimeOutMSec or, if MaxBytes is positive, as soon as the length reaches MaxBytes. The message is
 * held twice, as text and as bytes, kept in step with one char per byte. Almost every change goes
 * through the MsgByteArray or MsgString setters, and these call ReSetTimer. ReSetTimer disposes
 * the old countdown and starts a new one, so only the last change's timer can fire. When it fires,
 * the handler raises the event if at least MinBytes are held and then empties the buffer.
 * Subscribers must therefore read the content while handling the event.
 */
using System;
using System.Timers;

namespace AlbeVel
{
    /// <summary>
    /// Buffer based on a timer
    /// </summary>
    public class TimeredBuffer
    {
        #region zVariables

        /// <summary>
        /// Text form of the buffer. It is null until first assigned, which is why MsgCharArray
        /// falls back to an empty string.
        /// </summary>
        string _MsgString;
        /// <summary>
        /// Byte form. It starts empty, not null, so Add and the length checks work before any data
        /// arrives.
        /// </summary>
        byte[] _MsgByteArray = new byte[] { };
        /// <summary>
        /// Quiet period in milliseconds. It is read only when ReSetTimer builds a new timer, so a
        /// change applies from the next input on.
        /// </summary>
        double _TimeOutMSec = 100;
        System.Timers.Timer _Timer;
        /// <summary>
        /// The timeout raises the event only if the length is at least this. With the default 0,
        /// even an empty buffer raises it.
        /// </summary>
        int _MinBytes;
        /// <summary>
        /// A value of 0 or less disables the size trigger and leaves only the timeout.
        /// </summary>
        int _MaxBytes;
        /// <summary>
        /// Selects the IsValidByte filter: true accepts any non-control char, false accepts only
        /// number chars.
        /// </summary>
        bool _AllowAlphanumericChars = true;

        #endregion

        #region zConstructors

        public TimeredBuffer()
        { }

        public TimeredBuffer(double pTimeOutMSec)
        {
            _TimeOutMSec = pTimeOutMSec;
        }

        /// <summary>
        /// Used by Clone. Assigning through the property starts this instance's own timer.
        /// </summary>
        private TimeredBuffer(byte[] pMsgByteArray)
        {
            this.MsgByteArray = pMsgByteArray;
        }
        #endregion

        #region zProperties
        /// <summary>
        /// Message is string
        /// </summary>
        public string MsgString
        {
            get
            {
                return _MsgString;
            }
            // ReSetTimer runs before the new value is stored, so its MaxBytes check sees the
            // previous length.
            set
            {
                ReSetTimer();
                _MsgString = value;
                // Each char is cast to a byte, keeping its low 8 bits, so U+00E9 becomes 0xE9.
                _MsgByteArray = GetMsgByteArray(_MsgString);
            }
        }
        /// <summary>
        /// Char Array Message
        /// </summary>
        public char[] MsgCharArray
        {
            get
            {
                return GetMsgCharArray(_MsgString ?? "");
            }
            set
            {
                // The timer is reset here and again inside the MsgString setter. The second timer
                // replaces the first, so only one countdown runs.
                ReSetTimer();
                this.MsgString = GetMsgString(value);
            }
        }

        /// <summary>
        /// Byte Array
        /// </summary>
        public byte[] MsgByteArray
        {
            get
            {
                return _MsgByteArray;
            }
            set
            {
                ReSetTimer();
                _MsgByteArray = value;
                // Each byte becomes the char with the same code, 0 to 255, so text and bytes
                // round-trip for Latin-1 chars.
                _MsgString = GetMsgString(_MsgByteArray);
            }
        }

        public int MinBytes
        {
            get
            {
                return _MinBytes;
            }
            set
            {
                _MinBytes = value;
            }
        }

        public int MaxBytes
        {
            get
            {
                return _MaxBytes;
            }
            set
            {
                _MaxBytes = value;
            }
        }

        public double TimeOutMSec
        {
            get
            {
                return _TimeOutMSec;
            }
            set
            {
                _TimeOutMSec = value;
            }
        }

        public bool AllowAlphanumericChars
        {
            get
            {
                return (_AllowAlphanumericChars);
            }
            set
            {
                _AllowAlphanumericChars = value;
            }
        }
        #endregion

        #region zMethods
        /// <summary>
        /// Clear Buffer
        /// </summary>
        public void Clear()
        {
            // This goes through the setter, so it starts a timer. With MinBytes at 0, an empty
            // buffer will still raise BufferChanged when that timer elapses.
            this.MsgString = "";
        }

        public void RemoveByte(int pStart, int pLenght)
        {
            try
            {
                if (pStart >= 0)
                {
                    // The count is clamped at the end. Example: with 5 bytes, RemoveByte(3, 4)
                    // trims the count to 2 and leaves bytes 0 to 2.
                    if ((pStart + pLenght) > _MsgByteArray.Length) pLenght = _MsgByteArray.Length - pStart;
                    byte[] bytes = new byte[_MsgByteArray.Length - pLenght];
                    for (int i = 0; i < pStart; i++)
                    {
                        bytes[i] = _MsgByteArray[i];
                    }
                    for (int i = pStart + pLenght; i < _MsgByteArray.Length; i++)
                    {
                        bytes[i - pLenght] = _MsgByteArray[i];
                    }
                    // The setter restarts the countdown.
                    this.MsgByteArray = bytes;
                }
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void RemoveByte(int pStart)
        {
            this.RemoveByte(pStart, 1);
        }
        /// <summary>
        /// Get a Byte Array with the buffered message
        /// </summary>
        /// <returns></returns>
        public byte[] GetMsgByteArray()
        {
            return _MsgByteArray;
        }

        public byte[] GetMsgByteArray(int pStart)
        {
            // A length of -1 means "to the end".
            return (GetMsgByteArray(pStart, -1));
        }

        public byte[] GetMsgByteArray(int pStart, int pLenght)
        {
            try
            {
                if (pStart < 0) pStart = 0;
                if (pStart >= _MsgByteArray.Length) pStart = _MsgByteArray.Length;
                // Start is clamped into 0..Length, and a negative or too long count means the
                // rest. Example: with 5 bytes, (2, -1) returns bytes 2 to 4, and (9, 3) returns an
                // empty array.
                if (pLenght < 0 || pLenght > _MsgByteArray.Length - pStart) pLenght = _MsgByteArray.Length - pStart;
                byte[] bytes = new byte[pLenght];
                for (int i = 0; i < pLenght; i++)
                {
                    bytes[i] = _MsgByteArray[i + pStart];
                }
                return bytes;
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void Add(TimeredBuffer pSPMessage)
        {
            try
            {
                // Appends the other buffer's bytes without passing them through IsValidByte.
                this.Add(pSPMessage.MsgByteArray);
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void Add(byte pByte, int pStart)
        {
            if (IsValidByte(pByte))
            {
                byte[] bytes = new byte[1];
                bytes[0] = pByte;
                this.Add(bytes, pStart);
            }
        }

        /// <summary>
        /// Inserts without filtering. Example: "ABC" with "xy" at 1 gives "AxyBC". A negative
        /// pStart leaves the content unchanged but still restarts the timer.
        /// </summary>
        public void Add(byte[] pByteArray, int pStart)
        {
            try
            {
                byte[] bytes = new byte[_MsgByteArray.Length + pByteArray.Length];
                if (pStart >= 0)
                {
                    for (int i = 0; i < pStart; i++)
                    {
                        bytes[i] = _MsgByteArray[i];
                    }
                    for (int i = 0; i < pByteArray.Length; i++)
                    {
                        bytes[i + pStart] = pByteArray[i];
                    }
                    for (int i = pStart + pByteArray.Length; i < bytes.Length; i++)
                    {
                        bytes[i] = _MsgByteArray[i - pByteArray.Length];
                    }
                    this.MsgByteArray = bytes;
                }
                // This second reset is needed because the setter checked the old length. Only this
                // call sees the new one and can fire the MaxBytes trigger.
                ReSetTimer();
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void Add(byte pByte)
        {
            try
            {
                // A rejected byte is dropped silently, and the timer is not reset, so rejected
                // bytes do not extend the quiet period.
                if (IsValidByte(pByte))
                {
                    byte[] bytes = new byte[_MsgByteArray.Length + 1];
                    for (int i = 0; i < _MsgByteArray.Length; i++)
                    {
                        bytes[i] = _MsgByteArray[i];
                    }
                    bytes[bytes.Length - 1] = pByte;
                    this.MsgByteArray = bytes;
                    // Example: with MaxBytes 3 and 2 bytes held, the setter's reset still sees 2
                    // and starts a timer. This call sees 3, disposes that timer and raises the
                    // event.
                    ReSetTimer();
                }
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void Add(byte[] pByteArray)
        {
            try
            {
                // Unlike the single-byte Add, this one does not filter.
                byte[] bytes = new byte[_MsgByteArray.Length + pByteArray.Length];
                for (int i = 0; i < _MsgByteArray.Length; i++)
                {
                    bytes[i] = _MsgByteArray[i];
                }
                for (int i = 0; i < pByteArray.Length; i++)
                {
                    bytes[_MsgByteArray.Length + i] = pByteArray[i];
                }
                this.MsgByteArray = bytes;
                ReSetTimer();
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public void Add(char pChar)
        {
            // The cast keeps only the low 8 bits, so U+0141 becomes 0x41 ('A') before validation.
            this.Add((byte)pChar);
        }

        public void String(string pString)
        {
            // Appends text without filtering. Only the setter's reset runs, so the MaxBytes check
            // sees the length before the append.
            this.MsgString = _MsgString + pString;
        }

        /// <summary>
        /// Copies only the bytes. Timeout, limits, filter flag and subscribers keep their defaults,
        /// and the clone's own timer empties the clone when it elapses.
        /// </summary>
        public TimeredBuffer Clone()
        {
            try
            {
                TimeredBuffer w_TBuffer = 
                        new TimeredBuffer((byte[])_MsgByteArray.Clone());
                return w_TBuffer;
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        public bool IsValidByte(byte pByte)
        {
            bool w_valid = false;
            try
            {
                char w_Char = (char)pByte;
                // Each byte is read as the char with the same code. char.IsNumber also accepts
                // Latin-1 number chars such as '²', '³', '¹', '¼', '½' and '¾'. In the other mode,
                // codes 0x00–0x1F and 0x7F–0x9F are refused.
                if (!_AllowAlphanumericChars)
                {
                    w_valid = char.IsNumber(w_Char);
                }
                else
                    w_valid = !(char.IsControl(w_Char));
            }
            catch (System.Exception ex)
            { throw ex; }
            return w_valid;
        }

        /// <summary>
        /// Reset the buffer's timer. Its call at any Add
        /// </summary>
        private void ReSetTimer()
        {
            try
            {
                // The disposed timer is not nulled. It is replaced below unless the size trigger
                // fires.
                if (_Timer != null) _Timer.Dispose();
                bool w_ResetTimer = true;
                // Example: with MaxBytes 8, once 8 or more bytes are held, no new countdown starts
                // and the event fires right away.
                if (_MaxBytes > 0 && _MsgByteArray.Length >= _MaxBytes)
                {
                    w_ResetTimer = false;
                    // This raises the event on the caller's thread, and the buffer is not emptied,
                    // unlike the timeout path.
                    OnBufferChanged();
                }
                if (w_ResetTimer)
                {
                    _Timer = new System.Timers.Timer();
                    _Timer.Interval = _TimeOutMSec;
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler
                    // may run alongside Add calls on another thread.
                    _Timer.Elapsed += new ElapsedEventHandler(_Timer_Elapsed);
                    _Timer.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// When the timer is gone it change de buffer.
        /// </summary>
        private void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // AutoReset is true by default, so the Stop keeps the timer from firing again
                // every interval.
                _Timer.Stop();
                _Timer.Dispose();
                // Example: with MinBytes 4, a burst of 3 bytes is discarded without an event, and
                // one of 4 raises it.
                if (_MsgByteArray.Length >= _MinBytes)
                    OnBufferChanged();
                // svuota senza ReSetTimer (Clear() farebbe ripartire il timer)
                _MsgString = "";
                // Emptying happens after the event returns, so handlers see the full content and
                // must copy what they need.
                _MsgByteArray = new byte[] { };
            }
            catch { }
        }

        #endregion

        #region zStaticMethods

        /// <summary>
        /// Convert a byte array to a string
        /// </summary>
        public static string GetMsgString(byte[] pMsgByteArray)
        {
            try
            {
                string strMessage = "";
                // A null array gives an empty string.
                if (pMsgByteArray != null)
                {
                    for (int i = 0; i < pMsgByteArray.Length; i++)
                    {
                        strMessage = strMessage + (char)pMsgByteArray[i];
                    }
                }
                return (strMessage);
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Convert a char array to a string
        /// </summary>
        public static string GetMsgString(char[] pMsgCharArray)
        {
            try
            {
                string strMessage = "";
                if (pMsgCharArray != null)
                {
                    for (int i = 0; i < pMsgCharArray.Length; i++)
                    {
                        strMessage += pMsgCharArray[i].ToString();
                    }
                }
                return (strMessage);
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Convert a string to a byte array
        /// </summary>
        public static byte[] GetMsgByteArray(string pMsgString)
        {
            try
            {
                return (GetMsgByteArray(pMsgString.ToCharArray()));
                
            }
            catch (System.Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// Convert a char array to a byte array
        /// </summary>
        public static byte[] GetMsgByteArray(char[] pMsgCharArray)
        {
            try
            {
                byte[] w_MsgByteArray = new byte[pMsgCharArray.Length];
                for (int i = 0; i < pMsgCharArray.Length; i++)
                {
                    // Keeps the low 8 bits of each char, as the MsgString setter relies on.
                    w_MsgByteArray[i] = (byte)pMsgCharArray[i];
                }
                return (w_MsgByteArray);
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Convert a string to a char array
        /// </summary>
        public static char[] GetMsgCharArray(string pMsgString)
        {
            try
            {
                return (pMsgString.ToCharArray());
            }
            catch (System.Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// Convert a byte array to a char array
        /// </summary>
        public static char[] GetMsgCharArray(byte[] pMsgByteArray)
        {
            try
            {
                char[] w_MsgCharArray = new char[pMsgByteArray.Length];
                for (int i = 0; i < pMsgByteArray.Length; i++)
                {
                    // Each byte maps to the char with the same code, 0 to 255.
                    w_MsgCharArray[i] = (char)pMsgByteArray[i];
                }
                return (w_MsgCharArray);
            }
            catch (System.Exception ex)
            { throw ex; }
        }

        #endregion
        #region zEventHandler

        public event EventHandler BufferChanged;

        /// <summary>
        /// Passes no data. Handlers read the content from the sender. Being virtual, a subclass can
        /// override it to act before or instead of the event.
        /// </summary>
        protected virtual void OnBufferChanged()
        {
            if (BufferChanged != null)
                BufferChanged(this, EventArgs.Empty);
        }
        #endregion

    }
}
