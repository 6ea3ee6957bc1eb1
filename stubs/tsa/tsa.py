#!/usr/bin/env python3
"""A stand-in timestamp authority for the tests: RFC 3161 over HTTP on 127.0.0.1.

At start it makes a signing key and a self-signed timestamping certificate with the machine's
openssl, writes the certificate (PEM) where --cert-out says, and prints "ready" once it listens.
Each POSTed timestamp query is answered by `openssl ts -reply`. With --user, requests must carry
that user and --password as HTTP basic auth. It is a test stand-in: no real time source, no
certificate chain, no persistence.
"""
import argparse
import base64
import os
import subprocess
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, HTTPServer

parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, required=True)
parser.add_argument("--cert-out", required=True)
parser.add_argument("--user")
parser.add_argument("--password", default="")
args = parser.parse_args()

work = tempfile.mkdtemp(prefix="tsa-")
key, cert, conf = (os.path.join(work, n) for n in ("key.pem", "cert.pem", "tsa.cnf"))
subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", key, "-out", cert,
                "-days", "30", "-subj", "/CN=Stand-in TSA/O=Test", "-addext",
                "extendedKeyUsage=critical,timeStamping"], check=True, capture_output=True)
with open(conf, "w") as f:
    f.write(f"""[ tsa ]
default_tsa = tsa_config
[ tsa_config ]
serial = {work}/serial
crypto_device = builtin
signer_cert = {cert}
signer_key = {key}
signer_digest = sha256
default_policy = 1.2.3.4.1
digests = sha1, sha256, sha384, sha512
accuracy = secs:1
ordering = yes
tsa_name = no
ess_cert_id_chain = no
ess_cert_id_alg = sha256
""")
with open(cert) as src, open(args.cert_out, "w") as dst:
    dst.write(src.read())
expected_auth = "Basic " + base64.b64encode(f"{args.user}:{args.password}".encode()).decode() if args.user else None


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if expected_auth and self.headers.get("Authorization") != expected_auth:
            self.send_response(401)
            self.send_header("WWW-Authenticate", 'Basic realm="tsa"')
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        query = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        with tempfile.TemporaryDirectory(dir=work) as d:
            tsq, tsr = os.path.join(d, "q.tsq"), os.path.join(d, "r.tsr")
            with open(tsq, "wb") as f:
                f.write(query)
            done = subprocess.run(["openssl", "ts", "-reply", "-config", conf, "-queryfile", tsq, "-out", tsr],
                                  capture_output=True)
            if done.returncode != 0:
                self.send_response(400)
                self.send_header("Content-Length", "0")
                self.end_headers()
                return
            with open(tsr, "rb") as f:
                reply = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/timestamp-reply")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, *_):
        pass


server = HTTPServer(("127.0.0.1", args.port), Handler)
print("ready", flush=True)
try:
    server.serve_forever()
except KeyboardInterrupt:
    pass
sys.exit(0)
