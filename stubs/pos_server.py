# Stand-in for the two servers the program talks to and that can't be reached from here: the
# public-address service (GET /checkip answers the caller's address) and the POS back end
# (POST sam/controller/getfunctionmgmt.php?AjaxRequest=62 keeps the latest pipadd for each fps).
# Usage: python3 stubs/pos_server.py [port]   (serves on 127.0.0.1, default port 8090)
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

addresses = {}  # fps -> latest pipadd


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body, content_type="application/json"):
        data = body.encode()
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        if self.path == "/checkip":
            self.answer(200, self.client_address[0] + "\n", "text/plain")
        else:
            self.answer(404, json.dumps({"error": "not found"}))

    def do_POST(self):
        if self.path != "/sam/controller/getfunctionmgmt.php?AjaxRequest=62":
            return self.answer(404, json.dumps({"error": "not found"}))
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        except ValueError:
            return self.answer(400, json.dumps({"error": "body is not JSON"}))
        fps = body.get("fps") if isinstance(body, dict) else None
        pipadd = body.get("pipadd") if isinstance(body, dict) else None
        if not fps or not pipadd:
            return self.answer(400, json.dumps({"error": "fps and pipadd are required"}))
        addresses[fps] = pipadd
        self.answer(200, json.dumps({"status": "ok", "fps": fps, "pipadd": addresses[fps]}))


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8090
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
