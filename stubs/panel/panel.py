#!/usr/bin/env python3
"""Stand-in for the serial/WiFi touch-screen panel (the hardware the designer downloads to).

It replaces the real panel for comsync (serial ROM sync and firmware upgrade) and wificmd
(WiFi ROM download, compare-download and firmware upgrade). It holds a flash image of the
model's size (0xFF when blank) and answers the program's commands from it. Written from the
callers in src/ (comsync.cs, syncrom.cs, wificmd.cs); Python 3 stdlib only.

Usage:
  panel.py [--serial] [--wifi 127.0.0.1:8081] [--phd NA] [--ver 5] [--mem 8] [--uid ID16]
           [--tf 1] [--flash FILE]
      --serial  open a pseudo-terminal; its slave path (for the 串口号 box) is the first line
                of stdout. Open it from Mono's SerialPort with LD_PRELOAD=ptyfix.so.
      --wifi    serve GET /go?cmd=run&code=<GBK %-escaped statements> and GET /state (JSON)
                on ADDR:PORT (use it as the program's pingip).
      --phd     model code (N* models: ROM from flash byte 196608, P* models: from 0).
      --ver     firmware version the panel reports (decimal or 0x hex).
      --mem     flash size in MiB.  --flash FILE keeps the flash in FILE (mmap'd; a file of
                another size is re-created blank), else it is kept in memory.
  panel.py firmware OUT [--phd NA] [--ver 6] [--len 8192]
      write a stand-in firmware file: LE uint32 at 4 = phd chars (low two bytes), at 8 = version,
      at 12 = payload length; payload (0xFF, with a short text at its start) from byte 256.

Serial page N (rcpg, bup) is flash[rombase + N*4096], i.e. rom.bin bytes N*4096..N*4096+4095;
rcpg(first,count) answers pages first..first+count-1. rom_work answers one character per 32 KB
block of the ROM area (flash from rombase). A mode-131 file (the TF card) is installed at once,
as the panel would on restart: its header sets the version, its payload the firmware.
"""
import argparse, functools, hashlib, json, mmap, operator, os, re, struct, sys, threading
import tty, urllib.parse, urllib.request
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PHDATTR = 0x56772774  # attribute word wificmd expects from a genuine panel
BLOCK = 32768         # block size of rom_work / mode 132 masks


def get_crc(page):
    """syncrom.GetCrc: XOR of the 1024 LE words plus their wrapping sum, low 30 bits."""
    words = struct.unpack("<1024I", page)
    return (functools.reduce(operator.xor, words) + sum(words)) & 0x3FFFFFFF


def get_crc2(page):
    """syncrom.GetCrc2 (t = rotl5(t) ^ byte over 4096 bytes). The step is linear, so byte i ends
    up rotated left by 5*(4095-i) mod 32 bits; bytes with the same i mod 32 share a rotation and
    are XOR-ed together first."""
    x = 0
    for j in range(0, 4096, 32):
        x ^= int.from_bytes(page[j:j + 32], "big")
    col = x.to_bytes(32, "big")
    t = 0
    for k in range(32):
        r = (5 * (4095 - k)) % 32
        v = col[k]
        t ^= ((v << r) | (v >> (32 - r))) & 0xFFFFFFFF
    return t


def split_outside_quotes(s, sep):
    parts, cur, q = [], "", False
    for c in s:
        if c == '"':
            q = not q
        if c == sep and not q:
            parts.append(cur)
            cur = ""
        else:
            cur += c
    parts.append(cur)
    return parts


def parse_stmt(stmt):
    m = re.match(r"\s*(\w+)\s*\((.*)\)\s*$", stmt, re.S)
    if not m:
        return None, []
    args = [a.strip() for a in split_outside_quotes(m.group(2), ",")] if m.group(2).strip() else []
    return m.group(1), [a[1:-1] if len(a) >= 2 and a[0] == a[-1] == '"' else a for a in args]


def num(s):
    s = s.strip()
    return int(s, 16) if s.lower().startswith("0x") else int(s)


class Panel:
    def __init__(self, a):
        self.phd, self.ver, self.uid, self.tf = a.phd, a.ver & 0xFFFFFFFF, a.uid, a.tf
        self.fwinfo = ord(a.phd[0]) | ord(a.phd[1]) << 8
        self.size = a.mem * 1024 * 1024
        self.rombase = 0 if a.phd[0] == "P" else 196608
        if a.flash:
            if not os.path.exists(a.flash) or os.path.getsize(a.flash) != self.size:
                with open(a.flash, "wb") as f:
                    f.write(b"\xff" * self.size)
            self._f = open(a.flash, "r+b")
            self.flash = mmap.mmap(self._f.fileno(), self.size)
        else:
            self.flash = bytearray(b"\xff" * self.size)
        self.firmware = b""   # mode 130 image
        self.tffile = b""     # mode 131 file on the TF card
        self.staged = b""     # mode 129 copy compared by rom_work
        self.mask = ""        # wifiup_addstr text
        self.regcode = ""
        self.pages_ok = self.pages_bad = 0
        self.lock = threading.Lock()

    def page(self, pg):
        o = self.rombase + pg * 4096
        return bytes(self.flash[o:o + 4096]) if o + 4096 <= self.size else None

    def sysinfo(self):
        return "%s sysinfo %08X mem=%dM" % (self.phd, self.ver, self.size // 1048576)

    def fetch(self, url):
        opener = urllib.request.build_opener(urllib.request.ProxyHandler({}))
        with opener.open(url, timeout=20) as r:
            return r.read()

    def run(self, name, args):
        """One statement; returns its answer (no line end)."""
        if name == "sysinfo":
            return self.sysinfo()
        if name == "getsn":
            return "[S03:%s%s]" % (self.uid, self.phd)
        if name == "rcpg":
            # rcpg(first, count): comsync asks rcpg(2, pgs - 2) and compares pages 2..pgs-1.
            first, count = num(args[0]), num(args[1])
            out = ""
            for pg in range(first, first + count):
                p = self.page(pg)
                if p is not None:
                    out += "%X:%X-%X|" % (pg, get_crc(p), get_crc2(p))
            return "=" + out + "="
        if name == "setfirver":
            self.fwinfo, self.ver = num(args[0]) & 0xFFFFFFFF, num(args[1]) & 0xFFFFFFFF
            return "OK:setfirver %08X %08X" % (self.fwinfo, self.ver)
        if name == "regmcu":
            self.regcode = args[0] if args else ""
            return "OK:regmcu %d" % len(self.regcode)
        if name == "wifi_getinfo":
            return "%X|%X|%X|%X|%d" % (PHDATTR, self.fwinfo, self.ver, len(self.firmware), self.tf)
        if name == "wifiup_clear":
            self.mask = ""
            return "OK:wifiup_clear"
        if name == "wifiup_addstr":
            self.mask += args[1] if len(args) > 1 else ""
            return "OK:wifiup_addstr %d" % len(self.mask)
        if name == "rom_work":
            # One character per 32 KB block of the ROM area; blocks past the staged copy are '0'.
            out = ""
            for i in range(0, self.size - self.rombase, BLOCK):
                blk = self.staged[i:i + BLOCK]
                o = self.rombase + i
                out += "0" if bytes(self.flash[o:o + len(blk)]) == blk else "1"
            return out
        if name == "wifi_httpdnbin":
            url, addr, ln, mode = args[0], num(args[1]), num(args[2]), num(args[3])
            try:
                data = self.fetch(url)
            except Exception as e:
                return "ERR:download failed %s" % e
            if mode == 128:      # ROM into flash at addr
                d = data[:ln][:max(0, self.size - addr)]
                self.flash[addr:addr + len(d)] = d
            elif mode == 129:    # staged copy; the program gives its length in 512-byte units
                d = self.staged = data[:ln * 512]
            elif mode == 130:    # panel firmware
                d = self.firmware = data[:ln]
            elif mode == 131:    # firmware file on the TF card (header and payload as firmware<gjwb>.bin);
                d = self.tffile = data[:ln]   # the panel installs it on restart: done here at once
                if len(d) >= 256:
                    self.fwinfo, self.ver, n = struct.unpack_from("<III", d, 4)
                    self.firmware = d[256:256 + n]
            elif mode == 132:    # only the 32 KB blocks marked '1' in the mask, into flash at addr
                n = 0
                for i, c in enumerate(self.mask):
                    blk = data[i * BLOCK:(i + 1) * BLOCK][:max(0, self.size - addr - i * BLOCK)]
                    if c == "1" and blk:
                        o = addr + i * BLOCK
                        self.flash[o:o + len(blk)] = blk
                        n += len(blk)
                return "OK:132,%d,%d bytes,%d blocks" % (addr, n, self.mask.count("1"))
            else:
                return "ERR:bad mode %d" % mode
            return "OK:%d,%d,%d bytes" % (mode, addr, len(d))
        return "ERR:unknown command"

    def state(self):
        h = lambda b: hashlib.sha1(b).hexdigest()
        return {"phd": self.phd, "ver": self.ver, "ver_hex": "%08X" % self.ver,
                "fwinfo": self.fwinfo, "mem": self.size, "rombase": self.rombase,
                "flash_sha1": h(self.flash), "flash_md5": hashlib.md5(self.flash).hexdigest(),
                "firmware_len": len(self.firmware), "firmware_sha1": h(self.firmware),
                "tf_len": len(self.tffile), "tf_sha1": h(self.tffile),
                "staged_len": len(self.staged), "mask": self.mask, "regcode": self.regcode,
                "pages_ok": self.pages_ok, "pages_bad": self.pages_bad}


def serial_loop(panel, master):
    buf = bytearray()
    upg = None  # (page, crc) while waiting for the 4096 raw bytes after bup

    def send(s):
        os.write(master, s.encode("latin-1"))

    while True:
        buf += os.read(master, 65536)
        while True:
            if upg is not None:
                if len(buf) < 4096:
                    break
                data = bytes(buf[:4096])
                del buf[:4096]
                pg, crc = upg
                upg = None
                with panel.lock:
                    o = panel.rombase + pg * 4096
                    ok = get_crc(data) == crc and 0 <= o and o + 4096 <= panel.size
                    if ok:
                        panel.flash[o:o + 4096] = data
                        panel.pages_ok += 1
                    else:
                        panel.pages_bad += 1
                send("[%s:%d]" % ("UPO" if ok else "UPE", pg))
                continue
            i = buf.find(b"\r")
            if i < 0:
                break
            line = bytes(buf[:i]).decode("latin-1").strip()
            del buf[:i + 1]
            for stmt in split_outside_quotes(line, ";"):
                if not stmt.strip():
                    continue
                name, args = parse_stmt(stmt)
                if name == "bup":
                    upg = (num(args[0]), num(args[1]))
                    send("[UPS:%d]" % upg[0])
                    break
                with panel.lock:
                    try:
                        r = panel.run(name, args)
                    except Exception as e:
                        r = "ERR:%s" % e
                if r.startswith("=") or r.startswith("["):
                    send(r)
                else:
                    send(r + "\r")


class Http(BaseHTTPRequestHandler):
    panel = None

    def do_GET(self):
        u = urllib.parse.urlsplit(self.path)
        if u.path == "/state":
            with self.panel.lock:
                body = json.dumps(self.panel.state(), indent=1)
        elif u.path == "/go":
            q = dict(p.split("=", 1) for p in u.query.split("&") if "=" in p)
            code = urllib.parse.unquote_to_bytes(q.get("code", "")).decode("gbk", "replace")
            out = []
            for stmt in split_outside_quotes(code, ";"):
                if stmt.strip():
                    with self.panel.lock:
                        try:
                            out.append(self.panel.run(*parse_stmt(stmt)))
                        except Exception as e:
                            out.append("ERR:%s" % e)
            body = "".join(out)
        else:
            self.send_error(404)
            return
        b = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(b)))
        self.end_headers()
        self.wfile.write(b)

    def log_message(self, *a):
        pass


def make_firmware(a):
    payload = bytearray(b"\xff" * a.len)
    tag = ("stand-in firmware %s ver %d\n" % (a.phd, a.ver)).encode()[:a.len]
    payload[:len(tag)] = tag
    head = bytearray(256)
    struct.pack_into("<III", head, 4, ord(a.phd[0]) | ord(a.phd[1]) << 8, a.ver, a.len)
    with open(a.out, "wb") as f:
        f.write(head + payload)


def main():
    if len(sys.argv) > 1 and sys.argv[1] == "firmware":
        p = argparse.ArgumentParser(prog="panel.py firmware")
        p.add_argument("out")
        p.add_argument("--phd", default="NA")
        p.add_argument("--ver", type=lambda s: int(s, 0), default=6)
        p.add_argument("--len", type=int, default=8192)
        make_firmware(p.parse_args(sys.argv[2:]))
        return
    p = argparse.ArgumentParser()
    p.add_argument("--serial", action="store_true")
    p.add_argument("--wifi", metavar="ADDR:PORT")
    p.add_argument("--phd", default="NA")
    p.add_argument("--ver", type=lambda s: int(s, 0), default=5)
    p.add_argument("--mem", type=int, default=8)
    p.add_argument("--uid", default="0123456789ABCDEF")
    p.add_argument("--tf", type=int, default=1)
    p.add_argument("--flash")
    a = p.parse_args()
    panel = Panel(a)
    if a.serial:
        master, slave = os.openpty()
        tty.setraw(slave)  # the slave stays open here too, so clients may close and reopen it
        print(os.ttyname(slave), flush=True)
        threading.Thread(target=serial_loop, args=(panel, master), daemon=True).start()
    if a.wifi:
        host, port = a.wifi.rsplit(":", 1)
        Http.panel = panel
        srv = ThreadingHTTPServer((host, int(port)), Http)
        print("http://%s/" % a.wifi, flush=True)
        srv.serve_forever()
    else:
        threading.Event().wait()


if __name__ == "__main__":
    main()
