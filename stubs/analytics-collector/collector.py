# Stands in for the analytics service that 001's LogAnalyticsAppender posts its hits to: an HTTP
# listener on 127.0.0.1 that prints each hit it receives, one line each, with its fields.
# Usage: python3 stubs/analytics-collector/collector.py [port]   (port 8089 when left out)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl


class Collector(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        print("hit " + " ".join("%s=%s" % field for field in parse_qsl(body)), flush=True)
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def log_message(self, format, *args):
        pass


HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8089), Collector).serve_forever()
