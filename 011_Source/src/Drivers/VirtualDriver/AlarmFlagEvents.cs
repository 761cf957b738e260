/*
 * Carries alarm change notifications. AlarmFlagChangedEventArgs records an alarm's index with its
 * previous and new on/off flag. AlarmStatusChangedEventArgs adds the previous and new
 * E_AlarmStatus and fills the inherited flags from those statuses through
 * AlarmManagerBaseClass.IsFlagOn, so handlers of either delegate can read a plain on/off value.
 */
using System;

namespace VelvoVex
{
	public delegate void AlarmFlagChangedEventHandler(object sender, AlarmFlagChangedEventArgs e);
	public delegate void AlarmStatusChangedEventHandler(object sender, AlarmStatusChangedEventArgs e);
	[Serializable()]
	public class AlarmFlagChangedEventArgs : EventArgs
	{
		//---------------------------
		public int EnumIndex = -1;
		//---------------------------
		public bool PreviousFlag;
		//---------------------------
		public bool NewFlag = true;

		//*****************************************************************************

		#region Constructor
		//-----------------------------------------------------------------------------
		public AlarmFlagChangedEventArgs() : base()
		{
		}
		//-----------------------------------------------------------------------------
		public AlarmFlagChangedEventArgs(int pEnumIndex, bool pPreviousFlag, bool pNewFlag) : base()
		{
			try
			{
				EnumIndex = pEnumIndex;
				PreviousFlag = pPreviousFlag;
				NewFlag = pNewFlag;
			}
			catch(Exception Err)
			{
				throw Err;
			}
		}
		#endregion
	}
	//*******************************************************************************************************
	[Serializable()]
	public class AlarmStatusChangedEventArgs : AlarmFlagChangedEventArgs
	{
		//---------------------------
		public E_AlarmStatus PreviousStatus;
		//---------------------------
		public E_AlarmStatus NewStatusStatus = E_AlarmStatus.On;

		//*****************************************************************************

		#region Constructor
		//-----------------------------------------------------------------------------
		public AlarmStatusChangedEventArgs() : base()
		{
		}
		//-----------------------------------------------------------------------------
		public AlarmStatusChangedEventArgs(int pEnumIndex, E_AlarmStatus pPreviousStatus, E_AlarmStatus pNewStatus) : base()
		{
			try
			{
				// The base constructor has already set EnumIndex to -1 and the flags to their
				// defaults; this body overwrites them.
				EnumIndex = pEnumIndex;
				PreviousStatus = pPreviousStatus;
				NewStatusStatus = pNewStatus;
				// The flags are derived rather than passed in, so they always agree with the two
				// statuses given here; the parameterless constructor keeps the field defaults
				// instead (new flag true, new status On).
				PreviousFlag = AlarmManagerBaseClass.IsFlagOn(pPreviousStatus);
				NewFlag = AlarmManagerBaseClass.IsFlagOn(pNewStatus);
			}
			catch(Exception Err)
			{
				throw Err;
			}
		}
		#endregion
	}
}
