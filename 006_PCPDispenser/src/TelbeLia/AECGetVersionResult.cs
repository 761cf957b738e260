using System;
using System.Collections.Generic;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
  /******************************************************/
  // Command result for GetVersion
  /******************************************************/

  public class AECGetVersionResult : AECCmdResult, IGetVersionResult, IVCdmResult, ISaetAecReadableArea, IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
  {


    /// <summary>
    /// Initializes a new instance of the <see cref="AECGetVersionResult" /> class.
    /// </summary>
    public AECGetVersionResult() { }

    /// <summary>
    /// Gets or sets the version number.
    /// </summary>
    /// <value>The version number.</value>
    public byte VersionNumber
    {
      get
      {
        // A container reports the first board's values for this and every other version property.
        // IsAllChildsSameVersion tells whether the other boards agree.
        if (HasChilds)
        {
          return _Boards[0].VersionNumber;
        }
        else
        {
          return _VersionNumber;
        }
      }
      set
      {
        _VersionNumber = value;
      }
    }

    /// <summary>
    /// Gets or sets the version release.
    /// </summary>
    /// <value>The version release.</value>
    public byte VersionRelease
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].VersionRelease;
        }
        else
        {
          return _VersionRelease;
        }
      }
      set
      {
        _VersionRelease = value;
      }
    }

    /// <summary>
    /// Gets or sets the day version.
    /// </summary>
    /// <value>The day version.</value>
    public byte VersionDay
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].VersionDay;
        }
        else
        {
          return _VersionDay;
        }
      }
      set
      {
        _VersionDay = value;
      }
    }

    /// <summary>
    /// Gets or sets the month version.
    /// </summary>
    /// <value>The month version.</value>
    public byte VersionMonth
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].VersionMonth;
        }
        else
        {
          return _VersionMonth;
        }
      }
      set
      {
        _VersionMonth = value;
      }
    }

    /// <summary>
    /// Gets or sets the year version.
    /// </summary>
    /// <value>The year version.</value>
    public byte VersionYear
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].VersionYear;
        }
        else
        {
          return _VersionYear;
        }
      }
      set
      {
        _VersionYear = value;
      }
    }


    /// <summary>
    /// Gets the  version releasde by TELREVEX.
    /// </summary>
    /// <returns></returns>
    public DateTime GetDate()
    {
      DateTime tdDate;
      try
      {
        // Neither decoder fills day, month or year. Unless they are set through the properties,
        // they are 0 and the constructor throws ArgumentOutOfRangeException, which becomes the
        // default DateTime. The year byte is used as is, so 24 means year 24.
        tdDate = new DateTime(VersionYear, VersionMonth, VersionDay);
      }
      catch (Exception e)
      {
        // Only an out-of-range date is turned into a default value; any other exception
        // propagates.
        if (e is ArgumentOutOfRangeException)
          return new DateTime();
        else
          throw e;
      }
      return tdDate;
    }

    /// <summary>
    /// Gets the date as long.
    /// </summary>
    /// <returns></returns>
    public Int64 GetDateAsLong()
    {
      Int64 tiDate;
      try
      {
        DateTime tdDate = GetDate();
        // Truncated to whole days. The default DateTime converts to 0, but a valid date with a
        // year from 1 to 99 makes ToOADate throw OverflowException, which propagates.
        tiDate = (Int64)tdDate.ToOADate();
      }
      catch (Exception e)
      {
        throw e;
      }
      return tiDate;
    }

    /// <summary>
    /// Gets the parsed version releasde by TELREVEX.
    /// </summary>
    /// <returns>Returns a version like "1.073"</returns>
    public double GetVersion()
    {
      System.Globalization.NumberFormatInfo tnfInfo;
      double tfVersion;

      try
      {
        // Without "." as decimal separator, a culture that uses "," would read "1.073" as 1073.
        tnfInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        tnfInfo.NumberDecimalSeparator = ".";
        // The release is padded to three digits, so number 1 with release 73 gives 1.073 and
        // release 5 gives 1.005. A byte never exceeds 255, so comparing the doubles orders
        // versions by number, then by release.
        tfVersion = double.Parse(VersionNumber.ToString() + "." + VersionRelease.ToString().PadLeft(3, '0'), tnfInfo);
      }
      catch (Exception e)
      {
        throw e;
      }
      return tfVersion;

    }

    /// <summary>
    /// Gets the version of primary board.
    /// </summary>
    /// <returns></returns>
    public double GetPrimaryBoardVersion()
    {
      try
      {
        System.Globalization.NumberFormatInfo tnfInfo;

        tnfInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        tnfInfo.NumberDecimalSeparator = ".";
        if (HasChilds)
        {
          // On a container, the first board is taken as the primary one.
          return _Boards[0].GetVersion();
        }
        else
        {
          return GetVersion();
        }
      }
      catch (Exception e)
      {
        throw e;
      }
    }


    /// <summary>
    /// Gets the version releasde by TELREVEX.
    /// </summary>
    /// <returns>Returns a version like "1.54"</returns>
	public string  GetVersionString()
	{
    string tsVersion;
      try
      {
        // This form is unpadded, so release 73 gives "1.73", and releases 5 and 50 give "1.5" and
        // "1.50". Compare versions with GetVersion, not with this string.
        tsVersion = VersionNumber.ToString() + "." + VersionRelease.ToString();
      }
      catch (Exception e)
      {
        throw e;
      }
      return tsVersion;
	}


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
          // Stops at the first board whose command did not execute; the result is true only when
          // every board executed.
          for (int liBel = 0; liBel < _Boards.Count && lbRet != false; lbRet = _Boards[liBel].CmdExecuted, liBel++) ;
          return lbRet;
        }
      }
      set
      {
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
        // The first board alone decides demo mode.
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
          // Returns the first board's result, or the first failing board's result if one failed.
          // The loop ends once loResult is not eMessageOk.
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
        // Dropped on a container, whose result comes from its boards.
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

    /// <summary>
    /// Gets or sets the hardware version number.
    /// </summary>
    /// <value>The hardware version number.</value>
    public byte HardwareVersionNumber
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].HardwareVersionNumber;
        }
        else
        {
          return _HardwareVersionNumber;
        }
      }
      set
      {
        _HardwareVersionNumber = value;
      }
    }

    /// <summary>
    /// Gets or sets the hardware version release.
    /// </summary>
    /// <value>The hardware version release.</value>
    public byte HardwareVersionRelease
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].HardwareVersionRelease;
        }
        else
        {
          return _HardwareVersionRelease;
        }
      }
      set
      {
        _HardwareVersionRelease = value;
      }
    }

    /// <summary>
    /// Gets or sets the type of the communication.
    /// </summary>
    /// <value>The type of the communication.</value>
    public E_SaetAecCommunicationType CommunicationType
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].CommunicationType;
        }
        else
        {
          return _CommunicationType;
        }
      }
      set
      {
        _CommunicationType = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is all childs same version.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [is all childs same version]; otherwise, <c>false</c>.
    /// </value>
    public bool IsAllChildsSameVersion
    {
      get
      {
        try
        {
          if (!HasChilds)
            return true;
          else
          {
            bool lbRet = true;
            // On a container, the this-side properties return the first board's values, so each
            // later board is compared with the first. Hardware version and communication type are
            // not compared. A single board gives true.
            for (int liBel = 1; liBel < _Boards.Count && lbRet != false; lbRet = this.BoardType == _Boards[liBel].BoardType
                                              && this.VersionDay == _Boards[liBel].VersionDay
                                              && this.VersionMonth == _Boards[liBel].VersionMonth
                                              && this.VersionNumber == _Boards[liBel].VersionNumber
                                              && this.VersionRelease == _Boards[liBel].VersionRelease
                                              && this.VersionYear == _Boards[liBel].VersionYear, 
                                liBel++) ;
            return lbRet;
          }
        }
        catch (Exception e)
        {
          throw e;
        }
      }
    }

    /// <summary>
    /// Gets or sets the type of the board.
    /// </summary>
    /// <value>The type of the board.</value>
    public E_SaetAecBoardType BoardType
    {
      get
      {
        if (HasChilds)
        {
          return _Boards[0].BoardType;
        }
        else
        {
          return _BoardType;
        }
      }
      set
      {
        _BoardType = value;
      }
    }

    /// <summary>
    /// Gets or sets the boards.
    /// </summary>
    /// <value>The boards.</value>
    public List<AECGetVersionResult> Boards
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
    /// Gets a value indicating whether [is simultaneous].
    /// </summary>
    /// <value><c>true</c> if [is simultaneous]; otherwise, <c>false</c>.</value>
    public bool IsSimultaneous
    {
      get
      {
        try
        {
          // On a container the first board's type decides. The class default EUR16V makes an
          // undecoded result report true.
          return this.BoardType == E_SaetAecBoardType.SAET_EUR16V ||
            this.BoardType == E_SaetAecBoardType.MSM01;
        }
        catch (Exception e)
        {
          throw e;
        }
      }
    }

    /// <summary>
    /// Gets the hardware version releasde by TELREVEX.
    /// </summary>
    /// <returns>Returns a version like "1.073"</returns>
    public double GetHardwareVersion()
    {
      System.Globalization.NumberFormatInfo tnfInfo;
      double tfVersion;

      try
      {
        tnfInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        tnfInfo.NumberDecimalSeparator = ".";
        // Uses the same three-digit padding as GetVersion, so hardware number 2 with release 5
        // gives 2.005.
        tfVersion = double.Parse(HardwareVersionNumber.ToString() + "." + HardwareVersionRelease.ToString().PadLeft(3, '0'), tnfInfo);
      }
      catch (Exception e)
      {
        throw e;
      }
      return tfVersion;

    }

    /// <summary>
    /// Gets the version releasde by TELREVEX.
    /// </summary>
    /// <returns>Returns a version like "1.54"</returns>
    public string GetHardwareVersionString()
    {
      string tsVersion;
      try
      {
        // Unpadded, like GetVersionString, so it does not match GetHardwareVersion for releases
        // below 100.
        tsVersion = HardwareVersionNumber.ToString() + "." + HardwareVersionRelease.ToString();
      }
      catch (Exception e)
      {
        throw e;
      }
      return tsVersion;
    }

    /// <summary>
    /// Gets the parsed version releasde by TELREVEX.
    /// </summary>
    /// <returns>Returns a version like "1.073"</returns>
    public double GetPrimaryHardwareVersion()
    {
      try
      {
        System.Globalization.NumberFormatInfo tnfInfo;

        tnfInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        tnfInfo.NumberDecimalSeparator = ".";
        if (HasChilds)
        {
          return _Boards[0].GetHardwareVersion();
        }
        else
        {
          return GetHardwareVersion();
        }
      }
      catch (Exception e)
      {
        throw e;
      }
    }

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
        _Boards.Clear();

        try
        {
          _HardwareVersionNumber = (byte)pWordList[1].NumericValue;
        }
        catch
        {
          _HardwareVersionNumber = 0;
        }
        // The ModBus reply carries no hardware release, so it is always 0 on this path.
        _HardwareVersionRelease = 0;
        // Word 1 equal to 1 identifies an MSM01 board; every other value is taken as SMSW03.
        if (pWordList[1].NumericValue == 1)
          _BoardType = E_SaetAecBoardType.MSM01;
        else
          _BoardType = E_SaetAecBoardType.SMSW03;
        // Word 0 packs the software version with the number in the high byte and the release in
        // the low byte. For example, 0x0149 gives number 1, release 73, version 1.073.
        _VersionNumber = pWordList[0].GetMSB();
        _VersionRelease = pWordList[0].GetLSB();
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
        _Boards.Clear();
        // The four bytes are hardware number, hardware release, software number and software
        // release, matching SAETNOfBytes. A shorter array throws midway, and the method returns
        // false with the earlier fields already overwritten.
        _HardwareVersionNumber = pMPUSBResult.ByteArray[0];
        _HardwareVersionRelease = pMPUSBResult.ByteArray[1];
        // The hardware version number also selects the board type: below 10 is ARC1216V, 10 to 19
        // is EUR16V, and 20 or above is PCPPumpDriver.
        if (pMPUSBResult.ByteArray[0] < 10)
        {
          _BoardType = E_SaetAecBoardType.SAET_ARC1216V;
        }
        else if (pMPUSBResult.ByteArray[0] < 20)
        {
          _BoardType = E_SaetAecBoardType.SAET_EUR16V;
        }
        else
        {
          _BoardType = E_SaetAecBoardType.SAET_PCPPumpDriver;
        }
        _VersionNumber = pMPUSBResult.ByteArray[2];
        _VersionRelease = pMPUSBResult.ByteArray[3];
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
        _Boards.Clear();
        // Transport status is kept before decoding, so a failed read still reports its error. A
        // non-OK message or an unknown communication type is left undecoded, and the method still
        // returns true.
        _SendMsgResult = pReadAreaResult;
        _eResult = _SendMsgResult.eResult;
        _NACKErrorCode = _SendMsgResult.NackErrorCode;
        _RunTimeException = _SendMsgResult.RunTimeException;
        _CmdExecuted = _SendMsgResult.eResult == E_MessageResult.eMessageOk;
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
      AECGetVersionResult loClassResult;
      try
      {
        lbRet = true;
        _Boards.Clear();
        // Every entry becomes a child even when decoding fails, so board indices match list
        // positions. Any failure makes the call return false. An empty list returns true with no
        // children.
        for (int liBel = 0; liBel < pReadAreaResultList.Count; liBel++)
        {
          loClassResult = new AECGetVersionResult();
          if (!loClassResult.FromSaetAecReadAreaResult(pReadAreaResultList[liBel]))
          {
            lbRet = false;
          }
          _Boards.Add(loClassResult);
        }
      }
      catch
      {
        lbRet = false;
      }
      return lbRet;
    }

    #endregion

    public override string ToString()
    {
      // Uses the unpadded form, so the text differs from GetVersion for releases below 100.
      return GetVersionString();
    }

    #region IAECDmGetable Members

    /// <summary>
    /// Starting address in MODBUS communication
    /// </summary>
    /// <value>The Modbus Starting address.</value>
    public int ModBusStartingAddress
    {
      // Fixed here, whereas the pumps status result derives its address from
      // ModBusAECVStartingAddress.
      get { return 243; }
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
      // -1 means this area has no AEC-V address; ModBusStartingAddress is used directly.
      get { return -1; }
    }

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
      get { return 324; }
    }

    /// <summary>
    /// Number of bytes to receive. MPUSB will return exactly this amount
    /// </summary>
    /// <value>The TELREVEX NOfBytes.</value>
    public int SAETNOfBytes
    {
      get { return 4; }
    }

    #endregion

    private byte _VersionNumber;
    private byte _VersionRelease;
    private byte _VersionDay;
    private byte _VersionMonth;
    private byte _VersionYear;
    private byte _HardwareVersionNumber;
    private byte _HardwareVersionRelease;
    /// <summary>
    /// This default stays until a decoder runs, and IsSimultaneous reads it.
    /// </summary>
    private E_SaetAecBoardType _BoardType = E_SaetAecBoardType.SAET_EUR16V;
    private List<AECGetVersionResult> _Boards = new List<AECGetVersionResult>();
    private E_SaetAecCommunicationType _CommunicationType = E_SaetAecCommunicationType.SAET_MPUSB;
  }
}
