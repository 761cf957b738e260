/*
 * Maps a connection log row's information field to two flags, Successful and IsConnected, choosing
 * the mapping by the row's _Type. On write it encodes the flag as "Yes" or "No", but only for the
 * Successful type.
 */
using System;

namespace EvsaBex
{
	public class LogRowConnectionFamily : LogRowBase
	{
		#region Fields

		private bool _Successful;
		private bool _IsConnected;

		#endregion

		#region Constructors

		public LogRowConnectionFamily()
			: base()
		{
			;
		}

		public LogRowConnectionFamily(string pOnFileRow)
			: base(pOnFileRow)
		{
			;
		}

		public LogRowConnectionFamily(LogRowBase pLogRowBase)
		{
			try
			{
				GetFromLogRowBase(pLogRowBase);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region Properties

		public bool Successful
		{
			get { return _Successful; }
			set { _Successful = value; }
		}

		public bool IsConnected
		{
			get { return _IsConnected; }
			set { _IsConnected = value; }
		}

		#endregion

		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				switch (_Type)
				{
					case E_TWLogType.Successful:
						// Only a case-insensitive "Yes" counts. A Successful row with any other
						// text is treated as a failed attempt that left no connection.
						_Successful = _OnFileInformation.Equals("Yes", StringComparison.OrdinalIgnoreCase);
						_IsConnected = _Successful;
						break;
					// A disconnection is recorded as a successful operation that leaves the
					// connection closed.
					case E_TWLogType.Disconnected:
						_IsConnected = false;
						_Successful = true;
						break;
					default:
						_IsConnected = false;
						_Successful = false;
						break;
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();

				// Other types leave _OnFileInformation as the base step produced it.
				switch (_Type)
				{
					case E_TWLogType.Successful:
						if (_Successful)
						{
							_OnFileInformation = "Yes";
						}
						else
						{
							_OnFileInformation = "No";
						}
						break;
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		public static LogRowConnectionFamily FromLogRowBase(LogRowBase pLogRowBase)
		{
			try
			{
				return new LogRowConnectionFamily(pLogRowBase);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}
	}
}
