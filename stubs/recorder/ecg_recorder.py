#!/usr/bin/python3
"""Stand-in for the 12-lead ECG recorder (radio-telemetry receiver) on a serial port.

It plays a record (the program's own *.ecg format: 516-byte header, then frames of a status byte
and 12 little-endian int16 leads I, II, III, aVR, aVL, aVF, V1..V6 in 10 uV units) as the
recorder's wire stream: 13-byte frames FF FE p0..p9 cs at 400 frames a second, where p0..p3 and
p5..p8 are the low bytes of eight 10-bit codes (offset 512) and p4, p9 their top bits, and cs the
number of set bits in p0..p9. Code 0..7 carry V1, V5, V3, V6, V2, I, V4, II.

The port is a pseudo-terminal; --link names a symlink to it (the program opens that name, e.g.
/tmp/x/COM7: the program wants an 'M' followed by digits in the name). Frames flow only while the
program holds the port open, so nothing piles up before it starts reading. Bytes the program
writes into the port come back out of it at the recorder's byte rate (a loop-back plug), which the
program's test mode needs.
The modem-line calls the program makes on the port are answered by libptymodem.so (ptymodem.c),
preloaded into the program.

  ecg_recorder.py --record REC.ecg --link /tmp/x/COM7            live recorder on a pty
  ecg_recorder.py --silent --link /tmp/x/COM7                    recorder switched off (no frames)
  ecg_recorder.py --record REC.ecg --stream-out FILE [--seconds N]
                      write the frame stream to FILE instead (the USB recorder stand-in
                      and the test mode replay such a file)
"""
import argparse
import os
import select
import signal
import struct
import sys
import time
import tty

RATE = 400
HEADER = 516


def read_record(path):
    """Return the record's frames as lists of 12 lead values."""
    with open(path, 'rb') as f:
        data = f.read()
    pocket = struct.unpack_from('<i', data, 40)[0] + 1
    nbytes = struct.unpack_from('<i', data, 356)[0]
    if pocket != 25:
        raise SystemExit('%s: not a 12-lead record (frame of %d bytes)' % (path, pocket))
    end = HEADER + nbytes if 0 < nbytes <= len(data) - HEADER else len(data)
    frames = []
    for off in range(HEADER, end - pocket + 1, pocket):
        frames.append(struct.unpack_from('<12h', data, off + 1))
    if not frames:
        raise SystemExit('%s: no samples' % path)
    return frames


def code(v):
    return max(0, min(1023, int(v) + 512))


def encode(leads):
    """One 13-byte frame from the 12 leads of a sample."""
    I, II, V1, V2, V3, V4, V5, V6 = leads[0], leads[1], leads[6], leads[7], leads[8], leads[9], leads[10], leads[11]
    c = [code(x) for x in (V1, V5, V3, V6, V2, I, V4, II)]
    p = bytearray(10)
    for k in range(4):
        p[k] = c[k] & 0xFF
        p[4] |= ((c[k] >> 8) & 3) << (2 * k)
        p[5 + k] = c[4 + k] & 0xFF
        p[9] |= ((c[4 + k] >> 8) & 3) << (2 * k)
    cs = sum(bin(b).count('1') for b in p)
    return bytes([0xFF, 0xFE]) + bytes(p) + bytes([cs])


def stream_out(frames, path, seconds):
    n = int(seconds * RATE) if seconds else len(frames)
    with open(path, 'wb') as f:
        for i in range(n):
            f.write(encode(frames[i % len(frames)]))


def serve_pty(frames, link):
    master, slave = os.openpty()
    tty.setraw(slave)
    name = os.ttyname(slave)
    os.close(slave)  # the master sees a hang-up until the program opens the port
    if os.path.lexists(link):
        os.unlink(link)
    os.symlink(name, link)
    print('recorder on %s -> %s' % (link, name), flush=True)

    def stop(*_):
        try:
            os.unlink(link)
        except OSError:
            pass
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    poller = select.poll()
    poller.register(master, select.POLLIN)
    pos = 0
    sent = 0
    start = None
    back = bytearray()  # bytes written into the port, on their way back
    back_clock = time.monotonic()
    while True:
        events = dict(poller.poll(5))
        ev = events.get(master, 0)
        if ev & select.POLLHUP:
            start = None  # port closed: stop the clock, keep the place in the record
            time.sleep(0.02)
            continue
        if ev & select.POLLIN:
            try:
                back += os.read(master, 65536)  # loop-back plug, at the recorder's byte rate
            except OSError:
                pass
        now = time.monotonic()
        n = min(len(back), int((now - back_clock) * RATE * 13))
        if not back or n > 0:
            back_clock = now
        if n > 0:
            try:
                del back[:os.write(master, bytes(back[:n]))]
            except OSError:
                pass
        if frames is None:
            continue
        if start is None:
            start, sent = now, 0
        due = int((now - start) * RATE) - sent
        if due > 0:
            chunk = bytearray()
            for _ in range(due):
                chunk += encode(frames[pos])
                pos = (pos + 1) % len(frames)
            try:
                os.write(master, chunk)
            except OSError:
                start = None
                continue
            sent += due


def main():
    ap = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    ap.add_argument('--record', help='record (*.ecg) to play, over and over')
    ap.add_argument('--link', help='path of the symlink to the pseudo-terminal (the port name)')
    ap.add_argument('--silent', action='store_true', help='recorder switched off: the port is there, no frames')
    ap.add_argument('--stream-out', help='write the frame stream to this file and exit')
    ap.add_argument('--seconds', type=float, help='length of --stream-out (default: the record once)')
    a = ap.parse_args()
    frames = None if a.silent else read_record(a.record) if a.record else None
    if a.stream_out:
        if frames is None:
            ap.error('--stream-out needs --record')
        stream_out(frames, a.stream_out, a.seconds)
        return
    if not a.link or (frames is None and not a.silent):
        ap.error('--link and --record (or --silent) are needed')
    serve_pty(frames, a.link)


if __name__ == '__main__':
    main()
