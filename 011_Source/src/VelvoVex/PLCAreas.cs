/*
 * Builds a description of a PLC memory area for a given area type. The description holds its text,
 * the command strings used in C-mode and two sets of FINS area codes with address limits, one for
 * CSCJ mode and one for CV mode. Three shorter overloads fill in E_PLCModelCode.Undefined and a
 * block of -1, then call the full Item method, whose switch sets the fields for the chosen area.
 * The block number changes only the EM codes. GetNames and Count report the names of the area type
 * enum.
 */
using System;

namespace VelvoVex
{
    public static class PLCAreas
    {
        /// <summary>
        /// Uses Undefined as the model code and -1 as the block, so an EM request gets the codes
        /// for no explicit block.
        /// </summary>
        public static PLCAreaType Item(E_PLCAreaType pAreaType)
        {
            try
            {
                return Item(pAreaType, E_PLCModelCode.Undefined, -1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The model code is only stored on the result, and nothing in the switch depends on it.
        /// </summary>
        public static PLCAreaType Item(E_PLCAreaType pAreaType, E_PLCModelCode pModelCode)
        {
            try
            {
                return Item(pAreaType, pModelCode, -1);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The block matters only for EM and is ignored for every other area type.
        /// </summary>
        public static PLCAreaType Item(E_PLCAreaType pAreaType, int pAreaBlock)
        {
            try
            {
                return Item(pAreaType, E_PLCModelCode.Undefined, pAreaBlock);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns a new PLCAreaType on each call, so callers can change it without affecting other
        /// results. Every case writes through FinsCSCJModeAreaCode and FinsCVModeAreaCode, so the
        /// PLCAreaType constructor must create both objects, otherwise any listed area throws here.
        /// </summary>
        public static PLCAreaType Item(E_PLCAreaType pAreaType, E_PLCModelCode pModelCode, int pAreaBlock)
        {
            try
            {
                PLCAreaType objRes = new PLCAreaType();

                objRes.ModelCode = pModelCode;
                objRes.eAreaType = pAreaType;

                // AreaBlock is -1 on every returned object, whatever pAreaBlock is, and the block
                // only shapes the EM code strings below.
                objRes.AreaBlock = -1;
                // There is no default case, so for an area type not listed here this method sets
                // only ModelCode, eAreaType and AreaBlock on the result.
                switch (pAreaType)
                {
                    // The register and force-bit strings are padded to four characters with
                    // trailing spaces, like every non-empty register string in this method.
                    case E_PLCAreaType.AR:
                        {
                            objRes.Description = "A Area";
                            objRes.CModeRegisterIOMemoryCommand = "AR  ";
                            objRes.CModeForceBitCommand = "AR  ";
                            // The C-mode read and write strings RJ and WJ are used by no other
                            // area in this method.
                            objRes.CModeReadAreaCommand = "RJ";
                            objRes.CModeWriteAreaCommand = "WJ";

                            // CSCJ Mode
                            {
                                // Neither mode has forced-status codes here, and both modes allow
                                // addresses 0 to 95915.
                                objRes.FinsCSCJModeAreaCode.BitMemory = "33";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "B3";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 95915;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                // Only CV mode carries an offset for this area, 0xB00 (2816),
                                // while CSCJ mode uses 0.
                                objRes.FinsCVModeAreaCode.BitMemory = "00";
                                objRes.FinsCVModeAreaCode.WordMemory = "80";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 95915;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0xB00;
                            }
                        }
                        break;
                    // Counters share every CSCJ and CV code, the address limits and the C-mode
                    // read and write strings with TIM. Only the description, the register and
                    // force-bit strings and the AddressOffset values differ, so the offsets are
                    // the only difference between the two FINS entries.
                    case E_PLCAreaType.CNT:
                        {
                            objRes.Description = "Counter";
                            objRes.CModeRegisterIOMemoryCommand = "CNT ";
                            objRes.CModeForceBitCommand = "CNT ";
                            objRes.CModeReadAreaCommand = "RC";
                            objRes.CModeWriteAreaCommand = "WC";

                            // CSCJ Mode
                            {
                                // The bit forced-status code is set but the word forced-status
                                // code is left empty, the same as for TIM.
                                objRes.FinsCSCJModeAreaCode.BitMemory = "09";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "89";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "49";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0x0FFF;
                                // Offset 0x8000 (32768) with addresses 0 to 0x0FFF (4095), whereas
                                // TIM's CSCJ entry uses offset 0.
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0x8000;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "01";
                                objRes.FinsCVModeAreaCode.WordMemory = "81";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "41";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0x07FF;
                                // Offset 0x0800 (2048) with addresses 0 to 0x07FF (2047), whereas
                                // TIM's CV entry uses offset 0.
                                objRes.FinsCVModeAreaCode.AddressOffset = 0x0800;
                            }
                        }
                        break;
                    // CIO is the only area here with all four bit, word and forced-status codes
                    // set in both modes, and it has no offset in either mode.
                    case E_PLCAreaType.CIO:
                        {
                            objRes.Description = "CIO Area (words or bit)";
                            objRes.CModeRegisterIOMemoryCommand = "CIO ";
                            objRes.CModeForceBitCommand = "CIO ";
                            objRes.CModeReadAreaCommand = "RR";
                            objRes.CModeWriteAreaCommand = "WR";

                            // CSCJ Mode
                            {
                                objRes.FinsCSCJModeAreaCode.BitMemory = "30";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "B0";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "70";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "F0";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                // CSCJ addresses run from 0 to 0x17FF (6143), while the CV entry
                                // below is narrower, 0 to 0x09FB (2555).
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0x17FF;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "00";
                                objRes.FinsCVModeAreaCode.WordMemory = "80";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "40";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "C0";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0x09FB;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // DM has no C-mode force-bit string, and its CV entry below has a word code
                    // but no bit code.
                    case E_PLCAreaType.DM:
                        {
                            objRes.Description = "DM Area (words)";
                            objRes.CModeRegisterIOMemoryCommand = "DM  ";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "RD";
                            objRes.CModeWriteAreaCommand = "WD";

                            // CSCJ Mode
                            {
                                objRes.FinsCSCJModeAreaCode.BitMemory = "02";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "82";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                // Both modes use the same word code and the same range, 0 to
                                // 0x7FFF (32767), with no offset.
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0x7FFF;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "82";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0x7FFF;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // DR has no C-mode strings and only word codes, and its CSCJ and CV entries
                    // differ in code, range and offset.
                    case E_PLCAreaType.DR:
                        {
                            objRes.Description = "DR Area";
                            objRes.CModeRegisterIOMemoryCommand = "";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "";
                            objRes.CModeWriteAreaCommand = "";

                            // CSCJ Mode
                            {
                                // CSCJ mode covers addresses 0 to 15 (16 words) with offset 512.
                                objRes.FinsCSCJModeAreaCode.BitMemory = "";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "BC";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 15;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 512;
                            }
                            // CV Mode
                            {
                                // CV mode uses a different word code, a smaller range of 0 to 2 (3
                                // words) and offset 3.
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "9C";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 2;
                                objRes.FinsCVModeAreaCode.AddressOffset = 3;
                            }
                        }
                        break;
                    // HR is set up for C-mode and CSCJ mode only, and every CV field below is
                    // empty or zero.
                    case E_PLCAreaType.HR:
                        {
                            objRes.Description = "H Area (words or bit and I/O)";
                            objRes.CModeRegisterIOMemoryCommand = "HR  ";
                            objRes.CModeForceBitCommand = "HR  ";
                            objRes.CModeReadAreaCommand = "RH";
                            objRes.CModeWriteAreaCommand = "WH";

                            // CSCJ Mode
                            {
                                objRes.FinsCSCJModeAreaCode.BitMemory = "32";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "B2";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "72";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "F2";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                // Addresses run from 0 to 0x01FF (511) with no offset.
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0x01FF;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // IR has no C-mode strings and only a CSCJ word code, addresses 0 to 15 with
                    // offset 256, and its CV entry is empty or zero.
                    case E_PLCAreaType.IR:
                        {
                            objRes.Description = "IR Area";
                            objRes.CModeRegisterIOMemoryCommand = "";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "";
                            objRes.CModeWriteAreaCommand = "";

                            // CSCJ Mode
                            {
                                objRes.FinsCSCJModeAreaCode.BitMemory = "";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "DC";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 15;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 256;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // The C-mode read and write strings RC and WC are the same as CNT's, so only
                    // the register and force-bit strings differ between the two in C-mode.
                    case E_PLCAreaType.TIM:
                        {
                            objRes.Description = "T Area - Timers";
                            objRes.CModeRegisterIOMemoryCommand = "TIM ";
                            objRes.CModeForceBitCommand = "TIM ";
                            objRes.CModeReadAreaCommand = "RC";
                            objRes.CModeWriteAreaCommand = "WC";

                            // CSCJ Mode
                            {
                                // These are the same codes and the same 0 to 4095 range as CNT's
                                // CSCJ entry, but with offset 0 instead of 0x8000.
                                objRes.FinsCSCJModeAreaCode.BitMemory = "09";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "89";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "49";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0x0FFF;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                // This is the same as CNT's CV entry except for offset 0 instead
                                // of 0x0800, and 0x7FF is the same limit as CNT's 0x07FF.
                                objRes.FinsCVModeAreaCode.BitMemory = "01";
                                objRes.FinsCVModeAreaCode.WordMemory = "81";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "41";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0x7FF;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // TK sets its fields without the inner blocks the other cases use. It has no
                    // C-mode strings and only a CSCJ entry, addresses 0 to 0x1F (31), while every
                    // CV field is empty or zero.
                    case E_PLCAreaType.TK:
                        {
                            objRes.Description = "TK Area";
                            objRes.CModeRegisterIOMemoryCommand = "";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "";
                            objRes.CModeWriteAreaCommand = "";
                            objRes.FinsCSCJModeAreaCode.BitMemory = "06";
                            objRes.FinsCSCJModeAreaCode.WordMemory = "46";
                            objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                            objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                            objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                            objRes.FinsCSCJModeAreaCode.MaxAddress = 0x1F;
                            objRes.FinsCSCJModeAreaCode.AddressOffset = 0;

                            // CV Mode
                            objRes.FinsCVModeAreaCode.BitMemory = "";
                            objRes.FinsCVModeAreaCode.WordMemory = "";
                            objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                            objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                            objRes.FinsCVModeAreaCode.MinAddress = 0;
                            objRes.FinsCVModeAreaCode.MaxAddress = 0;
                            objRes.FinsCVModeAreaCode.AddressOffset = 0;
                        }
                        break;
                    // WR has a C-mode register string but empty read, write and force-bit strings,
                    // and its CV entry below is empty or zero.
                    case E_PLCAreaType.WR:
                        {
                            objRes.Description = "W Area (words)";
                            objRes.CModeRegisterIOMemoryCommand = "WR  ";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "";
                            objRes.CModeWriteAreaCommand = "";

                            // CSCJ Mode
                            {
                                // The four-code layout matches HR's CSCJ entry, and the decimal
                                // limit 511 equals HR's 0x01FF.
                                objRes.FinsCSCJModeAreaCode.BitMemory = "31";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "B1";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "71";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "F1";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 511;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // The EM codes depend on pAreaBlock: a negative block selects fixed codes, and
                    // a block of 0 or more builds codes from the string GetHexStringFromInt
                    // returns for it with width 1.
                    case E_PLCAreaType.EM:
                        {
                            objRes.Description = "EM Area (words-Current Block)";
                            objRes.CModeRegisterIOMemoryCommand = "EM  ";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "RE";
                            objRes.CModeWriteAreaCommand = "WE";

                            // sAB stays empty for a negative block, but it is used only in the
                            // non-negative branches below.
                            string sAB = "";
                            if(pAreaBlock >= 0)
                            {
                                sAB = Conversion.GetHexStringFromInt(pAreaBlock, 1);
                            }
                            // CSCJ Mode
                            {
                                // With a block, the CSCJ bit and word codes are "2" and "A"
                                // followed by sAB. Without one, fixed codes are used, and the bit
                                // code is the only one that differs from the CV no-block codes.
                                if (pAreaBlock < 0)
                                {
                                    objRes.FinsCSCJModeAreaCode.BitMemory = "BC";
                                    objRes.FinsCSCJModeAreaCode.WordMemory = "98";
                                }
                                else
                                {
                                    objRes.FinsCSCJModeAreaCode.BitMemory = "2" + sAB;
                                    objRes.FinsCSCJModeAreaCode.WordMemory = "A" + sAB;
                                }
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                // Both modes allow addresses 0 to 32767 with no offset, whether or
                                // not a block is given.
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 32767;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                // With a block, CV mode gets no bit code and a word code of "9"
                                // followed by sAB. Without one, the fixed word code matches the
                                // CSCJ no-block word code.
                                if (pAreaBlock < 0)
                                {
                                    objRes.FinsCVModeAreaCode.BitMemory = "9C";
                                    objRes.FinsCVModeAreaCode.WordMemory = "98";
                                }
                                else
                                {
                                    objRes.FinsCVModeAreaCode.BitMemory = "";
                                    objRes.FinsCVModeAreaCode.WordMemory = "9" + sAB;
                                }
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 32767;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                    // LR has only a C-mode read string, and its write string and both FINS entries
                    // are empty or zero.
                    case E_PLCAreaType.LR:
                        {
                            objRes.Description = "LR Area (words)";
                            objRes.CModeRegisterIOMemoryCommand = "LR  ";
                            objRes.CModeForceBitCommand = "";
                            objRes.CModeReadAreaCommand = "RL";
                            objRes.CModeWriteAreaCommand = "";

                            // CSCJ Mode
                            {
                                objRes.FinsCSCJModeAreaCode.BitMemory = "";
                                objRes.FinsCSCJModeAreaCode.WordMemory = "";
                                objRes.FinsCSCJModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCSCJModeAreaCode.MinAddress = 0;
                                objRes.FinsCSCJModeAreaCode.MaxAddress = 0;
                                objRes.FinsCSCJModeAreaCode.AddressOffset = 0;
                            }
                            // CV Mode
                            {
                                objRes.FinsCVModeAreaCode.BitMemory = "";
                                objRes.FinsCVModeAreaCode.WordMemory = "";
                                objRes.FinsCVModeAreaCode.BitWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.WordWithForcedStatus = "";
                                objRes.FinsCVModeAreaCode.MinAddress = 0;
                                objRes.FinsCVModeAreaCode.MaxAddress = 0;
                                objRes.FinsCVModeAreaCode.AddressOffset = 0;
                            }
                        }
                        break;
                }

                // The result is never null here, because any exception inside the switch is
                // rethrown rather than producing a null result.
                return objRes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the enum's names, including any aliases that share a value, and each call builds
        /// a new array.
        /// </summary>
        public static string[] GetNames()
        {
            try
            {
                return Enum.GetNames(typeof(E_PLCAreaType));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Counts enum names, not switch cases, and calls GetNames again on every read.
        /// </summary>
        public static int Count
        {
            get
            {
                try
                {
                    return GetNames().Length;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
