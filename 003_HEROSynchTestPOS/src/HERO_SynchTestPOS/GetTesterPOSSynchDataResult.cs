/*
 * Decodes a tester POS synch record read from a board into a TesterPOSSynchData.
 * FromSaetAecReadAreaResult checks the message result and then routes by communication type, and
 * the SAET byte path fills CanistersNumber, DispenserType and SerialNumber. The interface members
 * place the record at 0x148, with 10 bytes or 5 words, and allow SAET access only. The list
 * overload decodes each entry with a fresh instance and keeps the last one that succeeds.
 */
using System.Text;
using TelbeLia;
using HERO_MPUSBDrv;
using VelvoVex;


namespace HERO_SynchTestPOS
{
    public class GetTesterPOSSynchDataResult : AECCmdResult,ISaetAecReadableArea
    {
        private TesterPOSSynchData _Data;
        private SynchDataList _Parent;

        public GetTesterPOSSynchDataResult(SynchDataList pParent)
            : base()
        {
            _Parent = pParent;
            // Starts with a default record at element index 0 that is tied to the parent list, so
            // Data is non-null until a caller replaces it.
            _Data = new TesterPOSSynchData(0, _Parent, false);
        }
	    public TesterPOSSynchData Data
	    {
		    get { return _Data;}
		    set { _Data = value;}
	    }

        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool res = false;
            try
            {
                if (pMPUSBResult.Successful)
                {
                    // Byte 0 is the canister count and byte 1 the dispenser type, and every
                    // remaining byte is read as ASCII serial number. If the array holds the 10
                    // declared bytes, the serial gets 8 of them, with trailing zero bytes
                    // included.
                    Data.CanistersNumber = pMPUSBResult.GetIntFromSubByteArray(0, 1);
                    Data.DispenserType =  pMPUSBResult.GetIntFromSubByteArray(1, 1);
                    Data.SerialNumber = Encoding.ASCII.GetString(pMPUSBResult.ByteArray,2, pMPUSBResult.ByteArray.Length - 2);
                    res = true;
                }
            }
            catch
            {
                // Any exception turns into false instead of propagating, for example the ASCII
                // decode of an array shorter than two bytes.
                res = false;
            }
            return res;
        }

        public bool FromMemoryWordList(VelvoVex.MemoryWordList pWordList)
        {
            return false;
        }

        #region IGetSaetAecAddress Members

        int IGetSAETAddress.SAETAddress
        {
            // 0x148 is decimal 328, the same address SetTesterPOSSynchDataArgs writes to, and 10
            // bytes equal 5 Modbus words of 16 bits each.
            get { return 0x148; }
        }

        int IGetSAETAddress.SAETNOfBytes
        {
            get { return 10; }
        }

        bool IGetSaetAecAddress.AECAvailable
        {
            get { return false; }
        }

        bool IGetSaetAecAddress.SAETAvailable
        {
            get { return true; }
        }

        #endregion

        public int ModBusStartingAddress
        {
            get { return 0x148; }
        }

        public int ModBusNOfWords
        {
            get { return 5; }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 0x148; }
        }

        public bool FromSaetAecReadAreaResultList(SaetAecReadAreaResultList pReadAreaResultList)
        {
            bool ret = false;
            try
            {
                ret = true;
                // Each entry is decoded into a new instance, so a decode that fails partway never
                // touches Data. A failure clears the overall flag but the loop goes on, and Data
                // ends as the last record that decoded. An empty list returns true and leaves Data
                // as it was.
                for (int i = 0; i < pReadAreaResultList.Count; i++)
                {
                    GetTesterPOSSynchDataResult res = new GetTesterPOSSynchDataResult(this._Parent);
                    if (!res.FromSaetAecReadAreaResult(pReadAreaResultList[i]))
                    {
                        ret = false;
                    }
                    else
                    {
                        Data = res.Data;
                    }
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool ret = false;
            try
            {
                if (pReadAreaResult.eResult == VelvoVex.E_MessageResult.E_OK)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.Modbus:
                            {
                                ret=FromMemoryWordList(pReadAreaResult.WordList);
                            }
                            break;
                        case E_SaetAecCommunicationType.Saet:
                            {
                                ret=FromMPUSBByteArray(pReadAreaResult.SaetResult);
                            }
                            break;

                    }
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
    }
}
