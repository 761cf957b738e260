namespace VelvoVex
{
    #region Delegates

    /// <summary>
    /// Handler for a starting / terminated dispensing event
    /// </summary>
    public delegate void StartingTerminatedDispensingEventHandler(object sender, StartingTerminatedDispensingEventArgs e);

    /// <summary>
    /// Handler for a communication error event
    /// </summary>
    public delegate void CommunicationErrorEventHandler(object sender, CommunicationErrorEventArgs e);

    /// <summary>
    /// Handler for a confirm request event
    /// </summary>
    public delegate void ConfirmRequestEventHandler(object sender, ConfirmRequestEventArgs e);

    /// <summary>
    /// Handler for a connection failed event
    /// </summary>
    public delegate void ConnectionFailedEventHandler(object sender, ConnectionFailedEventArgs e);

    /// <summary>
    /// Handler for a control and dispense formula event
    /// </summary>
    public delegate void ControlAndDispenseFormulaEventHandler(object sender, ControlAndDispenseFormulaEventArgs e);

    /// <summary>
    /// Handler for a dispenser in alarm event
    /// </summary>
    public delegate void DispenserInAlarmEventHandler(object sender, DispenserInAlarmEventArgs e);

    /// <summary>
    /// Handler for a dispenser mode changed event
    /// </summary>
    public delegate void DispenserModeChangedEventHandler(object sender, DispenserModeChangedEventArgs e);

    /// <summary>
    /// Handler for a formula control failed event
    /// </summary>
    public delegate void DispensigFormulaControlFailedEventHandler(object sender, DispensigFormulaControlFailedEventArgs e);

    /// <summary>
    /// Handler for a dispensing queue element being added
    /// </summary>
    public delegate void DispensingQueueElementAddingEventHendler(object sender, DispensingQueueElementAddingEventArgs e);

    /// <summary>
    /// Handler for a dispensing queue element being excluded
    /// </summary>
    public delegate void DispensingQueueElementExcludedEventHendler(object sender, DispensingQueueElementExcludedEventArgs e);

    /// <summary>
    /// Handler for a generic change of a dispensing queue element
    /// </summary>
    public delegate void DispensingQueueElementGenericChangedEventHendler(object sender, DispensingQueueElementGenericChangedEventArgs e);

    /// <summary>
    /// Handler for a dispensing queue element being sent
    /// </summary>
    public delegate void DispensingQueueElementSendingEventHendler(object sender, DispensingQueueElementSendingEventArgs e);

    /// <summary>
    /// Handler for a dispensing queue element starting
    /// </summary>
    public delegate void DispensingQueueElementStartingEventHendler(object sender, DispensingQueueElementStartingEventArgs e);

    /// <summary>
    /// Handler for a dispensing queue element terminated
    /// </summary>
    public delegate void DispensingQueueElementTerminatedEventHendler(object sender, DispensingQueueElementTerminatedEventArgs e);

    #endregion
}
