using HERO_MPUSBDrv;
using VelvoVex;

namespace TelbeLia
{
  /******************************************************/
  // Command result for GetFreeRunningCounter
  /******************************************************/
  public class AECGetFreeRunningCounterResult : AECCmdResult, IGetFreeRunningCounterResult, ISaetAecReadableArea, IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
  {
    #region Properties


    /// <summary>
    /// Gets or sets the free running counter.
    /// </summary>
    /// <value>The free running counter.</value>
    public int FreeRunningCounter
    {
      get
      {
        return this._FreeRunningCounter;
      }
      set
      {
        this._FreeRunningCounter = value;
      }
    }


    #endregion

    #region ISaetAecReadableArea Members

    /// <summary>
    /// Creates an instance of the class using the word list gotten via ModBus.
    /// </summary>
    /// <param name="pWordList">The modbus word list.</param>
    /// <returns>A boolean indicating success on constructing operation.</returns>
    public bool FromMemoryWordList(MemoryWordList pWordList)
    {
      bool lbRet = false;
      try
      {
        // If the cast or the read throws, the method returns false and the previous counter value
        // stays.
        _FreeRunningCounter = (int)pWordList.UnsignedNumericValue;
        lbRet = true;
      }
      catch
      {
        lbRet = false;
      }
      return lbRet;
    }

    /// <summary>
    /// Creates an instance of the class using the status word gotten via MPUSB.
    /// </summary>
    /// <param name="pMPUSBResult">The MPUSB result.</param>
    /// <returns>A boolean indicating success on constructing operation.</returns>
    public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
    {
      bool lbRet = false;
      try
      {
        // All received bytes are decoded, which is 4 when the read honours SAETNOfBytes.
        _FreeRunningCounter = pMPUSBResult.GetIntFromSubByteArray(0, pMPUSBResult.NOfBytes);
        lbRet = true;
      }
      catch
      {
        lbRet = false;
      }
      return lbRet;
    }

    #endregion

    #region IContainableCmdResult Members

    /// <summary>
    /// Creates an instance of the class using the result of SAETAecReadArea method.
    /// </summary>
    /// <param name="pReadAreaResult">The SAETAecReadAreaResult method result.</param>
    /// <returns>A boolean indicating success on constructing operation.</returns>
    public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
    {
      bool lbRet = false;
      try
      {
        // Status fields are copied before the outcome is checked, so a failed read still exposes
        // eResult, the NACK code and the exception.
        _SendMsgResult = pReadAreaResult;
        _eResult = _SendMsgResult.eResult;
        _NACKErrorCode = _SendMsgResult.NackErrorCode;
        _RunTimeException = _SendMsgResult.RunTimeException;
        _CmdExecuted = _SendMsgResult.eResult == E_MessageResult.eMessageOk;
        // The return value reports decoding only. A communication failure still returns true with
        // the counter unchanged, so callers check CmdExecuted. An unlisted communication type also
        // returns true without decoding.
        lbRet = true;
        if (pReadAreaResult.eResult == E_MessageResult.eMessageOk)
        {
          switch (pReadAreaResult.CommunicationType)
          {
            case E_SaetAecCommunicationType.AEC_ModBus:
              lbRet = FromMemoryWordList(pReadAreaResult.WordList);
              break;
            case E_SaetAecCommunicationType.SAET_MPUSB:
              lbRet = FromMPUSBByteArray(pReadAreaResult.SaetResult);
              break;
          }
        }
      }
      catch
      {
        lbRet = false;
      }
      return lbRet;
    }

    #endregion

    /// <summary>
    /// Starting address in MODBUS communication
    /// </summary>
    /// <value>The Modbus Starting address.</value>
    public int ModBusStartingAddress
    {
      // AECV 113 maps to ModBus word 227. Together with ModBusNOfWords this reads words 227-228,
      // one 32-bit register.
      get { return AECModBusAddressConversion.GetModBusStartingAddress(this.ModBusAECVStartingAddress); }
    }

    /// <summary>
    /// Indicates how many ModBus words of AEC Readable area should be read for this variable
    /// </summary>
    /// <value>The modbus words count.</value>
    public int ModBusNOfWords
    {
      get { return 2; }
    }

    /// <summary>
    /// Gets the starting address when this area is used as AECDm
    /// </summary>
    /// <value>The starting address.</value>
    public int ModBusAECVStartingAddress
    {
      get { return 113; }
    }

    public override string ToString()
    {
      return _FreeRunningCounter.ToString();
    }

    #region IAECDmGetable Members


    /// <summary>
    /// Is this object available when TELREVEX/AEC Communication type is AEC
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is AEC available; otherwise, <c>false</c>.
    /// </value>
    public bool AECAvailable
    {
      get { return true; }
    }


    #endregion

    #region IAECReadable members


    /// <summary>
    /// Is this object available when TELREVEX/AEC Communication type is TELREVEX
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is TELREVEX available; otherwise, <c>false</c>.
    /// </value>
    public bool SAETAvailable
    {
      get { return true; }
    }

    /// <summary>
    /// Address used in MPUSB communcation
    /// </summary>
    /// <value>The TELREVEX Address.</value>
    public int SAETAddress
    {
      get { return 243; }
    }

    /// <summary>
    /// Number of bytes to receive. MPUSB will return exactly this amount
    /// </summary>
    /// <value>The TELREVEX NOfBytes.</value>
    public int SAETNOfBytes
    {
      // Four bytes cover the same 32-bit counter that ModBus reads as two words.
      get { return 4; }
    }

    #endregion

    private int _FreeRunningCounter;
  }
}
