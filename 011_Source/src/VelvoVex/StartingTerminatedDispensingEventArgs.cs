/*
 * Describes the start or end of dispensing a formula: the operation, whether it succeeded, which
 * pail of how many, and optionally a report. Every constructor ends in the five-argument one, with
 * success and pail 1 of 1 as defaults. The pail getters then keep PailN at least 1 and TotalPails
 * at least PailN.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12369BE8-E12A-69C1-A22E-E72C2614F938")]
    public class StartingTerminatedDispensingEventArgs : ComStartingTerminatedDispensingEventArgsInterface
    {
        private bool _Successful;
        private int _PailN = 1;
        private int _TotalPails = 1;
        DispensingFormula _Formula;
        DispensingFormulaReport _Report;
        E_StartingTerminatedDispensing _Operation = E_StartingTerminatedDispensing.Starting;
        /// <summary>
        /// A default instance is Starting, successful, pail 1 of 1, with a null formula; Report is
        /// set by no constructor and stays null until assigned.
        /// </summary>
        public StartingTerminatedDispensingEventArgs() : this(null, E_StartingTerminatedDispensing.Starting) { }

        public StartingTerminatedDispensingEventArgs(DispensingFormula pFormula, E_StartingTerminatedDispensing pOperation) 
            : this(pFormula, pOperation, true, 1, 1) { }

        /// <summary>
        /// A single pail number is used as both pail and total, so pail 3 reports 3 of 3.
        /// </summary>
        public StartingTerminatedDispensingEventArgs(DispensingFormula pFormula, E_StartingTerminatedDispensing pOperation, int pPailN)
            : this(pFormula, pOperation, true, pPailN,  pPailN) { }

        public StartingTerminatedDispensingEventArgs(DispensingFormula pFormula, E_StartingTerminatedDispensing pOperation, bool pSuccessful)
            : this(pFormula, pOperation, pSuccessful, 1, 1) { }

        public StartingTerminatedDispensingEventArgs(DispensingFormula pFormula, E_StartingTerminatedDispensing pOperation, bool pSuccessful, int pPailN)
            : this(pFormula, pOperation, pSuccessful, pPailN, pPailN) { }

        public StartingTerminatedDispensingEventArgs(DispensingFormula pFormula, E_StartingTerminatedDispensing pOperation, bool pSuccessful, int pPailN, int pTotalPails)
            : base()
        {
            _Formula = pFormula;
            _Operation = pOperation;
            _PailN = pPailN;
            _TotalPails = pTotalPails;
            _Successful = pSuccessful;
        }

        public bool Successful
        {
            get { return _Successful; }
            set { _Successful = value; }
        }
        public DispensingFormulaReport Report
        {
            get { return _Report; }
            set { _Report = value; }
        }
        public DispensingFormula Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }
         public int PailN
        {
            get
            {
                // The getter writes the corrected value back: after PailN is set to -2, reading it
                // returns 1 and the field now holds 1.
                if (_PailN <= 0)
                    _PailN = 1;

                return _PailN;
            }
            set { _PailN = value; }
        }
        public int TotalPails
        {
            get 
            {
                // Compares against the clamped PailN and stores the result. With pail 4 and total
                // 2, reading gives 4 and the field becomes 4. With pail 0 and total 0, both read
                // as 1.
                if (_TotalPails <= PailN)
                    _TotalPails = PailN;

                return _TotalPails; 
            }
            set { _TotalPails = value; }
        }
        public E_StartingTerminatedDispensing Operation
        {
            get { return _Operation; }
            set { _Operation = value; }
        }
   }
}
