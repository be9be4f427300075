#!/usr/bin/env python3
"""Stand-in for the web service that DiaWs posts to (its default URL can't be reached here).
Listens on 127.0.0.1 at the port given as its one argument. A POST whose body is JSON gets 200
and a JSON reply with the request's path, the body's item count and the body itself; any other
body gets 400."""
import json, sys
from http.server import BaseHTTPRequestHandler, HTTPServer

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            data = json.loads(body)
        except ValueError:
            self.send_error(400)
            return
        count = len(data) if isinstance(data, (list, dict)) else 1
        reply = json.dumps({"path": self.path, "items": count, "received": data}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
