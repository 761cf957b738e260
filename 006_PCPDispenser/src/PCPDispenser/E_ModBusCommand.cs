/*
 * Values are the standard Modbus function codes, for example 0x03 reads holding registers and 0x10
 * writes multiple registers.
 */
namespace TelbeLia
{
    public enum E_ModBusCommand
    {
        ReadCoilStatus = 0x01,
        ReadInputStatus = 0x02,
        ReadHoldingRegisters = 0x03,
        WriteSingleCoil = 0x05,
        WriteMultipleCoils = 0x0F,
        WriteMultipleRegisters = 0x10,
        Diagnostics = 0x08
    }
}
