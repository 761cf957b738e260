/*
 * Defines the scale vocabulary shared by the drivers: enums for connection mode, status, tare mode
 * and tare result, delegates for the weight and status events, and the IScale contract. That
 * contract covers connection and tare, including the tare tolerance, timeout and resend timing. It
 * also covers steady-weight detection by tolerance, minimum time and minimum count, weights and
 * flow rates in scale, PC and device units, data-error and data-ok counters, and flow-rate
 * detection that is started, queried and stopped. IVSerialScale adds only the serial port.
 */
using System;
using System.IO.Ports;

using HERO_UnitText;


namespace ZalbeTro
{
    /// <summary>
    /// Modalità della Bilancia (Unknow e Disconnected sono lo stesso valore: bilancia non connessa)
    /// </summary>
    public enum E_ScaleMode
    {
        /// <summary>
        /// Unknow is 0, the default of any unset E_ScaleMode field.
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// Disconnected shares Unknow's value, so the two compare equal and a switch cannot list
        /// them as separate cases.
        /// </summary>
        Disconnected = Unknow,
        Connected = 1,
        Balance = 2,
        HighMode = 3
    }

    /// <summary>
    /// Stato della Bilancia
    /// </summary>
    public enum E_ScaleStatus
    {
        Unknown = 0,
        /// <summary>
        /// Later members take the implicit values 1 to 6, so inserting one renumbers the rest and
        /// changes the meaning of any stored integer.
        /// </summary>
        Connecting,
        StandBy,
        TareInProgress,
        WaitingForSteadyWeight,
        DataError,
        CommunicationTimeOut
    }

    /// <summary>
    /// Modalità Tara: Real invia il comando alla bilancia, Virtual riporta la tara via software
    /// </summary>
    public enum E_TareMode
    {
        Real = 0,
        Virtual = 1
    }

    /// <summary>
    /// Risultato della Tara (Ok, Succesful e success sono lo stesso valore)
    /// </summary>
    public enum E_TareResult
    {
        /// <summary>
        /// Failed is 0, so an unset result reads as Failed.
        /// </summary>
        Failed = 0,
        Ok = 1,
        /// <summary>
        /// Succesful and success alias Ok, so ToString on the value 1 may return any of the three
        /// names.
        /// </summary>
        Succesful = Ok,
        success = Ok
    }

    /// <summary>
    /// Evento peso ricevuto dalla bilancia
    /// </summary>
    public delegate void WeightReceivedEventHandler(object sender, WeightReceivedArgs pArgs);

    /// <summary>
    /// Evento stato della bilancia modificato
    /// </summary>
    public delegate void ScaleStatusChangedEventHandler(object sender, ScaleStatusChangedArgs pArgs);

    /// <summary>
    /// Interfaccia Bilancia (le proprietà e i metodi pubblici di VScale)
    /// </summary>
    public interface IScale
    {
        string ScaleCode { get; }
        string ScaleInfo { get; }
        E_ScaleMode ScaleMode { get; set; }
        E_ScaleStatus ScaleStatus { get; set; }
        Weight TareTolerance { get; set; }
        int TareTimeOut { get; set; }
        int TareReSendInterval { get; set; }
        int TareWaitingTimeAfterSent { get; set; }
        string TareCommand { get; set; }
        SteadyWeight CurrentWeight { get; }
        Weight DefaultSteadyTolerance { get; set; }
        int DefaultSteadyMinTime { get; set; }
        int DefaultSteadyMinCount { get; set; }
        Weight SteadyInformationFromScaleNecessaryThreshold { get; set; }
        Boolean SteadyInformationFromScaleAlwaysEnough { get; set; }
        int SteadyInformationFromScaleCounter { get; set; }
        int SteadyInformationFromScaleMinCount { get; set; }
        int SteadyTimeOut { get; set; }
        /// <summary>
        /// The Current steady settings are read-only here, while their Default counterparts are
        /// settable.
        /// </summary>
        Weight CurrentSteadyTolerance { get; }
        int CurrentSteadyMinTime { get; }
        int CurrentSteadyMinCount { get; }
        int DefaultGetSteadyWeightInitialWaiting { get; set; }
        /// <summary>
        /// Each of the three units has a matching flow-rate property below, alongside a separate
        /// kilograms-per-minute rate.
        /// </summary>
        Unit ScaleUnit { get; set; }
        Unit PCUnit { get; set; }
        Unit DeviceUnit { get; set; }
        int ScaleDigits { get; set; }
        bool AutodetectScaleDigits { get; set; }
        int CommunicationTimeOut { get; set; }
        int ConnectionTimeOut { get; set; }
        bool VirtualTareManagementEnabled { get; set; }
        /// <summary>
        /// Pairs with the settable DataErrorsCounter, as ConnectionMinDataOkCount pairs with
        /// DataOkCounter.
        /// </summary>
        int MaxAllowedDataErrors { get; set; }
        int ConnectionMinDataOkCount { get; set; }
        int DataErrorsCounter { get; set; }
        int DataOkCounter { get; set; }
        double CurrentScaleUnitPerMinuteFlowRate { get; }
        double CurrentPCUnitPerMinuteFlowRate { get; }
        double CurrentDeviceUnitPerMinuteFlowRate { get; }
        double KgPerMinuteFlowRate { get; }
        E_TareMode TareMode { get; set; }
        SteadyWeight CurrentTareWeight { get; }
        Weight CurrentTotalWeight { get; }
        Boolean IsDetectingSteadyFlowRate { get; }
        DetectedFlowRates DetectedSteadyFlowRate { get; }
        double FlowRateLtPerMinutesToleranceAbs { get; set; }
        double FlowRateLtPerMinutesTolerancePerc { get; set; }
        double FlowRateSteadyMinTime { get; set; }

        Boolean Connect();
        Boolean Disconnect();
        E_TareResult Tare();
        SteadyWeight GetSteadyWeight();
        /// <summary>
        /// The overloads take the tolerance as a raw Double or as a Weight, optionally with a
        /// minimum time, a minimum count and an initial waiting time.
        /// </summary>
        SteadyWeight GetSteadyWeight(Double pSteadyTolerance);
        SteadyWeight GetSteadyWeight(Weight pSteadyTolerance);
        SteadyWeight GetSteadyWeight(Double pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount);
        SteadyWeight GetSteadyWeight(Double pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount, int pSteadyWeightInitialWaiting);
        SteadyWeight GetSteadyWeight(Weight pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount);
        SteadyWeight GetSteadyWeight(Weight pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount, int pSteadyWeightInitialWaiting);
        Boolean IsFromScaleSteady();
        Boolean IsSteady();
        Double GetLtPerMinuteFlowRate(Double pSw);
        void ResetCurrentTareWeight();
        void StartDetectSteadyFlowRate(Double pSw);
        /// <summary>
        /// The explicit tolerance and minimum-time arguments mirror the three FlowRate properties
        /// above.
        /// </summary>
        void StartDetectSteadyFlowRate(Double pFlowRateLtPerMinutesToleranceAbs, Double pFlowRateLtPerMinutesTolerancePerc, Double pFlowRateSteadyMinTime, Double pSw);
        /// <summary>
        /// Progress and result of the detection are read through IsDetectingSteadyFlowRate and
        /// DetectedSteadyFlowRate.
        /// </summary>
        Boolean StopDetectSteadyFlowRate();

        event WeightReceivedEventHandler WeightReceived;
        event ScaleStatusChangedEventHandler ScaleStatusChanged;
    }

    /// <summary>
    /// Interfaccia Bilancia Seriale
    /// </summary>
    public interface IVSerialScale : IScale
    {
        /// <summary>
        /// Exposes the SerialPort instance behind the scale.
        /// </summary>
        SerialPort Port { get; }
    }
}
