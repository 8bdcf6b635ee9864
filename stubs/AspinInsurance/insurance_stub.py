#!/usr/bin/env python3
# Stand-in for the insurance platform's HTTP API (JSON) that AspinInsuranceAppService calls. It serves the calls
# the code makes and keeps what they send in memory: an OAuth password-grant token for the configured account and
# API client, the partner's product catalogue (read from products.json next to this file), customers, policies
# bought against a product's premium, payments that activate a policy once its premium is paid, claims and claim
# callbacks for known customers. Every /api call needs the token and the partner's guid.
#   python3 stubs/AspinInsurance/insurance_stub.py [--port 8092] [--partner P] [--user U] [--password W] [--client-id C] [--client-secret S]
import argparse, base64, http.server, json, os, re, threading, uuid
from urllib.parse import urlparse, parse_qs

STATE = {"tokens": set(), "customers": {}, "policies": {}, "payments": {}, "claims": {}, "callbacks": {}}
LOCK = threading.Lock()
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "products.json")) as handle:
    PRODUCTS = json.load(handle)


class Handler(http.server.BaseHTTPRequestHandler):
    def route(self, method):
        url = urlparse(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        args = self.server.args
        if url.path == "/oauth/token" and method == "POST":
            expected = "Basic " + base64.b64encode(("%s:%s" % (args.client_id, args.client_secret)).encode()).decode()
            if self.headers.get("Authorization") != expected:
                return 401, {"error": "invalid_client"}
            if query.get("grant_type") != "password" or query.get("username") != args.user or query.get("password") != args.password:
                return 400, {"error": "invalid_grant", "error_description": "Bad credentials"}
            token = uuid.uuid4().hex
            STATE["tokens"].add(token)
            return 200, {"access_token": token, "token_type": "bearer", "expires_in": 3600, "scope": query.get("scope")}
        if not url.path.startswith("/api/"):
            return 404, {"error": "not found"}
        if (self.headers.get("Authorization") or "")[7:] not in STATE["tokens"]:
            return 401, {"error": "invalid_token"}
        body = self.body()
        if query.get("partner", body.get("partner")) != args.partner:
            return 403, {"error": "unknown partner"}
        path = url.path[len("/api/"):]
        if path == "products" and method == "GET":
            return 200, PRODUCTS
        if path == "customers" and method == "POST":
            return self.save_customer(str(uuid.uuid4()), body)
        match = re.fullmatch(r"customers/([\w-]+)", path)
        if match and method == "PUT":
            if match.group(1) not in STATE["customers"]:
                return 404, {"error": "customer %s not found" % match.group(1)}
            return self.save_customer(match.group(1), body)
        if path == "products/buy" and method == "POST":
            return self.buy(body)
        match = re.fullmatch(r"policies/([\w-]+)", path)
        if match and method == "DELETE":
            policy = STATE["policies"].get(match.group(1))
            if policy is None:
                return 404, {"error": "policy %s not found" % match.group(1)}
            policy["status"] = "Cancelled"
            return 200, policy
        match = re.fullmatch(r"policies/customer/([^/]+)", path)
        if match and method == "GET":
            return 200, [p for p in STATE["policies"].values() if p["msisdn"] == match.group(1) and p["status"] == "Active"]
        if path == "payments" and method == "POST":
            return self.pay(body)
        if path == "claim_callbacks" and method == "POST":
            return self.record("callbacks", body, {"customer_id": body.get("customer_id"), "msisdn": body.get("msisdn"), "name": body.get("name"), "status": "Pending"})
        if path == "claims" and method == "POST":
            fields = {k: v for k, v in body.items() if k.endswith("_date")}
            fields.update({"customer_id": body.get("customer_id"), "benefit_type": body.get("benefit_type"), "status": "Submitted"})
            return self.record("claims", body, fields)
        return 404, {"error": "no route for %s %s" % (method, url.path)}

    def save_customer(self, guid, body):
        if not body.get("mobile") or not body.get("nationalId"):
            return 400, {"error": "mobile and nationalId are required"}
        customer = {"guid": guid, "name": body.get("name") or body.get("fullName"), "mobile": body["mobile"], "nationalId": body["nationalId"], "dob": body.get("dob")}
        STATE["customers"][guid] = customer
        return 200, customer

    def buy(self, body):
        for product in PRODUCTS:
            if product["code"] == body.get("product_code"):
                premiums = [p for p in product["premiums"] if p["amount_in_cents"] == str(body.get("amount"))]
                if not premiums:
                    return 400, {"error": "%s is not a premium of %s" % (body.get("amount"), product["code"])}
                guid = str(uuid.uuid4())
                policy = {"guid": guid, "policy_number": "POL-%05d" % (len(STATE["policies"]) + 1), "product_code": product["code"], "msisdn": body.get("msisdn"),
                          "channel": body.get("channel"), "amount_in_cents": premiums[0]["amount_in_cents"], "status": "Pending", "paid_in_cents": 0}
                STATE["policies"][guid] = policy
                return 200, {"policy": policy}
        return 400, {"error": "unknown product %s" % body.get("product_code")}

    def pay(self, body):
        policy = STATE["policies"].get(body.get("externalReference"))
        if policy is None:
            return 404, {"error": "policy %s not found" % body.get("externalReference")}
        policy["paid_in_cents"] += int(body.get("amount") or 0)
        if policy["status"] == "Pending" and policy["paid_in_cents"] >= int(policy["amount_in_cents"]):
            policy["status"] = "Active"
        payment = {"guid": str(uuid.uuid4()), "externalReference": policy["guid"], "amount": body.get("amount"), "mnoTransactionNumber": body.get("mnoTransactionNumber"),
                   "paymentStatus": body.get("paymentStatus"), "paymentDate": body.get("paymentDate")}
        STATE["payments"][payment["guid"]] = payment
        return 200, payment

    def record(self, kind, body, fields):
        if fields["customer_id"] not in STATE["customers"]:
            return 400, {"error": "customer %s not found" % fields["customer_id"]}
        fields["guid"] = str(uuid.uuid4())
        STATE[kind][fields["guid"]] = fields
        return 200, fields

    def body(self):
        length = int(self.headers.get("Content-Length") or 0)
        if not length:
            return {}
        try:
            return json.loads(self.rfile.read(length))
        except ValueError:
            return {}

    def serve(self, method):
        with LOCK:
            status, payload = self.route(method)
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

    def do_PUT(self):
        self.serve("PUT")

    def do_DELETE(self):
        self.serve("DELETE")

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8092)
    parser.add_argument("--partner", default="8f2d6c1e-5b7a-4c3e-9a1d-2e4f6a8b0c1d")
    parser.add_argument("--user", default="sacco")
    parser.add_argument("--password", default="sacco")
    parser.add_argument("--client-id", default="client")
    parser.add_argument("--client-secret", default="secret")
    server = http.server.ThreadingHTTPServer(("127.0.0.1", parser.parse_args().port), Handler)
    server.args = parser.parse_args()
    server.serve_forever()
