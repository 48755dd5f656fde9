#!/usr/bin/python3
"""Stand-in for the clinic's web service CommunicationService (service.asmx) that
ECG/WebReference/Reference.cs calls: SOAP 1.1, document/literal, namespace
http://tempuri.org/. Only SetFile(userID, passw, fileName, data base64, size) -> response is
answered: it checks the account given on the command line, stores the file under its name in
the folder, and answers with an empty <response/> on success or the error text.
Run with Debian's python3: /usr/bin/python3 stubs/soap_service.py --folder DIR --user U
--password P [--port N] (127.0.0.1 only; port 0 picks a free one). The first line printed is
the service URL."""
import argparse
import base64
import os
import sys
import xml.etree.ElementTree as ET
from http.server import HTTPServer, BaseHTTPRequestHandler
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"


def set_file(args, req):
    def get(name):
        node = req.find("{%s}%s" % (NS, name))
        return (node.text or "") if node is not None else ""
    if get("userID") != args.user or get("passw") != args.password:
        return "Доступ запрещён: неверное имя пользователя или пароль"
    name = os.path.basename(get("fileName").replace("\\", "/"))
    if not name:
        return "Не задано имя файла"
    try:
        data = base64.b64decode(get("data"), validate=True)
        size = int(get("size"))
    except ValueError:
        return "Неверные данные файла"
    if size != len(data):
        return "Размер файла %s не совпадает: %d вместо %d" % (name, len(data), size)
    with open(os.path.join(args.folder, name), "wb") as f:
        f.write(data)
    print("stored", name, len(data), flush=True)
    return ""


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        action = self.headers.get("SOAPAction", "").strip('"')
        try:
            req = ET.fromstring(body).find("{%s}Body/{%s}SetFile" % (SOAP, NS))
        except ET.ParseError:
            req = None
        if action != NS + "SetFile" or req is None:
            self.answer(500, '<soap:Fault><faultcode>soap:Client</faultcode><faultstring>'
                        'Неизвестный запрос</faultstring></soap:Fault>')
            return
        text = set_file(self.server.args, req)
        self.answer(200, '<SetFileResponse xmlns="%s"><response>%s</response></SetFileResponse>'
                    % (NS, escape(text)))

    def answer(self, code, inner):
        out = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s'
               '</soap:Body></soap:Envelope>' % (SOAP, inner)).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(out)))
        self.end_headers()
        self.wfile.write(out)

    def log_message(self, fmt, *a):
        sys.stderr.write("soap_service: " + fmt % a + "\n")


def main():
    p = argparse.ArgumentParser()
    p.add_argument("--folder", required=True)
    p.add_argument("--user", required=True)
    p.add_argument("--password", required=True)
    p.add_argument("--port", type=int, default=8731)
    args = p.parse_args()
    os.makedirs(args.folder, exist_ok=True)
    server = HTTPServer(("127.0.0.1", args.port), Handler)
    server.args = args
    print("http://127.0.0.1:%d/hl7gate/service.asmx" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
