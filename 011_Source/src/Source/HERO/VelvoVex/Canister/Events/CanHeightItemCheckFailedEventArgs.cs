/*
 * Declares a handler delegate and an EventArgs subclass that carries no data of its own.
 */
using System;

namespace VelvoVex
{
	public delegate void CanHeightItemCheckFailedEventHandler(object sender, CanHeightItemCheckFailedEventArgs e);
	public class CanHeightItemCheckFailedEventArgs : EventArgs
	{
		#region Constructors
		#endregion
		#region Properties
		#endregion
		#region Public Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
