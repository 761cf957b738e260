/*
 * Declares the handler delegate and argument type for a change in a canister alarm flag.
 */
using System;

namespace VelvoVex
{
	public delegate void AlarmFlagChangedEventHandler(object sender, AlarmFlagChangedEventArgs e);
	public partial class AlarmFlagChangedEventArgs : EventArgs
    {
		#region Constructors
        /// <summary>
        /// Copies the canister's number and first description when the event is created, so later
        /// changes to the canister do not show in the arguments.
        /// </summary>
        public AlarmFlagChangedEventArgs(Canister Can, ushort Flag)
        {
            this.CanNum = Can.Number;
            this.CanColorTypeDescription = Can.Descriptions[0];
            this.Flag = Flag;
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

		public ushort Flag
		{
			get
			{
				return _Flag;
			}
			set
			{
				_Flag = value;
			}
		}
		#endregion
		#region Public Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
