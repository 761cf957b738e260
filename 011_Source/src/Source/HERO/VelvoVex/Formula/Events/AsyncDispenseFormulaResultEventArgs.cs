/*
 * Declares a handler delegate and a data-free EventArgs subclass for the asynchronous dispense
 * formula result event.
 */
using System;

namespace VelvoVex
{
	public delegate void AsyncDispenseFormulaResultEventHendler(object sender, AsyncDispenseFormulaResultEventArgs e);
	public class AsyncDispenseFormulaResultEventArgs : EventArgs
	{
		# region Constructors
		#endregion

		#region Properties
		#endregion

		#region Public Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
