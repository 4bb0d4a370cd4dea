#!/usr/bin/env python3
# Stand-in for the maker's update site: serves www/ over HTTPS, i.e. the version file and downloads under the
# program's bdDownloadURL (src/App.config: https://127.0.0.1/unite) and the /intro/index.html page that
# UpdateManager.CanFetchFromUrl fetches. Usage: serve.py ADDRESS PORT PEM [DIR] (certificate and key in one PEM file;
# DIR: the folder served, www/ by default; stubs/run-standins serves a copy with the built release program added).
import functools, http.server, os, ssl, sys

address, port, pem = sys.argv[1], int(sys.argv[2]), sys.argv[3]
www = sys.argv[4] if len(sys.argv) > 4 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")
server = http.server.ThreadingHTTPServer((address, port), functools.partial(http.server.SimpleHTTPRequestHandler, directory=www))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(pem)
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
