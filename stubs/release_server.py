#!/usr/bin/env python3
# Stand-in for the project's release server on GitHub (update manifest, update files, data packs).
# Serves the files of one folder over HTTP on 127.0.0.1, with byte ranges so that a stopped
# download can resume. Point the launcher and installer at it with
# MGSTT_RELEASES=http://127.0.0.1:<port>/
# Usage: release_server.py <folder> <port> [--cut name=bytes ...] [--log file]
#   --cut: the first request for that file is cut after that many bytes (a dropped connection).
#   --log: each request is appended as "<path> <Range header or ->".
import http.server, os, sys

folder, port = sys.argv[1], int(sys.argv[2])
cuts, log = {}, None
args = sys.argv[3:]
while args:
    if args[0] == "--cut":
        name, n = args[1].rsplit("=", 1)
        cuts[name] = int(n)
    elif args[0] == "--log":
        log = args[1]
    args = args[2:]


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        name = self.path.split("?")[0].lstrip("/")
        path = os.path.join(folder, *name.split("/"))
        rng = self.headers.get("Range")
        if log:
            with open(log, "a") as f:
                f.write("%s %s\n" % (name, rng or "-"))
        if not name or ".." in name.split("/") or not os.path.isfile(path):
            self.send_error(404)
            return
        data = open(path, "rb").read()
        start = 0
        if rng and rng.startswith("bytes="):
            start = int(rng[6:].split("-")[0] or 0)
            if start >= len(data):
                self.send_error(416)
                return
            self.send_response(206)
            self.send_header("Content-Range", "bytes %d-%d/%d" % (start, len(data) - 1, len(data)))
        else:
            self.send_response(200)
        body = data[start:]
        self.send_header("Content-Length", str(len(body)))
        self.send_header("Content-Type", "application/octet-stream")
        self.end_headers()
        if name in cuts:
            body = body[:cuts.pop(name)]
            self.close_connection = True
        self.wfile.write(body)

    def log_message(self, *a):
        pass


http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
