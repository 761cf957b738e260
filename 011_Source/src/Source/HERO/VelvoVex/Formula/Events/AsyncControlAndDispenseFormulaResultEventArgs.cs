/*
 * Declares a handler delegate and a data-free EventArgs subclass for the asynchronous
 * control-and-dispense formula result event.
 */
using System;

namespace VelvoVex
{
    public delegate void AsyncControlAndDispenseFormulaResultEventHendler(object sender, AsyncControlAndDispenseFormulaResultEventArgs e);
    public class AsyncControlAndDispenseFormulaResultEventArgs : EventArgs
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
