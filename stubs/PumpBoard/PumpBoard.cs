// Stand-in for the dispenser's pump boards (not the product's code): a board of 16 pumps as the 006 TelbeLia driver
// sees it, either a SAET board on USB (byte memory, reached through MPUSBDrv: add it to PumpBoard.Usb) or an AEC board
// on ModBus RTU (16-bit registers, reached through ModBusSlave on a serial line). It keeps the board's memory (the map
// of the 006 area classes), answers its version and board index, and does the least a board does so the driver's jobs
// end: a started volumetric dispense runs its components one after the other at StepsPerSecond and ends with the
// written steps on the pump step counters; a started gravimetric cycle (SAET) runs the pumps until the weight the PC
// writes reaches the target; the status word reports standby, the sensor enables and the stop bit as set by the
// settings control word. Time goes on when the driver reads or writes (no thread of its own).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HERO_MPUSBDrv
{
    public class PumpBoard
    {
        /// <summary>The boards plugged on USB in this process: USB instance n is Usb[n].</summary>
        public static readonly List<PumpBoard> Usb = new List<PumpBoard>();

        public const int Pumps = 16;

        #region SAET byte addresses (USB)
        const int SaetStatus = 0, SaetSettings = 4, SaetPumpsStatus = 18, SaetActualComp = 20, SaetPacket = 21,
                  SaetStart = 0x7E, SaetLevels = 133, SaetBoardIndex = 254, SaetPumpSteps = 256, SaetVersion = 324,
                  SaetScaleWeight = 424, SaetGravData = 428, SaetGravStart = 492, SaetGravReport = 512, SaetElevatorPos = 549;
        #endregion
        #region AEC addresses (ModBus): AECV n = registers 2n (high word), 2n+1 (low word), 0-based
        const int AecvAgitationTimeOff = 3, AecvStatus = 8, AecvPacketCount = 9, AecvPacketControl = 10, AecvStart = 21,
                  AecvSettings = 22, AecvActualComp = 25, AecvPacketSteps = 30, AecvPumpsLevels = 110;
        const int RegActualPumpSteps = 10, RegVersion = 242, RegPumpSteps = 244, CoilSaveEEProm = 0x23BC;
        #endregion

        readonly byte[] _Mem = new byte[1024];
        readonly ushort[] _Reg = new ushort[1024];
        readonly Stopwatch _Clock = Stopwatch.StartNew();

        // dispensing state
        readonly List<int[]> _Components = new List<int[]>(); // pump (1..16), steps, steps done
        long _StartMs = -1;
        bool _LastStart, _LastGravStart, _Gravimetric, _Alarm;
        int _GravPumpMask, _GravTarget, _GravLastWeight, _IdleComponent;
        readonly bool[] _Running = new bool[Pumps];

        /// <summary>A SAET board for USB (hardware 12.1 = EUR16V with gravimetric dispensing, firmware 2.10).</summary>
        public PumpBoard(int pBoardIndex = 0) : this(false, pBoardIndex) { }

        PumpBoard(bool pModBus, int pBoardIndex)
        {
            IsModBus = pModBus;
            BoardIndex = pBoardIndex;
            // AEC: the board index is kept in the last two digits of the agitation time off (index + 1)
            SetDoubleWord(AecvAgitationTimeOff, 60000 + pBoardIndex + 1);
        }

        /// <summary>An AEC board for ModBus RTU (MSM01, firmware 1.5).</summary>
        public static PumpBoard ModBus(int pBoardIndex = 0)
        {
            return new PumpBoard(true, pBoardIndex) { FirmwareVersion = 1, FirmwareRelease = 5 };
        }

        #region Properties
        public bool IsModBus { get; private set; }
        public int BoardIndex { get; set; }
        public byte HardwareNumber { get; set; } = 12;
        public byte HardwareRelease { get; set; } = 1;
        public byte FirmwareVersion { get; set; } = 2;
        public byte FirmwareRelease { get; set; } = 10;
        /// <summary>ModBus board type word: 1 = MSM01, else SMSW03.</summary>
        public int ModBusBoardType { get; set; } = 1;
        public bool CanPresent { get; set; } = true;
        public bool CupPresent { get; set; } = true;
        public int StepsPerSecond { get; set; } = 40000;
        public int MinComponentMs { get; set; } = 60;
        public int GravimetricTimeOutMs { get; set; } = 20000;

        /// <summary>Step counters of the pumps in the last dispense (steps + suck-back as written).</summary>
        public readonly int[] PumpSteps = new int[Pumps];
        /// <summary>Steps done by each pump since the board was made.</summary>
        public readonly long[] TotalSteps = new long[Pumps];
        public int EEPromSaves { get; private set; }
        public string ProgrammedHexFile { get; private set; }
        public int StartedDispenses { get; private set; }

        /// <summary>Raised when a pump starts (true) or stops (false): the paint flows into the can on the scale.</summary>
        public event Action<PumpBoard, int, bool> PumpRunning;
        #endregion

        #region USB memory (SAET)
        public byte[] ReadBytes(int pAddress, int pCount)
        {
            lock (this)
            {
                Tick();
                byte[] b = new byte[pCount];
                Array.Copy(_Mem, pAddress, b, 0, pCount);
                return b;
            }
        }

        public bool WriteBytes(int pAddress, byte[] pBytes)
        {
            lock (this)
            {
                pBytes.CopyTo(_Mem, pAddress);
                if (pAddress == SaetGravData && pBytes.Length > 64) _Mem[SaetGravStart] = pBytes[64];
                Tick();
                return true;
            }
        }

        public int GetSaetInt(int pAddress, int pNOfBytes)
        {
            lock (this)
            {
                uint v = 0;
                for (int i = pNOfBytes - 1; i >= 0; i--) v = (v << 8) | _Mem[pAddress + i];
                return (int)v;
            }
        }

        void SetSaetInt(int pAddress, int pNOfBytes, long pValue)
        {
            for (int i = 0; i < pNOfBytes; i++) _Mem[pAddress + i] = (byte)(pValue >> (8 * i));
        }
        #endregion

        #region ModBus registers (AEC)
        /// <summary>Reads registers (0-based address); the board's own values stand over what was written there.</summary>
        public ushort[] ReadRegisters(int pAddress, int pCount)
        {
            lock (this)
            {
                Tick();
                ushort[] r = new ushort[pCount];
                for (int i = 0; i < pCount; i++) r[i] = ReadRegister(pAddress + i);
                return r;
            }
        }

        public void WriteRegisters(int pAddress, ushort[] pValues)
        {
            lock (this)
            {
                pValues.CopyTo(_Reg, pAddress);
                Tick();
            }
        }

        /// <summary>Coil write; the coil 9149 (address 0x23BC) saves the memory on EEPROM.</summary>
        public bool WriteCoil(int pAddress, bool pValue)
        {
            lock (this)
            {
                if (pAddress != CoilSaveEEProm) return false;
                if (pValue) EEPromSaves++;
                return true;
            }
        }

        public int GetDoubleWord(int pAECV)
        {
            lock (this) return _Reg[2 * pAECV] << 16 | _Reg[2 * pAECV + 1];
        }

        void SetDoubleWord(int pAECV, int pValue)
        {
            _Reg[2 * pAECV] = (ushort)(pValue >> 16);
            _Reg[2 * pAECV + 1] = (ushort)pValue;
        }

        ushort ReadRegister(int pAddress)
        {
            int v;
            if (pAddress == 2 * AecvStatus) v = StatusWord() >> 16;
            else if (pAddress == 2 * AecvStatus + 1) v = StatusWord();
            else if (pAddress == 2 * AecvActualComp) v = 0;
            else if (pAddress == 2 * AecvActualComp + 1) v = ActualComponent();
            else if (pAddress == 2 * AecvPumpsLevels) v = RunningMask();   // high word: pumps running
            else if (pAddress == 2 * AecvPumpsLevels + 1) v = 0;           // low word: levels
            else if (pAddress == RegActualPumpSteps || pAddress == RegActualPumpSteps + 1)
            {
                int c = Math.Min(ActualComponent(), _Components.Count - 1);
                int steps = c >= 0 ? PumpSteps[_Components[c][0] - 1] : 0;
                v = pAddress == RegActualPumpSteps ? steps >> 16 : steps;
            }
            else if (pAddress == RegVersion) v = ModBusBoardType;
            else if (pAddress == RegVersion + 1) v = FirmwareVersion << 8 | FirmwareRelease;
            else if (pAddress >= RegPumpSteps && pAddress < RegPumpSteps + 2 * Pumps)
            {
                int p = (pAddress - RegPumpSteps) / 2;
                v = (pAddress - RegPumpSteps) % 2 == 0 ? PumpSteps[p] >> 16 : PumpSteps[p];
            }
            else v = _Reg[pAddress];
            return (ushort)v;
        }
        #endregion

        #region Other board functions
        public bool SaveOnEEProm()
        {
            lock (this) EEPromSaves++;
            return true;
        }

        /// <summary>Bootloader: takes an Intel HEX file and runs the firmware version named in the file name (" V2.12.hex").</summary>
        public bool Program(string[] pHexLines, string pFileName)
        {
            if (pHexLines.Length == 0 || pHexLines.Any(l => l.Length > 0 && l[0] != ':')) return false;
            int p = pFileName.LastIndexOf(" V", StringComparison.OrdinalIgnoreCase);
            string[] v = pFileName.Substring(p + 2, pFileName.Length - p - 6).Split('.');
            lock (this)
            {
                FirmwareVersion = byte.Parse(v[0]);
                FirmwareRelease = byte.Parse(v[1]);
                ProgrammedHexFile = pFileName;
            }
            return true;
        }

        int Settings
        {
            get { return IsModBus ? GetDoubleWord(AecvSettings) : GetSaetInt(SaetSettings, 2); }
        }

        bool SettingsBit(int pBit)
        {
            return (Settings & (1 << pBit)) != 0;
        }

        int ActualComponent()
        {
            if (_Gravimetric) return 0;
            if (_StartMs < 0) return _IdleComponent;              // where the last dispense ended
            long t = _Clock.ElapsedMilliseconds - _StartMs;
            for (int i = 0; i < _Components.Count; i++)
            {
                t -= ComponentMs(i);
                if (t < 0) return i;
            }
            return _Components.Count;
        }

        long ComponentMs(int i)
        {
            return Math.Max(MinComponentMs, (long)_Components[i][1] * 1000 / StepsPerSecond);
        }

        int RunningMask()
        {
            int m = 0;
            for (int i = 0; i < Pumps; i++) if (_Running[i]) m |= 1 << i;
            return m;
        }

        bool Dispensing
        {
            get { return _StartMs >= 0; }
        }

        int StatusWord()
        {
            int s = 0;
            if (Dispensing && !_Gravimetric) s |= 1 << 0;          // automatic dosing
            if (CanPresent) s |= 1 << 2;
            if (CupPresent) s |= 1 << 3;
            if (SettingsBit(4)) s |= 1 << 4;                        // can sensor enabled
            if (SettingsBit(5)) s |= 1 << 5;                        // cup sensor enabled
            if (RunningMask() != 0) s |= 1 << 6;                    // pump moving
            if (SettingsBit(8)) s |= 1 << 8;                        // dispenser in stop
            s |= 1 << 11;                                           // 24 V
            s |= SettingsBit(12) ? 1 << 15 : 1 << 14;               // elevator down / up sensor
            s |= 1 << 16;                                           // cup opened
            if (_Gravimetric) s |= 1 << 26;                         // gravimetric dosing
            if (_Alarm) s |= 1 << 29;                               // gravimetric alarm
            return s;
        }

        void SetRunning(int pPump, bool pRunning)
        {
            if (_Running[pPump - 1] == pRunning) return;
            _Running[pPump - 1] = pRunning;
            PumpRunning?.Invoke(this, pPump, pRunning);
        }

        /// <summary>Moves the board on to now: counts the steps, stops/starts dispensing on the settings and start bits.</summary>
        void Tick()
        {
            long now = _Clock.ElapsedMilliseconds;
            if (Dispensing) Advance(now);
            bool start = IsModBus ? GetDoubleWord(AecvStart) != 0 : _Mem[SaetStart] != 0;
            bool gravStart = !IsModBus && _Mem[SaetGravStart] != 0;
            if (SettingsBit(7)) _Alarm = false;                     // alarm reset

            if (Dispensing && SettingsBit(8)) StopAll();            // stop: the pumps halt where they are
            else if (start && !_LastStart && SettingsBit(6) && !SettingsBit(8)) StartVolumetric(now);
            else if (gravStart && !_LastGravStart && !SettingsBit(8)) StartGravimetric(now);
            _LastStart = start;
            _LastGravStart = gravStart;
            PublishSaet();
        }

        void Advance(long pNow)
        {
            if (_Gravimetric)
            {
                int steps = (int)((pNow - _StartMs) * StepsPerSecond / 4000);
                _GravLastWeight = GetSaetInt(SaetScaleWeight, 4) & 0x7FFFFFFF;
                for (int p = 0; p < Pumps; p++)
                    if ((_GravPumpMask & (1 << p)) != 0) PumpSteps[p] = steps;
                if (_GravLastWeight >= _GravTarget) StopGravimetric(steps);
                else if (pNow - _StartMs > GravimetricTimeOutMs) { _Alarm = true; StopGravimetric(steps); }
                return;
            }
            long t = pNow - _StartMs;
            for (int i = 0; i < _Components.Count && t > 0; i++)
            {
                int pump = _Components[i][0], steps = _Components[i][1];
                long ms = ComponentMs(i);
                int done = t >= ms ? steps : (int)(steps * t / ms);
                PumpSteps[pump - 1] = done;                         // the counter restarts with each component
                _Components[i][2] = done;
                SetRunning(pump, t < ms && done < steps);
                t -= ms;
            }
            if (pNow - _StartMs >= Enumerable.Range(0, _Components.Count).Sum(i => ComponentMs(i)))
                EndVolumetric(_Components.Count);
        }

        void StartVolumetric(long pNow)
        {
            _Components.Clear();
            int n = IsModBus ? GetDoubleWord(AecvPacketCount) : _Mem[SaetPacket];
            for (int i = 0; i < Math.Min(n, 10); i++)
            {
                int cw = IsModBus ? GetDoubleWord(AecvPacketControl + i) : GetSaetInt(SaetPacket + 1 + 7 * i, 3);
                int steps = IsModBus ? GetDoubleWord(AecvPacketSteps + i) : GetSaetInt(SaetPacket + 4 + 7 * i, 4);
                int pump = (cw & 0x0F) + 1;
                _Components.Add(new[] { pump, Math.Abs(steps), 0 });
                PumpSteps[pump - 1] = 0;
            }
            _Gravimetric = false;
            _StartMs = pNow;
            StartedDispenses++;
        }

        void EndVolumetric(int pLastComponent)
        {
            _IdleComponent = pLastComponent;
            foreach (int[] c in _Components) TotalSteps[c[0] - 1] += c[2];
            for (int p = 1; p <= Pumps; p++) SetRunning(p, false);
            _StartMs = -1;
        }

        void StartGravimetric(long pNow)
        {
            _GravPumpMask = GetSaetInt(SaetGravData, 2);
            _GravTarget = GetSaetInt(SaetGravData + 4, 4);
            _Gravimetric = true;
            _Alarm = false;
            _StartMs = pNow;
            StartedDispenses++;
            for (int p = 0; p < Pumps; p++)
                if ((_GravPumpMask & (1 << p)) != 0) { PumpSteps[p] = 0; SetRunning(p + 1, true); }
        }

        void StopGravimetric(int pSteps)
        {
            SetSaetInt(SaetGravReport, 4, _GravLastWeight);
            SetSaetInt(SaetGravReport + 4, 4, pSteps);
            SetSaetInt(SaetGravReport + 8, 4, pSteps / 2);
            SetSaetInt(SaetGravReport + 12, 4, pSteps * 3 / 4);
            SetSaetInt(SaetGravReport + 16, 4, pSteps * 9 / 10);
            for (int p = 0; p < Pumps; p++)
                if ((_GravPumpMask & (1 << p)) != 0) TotalSteps[p] += PumpSteps[p];
            for (int p = 1; p <= Pumps; p++) SetRunning(p, false);
            _Gravimetric = false;
            _StartMs = -1;
        }

        void StopAll()
        {
            if (_Gravimetric) { StopGravimetric(PumpSteps.Max()); return; }
            EndVolumetric(ActualComponent());
        }

        /// <summary>The board's own values in its USB memory.</summary>
        void PublishSaet()
        {
            if (IsModBus) return;
            SetSaetInt(SaetStatus, 4, StatusWord());
            SetSaetInt(SaetPumpsStatus, 2, RunningMask());
            _Mem[SaetActualComp] = (byte)ActualComponent();
            SetSaetInt(SaetLevels, 2, 0);
            _Mem[SaetBoardIndex] = (byte)BoardIndex;
            for (int p = 0; p < Pumps; p++) SetSaetInt(SaetPumpSteps + 4 * p, 4, PumpSteps[p]);
            _Mem[SaetVersion] = HardwareNumber;
            _Mem[SaetVersion + 1] = HardwareRelease;
            _Mem[SaetVersion + 2] = FirmwareVersion;
            _Mem[SaetVersion + 3] = FirmwareRelease;
            SetSaetInt(SaetElevatorPos, 2, 0);
        }
        #endregion
    }
}
