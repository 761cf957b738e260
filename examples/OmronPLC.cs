using System;
using VelvoVex;

namespace Examples
{
    /// <summary>
    /// Connects OmronMasterDrv to an Omron PLC over FINS/UDP (e.g. the stand-in:
    /// "python3 stubs/OmronPLC/omron_plc.py udp 9600"), writes DM words, reads them back and prints them.
    /// Args: [ip] [port] [DM address] [count] (defaults 127.0.0.1 9600 100 8), or
    /// "serial n [DM address] [count]" for Host Link on the serial port COMn (a link COMn in the working folder).
    /// </summary>
    public static class OmronPLC
    {
        public static int Run(string[] args)
        {
            bool serial = args.Length > 0 && args[0] == "serial";
            string ip = args.Length > 0 && !serial ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 9600;
            int address = args.Length > 2 ? int.Parse(args[2]) : 100;
            int count = args.Length > 3 ? int.Parse(args[3]) : 8;

            OmronMasterDrv drv = new OmronMasterDrv();
            if (serial)
            {
                PtyModemLines.Ensure();
            }
            else
            {
                drv.PortType = E_OmronCommunicationPortType.EthernetUDP;
                drv.SocketSettings.ServerIPAddressString = ip;
            }
            if (!drv.OpenConnection(port))
            {
                Console.WriteLine("PLC not reached at " + (serial ? "COM" + port : ip + ":" + port));
                return 1;
            }
            Console.WriteLine("PLC " + drv.PLCModel.PLCModelFullString + " (" + drv.PLCModel.PLCModel + ", " + drv.CommunicationProtocol + "), mode " + drv.GetPLCStatusMode().PLCStatusMode);

            MemoryWordList words = new MemoryWordList();
            for (int i = 0; i < count; i++)
            {
                words.Add(new MemoryWord(1000 + i));
            }
            SendMessageResult written = drv.WriteArea(new OmronWriteAreaArgs(E_PLCAreaType.DM, address, words));
            Console.WriteLine("write DM" + address + ".." + (address + count - 1) + ": " + (written.eResult == E_MessageResult.Ok ? "Ok" : written.eResult.ToString()));

            OmronReadAreaResult read = drv.ReadArea(new OmronReadAreaArgs(E_PLCAreaType.DM, address, count));
            Console.WriteLine("read: " + (read.eResult == E_MessageResult.Ok ? "Ok" : read.eResult.ToString()));
            for (int i = 0; i < read.WordList.Count; i++)
            {
                Console.WriteLine("DM" + (address + i) + " = " + read.WordList[i].NumericValue);
            }
            drv.CloseConnection();
            return read.eResult == E_MessageResult.Ok ? 0 : 1;
        }
    }
}
