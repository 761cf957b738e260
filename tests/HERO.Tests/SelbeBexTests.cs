using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SelbeBex.HeroSocket;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    public class SelbeBexTests
    {
        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void IniWriteThenReadGivesTheValue()
        {
            string ini = Path.Combine(NewTempDir(), "NIT_Config.ini");
            Assert.True(INIFile.WriteINIValue(ini, "General", "Language", "IT"));
            Assert.True(INIFile.WriteINIValue(ini, "Units", "ID", "3"));
            Assert.True(INIFile.WriteINIValue(ini, "GENERAL", "language", "EN"));
            Assert.Equal("EN", INIFile.ReadINIValue(ini, "general", "LANGUAGE", "x"));
            Assert.Equal("3", INIFile.ReadINIValue(ini, "Units", "ID", "x"));
            Assert.Equal("def", INIFile.ReadINIValue(ini, "Units", "Missing", "def"));
            Assert.Equal("def", INIFile.ReadINIValue(ini + ".none", "Units", "ID", "def"));
        }

        [Fact]
        public void ZipThenUnzipGivesTheSameFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "beta");
            string zip = Path.Combine(dir, "out", "f.zip");
            ZipFileCompression.CompressFolder(zip, Path.Combine(dir, "src"), false);
            ZipFileCompression.DecompressZipFile(zip, Path.Combine(dir, "dst"));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "dst", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "dst", "sub", "b.txt")));
        }
    
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int r = 0; r < n; ) { int k = s.Read(b, r, n - r); if (k <= 0) throw new EndOfStreamException(); r += k; }
            return b;
        }

        [Fact]
        public void SocketServerBroadcastsACommandAndGetsAckAndReply()
        {
            int port = FreePort();
            SocketCommunicationServer server = new SocketCommunicationServer();
            server.LocalEndPoint = new IPEndPoint(IPAddress.Loopback, port);
            ManualResetEvent connected = new ManualResetEvent(false);
            server.ClientConnected += (s, e) => connected.Set();
            Assert.True(server.Connect());
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    Assert.True(connected.WaitOne(5000));
                    NetworkStream ns = client.GetStream();
                    ns.ReadTimeout = 5000;
                    // the client: reads the command, answers its ACK, then a reply echoing the data
                    Task peer = Task.Run(() =>
                    {
                        byte[] head = ReadExactly(ns, 10);
                        byte[] data = ReadExactly(ns, (int)BitConverter.ToUInt32(head, 6));
                        byte[] ack = head.Take(10).ToArray();
                        ack[3] = (byte)E_SocketPacketType.AckResponse;
                        Array.Clear(ack, 6, 4);
                        byte[] reply = head.Concat(data).ToArray();
                        reply[3] = (byte)E_SocketPacketType.ReplyResponse;
                        ns.Write(ack, 0, ack.Length);
                        ns.Write(reply, 0, reply.Length);
                    });
                    SocketCmdBaseClass cmd = new SocketCmdBaseClass(7, 0, E_SocketPacketType.AckRequired);
                    cmd.SetObjectOnData("tinta");
                    Assert.Equal(E_SocketSendResult.Done, server.Send(cmd).Result);
                    Assert.True(server.WaitForReply(cmd, 5000));
                    Assert.Equal("tinta", cmd.CommandReply.GetObjectFromData());
                    peer.Wait(5000);
                }
            }
            finally
            {
                server.Disconnect();
            }
        }
    }
}
