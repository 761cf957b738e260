using System;
using System.Net;
using System.Text;
using System.Threading;
using SelbeBex.HeroSocket;

namespace Examples
{
    /// <summary>
    /// 002 socket server: "SocketServer &lt;port&gt; [seconds]" starts SocketCommunicationServer on the port and broadcasts
    /// a command (CmdID 1, data "HERO broadcast N" in ASCII) every 2 seconds, printing clients and the commands they send.
    /// Try it with: socat - TCP:127.0.0.1:&lt;port&gt; | od -c
    /// </summary>
    public static class SocketServer
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("usage: SocketServer <port> [seconds, default 60]"); return 1; }
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 60;
            SocketCommunicationServer server = new SocketCommunicationServer();
            server.LocalEndPoint = new IPEndPoint(IPAddress.Any, int.Parse(args[0]));
            server.ClientConnected += (s, e) => Console.WriteLine("client connected: " + e.NewClient.RemoteEndPoint);
            server.ClientDisconnected += (s, e) => Console.WriteLine("client disconnected");
            server.DataReceived += (s, e) => Console.WriteLine("received CmdID " + e.Command.CmdID + ", " + e.Command.DataLenght + " data bytes");
            if (!server.Connect()) { Console.WriteLine("cannot listen on port " + args[0]); return 2; }
            Console.WriteLine("listening on port " + args[0] + " for " + seconds + " s");
            for (int i = 1; i <= seconds / 2; i++)
            {
                Thread.Sleep(2000);
                SocketCmdSendResult result = server.Send(new SocketCmdBaseClass(1, Encoding.ASCII.GetBytes("HERO broadcast " + i + "\n")));
                Console.WriteLine("broadcast " + i + " to " + server.Clients.Count + " client(s): " + result.Result);
            }
            server.Disconnect();
            return 0;
        }
    }
}
