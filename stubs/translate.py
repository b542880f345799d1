#!/usr/bin/env python3
# Stand-in for the Google Translate page that Translator reads, for machines that reach no
# outside host: an HTTP server on 127.0.0.1 (the port on its command line) that the program
# reaches as its http_proxy. GET /translate_t?text=...&langpair=SRC|DST hands the text on to
# Debian's apertium and answers with the translation between the markers Translator cuts at.
import html
import subprocess
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

# Google's language codes as apertium's; apertium detects no language, so auto is read as the
# one installed source language, Spanish
CODES = {"auto": "spa", "es": "spa", "en": "eng"}


class TranslateHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        # a request in proxy form carries the absolute URL, a direct one only the path
        url = urllib.parse.urlsplit(self.path)
        if url.path != "/translate_t":
            self.send_error(404)
            return
        query = urllib.parse.parse_qs(url.query)
        mode = "-".join(CODES.get(code, code) for code in query.get("langpair", [""])[0].split("|"))
        run = subprocess.run(["apertium", "-u", mode], input=query.get("text", [""])[0], capture_output=True, text=True)
        if run.returncode == 0:
            page = "<input type=hidden name=gtrans value=" + html.escape(run.stdout) + "><div id=sug_exp>"
        else:
            # no such pair: apertium's own message, without the markers
            page = html.escape(run.stdout + run.stderr)
        body = ("<html><body>" + page + "</body></html>").encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=UTF-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), TranslateHandler).serve_forever()
