/*
 * Declares the handler delegate and argument type for a canister alarm grid item.
 */
using System;

namespace VelvoVex
{
	public delegate void AlarmGridItemEventHandler(object sender, AlarmGridItemEventArgs e);
	public partial class AlarmGridItemEventArgs : EventArgs
    {
		#region Constructors
		/// <summary>
		/// Takes a snapshot of the canister's number, first description and MuzzleWath at
		/// construction. The arguments keep no reference to the canister.
		/// </summary>
		public AlarmGridItemEventArgs(Canister Can)
		{
			this.CanNum = Can.Number;
            this.CanColorTypeDescription = Can.Descriptions[0];
			this.CanMuzzleWath = Can.MuzzleWath;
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
		
		public string CanMuzzleWath
		{
			get
			{
				return _CanMuzzleWath;
			}
			set
			{
				_CanMuzzleWath = value;
			}
		}
		#endregion
		#region Public Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
