#!/usr/bin/env python3
"""Stand-in for the serial scale that 007 ZalbeTro.VSerialScale reads (not the product's code).

Usage: serial_scale.py <pty> [command...]
Writes a weight line every 100 ms on <pty> (one end of a socat pseudo-terminal pair; the driver opens the
other end as COM<n>), in the scale's format "ST,+00012.34  g" + CRLF: ST steady, US moving, OL overload.
A tare command ("T" + CRLF) zeroes the weight. Commands on stdin, one a line: "w <g>" weight, "r <g/s>" flow
rate (the weight grows at that rate), "p" pause sending, "c" continue, "o" overload on/off; the arguments after
<pty> are commands run at the start. Ends at stdin EOF.
"""
import os
import select
import sys
import time

fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
weight, rate, paused, overload = 0.0, 0.0, False, False
last = next_send = time.time()
port_buf, cmd_buf = b"", "\n".join(sys.argv[2:] + [""]).encode()
while True:
    r, _, _ = select.select([fd, 0], [], [], max(0.0, next_send - time.time()))
    now = time.time()
    weight += rate * (now - last)
    last = now
    if fd in r:
        port_buf += os.read(fd, 256)
        while b"\n" in port_buf:
            line, port_buf = port_buf.split(b"\n", 1)
            if line.strip() == b"T":
                weight = 0.0
    if 0 in r:
        data = os.read(0, 256)
        if not data:
            break
        cmd_buf += data
    while b"\n" in cmd_buf:
        cmd, cmd_buf = cmd_buf.split(b"\n", 1)
        cmd = cmd.decode().split()
        if not cmd:
            continue
        if cmd[0] == "w":
            weight = float(cmd[1])
        elif cmd[0] == "r":
            rate = float(cmd[1])
        elif cmd[0] in ("p", "c"):
            paused = cmd[0] == "p"
        elif cmd[0] == "o":
            overload = not overload
    if now >= next_send:
        next_send += 0.1
        if not paused:
            head = "OL" if overload else ("ST" if rate == 0 else "US")
            os.write(fd, ("%s,%+09.2f  g\r\n" % (head, weight)).encode())
