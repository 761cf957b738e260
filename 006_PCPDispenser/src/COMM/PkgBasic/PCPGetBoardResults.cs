/*
 * Reads fixed areas of a device over the SAET MPUSB transport and turns the raw bytes into typed
 * values: free bytes, a gravimetric step report, an external output mask, the current temperature
 * with its thresholds, a temperature report and the elevator position. The abstract base receives
 * a SaetAecReadAreaResult and copies its status into the inherited AECCmdResult fields. On
 * transport success it hands the payload to the subclass's FromMPUSBByteArray override. Each
 * subclass names its area through SAETAddress and SAETNOfBytes, and its parser reads only offsets
 * that lie within that byte count. ModBus access is not offered: the base reports AECAvailable as
 * false and its ModBus address properties throw.
 */
using System;
using VelvoVex;
using HERO_MPUSBDrv;
using System.ComponentModel;

namespace TelbeLia
{
    /// <summary>
    /// A subclass must override SAETAddress, SAETNOfBytes and FromMPUSBByteArray, because the base
    /// versions return 0, 0 and false.
    /// </summary>
    public abstract class PCPBaseGetJustSaetResult : AECCmdResult, ISaetAecReadableArea
    {
        #region VirtualCommand Methods

        /// <summary>
        /// This method is not virtual and always returns false. A reply that arrives over AEC
        /// ModBus therefore makes FromSaetAecReadAreaResult report failure for every subclass.
        /// </summary>
        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            return (false);
        }
        public virtual bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            return (false);
        }
        /// <summary>
        /// Status fields are copied before any parsing, so callers can read the transport outcome
        /// even when the payload is never parsed. Res starts as true: a failed transport result
        /// still returns true, and only a parse failure or an exception returns false.
        /// </summary>
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Res = false;
            try
            {
                // Quale Processo di Comunicazione e'stato usato ?
                _SendMsgResult = pReadAreaResult;
                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;
                // _CmdExecuted reflects only the transport outcome, not whether the payload was
                // parsed.
                _CmdExecuted = (_SendMsgResult.eResult == E_MessageResult.Success);
                Res = true;
                if (pReadAreaResult.eResult == E_MessageResult.Success)
                {
                    // A communication type other than these two leaves Res true without parsing
                    // anything.
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            {
                                Res = FromMemoryWordList(pReadAreaResult.WordList);
                                break;
                            }
                        case E_SaetAecCommunicationType.SAET_MPUSB:
                            {
                                // Each subclass override in this file catches its own exceptions
                                // and returns false, so a malformed payload shows up here as a
                                // false result.
                                Res = FromMPUSBByteArray(pReadAreaResult.SaetResult);
                                break;
                            }
                    }
                }
            }
            catch { Res = false; }
            return Res;
        }
        public int ModBusStartingAddress
        {
            // Throws NotSupportedException. Check AECAvailable, which is false for this type,
            // before asking for a ModBus address.
            get { throw new NotSupportedException() ; }
        }

        public int ModBusNOfWords
        {
	        get { throw new NotSupportedException() ; }
        }

        public int ModBusAECVStartingAddress
        {
	        get { throw new NotSupportedException() ; }
        }
        public bool AECAvailable
        {
            get { return false; }
        }

        public bool SAETAvailable
        {
            get { return true; }

        }

        public virtual int SAETAddress
        {
            // Each subclass in this file overrides this with the start of its own area.
            get { return 0; }
        }

        public virtual int SAETNOfBytes
        {
            get { return 0; }

        }
        #endregion //  HERO_USB_PCP_Software.VirtualCommand Methods
    }
    /// <summary>
    /// Returns the raw bytes of a 32-byte area at SAET address 328 without interpreting them.
    /// </summary>
    public class PCPGetFreeBytesResult : PCPBaseGetJustSaetResult
    {
        #region Const and Readonly

        public const int FreeByteCount = 32;
        #endregion // Const and Readonly


        #region Private Fields

        private MPUSBReadAreaResult _ReadAreaResult;

        #endregion // Private Fields

        #region Public Properties
        private MPUSBReadAreaResult   ReadAreaResult
        {
            get
            {
                return _ReadAreaResult;
            }
            set
            {
                _ReadAreaResult = value;
            }
        }
        [Category("Command properties")]
        public byte[] FreeByte
        {
            get
            {
                try
                {
                    // Before any successful read, or after a read that stored null, callers get a
                    // new zeroed array of FreeByteCount bytes instead of null. Each such call
                    // builds a fresh array.
                    if (_ReadAreaResult != null)
                    {
                        return _ReadAreaResult.ByteArray;
                    }
                    else
                    {
                        return new byte[FreeByteCount];
                    }
                }
                catch (Exception Ex)
                {

                    throw (Ex);
                }
            }
        }
        #endregion // Public Properties

        #region HERO_USB_PCP_Software.VirtualCommand.ISaetAecReadableArea Methods
        public override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {

            bool Res = false;
            try
            {
                // Only keeps a reference to the reply. Its length is not checked against
                // FreeByteCount here.
                _ReadAreaResult = pMPUSBResult;
                Res = true;
            }
            catch
            {
                Res = false;
            }
            return Res;
        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.ISaetAecReadableArea Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public override int SAETAddress
        {
            get { return 328; }
        }

        public override int SAETNOfBytes
        {
            get { return FreeByteCount; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
    }

    /// <summary>
    /// Parses five 4-byte integers from a 20-byte area at SAET address 512.
    /// </summary>
    public class PCPGetGravimetricReportResult : PCPBaseGetJustSaetResult
    {
        #region Private Fields

        private int _WeightTotal;
        private int _StepsTotal;
        private int _StepsStartRamp;
        private int _StepsEndRamp;
        private int _StepsStartDrops;

        #endregion // Private Fields

        #region Public Methods

        [Category("Command properties")]
        public int WeightTotal
        {
            get
            {
                return _WeightTotal;
            }
            set
            {
                _WeightTotal = value;
            }
        }
        [Category("Command properties")]
        public int StepsTotal
        {
            get
            {
                return _StepsTotal;
            }
            set
            {
                _StepsTotal = value;
            }
        }
        [Category("Command properties")]
        public int StepsStartRamp
        {
            get
            {
                return _StepsStartRamp;
            }
            set
            {
                _StepsStartRamp = value;
            }
        }
        [Category("Command properties")]
        public int StepsEndRamp
        {
            get
            {
                return _StepsEndRamp;
            }
            set
            {
                _StepsEndRamp = value;
            }
        }
        [Category("Command properties")]
        public int StepsStartDrops
        {
            get
            {
                return _StepsStartDrops;
            }
            set
            {
                _StepsStartDrops = value;
            }
        }
        #endregion // Public Methods

        #region HERO_USB_PCP_Software.VirtualCommand.Methods
        public  override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Offsets 0, 4, 8, 12 and 16, four bytes each, cover exactly the 20 bytes that
                // SAETNOfBytes requests. If a read throws partway, the fields already assigned
                // keep their new values and the method returns false.
                _WeightTotal = pMPUSBResult.GetIntFromSubByteArray(0, 4);
                _StepsTotal = pMPUSBResult.GetIntFromSubByteArray(4, 4);
                _StepsStartRamp = pMPUSBResult.GetIntFromSubByteArray(8, 4);
                _StepsEndRamp = pMPUSBResult.GetIntFromSubByteArray(12, 4);
                _StepsStartDrops = pMPUSBResult.GetIntFromSubByteArray(16, 4);

                // The three step markers are clamped to StepsTotal only after all fields are read.
                // For example, StepsTotal 1000 with StepsEndRamp 1200 leaves StepsEndRamp at 1000.
                // Values at or below the total are kept as read.
                if (_StepsEndRamp > _StepsTotal) _StepsEndRamp = _StepsTotal;
                if (_StepsStartDrops > _StepsTotal) _StepsStartDrops = _StepsTotal;

                if (_StepsStartRamp > _StepsTotal) _StepsStartRamp = _StepsTotal;

                Res = true;
            }
            catch { Res = false; }
            return Res;
        }

        #endregion // HERO_USB_PCP_Software.VirtualCommand.Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public  override int SAETAddress
        {
            get { return 512; }
        }

        public  override int SAETNOfBytes
        {
            get { return 20; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
    }

    /// <summary>
    /// Reads a two-byte flag word from SAET address 534 and exposes it both as per-output flags and
    /// as a single moving indicator.
    /// </summary>
    public class PCPGetExtOutputOnMaskResult : PCPBaseGetJustSaetResult
    {
        #region Private Fields

        private int _FlagWord;

        #endregion // Private Fields

        #region Public Methods

        [Category("Command properties")]
        public int FlagWord
        {
            get
            {
                return _FlagWord;
            }
            set
            {
                _FlagWord = value;
            }
        }

        #endregion // Public Methods

        #region Public Methods
        public bool[] IsExtOutOn
        {
            get
            {
                try
                {
                    // Only eight flags are produced from the word, whatever bits are set above
                    // them.
                    return VelvoVex.Conversion.IntToBoolBitArray(_FlagWord, 8);
                }
                catch (Exception Ex)
                {
                    throw (Ex);
                }
            }
        }
        public bool IsMoving 
        {
            get
            {
                try
                {
                    // Tests the whole word, so a set bit outside the eight that IsExtOutOn exposes
                    // also makes this true.
                    return (_FlagWord != 0);
                }
                catch (Exception Ex)
                {
                    throw (Ex);
                }
            }
        }

        #endregion // Public Methods

        #region HERO_USB_PCP_Software.VirtualCommand.Methods
        public override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Uses SAETNOfBytes as the length, so the parsed width follows that property.
                _FlagWord = pMPUSBResult.GetIntFromSubByteArray(0, SAETNOfBytes);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public override int SAETAddress
        {
            get { return 534; }
        }

        public override int SAETNOfBytes
        {
            get { return 2; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
    }
    /// <summary>
    /// Reads three single-byte temperatures from SAET address 536: the current value, the lower
    /// threshold and the upper threshold.
    /// </summary>
    public class PCPGetCurrentTemperatureResult : PCPBaseGetJustSaetResult
    {
        #region Private Fields

        private int _CurrentTemperature;
        /// <summary>
        /// The defaults 10 and 35 hold only until the first successful read replaces them with
        /// device values.
        /// </summary>
        private int _MinTemperatureThreshold = 10;
        private int _MaxTemperatureThreshold = 35;
        #endregion // Private Fields

        #region Public Methods
        [Category("Command properties")]
        public int CurrentTemperature
        {
            get
            {
                return _CurrentTemperature;
            }
            set
            {
                _CurrentTemperature = value;
            }
        }

        [Category("Command properties")]
        public int MinTemperatureThreshold
        {
            get
            {
                return _MinTemperatureThreshold;
            }
            set
            {
                _MinTemperatureThreshold = value;
            }
        }

        [Category("Command properties")]
        public int MaxTemperatureThreshold
        {
            get
            {
                return _MaxTemperatureThreshold;
            }
            set
            {
                _MaxTemperatureThreshold = value;
            }
        }
        #endregion // Public Methods

        #region HERO_USB_PCP_Software.VirtualCommand.Methods
        public override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Each byte is converted separately by AECDefault.ConvertFromSAETTemperature. Byte
                // 0 is the current temperature; bytes 1 and 2 are the thresholds.
                _CurrentTemperature = AECDefault.ConvertFromSAETTemperature(pMPUSBResult.ByteArray[0]);
                _MinTemperatureThreshold = AECDefault.ConvertFromSAETTemperature(pMPUSBResult.ByteArray[1]);
                _MaxTemperatureThreshold = AECDefault.ConvertFromSAETTemperature(pMPUSBResult.ByteArray[2]);

                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public override int SAETAddress
        {
            get { return 536; }
        }

        public override int SAETNOfBytes
        {
            get { return 3; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
    }

    /// <summary>
    /// Reads a 10-byte temperature report from SAET address 539.
    /// </summary>
    public class PCPGetTemperatureReportResult : PCPBaseGetJustSaetResult
    {
        #region Private Fields

        private int _MinTemperatureDetected;
        private int _MaxTemperatureDetected;
        private int _MinutesUnderMin;
        private int _MinutesAboveMax;

        #endregion // Private Fields

        #region Public Methods
        [Category("Command properties")]
        public int MinTemperatureDetected
        {
            get
            {
                return _MinTemperatureDetected;
            }
            set
            {
                _MinTemperatureDetected = value;
            }
        }
        [Category("Command properties")]
        public int MaxTemperatureDetected
        {
            get
            {
                return _MaxTemperatureDetected;
            }
            set
            {
                _MaxTemperatureDetected = value;
            }
        }
        [Category("Command properties")]
        public int MinutesUnderMin
        {
            get
            {
                return _MinutesUnderMin;
            }
            set
            {
                _MinutesUnderMin = value;
            }
        }
        [Category("Command properties")]
        public int MinutesAboveMax
        {
            get
            {
                return _MinutesAboveMax;
            }
            set
            {
                _MinutesAboveMax = value;
            }
        }
        #endregion // Public Methods

        #region HERO_USB_PCP_Software.VirtualCommand.Methods
        public override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Layout: one byte each for the minimum and maximum detected temperature, then two
                // 4-byte counters at offsets 2 and 6, so 1 + 1 + 4 + 4 = 10 bytes.
                _MinTemperatureDetected = AECDefault.ConvertFromSAETTemperature(pMPUSBResult.ByteArray[0]);
                _MaxTemperatureDetected = AECDefault.ConvertFromSAETTemperature(pMPUSBResult.ByteArray[1]);
                _MinutesUnderMin = pMPUSBResult.GetIntFromSubByteArray(2, 4);
                _MinutesAboveMax = pMPUSBResult.GetIntFromSubByteArray(6, 4);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public override int SAETAddress
        {
            get { return 539; }
        }

        public override int SAETNOfBytes
        {
            get { return 10; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
    }

    /// <summary>
    /// Reads the elevator position as a two-byte step count from SAET address 549, treating 65535
    /// as not initialized.
    /// </summary>
    public class PCPGetCurrentElevatorPositionResult : PCPBaseGetJustSaetResult
    {
        #region Private Fields

        /// <summary>
        /// 65535 marks that no valid position is held. Starting with it makes Steps return -1 until
        /// a read stores another value.
        /// </summary>
        private int _Steps=65535;

        #endregion // Private Fields

        #region Public Methods

        [Category("Command properties")]
        public int Steps
        {
            get
            {
                // Returns -1 instead of the stored value while the sentinel is held, so callers
                // must treat -1 as unknown.
                if (IsInizializated )
                    return _Steps;
                else
                    return -1;
            }
            set
            {
                _Steps = value;
            }
        }

        public bool IsInizializated
        {
            get
            {
                // A device reply of 65535, or setting Steps to 65535, also counts as not
                // initialized.
                return (_Steps != 65535);
            }
        }

        #endregion // Public Methods

        #region HERO_USB_PCP_Software.VirtualCommand.Methods
        public override bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Reads two bytes from offset 0, the same width that SAETNOfBytes requests.
                _Steps = pMPUSBResult.GetIntFromSubByteArray(0, 2);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.Methods

        #region HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods
        public override int SAETAddress
        {
            get { return 549; }
        }

        public override int SAETNOfBytes
        {
            get { return 2; }

        }
        #endregion // HERO_USB_PCP_Software.VirtualCommand.IGetSaetAddress Methods

     }
}
