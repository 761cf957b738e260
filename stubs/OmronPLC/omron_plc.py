#!/usr/bin/env python3
# Stand-in for an Omron CS/CJ PLC (model "CJ2M-CPU31"), for OmronMasterDrv (011 VelvoVex).
# Answers FINS commands on UDP at 127.0.0.1 (binary FINS, as the CPU's Ethernet unit on port 9600) or on a
# serial line (Host Link FINS frames "@uuFA0<header><command>FCS*\r", e.g. the far end of a socat pty pair).
# It keeps a memory of DM words, controller data (0501), status and mode (0601, 0401, 0402), clock (0701, 0702);
# memory area read/write/fill (0101, 0102, 0103) on DM (area code 82).
#   omron_plc.py udp [port]      bind 127.0.0.1:port (0 = a free one); prints "port <n>" when ready
#   omron_plc.py serial <path>   serve the tty at <path>; prints "ready"
import os, socket, sys, termios, tty, time, datetime

dm = {}                      # DM address -> 16-bit word
state = {"mode": 0x02, "clock": None}   # mode: 00 Program, 02 Monitor, 04 Run

def bcd(v):
    return ((v // 10) << 4) | (v % 10)

def fins(cmd, data):
    """FINS command code + parameters -> (end code, response data)"""
    if cmd in (0x0101, 0x0102, 0x0103):
        area, addr, count = data[0], (data[1] << 8) | data[2], (data[4] << 8) | data[5]
        if area != 0x82:
            return 0x1101, b""            # area classification missing
        if cmd == 0x0101:
            return 0, b"".join(dm.get(addr + i, 0).to_bytes(2, "big") for i in range(count))
        if cmd == 0x0102:
            for i in range(count):
                dm[addr + i] = (data[6 + 2 * i] << 8) | data[7 + 2 * i]
            return 0, b""
        value = (data[6] << 8) | data[7]
        for i in range(count):
            dm[addr + i] = value
        return 0, b""
    if cmd == 0x0501:
        return 0, b"CJ2M-CPU31".ljust(20) + b"02.00".ljust(20) + bytes(40)
    if cmd == 0x0601:
        return 0, bytes([0x01, state["mode"]]) + bytes(8) + bytes(16)
    if cmd == 0x0401:
        state["mode"] = data[2] if len(data) >= 3 else 0x04
        return 0, b""
    if cmd == 0x0402:
        state["mode"] = 0x00
        return 0, b""
    if cmd == 0x0701:
        if state["clock"] is None:
            n = datetime.datetime.now()
            return 0, bytes([bcd(n.year % 100), bcd(n.month), bcd(n.day), bcd(n.hour), bcd(n.minute), bcd(n.second), (n.weekday() + 1) % 7])
        return 0, state["clock"]
    if cmd == 0x0702:
        state["clock"] = bytes(data[:7])
        return 0, b""
    return 0x0401, b""               # undefined command

def answer(header, body):
    """header: 10 bytes ICF RSV GCT DNA DA1 DA2 SNA SA1 SA2 SID; body: command + parameters"""
    cmd = (body[0] << 8) | body[1]
    end, data = fins(cmd, body[2:])
    icf, rsv, gct, dna, da1, da2, sna, sa1, sa2, sid = header
    resp = bytes([0xC0, rsv, gct, sna, sa1, sa2, dna, da1, da2, sid])
    return resp + body[:2] + end.to_bytes(2, "big") + data

def fcs(text):
    v = 0
    for c in text:
        v ^= ord(c)
    return "%02X" % v

def serve_udp(port):
    s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    s.bind(("127.0.0.1", port))
    print("port %d" % s.getsockname()[1], flush=True)
    while True:
        pkt, peer = s.recvfrom(4096)
        if len(pkt) >= 12:
            s.sendto(answer(pkt[:10], pkt[10:]), peer)

def serve_serial(path):
    fd = os.open(path, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)
    print("ready", flush=True)
    buf = ""
    while True:
        chunk = os.read(fd, 1024)
        if not chunk:
            time.sleep(0.01)
            continue
        buf += chunk.decode("ascii", "replace")
        while "*\r" in buf:
            frame, buf = buf.split("*\r", 1)
            frame = frame[frame.find("@"):]
            # "@" unit(2) "FA" wait(1) header(20) command+params FCS(2)
            if len(frame) < 32 or frame[3:5] != "FA":
                continue
            unit, text = frame[1:3], frame[6:-2]
            try:
                resp = answer(bytes.fromhex(text[:20]), bytes.fromhex(text[20:]))
            except (ValueError, IndexError):
                continue
            out = "@" + unit + "FA00" + resp.hex().upper()
            os.write(fd, (out + fcs(out) + "*\r").encode("ascii"))

if __name__ == "__main__":
    if sys.argv[1] == "udp":
        serve_udp(int(sys.argv[2]) if len(sys.argv) > 2 else 0)
    else:
        serve_serial(sys.argv[2])
