using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del Manual Pump Control Word in memoria del DB
    /// </summary>
    public class AECWriteManualPumpControlWordArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Numero dei flag in _ManualPumpControlWordFlag
        /// </summary>
        public static int FlagCount = 6;

        /// <summary>
        /// Manual Pump Control Word
        /// </summary>
        private int _ManualPumpControlWord;
        /// <summary>
        /// Manual Pump Control Word scomposta in boolean
        /// </summary>
        private bool[] _ManualPumpControlWordFlag = new bool[FlagCount];

        #region Private Variables
        /// <summary>
        /// Both default to 0 and there is no constructor logic. _Circuit is only derived once
        /// BoardIndex, PumpNumberOnBoard or ManualPumpControlWord is set.
        /// </summary>
        private int _BoardIndex;
        private int _Circuit;
        #endregion

        /// <summary>
        /// Manual Pump Control Word
        /// </summary>
        public int ManualPumpControlWord
        {
            get { return _ManualPumpControlWord; }
            set
            {
                _ManualPumpControlWord = value;
                // The flag array is rebuilt from the new word before BoardIndex is reassigned.
                _ManualPumpControlWordFlag = VelvoVex.Conversion.IntToBoolBitArray(_ManualPumpControlWord, FlagCount);
                //Per ottenere indice scheda
                BoardIndex = _BoardIndex;
            }
        }

        /// <summary>
        /// Manual Pump Control Word scomposta in boolean
        /// </summary>
        public bool[] ManualPumpControlWordFlag
        {
            get { return _ManualPumpControlWordFlag; }
            set
            {
                // Unlike the ManualPumpControlWord setter, this does not recompute _Circuit, even
                // when the pump bits change.
                _ManualPumpControlWordFlag = value;
                _ManualPumpControlWord = Conversion.BoolBitArrayToInt(_ManualPumpControlWordFlag);
            }
        }

        /// <summary>
        /// E’ il numero di canale, il pompino, sul quale si effettua l’azione. 
        /// L’offset 1 (identificato dal valore 1) corrisponde al canale 1 e l’offset 16(identificato dal valore 15) 
        /// corrisponde al canale 16, quello posto più in alto sulla scheda.
        /// </summary>
        public int PumpNumberOnBoard
        {
            get
            {
                try
                {
                    // The low four bits hold the pump number minus one. For example, bits 0x3 read
                    // as pump 4, and a zero word reads as pump 1.
                    return (_ManualPumpControlWord & 0x000F) + 1;
                }
                catch (Exception ex) { throw ex; }
            }
            set
            {
                // Only pumps 1 to 16 are accepted. Anything else throws IndexOutOfRangeException
                // and leaves the word unchanged.
                if (value > 0 && value < 17)
                {
                    try
                    {
                        // The circuit is computed before the word is touched, so a failure here
                        // leaves the word as it was.
                        AECBoardIndexCircuits _AECBoardIndexCircuits = new AECBoardIndexCircuits(_BoardIndex, value);
                        _Circuit = _AECBoardIndexCircuits.Circuit;
                        _AECBoardIndexCircuits = null;

                        // Only the pump bits are cleared, and bits 4 to 15 are kept. For example,
                        // word 0x0025 set to pump 3 becomes 0x0022.
                        _ManualPumpControlWord &= 0xFFF0;
                        _ManualPumpControlWord |= value - 1;
                        // Keeps the flag array in step with the new pump bits.
                        _ManualPumpControlWordFlag = Conversion.IntToBoolBitArray(_ManualPumpControlWord, FlagCount);
                    }
                    catch (Exception ex) { throw ex; }
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// E’ simile al “primer” ma viene interpretato a livello logico in senso opposto. 
        /// Il bit assume valore 1 per azionare il motore.
        /// </summary>
        public bool PumpOn
        {
            get { return GetFlag(E_AECManualPumpControlWord.PumpMovement); }
            set { SetFlag(E_AECManualPumpControlWord.PumpMovement, value); }
        }

        /// <summary>
        /// E’ simile al “primer_vers” ma viene interpretato a livello logico in senso opposto. 
        /// Il bit vale 0 per il movimento orario e vale 1 per il movimento antiorario.
        /// </summary>
        public E_AECMotorDirection Direction
        {
            get
            {
                // A set flag means Reverse, and a clear flag means Forward.
                if (GetFlag(E_AECManualPumpControlWord.PumpDirection))
                    return E_AECMotorDirection.Reverse;
                else
                    return E_AECMotorDirection.Forward;
            }
            set
            {
                if (value == E_AECMotorDirection.Reverse)
                    SetFlag(E_AECManualPumpControlWord.PumpDirection, true);
                else
                    SetFlag(E_AECManualPumpControlWord.PumpDirection, false);
            }
        }

        /// <summary>
        /// Imposta il BoardIndex e aggiorna il circuito
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set
            {
                try
                {
                    _BoardIndex = value;
                    // Uses the pump number currently in the word, which is pump 1 when the word is
                    // 0.
                    AECBoardIndexCircuits _AECBoardIndexCircuits = new AECBoardIndexCircuits(_BoardIndex, PumpNumberOnBoard);
                    _Circuit = _AECBoardIndexCircuits.Circuit;
                    _AECBoardIndexCircuits = null;
                }
                catch (Exception ex) { throw ex; }
            }
        }

        /// <summary>
        /// Imposta il circuito e aggiorna indice scheda e PumpNumberOnBoard
        /// </summary>
        public int Circuit
        {
            get { return _Circuit; }
            set
            {
                try
                {
                    _Circuit = value;
                    // The circuit is split into a board and a pump number.
                    AECBoardIndexCircuits _AECBoardIndexCircuits = new AECBoardIndexCircuits(_Circuit);
                    // _BoardIndex must be assigned before PumpNumberOnBoard, because that setter
                    // computes the circuit from _BoardIndex.
                    _BoardIndex = _AECBoardIndexCircuits.BoardIndex;
                    // This setter recomputes _Circuit from the board and pump, replacing the value
                    // assigned above.
                    PumpNumberOnBoard = _AECBoardIndexCircuits.PumpNumberOnBoard;
                    _AECBoardIndexCircuits = null;
                }
                catch (Exception ex) { throw ex; }
            }
        }


        /// <summary>
        /// Ottiene valore di un bit della parola
        /// </summary>
        /// <param name="pIndex">Indice</param>
        /// <returns>Valore</returns>
        public bool GetFlag(E_AECManualPumpControlWord pIndex)
        {
            try
            {
                return _ManualPumpControlWordFlag[(int)pIndex];
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Imposta valore di un bit della parola
        /// </summary>
        /// <param name="pIndex">Indice</param>
        /// <param name="pValue">Valore</param>
        public void SetFlag(E_AECManualPumpControlWord pIndex, bool pValue)
        {
            try
            {
                _ManualPumpControlWordFlag[(int)pIndex] = pValue;
                // Only the word is rebuilt here; _Circuit is not updated when the pump bits
                // change.
                _ManualPumpControlWord = Conversion.BoolBitArrayToInt(_ManualPumpControlWordFlag);
            }
            catch (Exception ex) { throw ex; }
        }


        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                _MemoryWordList.AddDoubleWord(_ManualPumpControlWord);
                return _MemoryWordList;
            }
            catch (Exception ex) { throw ex; }
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs _MPUSBWriteAreaArgs =
					new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);
				// Only one byte, SAETNOfBytes, is filled at offset 0.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_ManualPumpControlWord, 0, SAETNOfBytes);
                return _MPUSBWriteAreaArgs;
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region IGetAECAddress Membri di

        public int ModBusStartingAddress
        {
            get
            {
                return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress);
            }
        }

        public int ModBusNOfWords
        {
            get
            {
                return 2;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 6; }
        }

        #endregion

        #region ICloneable Membri di

        public object Clone()
        {
            try
            {
                // The word is set first so that the BoardIndex assignment computes the circuit
                // from the copied pump number. The flag array is rebuilt rather than shared.
                AECWriteManualPumpControlWordArgs _Clone = new AECWriteManualPumpControlWordArgs();
                _Clone.ManualPumpControlWord = _ManualPumpControlWord;
                _Clone.BoardIndex = _BoardIndex;

                return _Clone;
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region ISaetAecWriteableArea Membri di

        public bool AECAvailable
        {
            get { return true; }
        }

        #endregion

        #region IGetSAETAddress Membri di

        public bool SAETAvailable
        {
            get { return true; }
        }

        public int SAETAddress
        {
            get { return 0x80; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }
        }

        #endregion
    }
}
