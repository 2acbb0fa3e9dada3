#!/usr/bin/env python3
"""Stand-in for the USB trigger interface (a device: not a rebuilt firmware).

It opens a pseudo-terminal, links it under a /dev/ttyUSB<n> name (Mono lists those), answers
the interface's protocol and prints each command it receives with its time:
  ?ESAtrig#   -> OK
  S           -> the serial number (it begins with S in mode B)
  D000,000;   -> 000 (keep-alive, mode B)
  K           -> OK  (keep-alive, mode A)
  D<t>,<p>;   -> <t> (trigger, echoed in mode B)
Each command ends with CR, each reply with CR LF (sent in two pieces, 20 ms apart, while the
--split-file exists, as a USB link may deliver it). Mono's SerialPort needs stubs/modemlines.so
(LD_PRELOAD) in the program to open a pseudo-terminal.
"""
import argparse
import os
import pty
import re
import select
import signal
import sys
import time
import tty

parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
parser.add_argument("--link", default="/dev/ttyUSB7", help="name under which the port is listed")
parser.add_argument("--serial", default="S0001234", help="serial number answered to S")
parser.add_argument("--mode", choices=["A", "B"], default="B", help="firmware mode")
parser.add_argument("--silent-file", default=None, metavar="PATH",
                    help="answer nothing while this file exists")
parser.add_argument("--split-file", default=None, metavar="PATH",
                    help="send each reply in two pieces while this file exists")
args = parser.parse_args()

signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
master, slave = pty.openpty()
tty.setraw(slave)  # the slave stays open here, so the master never reads EIO between two opens
if os.path.lexists(args.link):
    os.remove(args.link)
os.symlink(os.ttyname(slave), args.link)


def log(text):
    now = time.time()
    print(time.strftime("%H:%M:%S", time.localtime(now)) + ".%03d " % (now % 1 * 1000) + text, flush=True)


def reply(command):
    if command == "?ESAtrig#":
        return "OK"
    if command == "S":
        return args.serial if args.mode == "B" else args.serial.lstrip("S")
    if command == "K" and args.mode == "A":
        return "OK"
    trigger = re.fullmatch(r"D(\d+),(\d+);", command)
    if trigger and args.mode == "B":
        return trigger.group(1)
    return None


log("interface %s on %s (mode %s, serial %s)" % (args.link, os.ttyname(slave), args.mode, args.serial))
buffer = b""
try:
    while True:
        select.select([master], [], [])
        buffer += os.read(master, 256)
        while b"\r" in buffer:
            line, buffer = buffer.split(b"\r", 1)
            command = line.decode("ascii", "replace")
            silent = args.silent_file is not None and os.path.exists(args.silent_file)
            log(command + (" (silent)" if silent else ""))
            answer = reply(command)
            if answer is not None and not silent:
                data = answer.encode("ascii") + b"\r\n"
                if args.split_file is not None and os.path.exists(args.split_file):
                    os.write(master, data[:1])
                    time.sleep(0.02)
                    data = data[1:]
                os.write(master, data)
except KeyboardInterrupt:
    pass
finally:
    if os.path.islink(args.link):
        os.remove(args.link)
