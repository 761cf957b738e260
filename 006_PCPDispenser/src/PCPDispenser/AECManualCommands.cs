using System;

namespace TelbeLia
{
    /// <summary>
    /// Class that contains and sends manual commands
    /// </summary>
    [Serializable()]
    public class AECManualCommands : AECSupportClass
    {
        /// <summary>
        /// Setters below only change local state unless AutoSendCmd is true. Otherwise the matching
        /// Write method must be called before the board sees the change.
        /// </summary>
        private bool _PumpOn;
        private E_AECMotorDirection _Direction;
        private AECWriteManualPumpControlWordArgs _ManualPumpControlWord =
        new AECWriteManualPumpControlWordArgs();

        private AECWriteManualPumpSpeedArgs _ManualPumpSpeed = new AECWriteManualPumpSpeedArgs();

        private int _Circuit = 1;
        private bool _AutoSendCmd;

        private double _ElevatorGoToPositionValueMm;
        /// <summary>
        /// This starts at construction time, so PumpOn = true within the first second after
        /// construction is ignored, just like a quick restart.
        /// </summary>
        private DateTime _LastPumpStop = DateTime.Now;


        /// <summary>
        /// Inizialize the class
        /// </summary>
        /// <param name="pParent"></param>
        public AECManualCommands(AECDispenser pParent)
        {
            try
            {
                _Parent = pParent;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Gets or Sets the Manual Pump Speed
        /// </summary>
        public int ManualSpeed
        {
            get
            {
                return this._ManualPumpSpeed.ManualSpeed;
            }
            set
            {
                this._ManualPumpSpeed.ManualSpeed = value;
                if (this._AutoSendCmd) this.WriteManualPumpSpeed();
            }
        }

        /// <summary>
        /// Gets or Sets the Manual Pump Speed Perc
        /// </summary>
        public double ManualSpeedPerc
        {
            get
            {
                return this._ManualPumpSpeed.ManualSpeedPerc;
            }
            set
            {
                this._ManualPumpSpeed.ManualSpeedPerc = value;
                if (this._AutoSendCmd) this.WriteManualPumpSpeed();
            }
        }

        /// <summary>
        /// Gets or Sets the Manual Pump On/Off
        /// </summary>
        public bool PumpOn
        {
            get
            {
                return this._PumpOn;
            }
            set
            {
                // Switching on is accepted only if more than 1000 ms have passed since the last
                // switch-off. Otherwise the value is dropped silently: PumpOn keeps its old value
                // and nothing is sent. Switching off is always accepted and restarts that 1000 ms
                // window, even if the pump was already off.
                bool bModified = false;

                if (value)
                {
                    // Circuit on
                    // Check if restart
                    if ((DateTime.Now - this._LastPumpStop).TotalMilliseconds > 1000)
                    {
                        bModified = true;
                    }
                }
                else
                {
                    // Circuit off
                    this._LastPumpStop = DateTime.Now;
                    bModified = true;
                }

                if (bModified)
                {
                    this._PumpOn = value;
                    if (this._AutoSendCmd) this.WriteManualPumpControlWord();
                }

            }
        }

        /// <summary>
        /// Gets or Sets the Manual Pump Circuit index
        /// </summary>
        public int Circuit
        {
            get
            {
                return this._Circuit;
            }
            set
            {
                // Changing the circuit is rejected while the pump runs, but assigning the current
                // value again is always allowed.
                if ((this._PumpOn) && (this._Circuit != value))
                {
                    throw new Exception("Unable to change the circuit until PumpOn is True");
                }
                this._Circuit = value;
            }
        }

        /// <summary>
        /// Gets or Sets the direction
        /// </summary>
        public E_AECMotorDirection Direction
        {
            get
            {
                return this._Direction;
            }
            set
            {
                // Changing the direction is rejected while the pump runs, but assigning the
                // current value again is always allowed.
                if ((this._PumpOn) && (this._Direction != value))
                {
                    throw new Exception("Unable to change the direction until PumpOn is True");
                }
                this._Direction = value;
            }
        }

        /// <summary>
        /// Set or Gets the Cmd that open the cup
        /// </summary>
        public bool CupOpenCmd
        {
            get { return _Settings.CupOpenCmd; }
            set
            {
                _Settings.CupOpenCmd = value;
                if (this._AutoSendCmd) this.WriteSettingsControlWord();
            }
        }

        /// <summary>
        /// Set or Gets the Cmd that move up the elevator
        /// </summary>
        public bool ElevatorUpCmd
        {
            get { return this._Settings.ElevatorUpCmd; }
            set
            {
                this._Settings.ElevatorUpCmd = value;
                if (this._AutoSendCmd) this.WriteSettingsControlWord();
            }
        }

        /// <summary>
        /// Set or Gets the Cmd that move down the elevator
        /// </summary>
        public bool ElevatorDownCmd
        {
            get { return _Settings.ElevatorDownCmd; }
            set
            {
                this._Settings.ElevatorDownCmd = value;
                if (this._AutoSendCmd) this.WriteSettingsControlWord();
            }
        }

        /// <summary>
        /// Set or Gets the Cmd that move up or down the elevative
        /// </summary>
        public bool ElevatorGoToCmd
        {
            get { return _Settings.ElevatorGoToCmd; }
            set
            {
                _Settings.ElevatorGoToCmd = value;
                if (this._AutoSendCmd) this.WriteSettingsControlWord();
            }
        }

        /// <summary>
        /// Set or Gets the Cmd that agit the bottle
        /// </summary>
        public bool AgitationCmd
        {
            get { return this._Agitation.ManualEnabled; }
            set
            {
                this._Agitation.ManualEnabled = value;
                // Passing false keeps the ext control word from being written in alternated mode.
                // SetAllDisabled and WriteAll use the default true instead.
                if (this._AutoSendCmd) this.WriteAgitationControlWord(false);
            }

        }

        /// <summary>
        /// Sends the manual ext output values for one ext canister, then its control word. Returns
        /// false when ext outputs are unsupported or the index is out of range, because the
        /// exception is swallowed.
        /// </summary>
        public bool SetExtOutput(int pExtOutIndex)
        {
            bool bResult = false;

            try
            {
                if (this._Parent.IsExtOutputsSupported)
                {
                    PCPWriteManualExtOutputArgs oArgs = null;
                    AECCmdResult oResult = null;

                    oArgs = this._Agitation.ExtCanisters[pExtOutIndex].GetManualExtOutputsForManualCommands();
                    oResult = this._Parent.BoardCmdDrv.WriteManualExtOutput(oArgs);

                    // NoAck is treated as success throughout these classes. The control word is
                    // sent only after the output values were acknowledged, and true is returned
                    // only if both were.
                    if (oResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        PCPWriteExtOutputsControlWordArgs oArgs2 = null;

                        oArgs2 = this._Agitation.ExtCanisters[pExtOutIndex].GetControlWordForManualCommands(true);

                        oResult = this._Parent.BoardCmdDrv.WriteExtOutputsControlWord(oArgs2);

                        bResult = (oResult.eResult == VelvoVex.E_MessageResult.NoAck);
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Clears the manual, automatic and automatic-mode flags in a single control word write.
        /// Returns false when ext outputs are unsupported.
        /// </summary>
        public bool ResetExtOut()
        {
            bool bResult = false;

            try
            {
                if (this._Parent.IsExtOutputsSupported)
                {
                    PCPWriteExtOutputsControlWordArgs cw = new PCPWriteExtOutputsControlWordArgs(-1);
                    cw.ManualEnabled = false;
                    cw.IsInAutomaticMode = false;
                    cw.AutomaticEnabled = false;
                    AECCmdResult oResult = this._Parent.BoardCmdDrv.WriteExtOutputsControlWord(cw);
                    bResult = (oResult.eResult == VelvoVex.E_MessageResult.NoAck);
                }

            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Gets or Sets the parameter that indicates if the cmds must be sent to device when they are changed by software
        /// </summary>
        public bool AutoSendCmd
        {
            get { return this._AutoSendCmd; }
            set { this._AutoSendCmd = value; }
        }

        /// <summary>
        /// Gets or Sets the elevator position when gotocmd = true
        /// </summary>
        public double ElevatorGoToPositionValueMm
        {
            get { return this._ElevatorGoToPositionValueMm; }
            set
            {
                this._ElevatorGoToPositionValueMm = value;
                if (this._AutoSendCmd) this.WriteElevatorGoToPositionValue();
            }
        }

        /// <summary>
        /// Settings and agitation are read through the parent on every access, so this class keeps
        /// no copy of its own.
        /// </summary>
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

        private AECAgitation _Agitation
        {
            get
            {
                try
                {
                    return this._Parent.Agitation;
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
                    this._Parent.Agitation = value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Set all commands to false
        /// </summary>
        /// <returns></returns>
        public bool SetAllDisabled()
        {
            return SetAllDisabled(true);
        }

        /// <summary>
        /// Set all commands to false
        /// </summary>
        /// <param name="pAllowElevatorDownMovementCompletion"></param>
        /// <returns></returns>
        public bool SetAllDisabled(bool pAllowElevatorDownMovementCompletion)
        {
            // Fields are assigned directly, not through the properties, so nothing is sent per
            // flag. With AutoSendCmd the four words are then sent once each. All four sends are
            // attempted even after a failure, and the result is false if any one is not
            // acknowledged. Without AutoSendCmd only local state changes and the result is true.
            bool bResult = false;

            try
            {
                // Assigned directly, so _LastPumpStop is not updated and the 1000 ms restart
                // window is not restarted from here.
                _PumpOn = false;
                this._Settings.CupOpenCmd = false;
                this._Settings.ElevatorUpCmd = false;
                // With the default true, ElevatorDownCmd is left as it is so that a downward
                // movement in progress can finish.
                if (!pAllowElevatorDownMovementCompletion)
                {
                    this._Settings.ElevatorDownCmd = false;
                }
                this._Agitation.ManualEnabled = false;
                bResult = true;

                if (_AutoSendCmd)
                {
                    // true sends the pump word to every board, so the pump is switched off on all
                    // of them.
                    if (WriteManualPumpControlWord(true).eResult != VelvoVex.E_MessageResult.NoAck)
                    {
                        bResult = false;
                    }
                    if (WriteManualPumpSpeed().eResult != VelvoVex.E_MessageResult.NoAck)
                    {
                        bResult = false;
                    }
                    if (WriteAgitationControlWord().eResult != VelvoVex.E_MessageResult.NoAck)
                    {
                        bResult = false;
                    }
                    if (WriteSettingsControlWord().eResult != VelvoVex.E_MessageResult.NoAck)
                    {
                        bResult = false;
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Write the elevator position
        /// </summary>
        /// <param name="pMm">Position to reach, expressed in mm</param>
        /// <returns></returns>
        public bool WriteElevatorGoToPositionValue(double pMm)
        {
            bool bResult = false;

            try
            {
                // The value is stored before the write, so it is kept even when the write fails.
                this._ElevatorGoToPositionValueMm = pMm;

                bResult = WriteElevatorGoToPositionValue();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Write the elevator position
        /// </summary>
        /// <returns></returns>
        public bool WriteElevatorGoToPositionValue()
        {
            bool bResult = false;

            try
            {
                if ((this._Parent != null) && (this._Parent.Settings != null))
                {
                    AECCmdResult oResult = null;
                    // The stored value stays in mm. It is converted to steps by the settings on
                    // every write.
                    oResult = this._Parent.BoardCmdDrv.WriteElevatorGoToPositionValue(this._Parent.Settings.ElevatorMmToSteps(this._ElevatorGoToPositionValueMm,true));
                    bResult = (oResult.eResult == VelvoVex.E_MessageResult.NoAck);
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;

        }

        /// <summary>
        /// Method to write the manual pump control word to a device
        /// </summary>
        /// <param name="pBoardIndex">The index of the board to use</param>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteManualPumpControlWord(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    this._ManualPumpControlWord.Circuit = this._Circuit;

                    this._ManualPumpControlWord.Direction = this._Direction;
                    // Only the board currently selected in the control word gets the real PumpOn,
                    // and any other board index receives PumpOn false. The selected index is put
                    // back after the send, so sweeping over all boards leaves the selection
                    // unchanged. Example: with board 1 selected and the pump on, a sweep over
                    // boards 0 to 2 sends off, on, off.
                    int iSelectedBoard = this._ManualPumpControlWord.BoardIndex;
                    if (this._ManualPumpControlWord.BoardIndex == pBoardIndex)
                    {
                        this._ManualPumpControlWord.PumpOn = this._PumpOn;
                    }
                    else
                    {
                        this._ManualPumpControlWord.PumpOn = false;
                    }
                    this._ManualPumpControlWord.BoardIndex = pBoardIndex;
                    oCmdResult = this.Parent.BoardCmdDrv.WriteManualPumpControlWord(this._ManualPumpControlWord);
                    this._ManualPumpControlWord.BoardIndex = iSelectedBoard;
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
        /// Method to write the manual pump speed to a device
        /// </summary>
        /// <param name="pBoardIndex">The index of the board to use</param>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteManualPumpSpeed(int pBoardIndex)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    // The board index is overwritten on every call and not restored, so it keeps
                    // the last index used.
                    this._ManualPumpSpeed.BoardIndex = pBoardIndex;
                    oCmdResult = this.Parent.BoardCmdDrv.WriteManualPumpSpeed(this._ManualPumpSpeed);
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
        /// Method to write the agitation control byte to a device
        /// </summary>
        /// <param name="pBoardIndex">The index of the board to use</param>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteAgitationControlWord(int pBoardIndex)
        {
            return this._Agitation.WriteAgitationControlWord(pBoardIndex);
        }

        /// <summary>
        /// Method to write the settings control word to a device
        /// </summary>
        /// <param name="pBoardIndex">The index of the board to use</param>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteSettingsControlWord(int pBoardIndex)
        {
            return this._Settings.WriteSettingsControlWord(pBoardIndex);
        }

        /// <summary>
        /// Method to write the manual pump control word to a device
        /// </summary>
        /// <param name="pAllBoards">Indicates if the control word must be sent to all the boards</param>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteManualPumpControlWord(bool pAllBoards)
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            try
            {
                if (pAllBoards)
                {
                    oCmdResult.eResult = VelvoVex.E_MessageResult.NoAck;
                    // Stops at the first board that does not acknowledge and returns that result.
                    // With no boards at all, the result stays NoAck.
                    for (int i = 0; i < this._Parent.BoardCmdDrv.SPDrv.Count && oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck; i++)
                    {
                        oCmdResult = this.WriteManualPumpControlWord(i);
                    }
                }
                else
                {
                    // Sends only to the board already selected in the control word.
                    this._ManualPumpControlWord.Circuit = this._Circuit;
                    oCmdResult = this.WriteManualPumpControlWord(this._ManualPumpControlWord.BoardIndex);
                }
            }
            catch (Exception oEx)
            {
                oCmdResult.eResult = VelvoVex.E_MessageResult.CmdRunTimeError;
                oCmdResult.RunTimeException = oEx;
            }

            return oCmdResult;
        }


        #region SendCmd overloads

        /// <summary>
        /// Method to write the manual pump control word to a device
        /// </summary>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteManualPumpControlWord()
        {
            return this.WriteManualPumpControlWord(false);
        }

        /// <summary>
        /// Method to write the manual pump speed to a device
        /// </summary>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteManualPumpSpeed()
        {
            return this.WriteManualPumpSpeed(-1);
        }

        /// <summary>
        /// Method to write the agitation control byte to a device
        /// </summary>
        /// <param name="pWriteExtAlso">Inidicates if we want to write the ext control word in case of alternated mode</param>
        /// <returns></returns>
        public AECCmdResult WriteAgitationControlWord(bool pWriteExtAlso)
        {
            return this._Agitation.WriteAgitationControlWord(pWriteExtAlso);
        }

        /// <summary>
        /// Method to write the agitation control byte to a device
        /// </summary>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteAgitationControlWord()
        {
            return WriteAgitationControlWord(true);
        }

        /// <summary>
        /// Method to write the settings control word to a device
        /// The settings control word is sent to board 0
        /// </summary>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteSettingsControlWord()
        {
            // AECStartDispensingCommands sends the same settings word to its own board index
            // instead.
            return this._Settings.WriteSettingsControlWord(0);
        }

        /// <summary>
        /// Method to write all the control words and the parameters to a device
        /// </summary>
        /// <returns>The result of the operation</returns>
        public AECCmdResult WriteAll()
        {
            AECCmdResult oCmdResult = new AECCmdResult();

            if (this.Parent != null)
            {
                try
                {
                    // Writes in this order and stops at the first result that is not NoAck,
                    // returning it. Later words are then not sent.
                    oCmdResult = WriteAgitationControlWord();
                    if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        oCmdResult = WriteManualPumpControlWord(true);
                    }
                    if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        oCmdResult = WriteManualPumpSpeed();
                    }
                    if (oCmdResult.eResult == VelvoVex.E_MessageResult.NoAck)
                    {
                        oCmdResult = WriteSettingsControlWord();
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

        #endregion
    }
}
