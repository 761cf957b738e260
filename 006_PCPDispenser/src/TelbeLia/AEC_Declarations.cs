/*
 * Turns dispenser status replies into a result object that stands for either one board or several
 * boards combined. AECCmdResult copies a send-message outcome: the result, the NACK code, the
 * exception and whether the command ran. AECGetStatusResult builds on it by decoding a 32-bit
 * status word into a flag array, seven alarm bits and a status code. One board is loaded through
 * FromSaetAecReadAreaResult, which decodes either ModBus words or an MPUSB byte array depending on
 * the communication type. FromSaetAecReadAreaResultList builds one child per board in Boards. Once
 * Boards is non-empty, most getters recompute their value from the children on every read and
 * ignore the object's own fields.
 */
using System;
using System.Collections.Generic;
using VelvoVex;
using HERO_MPUSBDrv;
using SelbeBex;
using HERO_UnitText;
using HERO_Translater;

namespace TelbeLia
{
    #region AECCmdResult

    /// <summary>
    /// Command outcome that adds the ModBus NACK error code to the fields inherited from
    /// VCmdResult.
    /// </summary>
    [Serializable]
    public class AECCmdResult : VCmdResult
    {
        #region Properties

        private E_ModBusNackErrorCodes _NACKErrorCode;

        public E_ModBusNackErrorCodes NACKErrorCode
        {
            get
            {
                return this._NACKErrorCode;
            }
            set
            {
                this._NACKErrorCode = value;
            }
        }

        #endregion

        #region Methods

        public AECCmdResult()
        { 
        }

        public AECCmdResult(E_MessageResult pInitMsgResult)
        {
            this._eResult = pInitMsgResult;
        }

        /// <summary>
        /// Loads only the entry at the list's NotOkIndex, so the outcome describes the entry the
        /// list marks as not OK. Any exception while reading that entry returns false and leaves
        /// this object unchanged.
        /// </summary>
        public bool FromSendMessageResultList(SendMessageResultList pSendMessageResultList)
        {
            bool Result = false;
            try
            {
                return this.FromSendMessageResult(pSendMessageResultList[pSendMessageResultList.NotOkIndex]);
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Copies the outcome field by field. CmdExecuted is true only when the result is Ok, and
        /// the raw NACK code is cast to E_ModBusNackErrorCodes as it stands. A null argument throws
        /// at the first member access and returns false, but only after _SendMsgResult has already
        /// been replaced.
        /// </summary>
        public bool FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            bool Result = false;
            try
            {
                this._SendMsgResult = pSendMessageResult;
                this._eResult = this._SendMsgResult.eResult;
                this._NACKErrorCode = (E_ModBusNackErrorCodes)this._SendMsgResult.NackErrorCode;
                this._RunTimeException = this._SendMsgResult.RunTimeException;
                this._CmdExecuted = this._SendMsgResult.eResult == E_MessageResult.Ok;
                Result = true;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }
        #endregion
    }

    #endregion

    #region AECGetStatusResult

    /// <summary>
    /// Status of one board, or of several boards when Boards holds children. For an aggregate,
    /// Status takes the highest child code, AlarmFlags ORs the child alarms, CmdExecuted needs
    /// every child to have executed, and StatusWord merges the child flags using the AND,
    /// first-board and OR rules defined below.
    /// </summary>
    [Serializable]
    public class AECGetStatusResult : AECCmdResult, IGetStatusResult, ISaetAecReadableArea
    {
        #region Properties

        

        /// <summary>
        /// Cached values. For an aggregate, each is overwritten whenever the matching getter
        /// recomputes it from the children.
        /// </summary>
        private int _Status;
        private int _StatusWord;
        private int _AlarmFlags;

        /// <summary>
        /// For an aggregate this is the highest child code; for example, children with Status 0, 6
        /// and 3 give 6.
        /// </summary>
        public int Status
        {
            get
            {
                if (HasChilds)
                {
                    this._Status = 0;
                    foreach (AECGetStatusResult tBoardStatus in Boards)
                    {
                        if (tBoardStatus.Status > this._Status)
                        {
                            this._Status = tBoardStatus.Status;
                        }
                    }
                }
                return this._Status;
            }
            set
            {
                this._Status = value;
            }
        }

        /// <summary>
        /// Name of the E_AECStatus member for the current Status. A value with no matching member
        /// is returned as its number in text.
        /// </summary>
        public string StatusDescription()
        {
            try
            {
                string Result = this.StatusEnum.ToString();
                return Result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds a comma-separated list of the E_AECAlarmFlags names whose bit is set; for
        /// example, bits 0 and 2 give the first and third names joined by ", ". Returns an empty
        /// string when no alarm is set. The enum names are matched to AlarmFlag by position, so
        /// their value order must follow the bit order.
        /// </summary>
        public string AlarmDescription()
        {
            try
            {
                string tAllDesc = "";
                string[] tAlarmName = Enum.GetNames(typeof(E_AECAlarmFlags));
                // Reading AlarmFlags first makes an aggregate refresh _AlarmFlag from its children
                // before the bits are tested.
                this._AlarmFlags = AlarmFlags;
                for (int i = 0; i < tAlarmName.Length; i++)
                {
                    if (this.AlarmFlag[i])
                    {
                        if (tAllDesc != "")
                        {
                            tAllDesc += ", ";
                        }
                        tAllDesc += tAlarmName[i];
                    }
                }
                return tAllDesc;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// For an aggregate, ORs each child's mask, for example 0b0001 | 0b0100 = 0b0101. It then
        /// expands the result into the AlarmFlag array, so the int and the array agree.
        /// </summary>
        public int AlarmFlags
        {
            get
            {
                if (HasChilds)
                {
                    this._AlarmFlags = 0;
                    foreach (AECGetStatusResult tBoardStatus in Boards)
                    {
                        this._AlarmFlags |= tBoardStatus.AlarmFlags;
                    }
                    this._AlarmFlag = Conversion.IntToBoolBitArray(this._AlarmFlags, AlarmFlagCount);
                }
                return this._AlarmFlags;
            }
            set
            {
                // Setting the mask also rebuilds the bool array of AlarmFlagCount entries, which
                // keeps the two forms in step.
                this._AlarmFlags = value;
                this._AlarmFlag = Conversion.IntToBoolBitArray(this._AlarmFlags, AlarmFlagCount);
            }
        }



        /// <summary>
        /// Per-bit views of StatusWord (FlagCount entries) and AlarmFlags (AlarmFlagCount entries),
        /// plus the child results whose presence turns this object into an aggregate.
        /// </summary>
        private bool[] _StatusWordFlag = new bool[FlagCount];
        private bool[] _AlarmFlag = new bool[AlarmFlagCount];
        private List<AECGetStatusResult> _Boards = new List<AECGetStatusResult>();

        /// <summary>
        /// For an aggregate, reading AlarmFlags refreshes _AlarmFlag as a side effect before the
        /// array is returned.
        /// </summary>
        public bool[] AlarmFlag
        {
            get
            {
                if (HasChilds)
                {
                    this._AlarmFlags = AlarmFlags;
                }
                return this._AlarmFlag;
            }
            set
            {
                this._AlarmFlag = value;
            }
        }

        /// <summary>
        /// CanSensor and CupSensor are AND flags, so in an aggregate they read true only when every
        /// board reports them.
        /// </summary>
        public bool CanSensor
        {
            get
            {
                return this.GetStatusWordFlag(E_AECStatusWordFlags.CanSensor);
            }
        }

        public bool CupSensor
        {
            get
            {
                return this.GetStatusWordFlag(E_AECStatusWordFlags.CupSensor);
            }
        }

        /// <summary>
        /// An aggregate counts as executed only when every child executed; the loop stops at the
        /// first child that did not.
        /// </summary>
        public override bool CmdExecuted
        {
            get
            {
                if (!HasChilds)
                {
                    return base.CmdExecuted;
                }
                bool tExecuted = true;
                for(int i = 0; i < this._Boards.Count && tExecuted != false; i++)
                {
                    tExecuted = this._Boards[i].CmdExecuted;
                }
                return tExecuted;
            }
            set
            {
                // The setter always writes the object's own field, which the getter ignores while
                // children exist; the same holds for InDemoMode, eResult and RunTimeException.
                base.CmdExecuted = value;
            }
        }

        /// <summary>
        /// For an aggregate, demo mode is taken from the first board alone.
        /// </summary>
        public override bool InDemoMode
        {
            get
            {
                if (!HasChilds)
                {
                    return base.InDemoMode;
                }
                return this._Boards[0].InDemoMode;
            }
            set
            {
                base.InDemoMode = value;
            }
        }

        /// <summary>
        /// For an aggregate, returns the first board's result if that board failed. Otherwise it
        /// returns the first later board whose result is not Ok, or the first board's Ok result if
        /// none failed. For example, boards Ok, Error, Error give the second board's result.
        /// </summary>
        public override SendMessageResult SendMsgResult
        {
            get
            {
                if (!HasChilds)
                {
                    return base.SendMsgResult;
                }
                SendMessageResult tResult = this._Boards[0].SendMsgResult;
                if (this._Boards[0].eResult == E_MessageResult.Ok)
                {
                    for (int i = 1; i < this._Boards.Count && tResult.eResult == E_MessageResult.Ok; i++)
                    {
                        if (this._Boards[i].eResult != E_MessageResult.Ok)
                        {
                            tResult = this._Boards[i].SendMsgResult;
                        }
                    }
                }
                return tResult;
            }
            set
            {
                // Ignored while children exist, because the getter derives this value from them.
                if (!HasChilds)
                {
                    base.SendMsgResult = value;
                }
            }
        }

        /// <summary>
        /// With children, eResult and RunTimeException both come from the SendMsgResult chosen
        /// above, so they always describe the same board.
        /// </summary>
        public override E_MessageResult eResult
        {
            get
            {
                if (!HasChilds)
                {
                    return base.eResult;
                }
                return this.SendMsgResult.eResult;
            }
            set
            {
                base.eResult = value;
            }
        }

        public override Exception RunTimeException
        {
            get
            {
                if (!HasChilds)
                {
                    return base.RunTimeException;
                }
                return this.SendMsgResult.RunTimeException;
            }
            set
            {
                base.RunTimeException = value;
            }
        }
        
        /// <summary>
        /// The setter writes the field directly. On an aggregate, that value is replaced by the
        /// child maximum on the next read.
        /// </summary>
        public E_AECStatus StatusEnum
        {
            get
            {
                return (E_AECStatus)this.Status;
            }
            set
            {
                this._Status = (int)value;
            }
        }

        public int StatusWord
        {
            get
            {
                try
                {
                    // Merge rule per bit. AND flags start true and are cleared by any board that
                    // lacks them. First-board flags copy Boards[0]. All other flags start false
                    // and are set by any board that has them. For example, with two boards,
                    // CupSensor set on only one gives false, while an OR flag set on only one
                    // gives true.
                    if (HasChilds)
                    {
                        this._StatusWord = 0;
                        for(int j = 0; j < this._StatusWordFlag.Length; j++)
                        {
                            this._StatusWordFlag[j] = AECGetStatusResult.IsANDStatusWordFlag(j);
                        }
                        foreach (AECGetStatusResult tBoardStatus in Boards)
                        {
                            // An error on one board is swallowed so that the remaining boards
                            // still merge.
                            try
                            {
                                for (int j = 0; j < this._StatusWordFlag.Length; j++)
                                {
                                    if (AECGetStatusResult.IsANDStatusWordFlag(j))
                                    {
                                        if (!tBoardStatus._StatusWordFlag[j])
                                        {
                                            this._StatusWordFlag[j] = false;
                                        }
                                    }
                                    else if (AECGetStatusResult.IsFirstBoardStatusWordFlag(j))
                                    {
                                        if (tBoardStatus == Boards[0])
                                        {
                                            this._StatusWordFlag[j] = tBoardStatus._StatusWordFlag[j];
                                        }
                                    }
                                    else if (tBoardStatus._StatusWordFlag[j])
                                    {
                                        this._StatusWordFlag[j] = true;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Packed from the flag array for both a leaf and an aggregate, so on a leaf it
                    // also reflects an array assigned through the StatusWordFlag setter. If this
                    // throws, the last cached value is returned.
                    this._StatusWord = Conversion.BoolBitArrayToInt(this._StatusWordFlag);
                }
                catch
                {
                }
                return this._StatusWord;
            }
            // Expands the word into FlagCount flags, then derives the alarm bits and the status
            // code from them. It is meant for a leaf: on an aggregate, GetStatusWordFlag would
            // rebuild the flags from the children.
            set
            {
                this._StatusWord = value;
                try
                {
                    this._StatusWordFlag = Conversion.IntToBoolBitArray(this._StatusWord, FlagCount);
                    // Alarm bits are rebuilt from zero, so an alarm that is cleared in the word is
                    // cleared here too.
                    this._AlarmFlags = 0;
                    this._AlarmFlag = Conversion.IntToBoolBitArray(this._AlarmFlags, AlarmFlagCount);

                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.CupCanSensorAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.CupCanSensor] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.DispenserInStop))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.Stopped] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutClosingCupAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.ClosingCup] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutElevatorDownAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.ElevatorDown] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutElevatorUpAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.ElevatorUp] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutOpeningCupAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.OpeningCup] = true;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.GravimetricDispensingAlarm))
                    {
                        this._AlarmFlag[(int)E_AECAlarmFlags.GravimetricDispensing] = true;
                    }
                    this._AlarmFlags = Conversion.BoolBitArrayToInt(this._AlarmFlag);

                    // Later checks override earlier ones, so when several activity bits are set
                    // the last matching check wins, and any alarm forces 6. For example,
                    // CupOpening plus ElevatorMovingDown gives 4; adding DispenserInStop, which
                    // sets the Stopped alarm, gives 6.
                    this._Status = 0;
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.CupClosing))
                    {
                        this._Status = 1;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.CupOpening))
                    {
                        this._Status = 2;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorMovingUp))
                    {
                        this._Status = 3;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorMovingDown))
                    {
                        this._Status = 4;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.AutomaticDosing))
                    {
                        this._Status = 5;
                    }
                    if (this.GetStatusWordFlag(E_AECStatusWordFlags.GravimetricDosing))
                    {
                        this._Status = 7;
                    }
                    if (this._AlarmFlags > 0)
                    {
                        this._Status = 6;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// A non-empty list switches the object into aggregate mode; a null or empty list returns
        /// it to leaf mode, as tested by HasChilds.
        /// </summary>
        public List<AECGetStatusResult> Boards
        {
            get
            {
                return this._Boards;
            }
            set
            {
                this._Boards = value;
            }
        }

        public bool HasChilds
        {
            get
            {
                bool Result = false;
                try
                {
                    if (this._Boards != null && this._Boards.Count > 0)
                    {
                        Result = true;
                    }
                }
                catch
                {
                    Result = false;
                }
                return Result;
            }
        }

        /// <summary>
        /// For an aggregate, the flags are recomputed through StatusWord before the array is
        /// returned, so every read re-merges all boards.
        /// </summary>
        public bool[] StatusWordFlag
        {
            get
            {
                if (HasChilds)
                {
                    this._StatusWord = this.StatusWord;
                }
                return this._StatusWordFlag;
            }
            set
            {
                this._StatusWordFlag = value;
            }
        }

        #endregion

        #region Constructor

        public AECGetStatusResult()
            :base()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads through AlarmFlag, so an aggregate is refreshed from its children first.
        /// </summary>
        public bool GetAlarmFlag(E_AECAlarmFlags pIndex)
        {
            try
            {
                return AlarmFlag[(int)pIndex];
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reads through StatusWordFlag, so for an aggregate each call re-merges the flags of every
        /// board.
        /// </summary>
        public bool GetStatusWordFlag(E_AECStatusWordFlags pIndex)
        {
            try
            {
                return StatusWordFlag[(int)pIndex];
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Clears Boards first so that the StatusWord setter below works on this object as a leaf.
        /// The reply's unsigned value, covering the two words of ModBusNOfWords, is masked to its
        /// low 24 bits; for example, 0x12ABCDEF becomes 0x00ABCDEF.
        /// </summary>
        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            bool Result = false;
            try
            {
                this._Boards.Clear();
                int tStatusWord = (int)pWordList.UnsignedNumericValue;
                this.StatusWord = tStatusWord & 0x00FFFFFF;
                Result = true;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Reads the whole MPUSB byte array as one integer and forces bit 0x800 set before
        /// decoding; for example, 0x00000001 becomes 0x00000801.
        /// </summary>
        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Result = false;
            try
            {
                this._Boards.Clear();
                int tStatusWord = pMPUSBResult.GetIntFromSubByteArray(0, pMPUSBResult.ByteArray.Length);
                this.StatusWord = tStatusWord | 0x00000800;
                Result = true;
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Clears Boards, then copies the common outcome fields first so that a failed read still
        /// reports its error. Only an Ok read is decoded, by communication type. An unlisted type
        /// leaves the status fields unchanged and still returns true.
        /// </summary>
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Result = false;
            try
            {
                this._Boards.Clear();
                this._SendMsgResult = pReadAreaResult;
                this._eResult = this._SendMsgResult.eResult;
                base._NACKErrorCode = this._SendMsgResult.NackErrorCode;
                this._RunTimeException = this._SendMsgResult.RunTimeException;
                this._CmdExecuted = (this._SendMsgResult.eResult == E_MessageResult.Ok);
                Result = true;
                if (pReadAreaResult.eResult == E_MessageResult.Ok)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            Result = this.FromMemoryWordList(pReadAreaResult.WordList);
                            break;
                        case E_SaetAecCommunicationType.SAET_MPUSB:
                            Result = this.FromMPUSBByteArray(pReadAreaResult.SaetResult);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Rebuilds Boards with one child per read result, in list order, so the first result
        /// becomes Boards[0] for the first-board rules. A child is added even when its decoding
        /// fails, and the method then returns false. An empty list leaves this object a leaf and
        /// returns true.
        /// </summary>
        public bool FromSaetAecReadAreaResultList(SaetAecReadAreaResultList pReadAreaResultList)
        {
            bool Result = false;
            try
            {
                Result = true;
                this._Boards.Clear();
                for (int i = 0; i < pReadAreaResultList.Count; i++)
                {
                    AECGetStatusResult t = new AECGetStatusResult();
                    if (!t.FromSaetAecReadAreaResult(pReadAreaResultList[i]))
                    {
                        Result = false;
                    }
                    this._Boards.Add(t);
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Flags listed here must be present on every board for an aggregate to report them. The
        /// int overload casts a bit position to this enum, which ties the enum values to the bit
        /// positions used in StatusWord.
        /// </summary>
        public static bool IsANDStatusWordFlag(E_AECStatusWordFlags pFlagIndex)
        {
            bool Result = false;
            try
            {
                switch (pFlagIndex)
                {
                    case E_AECStatusWordFlags.AutomaticAgitationEnabled:
                    case E_AECStatusWordFlags.CanSensor:
                    case E_AECStatusWordFlags.CupSensor:
                    case E_AECStatusWordFlags.Presence24Vdc:
                    case E_AECStatusWordFlags.CupOpenedSensor:
                        Result = true;
                        break;
                    default:
                        Result = false;
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Result;
        }

        public static bool IsANDStatusWordFlag(int pFlagIndex)
        {
            try
            {
                return IsANDStatusWordFlag((E_AECStatusWordFlags)pFlagIndex);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Flags listed here are taken from Boards[0] only; the other boards' values for them are
        /// ignored.
        /// </summary>
        public static bool IsFirstBoardStatusWordFlag(E_AECStatusWordFlags pFlagIndex)
        {
            bool Result = false;
            try
            {
                switch (pFlagIndex)
                {
                    case E_AECStatusWordFlags.TimeOutClosingCupAlarm:
                    case E_AECStatusWordFlags.TimeOutElevatorDownAlarm:
                    case E_AECStatusWordFlags.TimeOutElevatorUpAlarm:
                    case E_AECStatusWordFlags.TimeOutOpeningCupAlarm:
                    case E_AECStatusWordFlags.TemperatureSensorDetected:
                        Result = true;
                        break;
                    default:
                        Result = false;
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return Result;
        }

        public static bool IsFirstBoardStatusWordFlag(int pFlagIndex)
        {
            try
            {
                return IsFirstBoardStatusWordFlag((E_AECStatusWordFlags)pFlagIndex);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region ISaetAecReadableArea Members

        /// <summary>
        /// Location of the status for reading: AEC address 8 converted to a ModBus address, two
        /// words long. For SAET, it is address 0 and four bytes.
        /// </summary>
        public int ModBusStartingAddress
        {
            get { return AECModBusAddressConversion.GetModBusStartingAddress(this.ModBusAECVStartingAddress); }
        }

        public int ModBusNOfWords
        {
            get { return 2; }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 8; }
        }

        #endregion

        #region Flags

        /// <summary>
        /// Sizes of the flag arrays. Instance arrays are allocated from these when each object is
        /// created, so changing them affects only objects created afterwards.
        /// </summary>
        public static int FlagCount = 32;
        public static int AlarmFlagCount = 7;

        #endregion

        #region ToString Override
        /// <summary>
        /// Returns the status name, so an aggregate prints the name of its highest child status.
        /// </summary>
        public override string ToString()
        {
            return this.StatusDescription();
        }
        #endregion

        #region IGetAECAddress Members

        public bool AECAvailable
        {
            get { return true; }
        }

        #endregion

        #region IGetSAETAddress Members

        public bool SAETAvailable
        {
            get { return true; }
        }

        public int SAETAddress
        {
            get { return 0; }
        }

        public int SAETNOfBytes
        {
            get { return 4; }
        }

        #endregion
    }
    #endregion
}
