/*
 * Builds the control word for one component of a volumetric dispense. It stores pump, speed and
 * direction, then packs them into bit fields: either as one AEC double word inside a
 * MemoryWordList, or as a plain int for the SAET USB path. Circuit, BoardIndex and
 * PumpNumberOnBoard share the same two fields, so setting Circuit overwrites both the board index
 * and the pump number.
 */
using System;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    /// Control word di un componente del pacchetto volumetrico: pompa (Sel0-3 = pompa-1), velocità (12 bit),
    /// direzione. AEC: una doppia parola (E_AECDispensingCompControlWord); SAET: 3 byte (E_SAETDispensingCompControlWord).
    /// </summary>
    public class AECVolumetricCompControlWord
    {
        /// <summary>
        /// Only used to compute Circuit; neither packing method writes the board index into the
        /// word.
        /// </summary>
        private int _BoardIndex;
        /// <summary>
        /// Defaults to pump 1, which packs as 0 in the select bits.
        /// </summary>
        private int _PumpNumberOnBoard = 1;
        private int _Speed;
        private E_AECMotorDirection _Direction = E_AECMotorDirection.Forward;

        public AECVolumetricCompControlWord() { }

        /// <summary>Imposta il circuito e aggiorna indice scheda e PumpNumberOnBoard</summary>
        public int Circuit
        {
            // Recomputed on every read, so it reflects later direct writes to BoardIndex or
            // PumpNumberOnBoard.
            get { return new AECBoardIndexCircuits(_BoardIndex, _PumpNumberOnBoard).Circuit; }
            set
            {
                AECBoardIndexCircuits c = new AECBoardIndexCircuits(value);
                _BoardIndex = c.BoardIndex;
                _PumpNumberOnBoard = c.PumpNumberOnBoard;
            }
        }
        public int BoardIndex { get { return _BoardIndex; } set { _BoardIndex = value; } }
        public int PumpNumberOnBoard { get { return _PumpNumberOnBoard; } set { _PumpNumberOnBoard = value; } }
        /// <summary>
        /// Values are clamped to 0..4095, so the 0x0FFF mask in the packing methods never drops
        /// bits.
        /// </summary>
        public int Speed { get { return _Speed; } set { _Speed = Math.Max(0, Math.Min(value, AECDefault.MaxSpeed)); } }
        public double SpeedPerc
        {
            get { return _Speed * 100 / (double)AECDefault.MaxSpeed; }
            // Example: 50 % gives Math.Round(2047.5) = 2048 (rounding to even), and reading it
            // back gives 2048*100/4095 ≈ 50.01.
            set { Speed = (int)Math.Round(value * AECDefault.MaxSpeed / 100, 0); }
        }
        public E_AECMotorDirection Direction { get { return _Direction; } set { _Direction = value; } }

        public MemoryWordList ToAECMemoryWordList()
        {
            // Pump numbers are stored 1-based and packed 0-based in 4 bits: pump 1 becomes 0 and
            // pump 16 becomes 15, while 0 or 17 and above wrap.
            int cw = ((_PumpNumberOnBoard - 1) & 0x0F) << (int)E_AECDispensingCompControlWord.Sel0;
            cw |= (_Speed & 0x0FFF) << (int)E_AECDispensingCompControlWord.Speed0;
            // Forward leaves the direction bit at 0; only Reverse sets it.
            if (_Direction == E_AECMotorDirection.Reverse) cw |= 1 << (int)E_AECDispensingCompControlWord.PumpDirection;
            MemoryWordList l = new MemoryWordList();
            l.AddDoubleWord(cw);
            return l;
        }

        /// <summary>
        /// Same fields as the AEC word, but with bit positions from the SAET enum, returned as a
        /// bare int.
        /// </summary>
        public int ToMPUSBControlWord()
        {
            int cw = ((_PumpNumberOnBoard - 1) & 0x0F) << (int)E_SAETDispensingCompControlWord.Sel0;
            if (_Direction == E_AECMotorDirection.Reverse) cw |= 1 << (int)E_SAETDispensingCompControlWord.PumpDirection;
            cw |= (_Speed & 0x0FFF) << (int)E_SAETDispensingCompControlWord.Speed0;
            return cw;
        }
    }
}
