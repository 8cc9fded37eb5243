#!/usr/bin/env python3
"""Printer stand-in: plays the printer on a pseudo-terminal for the Printer Utility.

It is not the printer, only what the program's download protocol needs of one. It opens a pty,
links the port end at the path given (the program's configured port name), keeps its own handle
on that end so the program can close and reopen the port, and answers:

normal mode:   1B 5B 7D enters download mode; 1D FF resets; every other byte is boot or print
               data, appended to the data file.
download mode: 1D 01 answers the highest sector index (sectors - 1); 1D 02 nn selects sector nn
               (ACK, or NAK past the last sector); 1D 10 nn erases sector nn to FF (ACK);
               1D 11 hh ll 00 01 + 256 bytes writes packet ll of the selected sector (ACK);
               1D 0F answers ACK; 1D FF resets to normal mode.

The flash image is kept in a file, and each command taken is logged, one line each.
Run with the Mono SerialPort preload library built from ptyserial.c in the program's process.
"""
import argparse
import os
import pty
import select
import signal
import sys
import tty

ACK = b"\x06"
NAK = b"\x15"
SECTOR_SIZE = 0x10000
PACKET_SIZE = 256
DOWNLOAD_MODE = b"\x1b\x5b\x7d"
RESET = b"\x1d\xff"


class Printer:
    def __init__(self, sectors, flash, data, log):
        self.sectors = sectors
        self.flash = flash
        self.data = data
        self.log = log
        self.download = False
        self.selected = 0
        self.pending = bytearray()

    def say(self, text):
        self.log.write(text + "\n")
        self.log.flush()

    def feed(self, chunk):
        """Takes the bytes that arrived and gives the reply to send back."""
        self.pending += chunk
        reply = bytearray()
        while self.pending:
            answer = self.command() if self.download else self.normal()
            if answer is None:
                break
            reply += answer
        return bytes(reply)

    def normal(self):
        """One step in normal mode; None while a command is only partly here."""
        for command in (DOWNLOAD_MODE, RESET):
            if self.pending.startswith(command):
                del self.pending[:len(command)]
                if command == RESET:
                    self.say("reset")
                else:
                    self.say("download mode")
                    self.download = True
                return b""
            if command.startswith(bytes(self.pending)):
                return None
        # Data up to the next byte that may start a command.
        end = 1
        while end < len(self.pending) and self.pending[end] not in (0x1B, 0x1D):
            end += 1
        self.data.write(self.pending[:end])
        self.data.flush()
        self.say("data %d bytes" % end)
        del self.pending[:end]
        return b""

    def command(self):
        """One command in download mode; None while it is only partly here."""
        if self.pending[0] != 0x1D:
            self.say("ignored byte %02X" % self.pending[0])
            del self.pending[:1]
            return b""
        if len(self.pending) < 2:
            return None
        code = self.pending[1]
        size = {0x02: 3, 0x10: 3, 0x11: 6 + PACKET_SIZE}.get(code, 2)
        if len(self.pending) < size:
            return None
        body = bytes(self.pending[2:size])
        del self.pending[:size]

        if code == 0x01:
            self.say("flash size %d sectors" % self.sectors)
            return bytes([self.sectors - 1])
        if code == 0x02:
            if body[0] >= self.sectors:
                self.say("select sector %d: no such sector" % body[0])
                return NAK
            self.selected = body[0]
            self.say("select sector %d" % body[0])
            return ACK
        if code == 0x10:
            if body[0] >= self.sectors:
                self.say("erase sector %d: no such sector" % body[0])
                return NAK
            self.flash.seek(body[0] * SECTOR_SIZE)
            self.flash.write(b"\xff" * SECTOR_SIZE)
            self.flash.flush()
            self.say("erase sector %d" % body[0])
            return ACK
        if code == 0x11:
            packet = body[1]
            self.flash.seek(self.selected * SECTOR_SIZE + packet * PACKET_SIZE)
            self.flash.write(body[4:])
            self.flash.flush()
            self.say("write sector %d packet %d" % (self.selected, packet))
            return ACK
        if code == 0x0F:
            self.say("crc")
            return ACK
        if code == 0xFF:
            self.say("reset")
            self.download = False
            return b""
        self.say("unknown command 1D %02X" % code)
        return b""


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("link", help="path at which the port end of the pty is linked")
    parser.add_argument("--sectors", type=int, default=64, help="flash sectors of 64 KiB (1 to 256)")
    parser.add_argument("--flash", default="flash.bin", help="file that holds the flash image")
    parser.add_argument("--data", default="data.bin", help="file that boot and print data go to")
    parser.add_argument("--log", default="printer.log", help="file that logs each command")
    args = parser.parse_args()

    master, port = pty.openpty()
    tty.setraw(port)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(port), args.link)

    def stop(signum, frame):
        os.remove(args.link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    with open(args.flash, "wb") as flash:
        flash.write(b"\xff" * (args.sectors * SECTOR_SIZE))
    with open(args.flash, "r+b") as flash, open(args.data, "wb") as data, open(args.log, "w") as log:
        printer = Printer(args.sectors, flash, data, log)
        printer.say("ready at %s" % args.link)
        while True:
            select.select([master], [], [])
            reply = printer.feed(os.read(master, 4096))
            if reply:
                os.write(master, reply)


if __name__ == "__main__":
    main()
