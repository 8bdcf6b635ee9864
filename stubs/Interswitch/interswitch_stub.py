#!/usr/bin/env python3
# Stand-in for the payment switch's HTTP API (JSON) that InterswitchAppService calls. Every request must carry the
# switch's signature: Authorization "InterswitchAuth <base64 client id>", Timestamp (unix seconds, within five
# minutes), Nonce, and Signature = base64(SHA-512("METHOD&<url-encoded url>&timestamp&nonce&clientId&secret"
# [, for transfers, "&nonce&sourceAccount&amount"])); a request that fails the check is refused with 401.
#   POST /api/v1/pwm/tokens                 a paycode: a token computed from the reference and amount
#   GET  /api/v1/wallet/transactions        the wallet's providers (banks and mobile money)
#   POST /api/v1/wallet/transactions        a transfer from the society's wallet to a provider's account
#   GET  /api/v1/wallet/transactions/<ref>  a transfer's status
#   python3 stubs/Interswitch/interswitch_stub.py [--port 8093] [--paycode-client ID:SECRET] [--autopay-client ID:SECRET] [--wallet ACCOUNT]
import argparse, base64, hashlib, http.server, json, re, string, threading, time
from datetime import datetime
from decimal import Decimal, InvalidOperation
from urllib.parse import urlparse

PROVIDERS = [{"code": "KCB", "name": "KCB Bank", "category": "BANK"},
             {"code": "EQUITY", "name": "Equity Bank", "category": "BANK"},
             {"code": "MPESA", "name": "M-Pesa", "category": "MOBILE"}]
TRANSFERS = {}
LOCK = threading.Lock()
UNRESERVED = set(string.ascii_letters + string.digits + "-_.!*()")


def url_encode(text, hex_case):
    out = []
    for ch in text:
        if ch in UNRESERVED:
            out.append(ch)
        elif ch == " ":
            out.append("+")
        else:
            out.extend(("%%%02X" if hex_case == "upper" else "%%%02x") % b for b in ch.encode("utf-8"))
    return "".join(out)


def amount_text(amount):
    try:
        return str(Decimal(str(amount)))
    except InvalidOperation:
        return "0"


class Handler(http.server.BaseHTTPRequestHandler):
    def verify(self, method, body):
        clients = self.server.clients
        try:
            client_id = base64.b64decode((self.headers.get("Authorization") or "").replace("InterswitchAuth ", "", 1)).decode()
            timestamp = int(self.headers.get("Timestamp"))
        except (ValueError, TypeError):
            return False
        if client_id not in clients or abs(time.time() - timestamp) > 300:
            return False
        nonce = self.headers.get("Nonce") or ""
        url = "http://%s%s" % (self.headers.get("Host"), self.path)
        for hex_case in ("upper", "lower"):
            cipher = "%s&%s&%s&%s&%s&%s" % (method, url_encode(url, hex_case), timestamp, nonce, client_id, clients[client_id])
            if method == "POST" and self.path.startswith("/api/v1/wallet/"):
                cipher += "&%s&%s&%s" % (nonce, body.get("walletAccount"), amount_text(body.get("amount")))
            if base64.b64encode(hashlib.sha512(cipher.encode()).digest()).decode() == self.headers.get("Signature"):
                return True
        return False

    def route(self, method, body):
        path = urlparse(self.path).path.rstrip("/")
        if path == "/api/v1/pwm/tokens" and method == "POST":
            amount = amount_text(body.get("amount"))
            if not body.get("transactionRef") or Decimal(amount) <= 0:
                return 400, {"responseCode": "12", "responseMessage": "A reference and a positive amount are required"}
            token = int(hashlib.sha256(("%s:%s" % (body["transactionRef"], amount)).encode()).hexdigest(), 16) % 10 ** 10
            return 200, {"transactionRef": body["transactionRef"], "amount": amount, "payWithMobileToken": "%010d" % token,
                         "tokenLifeTimeInMinutes": body.get("tokenLifeTimeInMinutes")}
        if path == "/api/v1/wallet/transactions" and method == "GET":
            return 200, {"providers": PROVIDERS}
        if path == "/api/v1/wallet/transactions" and method == "POST":
            return self.transfer(body)
        match = re.fullmatch(r"/api/v1/wallet/transactions/([^/]+)", path)
        if match and method == "GET":
            if match.group(1) not in TRANSFERS:
                return 404, {"responseCode": "25", "responseMessage": "Transaction %s not found" % match.group(1)}
            return 200, {"transaction": TRANSFERS[match.group(1)]}
        return 404, {"responseMessage": "no route for %s %s" % (method, path)}

    def transfer(self, body):
        provider = next((p for p in PROVIDERS if p["code"] == body.get("provider")), None)
        amount = amount_text(body.get("amount"))
        if body.get("walletAccount") != self.server.args.wallet:
            return 400, {"responseCode": "52", "responseMessage": "Unknown source wallet %s" % body.get("walletAccount")}
        if provider is None:
            return 400, {"responseCode": "31", "responseMessage": "Unknown provider %s" % body.get("provider")}
        receiver = body.get("receiverAccount") or ""
        pattern = r"2547\d{8}" if provider["category"] == "MOBILE" else r"\d{6,16}"
        if not re.fullmatch(pattern, receiver) or Decimal(amount) <= 0:
            return 400, {"responseCode": "14", "responseMessage": "Invalid account %s or amount %s" % (receiver, amount)}
        if body.get("reference") in TRANSFERS:
            return 409, {"responseCode": "26", "responseMessage": "Duplicate reference %s" % body.get("reference")}
        TRANSFERS[body["reference"]] = {"reference": body["reference"], "amount": amount, "provider": provider["code"], "receiverAccount": receiver,
                                        "status": "SUCCESSFUL", "responseCode": "00", "transactionDate": datetime.now().isoformat(timespec="seconds")}
        return 200, {"reference": body["reference"], "amount": amount, "status": "SUCCESSFUL", "responseCode": "00",
                     "responseMessage": "Sent %s to %s %s" % (amount, provider["name"], receiver)}

    def serve(self, method):
        length = int(self.headers.get("Content-Length") or 0)
        try:
            body = json.loads(self.rfile.read(length)) if length else {}
        except ValueError:
            body = {}
        with LOCK:
            status, payload = self.route(method, body) if self.verify(method, body) else (401, {"responseCode": "401", "responseMessage": "Invalid signature"})
        data = json.dumps(payload).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.serve("GET")

    def do_POST(self):
        self.serve("POST")

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8093)
    parser.add_argument("--paycode-client", default="paycode:paycode-secret")
    parser.add_argument("--autopay-client", default="autopay:autopay-secret")
    parser.add_argument("--wallet", default="1000200030")
    args = parser.parse_args()
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.args = args
    server.clients = dict(c.split(":", 1) for c in (args.paycode_client, args.autopay_client))
    server.serve_forever()
