using System;
using SelbeBex;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    /// Class that contains and sends the commands to start the cycle
    /// </summary>
    [Serializable()]
    public class AECStartDispensingCommands : AECSupportClass
    {
        /// <summary>
        /// Default board for the overloads that take no index. The shortest constructor uses board
        /// 0 and Volumetric.
        /// </summary>
        private int _BoardIndex;
        private VelvoVex.E_DispensingType _DispensingType;
        private AECWriteStartDispensingArgs _StartDispensing =
        new AECWriteStartDispensingArgs();

        #region Constructors

        /// <summary>
        /// Method to initialize a new instance of the AECStartDispensingCommands class
        /// </summary>
        /// <param name="pParent">The parent of this instance</param>
        /// <param name="pBoardIndex">The associated board index</param>
        /// <param name="pDispensingType">Operation mode of the circuit</param>
        public AECStartDispensingCommands(AECDispenser pParent, int pBoardIndex, E_DispensingType pDispensingType)
        {
            try
            {
                this._BoardIndex = pBoardIndex;
                this._Parent = pParent;
                this._DispensingType = pDispensingType;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Method to initialize a new instance of the AECStartDispensingCommands class
        /// </summary>
        /// <param name="pParent">The parent of this instance</param>
        /// <param name="pBoardIndex">The associated board index</param>
        public AECStartDispensingCommands(AECDispenser pParent, int pBoardIndex)
            : this(pParent, pBoardIndex, E_DispensingType.Volumetric)
        {
        }

        /// <summary>
        /// Method to initialize a new instance of the AECStartDispensingCommands class
        /// </summary>
        /// <param name="pParent">The parent of this instance</param>
        public AECStartDispensingCommands(AECDispenser pParent)
            : this(pParent, 0)
        {
        }

        #endregion Constructors


        public VelvoVex.E_DispensingType DispensingType
        {
            get { return this._DispensingType; }
            set { this._DispensingType = value; }
        }

        private AECSettings _Settings
        {
            get
            {
                try
                {
                    return this._Parent.Settings;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    this._Parent.Settings = value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #region Public Methods

        public AECCmdResult SetValidateReceivedDataBit(bool pValue)
        {
            // Uses board index -1, not _BoardIndex, unlike SetStartDispensingBit(bool).
            return SetValidateReceivedDataBit(-1, pValue);
        }

        public AECCmdResult SetValidateReceivedDataBit(int pBoardIndex, bool pValue)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                // The flag is stored in the shared settings and the whole settings word is
                // written, so other pending settings flags go out with it. These settings methods
                // have no try/catch, so exceptions from the write reach the caller.
                _Settings.ValidateReceivedData = pValue;
                oCmdResult = this.WriteSettingsControlWord(pBoardIndex);
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        public AECCmdResult SetDispenserInStopBit(bool pValue)
        {
            // Uses board index -1, not _BoardIndex.
            return SetDispenserInStopBit(-1, pValue);
        }

        public AECCmdResult SetDispenserInStopBit(int pBoardIndex, bool pValue)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                _Settings.DispenserInStop = pValue;
                oCmdResult = this.WriteSettingsControlWord(pBoardIndex);
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        public AECCmdResult AlarmReset()
        {
            // Uses board index -1, not _BoardIndex.
            return AlarmReset(-1);
        }

        public AECCmdResult AlarmReset(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                _Settings.AlarmReset = true;
                oCmdResult = this.WriteSettingsControlWord(pBoardIndex);
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// Set the Start dispensing bit value
        /// </summary>
        /// <param name="pValue">The new value</param>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult SetStartDispensingBit(bool pValue)
        {
            return this.SetStartDispensingBit(this._BoardIndex, pValue);
        }

        /// <summary>
        /// Set the value of Start dispensing bit
        /// </summary>
        /// <param name="pBoardIndex">The associated board index on which must be set the bit value</param>
        /// <param name="pValue">The new value</param>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult SetStartDispensingBit(int pBoardIndex, bool pValue)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    this._StartDispensing.StartDispensing = pValue;
                    oCmdResult = this.WriteStartDispensing(pBoardIndex);
                }
                catch (Exception oEx)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                    oCmdResult.RunTimeException = oEx;
                }
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// Start the cycle for current _StartDispensing on specified Board. Receive data trigger and
        /// Start dispensing trigger are set to true.
        /// </summary>
        /// <param name="pBoardIndex">board index</param>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult StartDispense(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    // Data validation is enabled before the start bit. The start bit is sent only
                    // if the validation write was acknowledged.
                    oCmdResult = this.SetValidateReceivedDataBit(pBoardIndex, true);
                    if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        oCmdResult = this.SetStartDispensingBit(pBoardIndex, true);
                    }
                }
                catch (Exception oEx)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                    oCmdResult.RunTimeException = oEx;
                }
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// Start the cycle for current _StartDispensing on the associated board
        /// </summary>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult StartDispense()
        {
            return StartDispense(this._BoardIndex);
        }

        /// <summary>
        /// End the dispensing Cicle in the specified board index. Resets the Start dispensing
        /// and the Receive data triggers
        /// </summary>
        /// <param name="pBoardIndex">board index</param>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult EndOfDispense(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    // This is the reverse order of StartDispense. If clearing the start bit fails,
                    // validation stays set.
                    oCmdResult = this.SetStartDispensingBit(pBoardIndex, false);

                    if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        oCmdResult = this.SetValidateReceivedDataBit(pBoardIndex, false);
                    }
                }
                catch (Exception oEx)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                    oCmdResult.RunTimeException = oEx;
                }
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// End the dispensing Cicle in the associated board. Resets the Start dispensing
        /// and the Receive data triggers
        /// </summary>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult EndOfDispense()
        {
            return this.EndOfDispense(this._BoardIndex);
        }

        /// <summary>
        /// Abort the dispensing.
        /// </summary>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult AbortDispense(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    // DispenserInStop is only stored here. It reaches the board with the settings
                    // word that EndOfDispense writes when clearing validation, so it is not sent
                    // if clearing the start bit fails.
                    this._Settings.DispenserInStop = true;
                    return this.EndOfDispense(pBoardIndex);
                }
                catch (Exception oEx)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                    oCmdResult.RunTimeException = oEx;
                }
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// Abort the dispensing.
        /// </summary>
        /// <returns>The CmdResult value</returns>
        public AECCmdResult AbortDispense()
        {
            // -1 is used for both the start dispensing write and the settings write.
            return this.AbortDispense(-1);
        }

        #endregion Public Methods


        /// <summary>
        /// Method to write Start dispensing control word (word5)
        /// </summary>
        /// <returns>The cmd results</returns>
        public AECCmdResult WriteStartDispensing()
        {
            return this.WriteStartDispensing(this._BoardIndex);
        }

        /// <summary>
        /// Method to write Start dispensing control word (word5)
        /// </summary>
        /// <param name="pBoardIndex">board index</param>
        /// <returns>The cmd results</returns>
        public AECCmdResult WriteStartDispensing(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    this._StartDispensing.BoardIndex = pBoardIndex;

                    // Starting depends on the dispensing type, while stopping below is the same
                    // for all types.
                    if (this._StartDispensing.StartDispensing == true)
                    {
                        switch (_DispensingType)
                        {
                            case VelvoVex.E_DispensingType.Volumetric:
                                oCmdResult = this.Parent.BoardCmdDrv.WriteStartDispensing(this._StartDispensing);
                                break;
                            case VelvoVex.E_DispensingType.Gravimetric:
                                oCmdResult = this.Parent.BoardCmdDrv.SetGravimetricDispenseEnableCycle(pBoardIndex);
                                break;

                            // These types, and any type not listed, return a newly constructed
                            // result without sending anything.
                            case VelvoVex.E_DispensingType.MultiFormula:
                            case VelvoVex.E_DispensingType.HighThroughput:
                                {
                                    // DO NOTHING, COMMANDS ALREADY SENT BY DRIVER
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Both the start word and the gravimetric reset are always sent, whatever
                        // the type. A failure of the start word is returned first; otherwise the
                        // reset result is returned.
                        oCmdResult = this.Parent.BoardCmdDrv.WriteStartDispensing(this._StartDispensing);
                        AECCmdResult oResetResult = this.Parent.BoardCmdDrv.ResetGravimetricDispenseEnableCycle(pBoardIndex);
                        if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                        {
                            oCmdResult = oResetResult;
                        }
                    }
                }
                catch (System.Exception oEx)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                    oCmdResult.RunTimeException = oEx;
                }
            }
            else
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdNotSet;
            }

            return oCmdResult;
        }

        /// <summary>
        /// Method to write Settings control word (word0)
        /// </summary>
        /// <returns>The cmd results</returns>
        public AECCmdResult WriteSettingsControlWord()
        {
            return this.WriteSettingsControlWord(this._BoardIndex);
        }

        /// <summary>
        /// Method to write Settings control word (word0)
        /// </summary>
        /// <returns>The cmd results</returns>
        public AECCmdResult WriteSettingsControlWord(int pBoardIndex)
        {
            return this._Settings.WriteSettingsControlWord(pBoardIndex);
        }
    }
}
