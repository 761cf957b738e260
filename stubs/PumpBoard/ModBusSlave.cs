// Stand-in for the serial line of AEC pump boards (not the product's code): a ModBus RTU slave on one end of a
// pseudo-terminal pair made by socat (`socat pty,link=<cwd>/COM<n>,raw,echo=0 pty,link=<dir>/board,raw,echo=0`); the
// driver opens the other end as COM<n>. Slave address n answers for Boards[n-1]: function 3 (read registers),
// 16 (write registers), 5 (write coil); CRC16 0xA001 low byte first; registers high byte first.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace HERO_MPUSBDrv
{
    /// <summary>
    /// A request to slave address 0, the ModBus broadcast address, is neither carried out nor
    /// answered in this stub. A ModBus slave carries out a broadcast write without replying.
    /// </summary>
    public sealed class ModBusSlave : IDisposable
    {
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint nfds, int timeout);

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd { public int fd; public short events; public short revents; }

        const int O_RDWR = 2, O_NOCTTY = 0x100;

        readonly int _Fd;
        readonly Thread _Thread;
        volatile bool _Stop;

        public readonly List<PumpBoard> Boards = new List<PumpBoard>();
        public int Frames { get; private set; }

        public ModBusSlave(string pPtyPath, params PumpBoard[] pBoards)
        {
            Boards.AddRange(pBoards);
            _Fd = open(pPtyPath, O_RDWR | O_NOCTTY);
            if (_Fd < 0) throw new System.IO.IOException("open " + pPtyPath + ": errno " + Marshal.GetLastWin32Error());
            _Thread = new Thread(Run) { IsBackground = true, Name = "ModBusSlave" };
            _Thread.Start();
        }

        void Run()
        {
            List<byte> buf = new List<byte>();
            byte[] chunk = new byte[512];
            while (!_Stop)
            {
                PollFd p = new PollFd { fd = _Fd, events = 1 };
                if (poll(ref p, 1, 50) <= 0) continue;
                int n = (int)read(_Fd, chunk, (IntPtr)chunk.Length);
                if (n <= 0) { Thread.Sleep(10); continue; }
                for (int i = 0; i < n; i++) buf.Add(chunk[i]);
                // Frames are cut at the length that the function code implies. ModBus RTU instead
                // ends a frame with a silence of 3.5 characters.
                for (int len; (len = FrameLength(buf)) > 0 && buf.Count >= len;)
                {
                    byte[] frame = buf.GetRange(0, len).ToArray();
                    if (!CrcOk(frame)) { buf.RemoveAt(0); continue; } // resynchronise
                    buf.RemoveRange(0, len);
                    byte[] reply = Answer(frame);
                    if (reply != null) write(_Fd, reply, (IntPtr)reply.Length);
                }
            }
        }

        static int FrameLength(List<byte> b)
        {
            if (b.Count < 2) return 0;
            switch (b[1])
            {
                case 3: case 5: case 6: return 8;
                case 16: return b.Count < 7 ? 0 : 9 + b[6];
                default: b.RemoveAt(0); return 0;
            }
        }

        byte[] Answer(byte[] f)
        {
            int slave = f[0];
            if (slave < 1 || slave > Boards.Count) return null;
            PumpBoard board = Boards[slave - 1];
            Frames++;
            int address = f[2] << 8 | f[3], count = f[4] << 8 | f[5];
            List<byte> r = new List<byte> { f[0], f[1] };
            switch (f[1])
            {
                case 3:
                    {
                        ushort[] regs = board.ReadRegisters(address, count);
                        r.Add((byte)(2 * count));
                        for (int i = 0; i < count; i++) { r.Add((byte)(regs[i] >> 8)); r.Add((byte)regs[i]); }
                        break;
                    }
                case 16:
                    {
                        ushort[] regs = new ushort[count];
                        for (int i = 0; i < count; i++) regs[i] = (ushort)(f[7 + 2 * i] << 8 | f[8 + 2 * i]);
                        board.WriteRegisters(address, regs);
                        for (int i = 2; i < 6; i++) r.Add(f[i]);
                        break;
                    }
                case 5:
                    // A coil value other than 0xFF00 is taken as off here. The ModBus standard
                    // accepts only 0xFF00 or 0x0000 and answers any other value with exception 3.
                    if (!board.WriteCoil(address, count == 0xFF00)) { r[1] |= 0x80; r.Add(2); break; }
                    for (int i = 2; i < 6; i++) r.Add(f[i]);
                    break;
                default:
                    r[1] |= 0x80;
                    r.Add(1);
                    break;
            }
            byte[] crc = Crc(r.ToArray(), r.Count);
            r.AddRange(crc);
            return r.ToArray();
        }

        static bool CrcOk(byte[] f)
        {
            byte[] c = Crc(f, f.Length - 2);
            return c[0] == f[f.Length - 2] && c[1] == f[f.Length - 1];
        }

        static byte[] Crc(byte[] b, int n)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < n; i++)
            {
                crc ^= b[i];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }

        public void Dispose()
        {
            _Stop = true;
            _Thread.Join(1000);
            close(_Fd);
        }
    }
}
