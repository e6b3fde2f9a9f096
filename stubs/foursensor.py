#!/usr/bin/env python3
# Stand-in for the EdgeWrite four-sensor device and its serial line (not on this machine).
# Opens a pseudo-terminal, links ./COM<PORT> to it and sends each touched corner's EwRegion byte,
# one every 20 ms, for strokes read from standard input, one a line: corners TL TR BL BR, each with
# an optional *N (reports while held, default 5). Usage: python3 stubs/foursensor.py [PORT]
import os
import pty
import sys
import time
import tty

CORNERS = {'TL': 1, 'TR': 2, 'BL': 4, 'BR': 8}

link = 'COM' + (sys.argv[1] if len(sys.argv) > 1 else '3')
master, slave = pty.openpty()
tty.setraw(slave)
if os.path.lexists(link):
    os.remove(link)
# Through /proc: the pty's /dev/pts entry may be out of sight where /dev/ptmx is not that of /dev/pts.
os.symlink('/proc/%d/fd/%d' % (os.getpid(), slave), link)
print('device on ' + link, flush=True)
for line in sys.stdin:
    reports = []
    for word in line.split():
        name, _, count = word.partition('*')
        if name not in CORNERS or not (count or '5').isdigit():
            print('unknown corner: ' + word, file=sys.stderr, flush=True)
            break
        reports += [CORNERS[name]] * int(count or 5)
    else:
        for report in reports:
            os.write(master, bytes([report]))
            time.sleep(0.02)
        time.sleep(1.5)
time.sleep(2)
os.remove(link)
