/*
 * Defines the argument and result types for Omron PLC commands, plus helpers that build command
 * text. Each result type extends SendMessageResult, and its static FromSendMessageResult copies
 * the transport outcome into a new instance whose own fields start at their defaults. Some result
 * types also parse C-mode reply text into those fields, through FromCMODEBytes, FromCMODEByte or
 * FromHexDoubleWord. OmronFINSHeader and OmronAddressNOfWordsStrings turn numbers into the hex or
 * decimal text a command is built from. E_DriverInternalNackCodes lists negative codes for
 * failures on the driver's side.
 */
using System;

namespace VelvoVex
{
    /// <summary>
    /// Codici di NACK interni del driver Omron (negativi: non si sovrappongono ai codici del PLC, E_OmronNackErrorCodes).
    /// </summary>
    public enum E_DriverInternalNackCodes
    {
        /// <summary>
        /// Codes count down from -1 with no gaps, so each is distinct; a new code takes the next
        /// unused negative value.
        /// </summary>
        CMODEPLCAnswerToCommandDoneIsAnError = -1,
        ReceivedMsgHasNoData = -2,
        CMODEErrorCodeCannotBeRead = -3,
        FINSLocalNodeError = -4,
        FINSServerNodeError = -5,
        FINSRemoteNodeError = -6,
        CmdRequestDataParametersNotValid = -7,
        CmdExecMsgResultParamsNotValid = -8,
        CmdRequestDataAddressesNotValid = -9,
        CmdRequestNotSupportedByOmronFINSCModeCompatibility = -10,
    }

    /// <summary>Argomenti di lettura di un'area di memoria del PLC.</summary>
    [Serializable]
    public class OmronReadAreaArgs
    {
        public E_PLCAreaType eAreaType;
        public int StartingAddress;
        public int NOfWords;

        /// <summary>
        /// The parameterless constructor leaves the area type at its enum default and both numbers
        /// at zero.
        /// </summary>
        public OmronReadAreaArgs() { }
        public OmronReadAreaArgs(E_PLCAreaType pAreaType, int pStartingAddress, int pNOfWords)
        {
            // Values are stored as given, without any range check; in the shown code, address and
            // count limits are tested in OmronAddressNOfWordsStrings.
            eAreaType = pAreaType;
            StartingAddress = pStartingAddress;
            NOfWords = pNOfWords;
        }
    }

    /// <summary>Argomenti di scrittura di un'area di memoria del PLC.</summary>
    [Serializable]
    public class OmronWriteAreaArgs
    {
        public E_PLCAreaType eAreaType;
        public int StartingAddress;
        /// <summary>
        /// Starts as an empty list, so the two-argument constructor gives a list ready to be
        /// filled; the three-argument constructor replaces it.
        /// </summary>
        public MemoryWordList WordList = new MemoryWordList();

        public OmronWriteAreaArgs() { }
        public OmronWriteAreaArgs(E_PLCAreaType pAreaType, int pStartingAddress)
        {
            eAreaType = pAreaType;
            StartingAddress = pStartingAddress;
        }
        public OmronWriteAreaArgs(E_PLCAreaType pAreaType, int pStartingAddress, MemoryWordList pWordList) : this(pAreaType, pStartingAddress)
        {
            // Runs after the two-argument constructor has set the area and the address, then puts
            // pWordList in place of the initial empty list.
            WordList = pWordList;
        }
    }

    /// <summary>Argomenti di riempimento (FINS 0103) di un'area di memoria con un valore.</summary>
    [Serializable]
    public class OmronFillAreaArgs
    {
        public E_PLCAreaType eAreaType;
        public int StartingAddress;
        public int NOfWords;
        public int WordValue;

        public OmronFillAreaArgs() { }
        public OmronFillAreaArgs(E_PLCAreaType pAreaType, int pStartingAddress, int pNOfWords, int pWordValue)
        {
            eAreaType = pAreaType;
            StartingAddress = pStartingAddress;
            NOfWords = pNOfWords;
            WordValue = pWordValue;
        }
    }

    /// <summary>Risultato di una lettura d'area: le word lette.</summary>
    [Serializable]
    public class OmronReadAreaResult : SendMessageResult
    {
        /// <summary>
        /// Starts empty, and FromSendMessageResult does not touch it.
        /// </summary>
        public MemoryWordList WordList = new MemoryWordList();

        public static OmronReadAreaResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronReadAreaResult lRet = new OmronReadAreaResult();
            // Copies only the base fields. CopyFrom ignores a null argument, so eResult stays
            // NoAnswer and every other field keeps its default.
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }
    }

    /// <summary>Risultato del test di comunicazione.</summary>
    [Serializable]
    public class OmronTestCommunicationResult : SendMessageResult
    {
        /// <summary>
        /// FromSendMessageResult leaves both fields at their defaults: empty text and false.
        /// </summary>
        public string TestString = "";
        public bool TestResult;

        public static OmronTestCommunicationResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronTestCommunicationResult lRet = new OmronTestCommunicationResult();
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }
    }

    /// <summary>Modo di funzionamento del PLC (Program/Monitor/Run), dimensione area programma, protezione UM.</summary>
    [Serializable]
    public class OmronGetPLCStatusModeResult : SendMessageResult
    {
        /// <summary>
        /// These stay Undefined, and UMWriteProtected stays false, until FromCMODEBytes runs.
        /// </summary>
        public E_PLCStatusMode PLCStatusMode = E_PLCStatusMode.Undefined;
        public E_PLCProgramAreaSize PLCProgramAreaSize = E_PLCProgramAreaSize.Undefined;
        public bool UMWriteProtected;

        public static OmronGetPLCStatusModeResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronGetPLCStatusModeResult lRet = new OmronGetPLCStatusModeResult();
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }

        /// <summary>C-mode MS: 1° byte bit 0-1 = modo (00 Program, 10 Run, 11 Monitor); 2° byte bit 4-6 = area programma, bit 7 = UM protetta.</summary>
        public void FromCMODEBytes(string pFirstByte, string pSecondByte)
        {
            // Both bytes are parsed as hexadecimal text; text that is not hex makes int.Parse
            // throw FormatException, which this method does not catch.
            int lFirst = int.Parse(pFirstByte, System.Globalization.NumberStyles.HexNumber);
            int lSecond = int.Parse(pSecondByte, System.Globalization.NumberStyles.HexNumber);
            // Only the two low bits choose the mode: "02" gives 2 & 3 = 2, which is Run; a value
            // of 1 in those bits has no case and falls through to Undefined.
            switch (lFirst & 0x03)
            {
                case 0x00: PLCStatusMode = E_PLCStatusMode.Program; break;
                case 0x02: PLCStatusMode = E_PLCStatusMode.Run; break;
                case 0x03: PLCStatusMode = E_PLCStatusMode.Monitor; break;
                default: PLCStatusMode = E_PLCStatusMode.Undefined; break;
            }
            // Bits 4 to 6 are shifted down and masked to the range 0..7, then cast without
            // checking that the enum defines that value: "A0" is 160, 160 >> 4 = 10, and 10 & 7 =
            // 2.
            PLCProgramAreaSize = (E_PLCProgramAreaSize)((lSecond >> 4) & 0x07);
            // Bit 7 alone decides protection: with "A0", 0xA0 & 0x80 is nonzero, so
            // UMWriteProtected is true.
            UMWriteProtected = (lSecond & 0x80) != 0;
        }
    }

    /// <summary>Modello del PLC.</summary>
    [Serializable]
    public class OmronGetPLCModelResult : SendMessageResult
    {
        public E_PLCModelCode PLCModel = E_PLCModelCode.Undefined;
        public string PLCModelFullString = "";

        public static OmronGetPLCModelResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronGetPLCModelResult lRet = new OmronGetPLCModelResult();
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }

        /// <summary>C-mode MM: codice modello in 2 cifre esadecimali.</summary>
        public void FromCMODEByte(string pModelByte)
        {
            // Parses the text as hexadecimal; text that is not hex throws FormatException.
            int lCode = int.Parse(pModelByte, System.Globalization.NumberStyles.HexNumber);
            // Codes the enum does not define become Undefined, so PLCModel never holds an
            // out-of-range value.
            PLCModel = Enum.IsDefined(typeof(E_PLCModelCode), lCode) ? (E_PLCModelCode)lCode : E_PLCModelCode.Undefined;
            // Holds the enum name, so an unknown code reads as "Undefined" rather than the raw
            // digits.
            PLCModelFullString = PLCModel.ToString();
        }
    }

    /// <summary>Errori del PLC (C-mode MF): doppia word di flag.</summary>
    [Serializable]
    public class OmronGetPLCErrorResult : SendMessageResult
    {
        /// <summary>
        /// Kept as a long so that an eight-digit double word with its top bit set stays positive:
        /// "80000000" parses to 2147483648, which does not fit in an int.
        /// </summary>
        public long ErrorDoubleWord;

        public static OmronGetPLCErrorResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronGetPLCErrorResult lRet = new OmronGetPLCErrorResult();
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }

        public void FromHexDoubleWord(string pHexDoubleWord)
        {
            // NumberStyles.HexNumber accepts no sign and no 0x prefix; text that is not hex, or
            // that has more than sixteen significant hex digits, makes long.Parse throw.
            ErrorDoubleWord = long.Parse(pHexDoubleWord, System.Globalization.NumberStyles.HexNumber);
        }
    }

    /// <summary>Data e ora del PLC (FINS 0701).</summary>
    [Serializable]
    public class OmronGetPLCClockDateTimeResult : SendMessageResult
    {
        /// <summary>
        /// Every field stays zero, and DayOfWeek stays Sunday (its zero value); neither
        /// FromSendMessageResult nor any other method of this class sets them.
        /// </summary>
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
        public DayOfWeek DayOfWeek;

        public static OmronGetPLCClockDateTimeResult FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            OmronGetPLCClockDateTimeResult lRet = new OmronGetPLCClockDateTimeResult();
            lRet.CopyFrom(pSendMessageResult);
            return lRet;
        }
    }

    /// <summary>
    /// Intestazione FINS: ICF RSV GCT DNA DA1 DA2 SNA SA1 SA2 SID, 2 cifre esadecimali ciascuno (SID per ultimo).
    /// </summary>
    [Serializable]
    public class OmronFINSHeader
    {
        /// <summary>
        /// ICF and GCT start with set values and RSV at zero; every other field starts at zero
        /// until it is assigned.
        /// </summary>
        public int ICF = 0x80;
        public int RSV = 0x00;
        public int GCT = 0x02;
        public int DNA = 0;
        public int DA1 = 0;
        public int DA2 = 0;
        public int SNA = 0;
        public int SA1 = 0;
        public int SA2 = 0;
        public int SID = 0;

        public string HeaderString
        {
            get
            {
                // The array order fixes the text order, ten fields with SID last, so reordering it
                // changes the header; each field goes through Conversion.GetHexStringFromInt with
                // width 2.
                int[] lFields = new int[] { ICF, RSV, GCT, DNA, DA1, DA2, SNA, SA1, SA2, SID };
                // The string is rebuilt on every read, so it always reflects the current field
                // values.
                string lRet = "";
                foreach (int lField in lFields)
                {
                    lRet += Conversion.GetHexStringFromInt(lField, 2);
                }
                return lRet;
            }
        }
    }

    /// <summary>
    /// Indirizzo iniziale e numero di word come testo del comando: C-mode 4 cifre decimali ciascuno,
    /// FINS 4 cifre esadecimali di indirizzo + "00" (bit) + 4 cifre esadecimali di numero.
    /// </summary>
    public class OmronAddressNOfWordsStrings
    {
        /// <summary>
        /// False when either number is out of range; both strings then stay empty, so callers must
        /// check this flag before using them.
        /// </summary>
        public bool Succesful;
        public string StartingAddressString = "";
        public string CompleteString = "";

        /// <summary>
        /// The protocol defaults to CMODE, which uses the decimal form.
        /// </summary>
        public OmronAddressNOfWordsStrings(int pStartingAddress, int pNOfWords) : this(pStartingAddress, pNOfWords, E_OmronCommunicationProtocol.CMODE)
        {
        }

        public OmronAddressNOfWordsStrings(int pStartingAddress, int pNOfWords, E_OmronCommunicationProtocol pProtocol)
        {
            switch (pProtocol)
            {
                case E_OmronCommunicationProtocol.FINS:
                    // FINS accepts each value in the range 0..0xFFFF, the most that four hex
                    // digits can hold.
                    Succesful = pStartingAddress >= 0 && pStartingAddress <= 0xFFFF && pNOfWords >= 0 && pNOfWords <= 0xFFFF;
                    if (Succesful)
                    {
                        // The address is followed by "00", the bit position: for 4660 (0x1234)
                        // this gives "123400".
                        StartingAddressString = Conversion.GetHexStringFromInt(pStartingAddress, 4) + "00";
                        // With 16 words the count adds "0010", giving "1234000010".
                        CompleteString = StartingAddressString + Conversion.GetHexStringFromInt(pNOfWords, 4);
                    }
                    break;
                // Any protocol other than FINS, CMODE included, takes this decimal branch.
                default:
                    // 9999 is the largest four-digit value, so 10000 or a negative number fails
                    // the check.
                    Succesful = pStartingAddress >= 0 && pStartingAddress <= 9999 && pNOfWords >= 0 && pNOfWords <= 9999;
                    if (Succesful)
                    {
                        // The "0000" format pads with zeros: address 100 with 10 words gives
                        // "0100" and then "01000010".
                        StartingAddressString = pStartingAddress.ToString("0000");
                        CompleteString = StartingAddressString + pNOfWords.ToString("0000");
                    }
                    break;
            }
        }
    }
}
