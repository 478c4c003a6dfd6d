#!/usr/bin/env python3
# Stands in for the game's analytics server (the fixed address in src/Analytics.cs).
#   Login:   GET  <base>sec/?p=<platform>&v=<build>&i=<device id>&c=<check>
#            The check is verified as the client builds it (Analytics.GetCheck); the answer is the
#            JSON the client parses (id, userid, check, key, l), or "error". The client always
#            parses "l" (its trial end level; values outside 1..3 are ignored): "0" sets nothing,
#            so the game keeps its own value.
#   Reports: POST <base><page>/?i=<userid>&k=<key>&c=<check> with form fields (setsystem,
#            setstartlevel, setcheckpoint, setdeath, setincover, setlevelcomplete, setgamepad...).
#            A report from a logged-in user is kept as one JSON line in the output file and
#            answered "ok"; anything else gets 403 "error".
# Start:  python3 stubs/AnalyticsServer/analytics_server.py [--port 8089] [--out analytics-reports.jsonl]
# then run the game with GAME_ANALYTICS_URL=http://127.0.0.1:8089/  (port 0 picks a free port;
# the first line printed is the address).
import argparse
import json
import secrets
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

sessions = {}  # userid -> (key, check)
users = {}     # device id -> userid
lock = threading.Lock()


def check_ok(text, check):
    """Parts 2 and 4 of the check are checksum * 2 + 34 and checksum * 3 + 87, where the
    checksum adds the codes of the text's characters between 1 and 255."""
    parts = check.split("-")
    if len(parts) != 5 or not all(p.isdigit() for p in parts):
        return False
    checksum = sum(ord(c) for c in text if 0 < ord(c) < 256)
    return int(parts[1]) == checksum * 2 + 34 and int(parts[3]) == checksum * 3 + 87


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, text):
        body = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        if url.path.strip("/") != "sec":
            return self.answer(404, "error")
        device, version, platform = q.get("i", ""), q.get("v", ""), q.get("p", "")
        if not device or not check_ok(device + version + platform, q.get("c", "")):
            return self.answer(200, "error")
        with lock:
            userid = users.setdefault(device, str(len(users) + 1))
            key, check = secrets.token_hex(8), secrets.token_hex(8)
            sessions[userid] = (key, check)
        login = {"id": secrets.token_hex(4), "userid": userid, "check": check, "key": key, "l": "0"}
        self.answer(200, json.dumps(login))

    def do_POST(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8"), keep_blank_values=True).items()}
        userid = q.get("i", "")
        with lock:
            if sessions.get(userid) != (q.get("k"), q.get("c")):
                return self.answer(403, "error")
            report = {"time": time.time(), "page": url.path.strip("/"), "userid": userid, "fields": form}
            with open(self.server.out, "a", encoding="utf-8") as f:
                f.write(json.dumps(report, ensure_ascii=False) + "\n")
        self.answer(200, "ok")

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description="Stand-in analytics server for the game.")
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=8089)
    parser.add_argument("--out", default="analytics-reports.jsonl", help="file the reports are appended to")
    args = parser.parse_args()
    server = ThreadingHTTPServer((args.host, args.port), Handler)
    server.out = args.out
    print("http://%s:%d/" % (args.host, server.server_address[1]), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
