#!/usr/bin/env bash
# Stand-in for a serial GPS receiver (COM4:4800 on the PDA): builds ptyfix.so beside this file,
# makes a pseudo-terminal pair, links the program's end to PATH and writes the NMEA sentences of
# FILE into the other end, one a second, over and over until stopped. The program must run with
# LD_PRELOAD=<this folder>/ptyfix.so so that Mono's SerialPort can open the pty.
# Usage: gps-serial.sh [PATH FILE]   (without arguments it only builds ptyfix.so)
here=$(cd "$(dirname "$0")" && pwd)
[ "$here/ptyfix.so" -nt "$here/ptyfix.c" ] || gcc -shared -fPIC -o "$here/ptyfix.so" "$here/ptyfix.c" -ldl || exit 1
[ $# -eq 2 ] || exit 0
exec python3 - "$1" "$2" <<'PY'
import os, sys, time, tty
link, file = sys.argv[1], sys.argv[2]
master, slave = os.openpty()
tty.setraw(slave)
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
lines = [l.strip() for l in open(file) if l.strip()]
while True:
    for line in lines:
        os.write(master, (line + '\r\n').encode())
        time.sleep(1)
PY
