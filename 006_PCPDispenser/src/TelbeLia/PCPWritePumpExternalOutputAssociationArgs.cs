using System;
using System.ComponentModel;

using SelbeBex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// classe per scrivere i dati per l'associazione delle pompe al dosatore
    /// </summary>
    public class PCPWritePumpExternalOutputAssociationArgs : PCPBaseWriteJustSaetArgs
    {

        /// <summary>
        /// One byte per pump on the board, 16 in all, written at address 493. A value of 0 means
        /// the pump has no external group.
        /// </summary>
        private byte[] _Output = new byte[16];


        public PCPWritePumpExternalOutputAssociationArgs()
        {
        }

        public PCPWritePumpExternalOutputAssociationArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {
            
        }

        [Category("Command properties")]
        public byte[] Output
        {
            get { return _Output; }
            set { _Output = value; }
        }

        /// <summary>
        /// Restituisce l'associazione del circuito specificato al tappo esterno.
        /// </summary>
        public Int32 GetAssociationByCircuit(Int32 pCircuit)
        {
            try
            {
                AECBoardIndexCircuits lAECBoardIndexCircuits = new AECBoardIndexCircuits(pCircuit);

                // PumpNumberOnBoard counts from 1, hence the -1. A circuit whose pump number falls
                // outside the array throws IndexOutOfRangeException.
                return _Output[lAECBoardIndexCircuits.PumpNumberOnBoard - 1];
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        /// <summary>
        /// Imposta l'associazione del circuito specificato al tappo esterno.
        /// ATTENZIONE: il numero associato a ciascun tappo non può superare il massimo di gruppi disponibili
        /// </summary>
        public void SetAssociationByCircuit(Int32 pCircuit, byte pExternalGroup)
        {
            try
            {
                AECBoardIndexCircuits lAECBoardIndexCircuits = new AECBoardIndexCircuits(pCircuit);

                _Output[lAECBoardIndexCircuits.PumpNumberOnBoard - 1] = pExternalGroup;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        /// <summary>
        /// Imposta tutte le associazioni a 0; vale a dire, che nessuna pompa è associata.
        /// </summary>
        public void Reset()
        {
            try 
            {
                // A new zeroed array replaces the old one, so an array obtained earlier from
                // Output keeps its old values.
                _Output = new byte[16] ;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        /// <summary>
        /// Imposta l'associazione del circuito specificato a 0; vale a dire, che il circuito non viene associato.
        /// </summary>
        public void RemoveAssociationAtCircuit(Int32 pCircuit)
        {
            try
            {
                SetAssociationByCircuit(pCircuit, 0);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // The area takes this array as its content, so Output must hold exactly
                // SAETNOfBytes (16) bytes.
                lMPUSBWriteAreaArgs.ByteArray = _Output;

                return lMPUSBWriteAreaArgs;
            }
            catch(Exception lEx)
            {
                throw lEx;   
            }
            
        }


        public override int SAETAddress
        {
            get { return 493; }
        }

        public override int SAETNOfBytes
        {
            get { return 16; }
        }
    }
}
