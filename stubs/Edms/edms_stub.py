#!/usr/bin/env python3
# Stand-in for the document-management (EDMS) SOAP web service that EdmsProxyService calls through
# IntegrationSoapClient. It answers the one operation the code calls, Get_Document_Preview_Link_By_DocTree_Id
# (SOAP 1.1, namespace http://tempuri.org/), from its input: with the account it is started with, a positive
# document tree id gets a preview link built from that id (and the original-document flag); other input gets an
# error message in perr_msg, as the service does.
#   python3 stubs/Edms/edms_stub.py [--port 8091] [--user edms] [--password edms]
import argparse, hashlib, http.server, xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

TEMPURI = "http://tempuri.org/"
OPERATION = "Get_Document_Preview_Link_By_DocTree_Id"


def preview_link(args, body):
    def field(name):
        node = body.find("{%s}%s" % (TEMPURI, name))
        return (node.text or "").strip() if node is not None else ""

    if field("username_enc") != args.user or field("password_enc") != args.password:
        return "", "Invalid user name or password."
    try:
        doc_tree_id = int(field("pDocTree_Id"))
    except ValueError:
        doc_tree_id = 0
    if doc_tree_id <= 0:
        return "", "Document tree id %s was not found." % field("pDocTree_Id")
    original = 1 if field("pDownload_original_Doc").lower() == "true" else 0
    token = hashlib.sha1(("%s:%d:%d" % (args.user, doc_tree_id, original)).encode()).hexdigest()[:16]
    return "http://127.0.0.1:%d/Preview.aspx?docTreeId=%d&original=%d&token=%s" % (args.port, doc_tree_id, original, token), ""


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        request = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            envelope = ET.fromstring(request)
            body = envelope.find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
        except (ET.ParseError, TypeError, IndexError):
            return self.reply(400, "Bad SOAP request")
        if body.tag != "{%s}%s" % (TEMPURI, OPERATION):
            return self.reply(500, "Operation %s is not served here" % body.tag)
        result, error = preview_link(self.server.args, body)
        self.reply(200, '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                        '<soap:Body><%sResponse xmlns="%s"><%sResult>%s</%sResult><perr_msg>%s</perr_msg></%sResponse></soap:Body></soap:Envelope>'
                   % (OPERATION, TEMPURI, OPERATION, escape(result), OPERATION, escape(error), OPERATION))

    def reply(self, status, text):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8091)
    parser.add_argument("--user", default="edms")
    parser.add_argument("--password", default="edms")
    server = http.server.ThreadingHTTPServer(("127.0.0.1", parser.parse_args().port), Handler)
    server.args = parser.parse_args()
    server.serve_forever()
