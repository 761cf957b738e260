#!/bin/bash
# Stands in for a serial bar-code scanner, the device that AlbeVel.DrvBarCodeReader reads in serial mode.
# Makes a socat pseudo-terminal pair: <port> (e.g. COM41 in the current folder: Mono opens the port name
# "COM41" as that path) for the reader, and its own end in a temporary folder. Prints "ready" once both ends
# are there, then writes each line read on standard input to the reader as one scanned code ended by CR.
# At the end of standard input it stops socat and removes the links.
# Usage: scanner.sh <port>
port=$1
dir=$(mktemp -d)
socat pty,link="$port",raw,echo=0 pty,link="$dir/scanner",raw,echo=0 &
socat_pid=$!
while [ ! -e "$port" ] || [ ! -e "$dir/scanner" ]; do
  kill -0 $socat_pid 2>/dev/null || { rm -rf "$dir"; exit 1; }
  sleep 0.05
done
exec 3>"$dir/scanner"
echo ready
while read -r code; do printf '%s\r' "$code" >&3; done
exec 3>&-
kill $socat_pid; wait $socat_pid 2>/dev/null
rm -rf "$dir" "$port"
