/*
 * Describes one gravimetric dispense and serializes it as a single write at SAET address 428. It
 * covers which primary and secondary pumps run, the total and tolerated weight, the ramp and drop
 * speeds and weights, and the speed-increase limits. Pump selections are stored as 16-bit words
 * and exposed as bool arrays whose setters fold back into the words; SetPrimaryPump and
 * SetSecondaryPump edit one pump at a time. ValidateData clamps the fields in place into a
 * consistent order, and ToMPUSBWriteAreaArgs writes the fields as they stand, so call ValidateData
 * first if clamped values are to be sent. WriteEnableCycle decides whether a final cycle-enable
 * byte is added, making the area 65 bytes instead of 64.
 */
using System;
using System.ComponentModel;

using SelbeBex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteGravimetricDispenseDataArgs : PCPBaseWriteJustSaetArgs
    {
        private Int32 _PrimaryPumpsWord;
        private Int32 _SecondaryPumpsWord;
        private UInt32 _TotalWeight;
        private UInt32 _ToleratedWeigh;
        private Int32 _StartSpeed;
        private UInt32 _StartRampWeight;
        private Int32 _StopRampSpeed;
        private UInt32 _StopRampWeight;
        private UInt32 _StartDropsWeight;
        private Int32 _DropSpeed;
        private Int32 _DropMinSteps;
        private Int32 _DropWaitingTime;
        private Int32 _DropSteadyWeightNeededThreshold;
        /// <summary>
        /// Defaults for the speed-increase limits apply unless a caller overwrites them;
        /// ValidateData only keeps them non-negative.
        /// </summary>
        private Int32 _HighSpeedIncreaseMinWeight = 500;
        private Int32 _HighSpeedIncreaseTimeOutSec = 5;
        private Int32 _LowSpeedIncreaseMinWeight = 200;
        private Int32 _LowSpeedIncreaseTimeOutSec = 10;
        /// <summary>
        /// Twelve zero bytes by default. ToMPUSBWriteAreaArgs copies exactly twelve entries from
        /// this array, so a shorter array throws and a longer one is only partly sent.
        /// </summary>
        private Byte[] _FreeBytes = new Byte[12];
        private Boolean _EnableCycle;
        /// <summary>
        /// True by default, so every constructor that does not take this flag produces the 65-byte
        /// form.
        /// </summary>
        private Boolean _WriteEnableCycle = true;


        /// <summary>
        /// This constructor and the board-index one leave EnableCycle false while WriteEnableCycle
        /// is true, so the cycle byte goes out as 0; the two-argument constructor instead sets
        /// EnableCycle to true.
        /// </summary>
        public PCPWriteGravimetricDispenseDataArgs()
        {
        }

        public PCPWriteGravimetricDispenseDataArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {
            
        }


        public PCPWriteGravimetricDispenseDataArgs(Int32 pBoardIndex, Boolean pWriteEnableCycle)
            : this(pBoardIndex, pWriteEnableCycle, true)
        {
        }

        public PCPWriteGravimetricDispenseDataArgs(Int32 pBoardIndex, Boolean pWriteEnableCycle, Boolean pEnableCycle)
            : base(pBoardIndex)
        {
            _WriteEnableCycle = pWriteEnableCycle;
            _EnableCycle = pEnableCycle;
        }

        [Category("Command properties")]
        public Int32 PrimaryPumpsWord
        {
            get { return _PrimaryPumpsWord; }
            set { _PrimaryPumpsWord = value; }
        }

        [Category("Command properties")]
        public Boolean[] PrimaryPumps
        {
            get
            {
                try
                {
                    // Built from the word on each read rather than stored, so changing an element
                    // of the returned array does not change the word; assign the array back or use
                    // SetPrimaryPump.
                    return VelvoVex.Conversion.IntToBoolBitArray(_PrimaryPumpsWord, 16);
                }
                catch (Exception lEx)
                {

                    throw lEx;
                }
            }
            set
            {
                try
                {
                    // The word is recomputed from the whole assigned array, and
                    // ToMPUSBWriteAreaArgs sends it in two bytes.
                    _PrimaryPumpsWord = VelvoVex.Conversion.BoolBitArrayToInt(value);
                }
                catch (Exception lEx)
                {

                    throw lEx;
                }
            }
        }

        [Category("Command properties")]
        public Int32 SecondaryPumpsWord
        {
            get { return _SecondaryPumpsWord; }
            set { _SecondaryPumpsWord = value; }
        }

        [Category("Command properties")]
        public Boolean[] SecondaryPumps
        {
            get
            {
                try
                {
                    // Same scheme as PrimaryPumps, applied to _SecondaryPumpsWord.
                    return VelvoVex.Conversion.IntToBoolBitArray(_SecondaryPumpsWord, 16);
                }
                catch (Exception lEx)
                {

                    throw lEx;
                }
            }
            set
            {
                try
                {
                    _SecondaryPumpsWord = VelvoVex.Conversion.BoolBitArrayToInt(value);
                }
                catch (Exception lEx)
                {

                    throw lEx;
                }
            }
        }

        [Category("Command properties")]
        public UInt32 TotalWeight
        {
            get { return _TotalWeight; }
            set { _TotalWeight = value; }
        }

        [Category("Command properties")]
        public UInt32 ToleratedWeigh
        {
            get { return _ToleratedWeigh; }
            set { _ToleratedWeigh = value; }
        }

        [Category("Command properties")]
        public Int32 StartSpeed
        {
            get { return _StartSpeed; }
            set { _StartSpeed = value; }
        }

        [Category("Command properties")]
        public UInt32 StartRampWeight
        {
            get { return _StartRampWeight; }
            set { _StartRampWeight = value; }
        }

        [Category("Command properties")]
        public Int32 StopRampSpeed
        {
            get { return _StopRampSpeed; }
            set { _StopRampSpeed = value; }
        }

        [Category("Command properties")]
        public UInt32 StopRampWeight
        {
            get { return _StopRampWeight; }
            set { _StopRampWeight = value; }
        }

        [Category("Command properties")]
        public UInt32 StartDropsWeight
        {
            get { return _StartDropsWeight; }
            set { _StartDropsWeight = value; }
        }

        [Category("Command properties")]
        public Int32 DropSpeed
        {
            get { return _DropSpeed; }
            set { _DropSpeed = value; }
        }

        [Category("Command properties")]
        public Int32 DropMinSteps
        {
            get { return _DropMinSteps; }
            set { _DropMinSteps = value; }
        }

        [Category("Command properties")]
        public Int32 DropWaitingTime
        {
            get { return _DropWaitingTime; }
            set { _DropWaitingTime = value; }
        }

        [Category("Command properties")]
        public Byte[] FreeBytes
        {
            get { return _FreeBytes; }
            set { _FreeBytes = value; }
        }

        [Category("Command properties")]
        public Boolean EnableCycle
        {
            get { return _EnableCycle; }
            set { _EnableCycle = value; }
        }

        /// <summary>
        /// Se true, la scrittura su SAET comprende anche il parametro 'Abilita ciclo'
        /// Se false il parametro 'Abilita ciclo' viene ignorato, e la scrittura su SAET ha un indirizzo e una lunghezza diversa
        /// </summary>
        [Category("Command properties")]
        public Boolean WriteEnableCycle
        {
            // Address 428 stays the same either way; only the area length and byte 64 depend on
            // this flag.
            get { return _WriteEnableCycle; }
            set { _WriteEnableCycle = value; }
        }


        [Category("Command properties")]
        public Int32 DropSteadyWeightNeededThreshold
        {
            get { return _DropSteadyWeightNeededThreshold; }
            set { _DropSteadyWeightNeededThreshold = value; }
        }

        [Category("Command properties")]
        public Int32 HighSpeedIncreaseMinWeight
        {
            get { return _HighSpeedIncreaseMinWeight; }
            set { _HighSpeedIncreaseMinWeight = value; }
        }

        [Category("Command properties")]
        public Int32 HighSpeedIncreaseTimeOutSec
        {
            get { return _HighSpeedIncreaseTimeOutSec; }
            set { _HighSpeedIncreaseTimeOutSec = value; }
        }

        [Category("Command properties")]
        public Int32 LowSpeedIncreaseMinWeight
        {
            get { return _LowSpeedIncreaseMinWeight; }
            set { _LowSpeedIncreaseMinWeight = value; }
        }

        [Category("Command properties")]
        public Int32 LowSpeedIncreaseTimeOutSec
        {
            get { return _LowSpeedIncreaseTimeOutSec; }
            set { _LowSpeedIncreaseTimeOutSec = value; }
        }


        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
               // The area size is read from SAETNOfBytes, so it already reflects WriteEnableCycle
               // when the bytes below are filled.
               MPUSBWriteAreaArgs lMPUSBWriteAreaArgs= new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // Byte layout: pump words at 0–1 and 2–3, total and tolerated weight at 4–7 and
                // 8–11, start speed at 12–13, start ramp weight at 14–17, stop ramp speed at
                // 18–19, stop ramp weight at 20–23, start drops weight at 24–27, drop speed at
                // 28–29, then drop min steps, waiting time and steady-weight threshold as
                // four-byte values at 30, 34 and 38.
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_PrimaryPumpsWord, 0, 2);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_SecondaryPumpsWord, 2, 2);

                // Weights are unsigned and go through SetUIntInSubByteArray, while speeds, steps
                // and times use the signed variant.
                lMPUSBWriteAreaArgs.SetUIntInSubByteArray(_TotalWeight, 4, 4);

                lMPUSBWriteAreaArgs.SetUIntInSubByteArray(_ToleratedWeigh, 8, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_StartSpeed, 12, 2);

                lMPUSBWriteAreaArgs.SetUIntInSubByteArray(_StartRampWeight, 14, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_StopRampSpeed, 18, 2);

                lMPUSBWriteAreaArgs.SetUIntInSubByteArray(_StopRampWeight, 20, 4);

                lMPUSBWriteAreaArgs.SetUIntInSubByteArray(_StartDropsWeight, 24, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_DropSpeed, 28, 2);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_DropMinSteps, 30, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_DropWaitingTime, 34, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_DropSteadyWeightNeededThreshold, 38, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_HighSpeedIncreaseMinWeight, 42, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_HighSpeedIncreaseTimeOutSec, 46, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_LowSpeedIncreaseMinWeight, 47, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_LowSpeedIncreaseTimeOutSec, 51, 4);

                // The twelve free bytes fill positions 52–63, just before the optional cycle byte
                // at 64.
                for (Int32 lByteIndex = 0; lByteIndex < 12; lByteIndex++)
                {
                    lMPUSBWriteAreaArgs.ByteArray[lByteIndex + 52] = _FreeBytes[lByteIndex];
                }

                // Byte 64 exists only in the 65-byte form; when WriteEnableCycle is false it is
                // neither reserved nor written, so EnableCycle has no effect.
                if (_WriteEnableCycle)
                {
                    if (_EnableCycle)
                        lMPUSBWriteAreaArgs.ByteArray[64] = 1;
                    else
                        lMPUSBWriteAreaArgs.ByteArray[64] = 0;
                }


                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 428; }
        }

        public override Int32 SAETNOfBytes
        {
            get
            {
                if (_WriteEnableCycle)
                    return 65;
                else
                    return 64;

            }
        }

        /// <summary>
        /// Valida i parametri di erogazione 
        /// </summary>
        public Boolean ValidateData()
        {
            // Starts false, so both the no-primary-pump case and any exception report failure.
            Boolean lRet = false;

            try
            {
                // With no primary pump bit set, the method returns false and leaves every field
                // untouched.
                if(PrimaryPumpsWord !=0)// Non si possono validare dati se non ci sono pompe primarie abilitate.
                { 
                    if (_TotalWeight < 0)
                        _TotalWeight = 0;

                    // The weight clamps run in this order to end with StartRampWeight ≤
                    // StopRampWeight ≤ StartDropsWeight ≤ ToleratedWeigh ≤ TotalWeight. Example:
                    // total 1000, tolerated 1200, start ramp 900, stop ramp 700 and start drops
                    // 600 give tolerated 1000, then stop ramp 600 and start ramp 600.
                    if (_ToleratedWeigh > _TotalWeight)
                        _ToleratedWeigh = _TotalWeight;

                    if (_StartSpeed < 0)
                        _StartSpeed = 0;

                    if (_StartRampWeight < 0)
                        _StartRampWeight = 0;

                    if (_StartRampWeight > _ToleratedWeigh)
                        _StartRampWeight = _ToleratedWeigh;

                    if (_StopRampSpeed < 0)
                        _StopRampSpeed = 0;

                    if (_StopRampWeight < 0)
                        _StopRampWeight = 0;

                    if (_StopRampWeight > _ToleratedWeigh)
                        _StopRampWeight = _ToleratedWeigh;

                    if (_StartDropsWeight < 0)
                        _StartDropsWeight = 0;

                    if (_StartDropsWeight > _ToleratedWeigh)
                        _StartDropsWeight = _ToleratedWeigh;

                    // Stop ramp is lowered to the drops weight first, then start ramp to the
                    // possibly lowered stop ramp; with these two swapped, the example above would
                    // end with start ramp 700 above stop ramp 600.
                    if (_StopRampWeight > _StartDropsWeight)
                        _StopRampWeight = _StartDropsWeight;

                    if (_StartRampWeight > _StopRampWeight)
                        _StartRampWeight = _StopRampWeight;

                    if (_DropSpeed < 0)
                        _DropSpeed = 0;

                    // A drop always covers at least one step, so 0 and negative values become 1.
                    if (_DropMinSteps <= 0)
                        _DropMinSteps = 1;

                    if (_DropWaitingTime < 0)
                        _DropWaitingTime = 0;

                    if (_DropSteadyWeightNeededThreshold < 0)
                        _DropSteadyWeightNeededThreshold = 0;

                    // The threshold is pinned into the range StartDropsWeight to ToleratedWeigh,
                    // which is never empty because the drops weight was already capped at the
                    // tolerated weight. For example, with drops 600 and tolerated 1000, a
                    // threshold of 50 becomes 600 and 1500 becomes 1000.
                    if (_DropSteadyWeightNeededThreshold < _StartDropsWeight)
                        _DropSteadyWeightNeededThreshold = (Int32)_StartDropsWeight;

                    if (_DropSteadyWeightNeededThreshold > _ToleratedWeigh)
                        _DropSteadyWeightNeededThreshold = (Int32)_ToleratedWeigh;

                    if (_HighSpeedIncreaseMinWeight < 0)
                        _HighSpeedIncreaseMinWeight = 0;

                    if (_HighSpeedIncreaseTimeOutSec < 0)
                        _HighSpeedIncreaseTimeOutSec = 0;

                    if (_LowSpeedIncreaseMinWeight < 0)
                        _LowSpeedIncreaseMinWeight = 0;

                    if (_LowSpeedIncreaseTimeOutSec < 0)
                        _LowSpeedIncreaseTimeOutSec = 0;
                    
                    // Reached only when a primary pump is set and no clamp threw; the fields now
                    // hold the clamped values.
                    lRet = true;

                }

            }
            catch
            {
                // Any exception is swallowed and reported as false, possibly after some fields
                // were already clamped.
                lRet = false;
            }

            return lRet;
        }

        public void SetPrimaryPump(Int32 pPumpIndex)
        {
            try 
            {
                // Same as calling the two-argument overload with true, so it never clears a pump.
                SetPrimaryPump(pPumpIndex, true);    
            }
            catch(Exception lEx)
            {
                throw lEx;
            }
            
        }

        public void SetPrimaryPump(Int32 pPumpIndex, Boolean pValue)
        {
            try
            {
                // Read-modify-write through the property: the array is built from the word with a
                // count of 16, one entry is changed, then it is assigned back so the setter
                // recomputes _PrimaryPumpsWord. pPumpIndex must fall inside that array; for
                // example, index 3 with true sets that pump and leaves the others as they were.
                Boolean[] lPumps = PrimaryPumps;

                lPumps[pPumpIndex] = pValue;

                PrimaryPumps = lPumps;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
            
        }

        public void SetSecondaryPump(Int32 pPumpIndex)
        {
            try
            {
                SetSecondaryPump(pPumpIndex, true);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        public void SetSecondaryPump(Int32 pPumpIndex, Boolean pValue)
        {
            try
            {
                // Same read-modify-write as SetPrimaryPump, applied to the secondary word.
                Boolean[] lPumps = SecondaryPumps;

                lPumps[pPumpIndex] = pValue;

                SecondaryPumps = lPumps;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
            
        }

     
    }
}
