/*
 * Declares the handler delegate and argument type for a change in canister alarm status.
 */
using System;

namespace VelvoVex
{
	public delegate void AlarmStatusChangedEventHandler(object sender, AlarmStatusChangedEventArgs e);
	public partial class AlarmStatusChangedEventArgs : EventArgs
	{
		#region Constructors
		/// <summary>
		/// Snapshots the number, first description and alarm status at construction, so later
		/// canister changes are not reflected.
		/// </summary>
		public AlarmStatusChangedEventArgs(Canister Can)
		{
			this.CanNum = Can.Number;
			this.CanColorTypeDescription = Can.Descriptions[0];
			this.AlarmStatus = Can.AlarmStatus;
		}
		#endregion
		#region Properties
		public int CanNum
		{
			get
			{
				return _CanNum;
			}
			set
			{
				_CanNum = value;
			}
		}

		public string CanColorTypeDescription
		{
			get
			{
				return _CanColorTypeDescription;
			}
			set
			{
				_CanColorTypeDescription = value;
			}
		}

		public int AlarmStatus
		{
			get
			{
				return _AlarmStatus;
			}
			set
			{
				_AlarmStatus = value;
			}
		}
		#endregion
		#region Public Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
