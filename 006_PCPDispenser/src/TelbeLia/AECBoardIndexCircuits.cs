/*
 * Maps a 1-based circuit number to a 0-based board index and a 1..16 pump number on that board,
 * and back again through Circuit.
 */
using System;

namespace TelbeLia
{
    /// <summary>
    /// Circuito (1-based, 16 per scheda) ⇄ indice scheda (0-based) e numero della pompa sulla scheda (1..16).
    /// </summary>
    public class AECBoardIndexCircuits
    {
        public const int PumpsPerBoard = 16;

        private int _BoardIndex;
        private int _PumpNumberOnBoard;

        public AECBoardIndexCircuits(int pCircuit)
        {
            // Subtracting 1 first keeps circuit 16 on board 0 as pump 16, while circuit 17 goes to
            // board 1 as pump 1.
            _BoardIndex = (pCircuit - 1) / PumpsPerBoard;
            _PumpNumberOnBoard = pCircuit - PumpsPerBoard * _BoardIndex;
        }

        public AECBoardIndexCircuits(int pBoardIndex, int pPumpNumberOnBoard)
        {
            _BoardIndex = pBoardIndex;
            _PumpNumberOnBoard = pPumpNumberOnBoard;
        }

        public int BoardIndex { get { return _BoardIndex; } }
        public int PumpNumberOnBoard { get { return _PumpNumberOnBoard; } }
        /// <summary>
        /// Inverse of the first constructor: board 1, pump 1 gives 1*16+1 = 17.
        /// </summary>
        public int Circuit { get { return _BoardIndex * PumpsPerBoard + _PumpNumberOnBoard; } }
    }
}
