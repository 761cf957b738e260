/*
 * Defines connection settings that are persisted as XML: the communication mode, the demo flags,
 * the serial port choice and a nested set of socket parameters. VConnectionSettings relies on
 * BaseSerializableClass for the file name, Load and Save, and overrides its copy and default
 * hooks. VSocketSettings exposes the server address as a string so that it can be written to XML.
 */
using System;

using System.Net;
using System.Net.Sockets;
using SelbeBex.BaseClasses;

namespace VelvoVex
{
    [Serializable]
	public class VSocketSettings
	{
		#region Campi privati
		/// <summary>
		/// The defaults describe a UDP datagram socket on port 9600 with an address built from the
		/// value 0.
		/// </summary>
		private SocketType _socketType = SocketType.Dgram;
		private ProtocolType _protocolType = ProtocolType.Udp;
		private int _port = 9600;
		private IPAddress _ServerIPAddress = new IPAddress(0);
		#endregion
		#region Proprietà private
		#endregion
		#region Costruttori
		#endregion

		#region Proprietà pubbliche
		public SocketType socketType { get { return _socketType; } set { _socketType = value; } }
		public ProtocolType protocolType { get { return _protocolType; } set { _protocolType = value; } }
		public int port { get { return _port; } set { _port = value; } }

		/// <summary>
		/// The XML serializer skips the IPAddress itself; ServerIPAddressString below carries the
		/// value instead.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IPAddress ServerIPAddress
		{
			get { return _ServerIPAddress; }
			set { _ServerIPAddress = value; }
		}

		public string ServerIPAddressString
		{
			get { return _ServerIPAddress.ToString(); }
			set 
			{
				try
				{
					// Surrounding spaces are trimmed first. If IPAddress.Parse rejects the text,
					// the setter throws and the previous address is kept.
					_ServerIPAddress = IPAddress.Parse(value.Trim());
				}
				catch (Exception ex)
				{
				        throw ex;        
				}
			}
		}
		#endregion
		#region Open & Close
		#endregion
		#region Metodi Privati
		#endregion
	}

    [Serializable]
    public class VConnectionSettings : BaseSerializableClass
	{
		#region Campi privati
		private E_CommunicationMode _CommunicationMode;
		private bool _DemoMode = false;
		private bool _RetryingInDemoMode = false;
		private VSocketSettings _SocketSettings = new VSocketSettings();
		private bool _AutodetectSerialPort = true;
		private int _ComPortNumber = 1;
		#endregion
		#region Proprietà private
		#endregion
		#region Costruttori
		public VConnectionSettings()
			:base()
		{
			base.XmlFileName = "Connection.xml";
		}
		/// <summary>
		/// Only this constructor calls Load itself; after the other two, the caller has to call
		/// Load to read the file.
		/// </summary>
		public VConnectionSettings(string pXmlPath, string pXmlFileName)
		{
			base.XmlFileName = pXmlFileName;
			base.XmlPath = pXmlPath;
			this.Load();
		}
		public VConnectionSettings(string pXmlPath)
		{
			base.XmlPath = pXmlPath;
			base.XmlFileName = "Connection.xml";
		}
		#endregion


		#region Proprietà pubbliche
		/// <summary>
		/// Not written to XML, so a one-time retry in demo mode never survives a save and reload.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool RetryingInDemoMode { get { return _RetryingInDemoMode; } set { _RetryingInDemoMode = value; } }
		public VSocketSettings SocketSettings { get { return _SocketSettings; } set { _SocketSettings = value; } }
		public E_CommunicationMode CommunicationMode { get { return _CommunicationMode; } set { _CommunicationMode = value; } }
		public bool AutodetectSerialPort { get { return _AutodetectSerialPort; } set { _AutodetectSerialPort = value; } }
		public bool DemoMode { get { return _DemoMode; } set { _DemoMode = value; } }
		public int ComPortNumber { get { return _ComPortNumber; } set { _ComPortNumber = value; } }
		#endregion
		#region Open & Close
		#endregion
		#region Metodi Privati

		#endregion

		/// <summary>
		/// Copies every persisted field from another instance. The socket settings object is shared
		/// by reference, so later edits through either instance affect both. RetryingInDemoMode is
		/// cleared rather than copied.
		/// </summary>
		protected override void DoCloneInfoFrom(object pClone)
		{
			try
			{
				VConnectionSettings Clone = (VConnectionSettings)pClone;

				this._SocketSettings = Clone._SocketSettings;
				this._CommunicationMode = Clone._CommunicationMode;
				this._AutodetectSerialPort = Clone._AutodetectSerialPort;
				this._DemoMode = Clone._DemoMode;
				this._ComPortNumber = Clone._ComPortNumber;

				this._RetryingInDemoMode = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}

		}
		/// <summary>
		/// Restores the defaults: serial port mode, autodetect on, COM port 1, demo off and fresh
		/// socket settings.
		/// </summary>
		protected override void SetDefaultData()
		{
			try
			{
				this._SocketSettings = new VSocketSettings();
				this._CommunicationMode = E_CommunicationMode.SerialPort;
				this._AutodetectSerialPort = true;
				this._DemoMode = false;
				this._ComPortNumber = 1;

				this._RetryingInDemoMode = false;
			}
			catch { }
		}
    }
}
