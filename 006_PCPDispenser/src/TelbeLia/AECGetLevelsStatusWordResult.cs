using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
  // Command result for GetLevelsStatusWord
  /******************************************************/
  public class AECGetLevelsStatusWordResult : AECCmdResult, ISaetAecReadableArea, IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
  {
    #region Properties

    /// <summary>
    /// Gets or sets the status word.
    /// </summary>
    /// <value>The status word.</value>
    public UInt32 StatusWord
    {
      get
      {
        try
        {
          // With child boards there is no single word to return, so the getter throws
          // NotSupportedException.
          if (!HasChilds)
          {
            return this._StatusWord;
          }
          else
            throw new NotSupportedException();
        }
        catch (Exception e)
        {
          throw e;
        }
      }
      set
      {
        // Writing the word rebuilds the flag array, keeping StatusWord and StatusWordFlag in step.
        // The flag setter does the reverse.
        this._StatusWord = value;
        this._StatusWordFlag = Conversion.IntToBoolBitArray((int)this._StatusWord, FlagCount);
      }
    }

    /// <summary>
    /// Gets or sets the boards.
    /// </summary>
    /// <value>The boards.</value>
    public List<AECGetLevelsStatusWordResult> Boards
    {
      get
      {
        return _Boards;
      }
      set
      {
        _Boards = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has childs.
    /// </summary>
    /// <value><c>true</c> if this instance has childs; otherwise, <c>false</c>.</value>
    public bool HasChilds
    {
      get
      {
        // A result either holds one board's word or aggregates per-board children. Most members
        // below switch on this.
        bool lbRet = false;
        try
        {
          if (_Boards != null
            && _Boards.Count > 0)
          {
            lbRet = true;
          }
        }
        catch
        {
          lbRet = false;
        }
        return lbRet;
      }
    }

    /// <summary>
    /// Gets or sets the bool status word.
    /// </summary>
    /// <value>The bool status word.</value>
    public bool[] StatusWordFlag
    {
      get
      {
        if (!HasChilds)
          return this._StatusWordFlag;
        else
          throw new NotSupportedException();
      }
      set
      {
        this._StatusWordFlag = value;
        this._StatusWord = (UInt32)Conversion.BoolBitArrayToInt(this._StatusWordFlag);
      }
    }


    #endregion

    #region IVCmdResult Members

    /// <summary>
    /// Gets or sets a value indicating whether [cmd executed].
    /// </summary>
    /// <value><c>true</c> if [cmd executed]; otherwise, <c>false</c>.</value>
    public override bool CmdExecuted
    {
      get
      {
        if (!HasChilds)
          return base.CmdExecuted;
        else
        {
          bool lbRet = true;
          // The loop stops at the first board whose command was not executed. The result is true
          // only if every board executed.
          for (int liBel = 0; liBel < _Boards.Count && lbRet != false; lbRet = _Boards[liBel].CmdExecuted, liBel++) ;
          return lbRet;
        }
      }
      set
      {
        // The value is stored even with children, but the getter ignores it while children exist.
        base.CmdExecuted = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is in demo mode.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is in demo mode; otherwise, <c>false</c>.
    /// </value>
    public override bool InDemoMode
    {
      get
      {
        if (!HasChilds)
          return base.InDemoMode;
        else
          return _Boards[0].InDemoMode;
      }
      set
      {
        base.InDemoMode = value;
      }
    }

    /// <summary>
    /// Gets or sets the result of executed task
    /// </summary>
    /// <value>The Send Message Result</value>
    public override SendMessageResult SendMsgResult
    {
      get
      {
        SendMessageResult loResult;
        if (!HasChilds)
          return base.SendMsgResult;
        else
        {
          // This returns the first board's result when all boards are OK or when the first board
          // failed. Otherwise it returns the result of the first later board that failed.
          loResult = _Boards[0].SendMsgResult;
          if (_Boards[0].eResult == E_MessageResult.eMessageOk)
          {
            for (int liBel = 1; liBel < _Boards.Count && loResult.eResult == E_MessageResult.eMessageOk; liBel++)
            {
              if (_Boards[liBel].eResult != E_MessageResult.eMessageOk)
              {
                loResult = _Boards[liBel].SendMsgResult;
              }
            }
          }
          return loResult;
        }
      }
      set
      {
        // With children, the assignment is dropped because the value is derived from the boards.
        if (!HasChilds)
          base.SendMsgResult = value;
      }
    }

    /// <summary>
    /// Gets or sets the enum eResult type that indicates the result of performed task
    /// </summary>
    /// <value>The Erresult.</value>
    public override E_MessageResult eResult
    {
      get
      {
        if (!HasChilds)
          return base.eResult;
        else
          return this.SendMsgResult.eResult;
      }
      set
      {
        base.eResult = value;
      }
    }

    /// <summary>
    /// Gets or sets the run time exception which is thrown from calling method.
    /// </summary>
    /// <value>The run time exception.</value>
    public override Exception RunTimeException
    {
      get
      {
        if (!HasChilds)
          return base.RunTimeException;
        else
          return SendMsgResult.RunTimeException;
      }
      set
      {
        base.RunTimeException = value;
      }
    }

    #endregion

    #region Getters

    /// <summary>
    /// Gets a value indicating whether the tank level reach the minimum.
    /// </summary>
    /// <param name="pCircuitNumber">Circuit Number 1..</param>
    /// <returns>
    /// <c>true</c> if the reservoir level reached the minimum; otherwise, <c>false</c>.
    /// </returns>
    public bool GetLevelStatus(int pCircuitNumber)
    {
      try
      {
        if (!HasChilds)
        {
          // A single board holds circuits 1..16, and flag index = circuit - 1.
          if (pCircuitNumber > 0 && pCircuitNumber <= 16)
          {
            return this._StatusWordFlag[pCircuitNumber - 1];
          }
          else
            throw new IndexOutOfRangeException();
        }
        else//has childs
        {
          // With children the valid range is 1..16 * board count. For example, with 2 boards,
          // circuit 20 goes to board 1 as circuit 4.
          if (pCircuitNumber > 0 && pCircuitNumber <= (16 * _Boards.Count))
          {
            int liIndexBoard = (int)Math.Floor((double)((pCircuitNumber - 1) / 16));
            int liCircuitIndexOnBoard = pCircuitNumber - (liIndexBoard * 16);
            return _Boards[liIndexBoard].GetLevelStatus(liCircuitIndexOnBoard);
          }
          else
            throw new IndexOutOfRangeException();
        }
      }
      catch (Exception e)
      {
        throw e;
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
      // Clearing children first turns this into a single-board result, so StatusWord and the flags
      // become readable again.
      _Boards.Clear();
      try
      {
        StatusWord = (UInt32)pWordList.UnsignedNumericValue;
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
        // SAET returns 2 bytes, which is one 16-bit word for 16 circuits.
        StatusWord = pMPUSBResult.GetUIntFromSubByteArray(0, pMPUSBResult.NOfBytes);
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
        // Children are dropped before the status fields are copied, so the aggregate overrides no
        // longer hide the single-board values.
        _Boards.Clear();
        _SendMsgResult = pReadAreaResult;
        _eResult = _SendMsgResult.eResult;
        _NACKErrorCode = _SendMsgResult.NackErrorCode;
        _RunTimeException = _SendMsgResult.RunTimeException;
        _CmdExecuted = _SendMsgResult.eResult == E_MessageResult.eMessageOk;
        // The return value reports decoding only. A failed read returns true with the word
        // unchanged, so callers check CmdExecuted.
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

    /// <summary>
    /// Creates an instance of the class using the result of SAETAecReadAreaResultList method.
    /// </summary>
    /// <param name="pReadAreaResultList">The SAETAecReadAreaResult method result.</param>
    /// <returns>A boolean indicating success on constructing operation.</returns>
    public bool FromSaetAecReadAreaResultList(SaetAecReadAreaResultList pReadAreaResultList)
    {
      bool lbRet = false;
      AECGetLevelsStatusWordResult loClassResult;
      try
      {
        lbRet = true;
        _Boards.Clear();
        // Each list entry becomes one child in list order, and its position is the board index
        // used by GetLevelStatus.
        for (int liBel = 0; liBel < pReadAreaResultList.Count; liBel++)
        {
          loClassResult = new AECGetLevelsStatusWordResult();
          if (!loClassResult.FromSaetAecReadAreaResult(pReadAreaResultList[liBel]))
          {
            // A failing board is still added, so later boards keep their positions. Any failure
            // makes the whole call return false.
            lbRet = false;
          }
          _Boards.Add(loClassResult);
        }
      }
      catch
      {
        lbRet = false;
      }
      // An empty list leaves no children, returns true, and the instance falls back to its own
      // single-board fields.
      return lbRet;
    }

    #endregion

    /// <summary>
    /// Starting address in MODBUS communication
    /// </summary>
    /// <value>The Modbus Starting address.</value>
    public int ModBusStartingAddress
    {
      // AECV 110 maps to ModBus word 221. With two words this reads one 32-bit register.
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
      get { return 110; }
    }

    public override string ToString()
    {
      return _StatusWord.ToString();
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
      get { return 133; }
    }

    /// <summary>
    /// Number of bytes to receive. MPUSB will return exactly this amount
    /// </summary>
    /// <value>The TELREVEX NOfBytes.</value>
    public int SAETNOfBytes
    {
      get { return 2; }
    }

    #endregion

    private UInt32 _StatusWord;
    /// <summary>
    /// The array is sized from FlagCount when the instance is created. The 16 flags match the 16
    /// circuits per board.
    /// </summary>
    private bool[] _StatusWordFlag = new bool[FlagCount];
    private List<AECGetLevelsStatusWordResult> _Boards = new List<AECGetLevelsStatusWordResult>();
    public static int FlagCount = 16;
  }
}
