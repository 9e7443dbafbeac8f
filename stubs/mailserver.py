#!/usr/bin/env python3
"""STAND-IN mail server for local runs and tests only (not a real mail service).

SMTP (default 127.0.0.1:2525) and POP3 (default 127.0.0.1:1110), plain text, any login accepted.
Each message received over SMTP is kept as one file <dir>/<time>-<n>.eml; POP3 serves those files as the
mailbox, and a message marked with DELE is deleted at QUIT.
Usage: python3 mailserver.py [--dir run/mail] [--smtp 2525] [--pop3 1110]
"""
import argparse, base64, itertools, os, socketserver, threading, time

COUNTER = itertools.count(1)
LOCK = threading.Lock()


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


class Handler(socketserver.StreamRequestHandler):
    def send(self, line):
        self.wfile.write(line.encode("utf-8", "replace") + b"\r\n")
        self.wfile.flush()

    def line(self):
        raw = self.rfile.readline(1 << 20)
        if not raw:
            raise EOFError
        return raw.rstrip(b"\r\n").decode("utf-8", "replace")


class Smtp(Handler):
    def handle(self):
        self.send("220 localhost stand-in ESMTP")
        sender, rcpts = None, []
        try:
            while True:
                cmd = self.line()
                verb = cmd.split(" ", 1)[0].upper()
                arg = cmd[len(verb):].strip()
                if verb == "EHLO":
                    for l in ("250-localhost", "250-8BITMIME", "250-SIZE 52428800", "250-AUTH PLAIN LOGIN", "250-AUTH=PLAIN LOGIN", "250 OK"):
                        self.send(l)
                elif verb == "HELO":
                    self.send("250 localhost")
                elif verb == "AUTH":
                    parts = arg.split()
                    mech = parts[0].upper() if parts else ""
                    if mech == "PLAIN":
                        if len(parts) < 2:
                            self.send("334 ")
                            self.line()
                    elif mech == "LOGIN":
                        if len(parts) < 2:
                            self.send("334 " + base64.b64encode(b"Username:").decode())
                            self.line()
                        self.send("334 " + base64.b64encode(b"Password:").decode())
                        self.line()
                    else:
                        self.send("504 Unrecognized authentication type")
                        continue
                    self.send("235 Authentication successful")
                elif verb == "MAIL":
                    sender, rcpts = (arg.split(":", 1)[-1].split() or [""])[0], []
                    self.send("250 OK")
                elif verb == "RCPT":
                    rcpts.append((arg.split(":", 1)[-1].split() or [""])[0])
                    self.send("250 OK")
                elif verb == "DATA":
                    if sender is None or not rcpts:
                        self.send("503 Need MAIL and RCPT first")
                        continue
                    self.send("354 End data with <CR><LF>.<CR><LF>")
                    lines = []
                    while True:
                        raw = self.rfile.readline(1 << 20)
                        if not raw or raw.rstrip(b"\r\n") == b".":
                            break
                        lines.append(raw[1:] if raw.startswith(b"..") else raw)
                    name = "%s-%06d.eml" % (time.strftime("%Y%m%d%H%M%S"), next(COUNTER))
                    path = os.path.join(self.server.dir, name)
                    with open(path + ".tmp", "wb") as f:
                        f.write(b"".join(l.rstrip(b"\r\n") + b"\r\n" for l in lines))
                    os.replace(path + ".tmp", path)
                    print("smtp: %s -> %s stored as %s" % (sender, ", ".join(rcpts), name), flush=True)
                    sender, rcpts = None, []
                    self.send("250 OK queued as " + name)
                elif verb == "RSET":
                    sender, rcpts = None, []
                    self.send("250 OK")
                elif verb == "NOOP":
                    self.send("250 OK")
                elif verb == "QUIT":
                    self.send("221 Bye")
                    return
                else:
                    self.send("502 Command not implemented")
        except (EOFError, ConnectionError):
            pass


class Pop3(Handler):
    def handle(self):
        self.send("+OK stand-in POP3 ready")
        box, deleted, authed = [], set(), False
        try:
            while True:
                cmd = self.line().split()
                if not cmd:
                    continue
                verb, args = cmd[0].upper(), cmd[1:]
                if verb == "CAPA":
                    for l in ("+OK", "USER", "UIDL", "TOP", "."):
                        self.send(l)
                elif verb == "USER":
                    self.send("+OK")
                elif verb == "PASS":
                    with LOCK:
                        box = sorted(f for f in os.listdir(self.server.dir) if f.endswith(".eml"))
                    authed = True
                    self.send("+OK %d messages" % len(box))
                elif verb == "QUIT":
                    with LOCK:
                        for i in deleted:
                            try:
                                os.remove(os.path.join(self.server.dir, box[i]))
                            except FileNotFoundError:
                                pass
                    self.send("+OK Bye")
                    return
                elif not authed:
                    self.send("-ERR authenticate first")
                elif verb in ("STAT", "LIST", "UIDL", "RETR", "TOP", "DELE"):
                    self.mailbox(verb, args, box, deleted)
                elif verb == "NOOP":
                    self.send("+OK")
                elif verb == "RSET":
                    deleted.clear()
                    self.send("+OK")
                else:
                    self.send("-ERR unknown command")
        except (EOFError, ConnectionError):
            pass

    def mailbox(self, verb, args, box, deleted):
        live = [i for i in range(len(box)) if i not in deleted]
        size = lambda i: os.path.getsize(os.path.join(self.server.dir, box[i]))
        if verb == "STAT":
            self.send("+OK %d %d" % (len(live), sum(size(i) for i in live)))
            return
        if not args and verb in ("LIST", "UIDL"):
            self.send("+OK")
            for i in live:
                self.send("%d %s" % (i + 1, size(i) if verb == "LIST" else box[i][:-4]))
            self.send(".")
            return
        try:
            i = int(args[0]) - 1
            assert i in live
        except (ValueError, IndexError, AssertionError):
            self.send("-ERR no such message")
            return
        if verb == "LIST":
            self.send("+OK %d %d" % (i + 1, size(i)))
        elif verb == "UIDL":
            self.send("+OK %d %s" % (i + 1, box[i][:-4]))
        elif verb == "DELE":
            deleted.add(i)
            self.send("+OK deleted")
        else:
            with open(os.path.join(self.server.dir, box[i]), "rb") as f:
                data = f.read().split(b"\r\n")
            if data and data[-1] == b"":
                data.pop()
            if verb == "TOP":
                end = data.index(b"") if b"" in data else len(data)
                data = data[:end + 1 + int(args[1] if len(args) > 1 else 0)]
            self.send("+OK")
            for l in data:
                self.wfile.write((b"." + l if l.startswith(b".") else l) + b"\r\n")
            self.send(".")


def main():
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument("--dir", default="run/mail")
    p.add_argument("--smtp", type=int, default=2525)
    p.add_argument("--pop3", type=int, default=1110)
    a = p.parse_args()
    os.makedirs(a.dir, exist_ok=True)
    servers = []
    for port, handler in ((a.smtp, Smtp), (a.pop3, Pop3)):
        s = Server(("127.0.0.1", port), handler)
        s.dir = a.dir
        servers.append(s)
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print("mail stand-in: SMTP 127.0.0.1:%d, POP3 127.0.0.1:%d, mailbox %s" % (a.smtp, a.pop3, a.dir), flush=True)
    threading.Event().wait()


if __name__ == "__main__":
    main()
