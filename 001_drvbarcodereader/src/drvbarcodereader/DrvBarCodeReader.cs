/*
 * Collects bar-code characters from the parent form's key presses or from a serial port, depending
 * on BarCodeMode, and feeds them into a TimeredBuffer. Keyboard input arrives through
 * Parent_KeyPress. Serial input arrives through OnSPDataReceived, which under Mono is driven by a
 * polling thread. Each BufferChanged event is validated and then stored through the buffer setter,
 * which builds the event args. OnNewBarCode then compares the value with Code to set Result before
 * invoking subscribers. Nothing is collected until Enabled is set true, and in serial mode Enabled
 * also opens or closes the port.
 */
using System;
using System.IO.Ports;

namespace AlbeVel
{	
	public class DrvBarCodeReader
	{		
		#region Enumeratore
		public enum E_BarCodeReaderMode {
			SeriaPort=0,
			Keyboard=1,
		}
		#endregion
		#region Var prive
		private System.IO.Ports.SerialPort _SP= new System.IO.Ports.SerialPort();
		private E_BarCodeReaderMode _BarCodeMode= E_BarCodeReaderMode.Keyboard;
		private TimeredBuffer _GTimeredBuffer= new TimeredBuffer();
		private bool _Enabled;
		private string _Buffer;
		private double _InterFrameTime;
		private System.Windows.Forms.Form _Parent;
		private NewBarCodeEventArgs _BufferArgs;
		
		#endregion
		#region Variabili private aggiunte
		private string _Code = "";
        private string _Description = "";        
        private bool _Result;
        private bool _ManageFullBarcodeForCustomReport = true;
        private bool _IsOverriden;
		#endregion
		#region delegati x Eventi
		// Arg dell'evento arrivato barcode
		public delegate void NewBarCodeEventHandler(object sender, NewBarCodeEventArgs e);
		public event NewBarCodeEventHandler NewBarCode;
		
		#endregion
		#region costruttori
		public DrvBarCodeReader(System.Windows.Forms.Form pParent)
		{
			_Parent = pParent;
            _Parent.KeyPress+=new System.Windows.Forms.KeyPressEventHandler(Parent_KeyPress);
            // KeyPreview lets the form see key presses before its focused control, so scanner
            // keystrokes reach Parent_KeyPress whichever control has focus.
            _Parent.KeyPreview = true;
			Inizializza();
		}
		public DrvBarCodeReader(System.Windows.Forms.Form pParent, string pCode)
		{
			Code = pCode;
			_Parent = pParent;
            _Parent.KeyPress += new System.Windows.Forms.KeyPressEventHandler(Parent_KeyPress);
            _Parent.KeyPreview = true;
			Inizializza();
		}
		
		public DrvBarCodeReader(System.Windows.Forms.Form pParent, string pCode, string pDescription)
		{
			Code = pCode;
			Description = pDescription;
			_Parent = pParent;
            _Parent.KeyPress += new System.Windows.Forms.KeyPressEventHandler(Parent_KeyPress);
            _Parent.KeyPreview = true;
            Inizializza();
		}

        private void Parent_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {            
            // Only while enabled in keyboard mode, and only the low byte of each character is kept
            // by the cast.
            if (Enabled && _BarCodeMode == E_BarCodeReaderMode.Keyboard)
            {
                GTimeredBuffer.Add((byte)e.KeyChar);
            }
        }

		#endregion
		#region oggetti pubblici
		public static System.Globalization.NumberFormatInfo _nfi;
		#endregion
		#region Proprieta'		
		public bool Enabled
		{
            get { return _Enabled; }
			set{
				_Enabled = value;
				try
				{
					// In keyboard mode only the flag changes. In serial mode, true opens the port
					// if it is closed and false closes it if it is open.
					if (_BarCodeMode == E_BarCodeReaderMode.SeriaPort)
					{
						if (value) {
							// The polling thread is started only when the port is opened here
							// under Mono, where the Mono.Runtime type exists.
							if (!SP.IsOpen) { SP.Open(); if (Type.GetType("Mono.Runtime") != null) StartSPReadThread(); }
						}	else
						{
							if (SP.IsOpen) SP.Close();
						}
					}
				}
				catch(System.Exception ex)
				{
					throw ex;
				}
			}
		}
		
		public SerialPort SP
		{
            get { return _SP; }
			set { _SP = value; }
		}
		
		public double InterFrameTime
		{
            get { return _InterFrameTime; }
			set { _InterFrameTime = value; }
		}
		
		public E_BarCodeReaderMode BarCodeMode
		{
            get { return _BarCodeMode; }
			set { 
				_BarCodeMode = value;
				// Re-applying Enabled opens the port when switching to serial mode while enabled.
				// Switching back to keyboard leaves an open port open.
				if (_Enabled) Enabled = true;
			}
		}
		
		public string buffer{
			get { return _Buffer; }
			set {
				_Buffer = value;
				// Each assignment builds a fresh args object kept in _BufferArgs, which
				// _GTimeredBuffer_BufferChanged passes to OnNewBarCode. Lbuffer becomes -1 when
				// the text is not a valid long, for example "12A4", an empty string, or a value
				// beyond long.MaxValue.
				NewBarCodeEventArgs e= _BufferArgs = new NewBarCodeEventArgs();
				e.Sbuffer = _Buffer;	
				try{
					e.Lbuffer = long.Parse(_Buffer);
				}
				catch{
					e.Lbuffer = -1;
				}
			}
		}

		public bool AllowAlphanumericChars
		{
			get
			{
				return GTimeredBuffer.AllowAlphanumericChars;
			}
			set
			{
				GTimeredBuffer.AllowAlphanumericChars = value;
			}
		}
        
        public TimeredBuffer GTimeredBuffer
        {
            get { return _GTimeredBuffer; }
            set { _GTimeredBuffer = value; }
        }
		
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        
        public bool Result
        {
            get { return _Result; }
            set { _Result = value; }
        }        
        
        public bool IsOverriden
        {
            get { return _IsOverriden; }
            set { _IsOverriden = value; }
        }

        public bool ManageFullBarcodeForCustomReport
        {
            get { return _ManageFullBarcodeForCustomReport; }
            set { _ManageFullBarcodeForCustomReport = value; }
        }

		#endregion Proprieta'

		#region Metodi di comunicazione
		protected virtual void OnNewBarCode(NewBarCodeEventArgs e)
		{
			NewBarCodeEventHandler handler = NewBarCode;
			if(handler != null)
			{
				// Case-insensitive match: buffer "abc12" against Code "ABC12" sets Result true.
				// Result changes only when at least one handler is subscribed.
				if (buffer.ToUpper() == Code.ToUpper())
				{
                    Result = true;
				}
				else
				{
					Result = false;	
				}
              
				handler(this,e);
			}
		}
		#endregion Metodi di comunicazione

		#region Metodi Private
		
		private void Inizializza()
		{
			try
			{
				// InterFrameTime is copied into TimeOutMSec only here, so changing InterFrameTime
				// later does not change the buffer timeout.
				InterFrameTime = 250;
				_Enabled = false;
				GTimeredBuffer.TimeOutMSec= InterFrameTime;
				// Replaces the port from the field initializer so that DataReceived is wired to
				// OnSPDataReceived. A port assigned later through SP has no such handler.
				_SP = new SerialPort();
				_SP.DataReceived+= new SerialDataReceivedEventHandler(OnSPDataReceived);
				GTimeredBuffer.BufferChanged += new System.EventHandler(_GTimeredBuffer_BufferChanged);
				GTimeredBuffer.MinBytes = 3;
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
		}
		static DrvBarCodeReader()
		{
			// Shared number format using '.' as decimal separator regardless of the current
			// culture.
			_nfi = new System.Globalization.NumberFormatInfo();
			_nfi.NumberDecimalSeparator = ".";
			
		}
		private void _GTimeredBuffer_BufferChanged(object sender, System.EventArgs e)
		{
            bool bufferOk = BufferValidate(GTimeredBuffer.MsgString);
			// A message that fails validation is dropped: buffer stays unchanged and no event is
			// raised.
			if (bufferOk)
			{
				buffer = GTimeredBuffer.MsgString;
				OnNewBarCode(_BufferArgs);
			}
		}
		
		/// <summary>
		/// With alphanumerics allowed, every string passes. Otherwise the first character failing
		/// char.IsNumber rejects it, so "123" passes and "12-3" fails at '-'. An empty string
		/// passes.
		/// </summary>
		public virtual bool BufferValidate(string pBuffer)
		{
			bool risultato = true;
			try
			{
				for (int i = 0; i< pBuffer.Length; i++)
				{

					char carattere;
					carattere = char.Parse(pBuffer.Substring(i,1).ToString());
					if ((!AllowAlphanumericChars) && (!char.IsNumber(carattere)))
					{
						risultato = false;
						break;
					}
				}
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
			return risultato;
		}
		
		#endregion Metodi Private
		
		#region Eventi Seriale
		internal virtual void OnSPDataReceived(object sender, System.EventArgs e)
		{
			if (_BarCodeMode == E_BarCodeReaderMode.SeriaPort)
			{
				System.DateTime InizioArrivo= System.DateTime.Now;
				byte ch = 0;
				try
				{					
					// Drains every byte currently available. Bytes read while disabled are
					// discarded rather than kept for later.
					while (SP.BytesToRead > 0)
					{
						ch = (byte)SP.ReadByte();
						if (Enabled) GTimeredBuffer.Add(ch);
					}
				}
				catch(System.Exception ex)
				{
					throw ex;
				}

			}

		}

		// Mono non solleva DataReceived: un thread legge la porta aperta e chiama lo stesso gestore
		private void StartSPReadThread()
		{
			// The port is captured once, so the thread keeps watching this instance even if SP is
			// replaced. The thread ends when that port closes, and read errors only pause it 10 ms
			// before the next check.
			SerialPort sp = SP;
			new System.Threading.Thread(delegate()
			{
				while (sp.IsOpen)
				{
					try { if (sp.BytesToRead > 0) OnSPDataReceived(sp, EventArgs.Empty); else System.Threading.Thread.Sleep(10); }
					catch { System.Threading.Thread.Sleep(10); }
				}
			}) { IsBackground = true }.Start();
		}

		#endregion
	}
}
