#!/usr/bin/env python3
# A local SMTP sink for trying and testing the services' mail: accepts every message on
# 127.0.0.1:<port> (default 2525, as EmailConfig.config names it) and writes each one, as received,
# to <folder>/<n>.eml (default /tmp/torrador-mail). Usage: smtp-sink.py [folder] [port]
import os, socketserver, sys

FOLDER = sys.argv[1] if len(sys.argv) > 1 else "/tmp/torrador-mail"
PORT = int(sys.argv[2]) if len(sys.argv) > 2 else 2525


class Session(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        self.reply("220 smtp-sink")
        for line in self.rfile:
            command = line.decode(errors="replace").strip().upper()
            if command.startswith("DATA"):
                self.reply("354 end with <CRLF>.<CRLF>")
                message = b""
                for data in self.rfile:
                    if data == b".\r\n":
                        break
                    message += data
                name = os.path.join(FOLDER, "%d.eml" % (len(os.listdir(FOLDER)) + 1))
                with open(name + ".part", "wb") as out:
                    out.write(message)
                os.rename(name + ".part", name)
                self.reply("250 queued")
            elif command.startswith("QUIT"):
                self.reply("221 bye")
                return
            else:
                self.reply("250 ok")


os.makedirs(FOLDER, exist_ok=True)
socketserver.TCPServer.allow_reuse_address = True
socketserver.TCPServer(("127.0.0.1", PORT), Session).serve_forever()
