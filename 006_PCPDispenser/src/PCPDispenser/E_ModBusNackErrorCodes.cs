/*
 * Names four result codes, 0x00 to 0x03, and 0x00 is normal completion.
 */
namespace TelbeLia
{
    public enum E_ModBusNackErrorCodes
    {
    	NormalCompletation = 0x00,
    	CommunicationNACK = 0x01,
        UnrecognizedCommand = 0x02,
        DataFormatError = 0x03
    }
}
