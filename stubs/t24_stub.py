"""Stand-in for the T24 core banking gateway (account look-up, fund transfer, SMS),
for running and testing the program on this machine. Built from src/Util/T24.cs only.

Start:  /usr/bin/python3 stubs/t24_stub.py --port 8024 [--host 127.0.0.1]
            [--accounts stubs/t24_accounts.csv] [--sms-log FILE]
Point T_GetAcUrl, T_FTUrl, T_SmsUrl at http://127.0.0.1:8024/t24/account, /t24/ft, /t24/sms
and set T_ErrorToken=ERROR, T_ErrorParser=::, T_FtSuccess=1.
Balances live in memory and start from the CSV on every run.
"""
import argparse, csv, datetime, os, re, sys, threading
from decimal import Decimal, InvalidOperation
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

LOGIN_ID, PASSWORD = "rtgsapi", "api-pass"
INPUTER_RSS, AUTHORIZER_RSS = "inputer-pass", "authorizer-pass"
SMS_USER, SMS_PASS = "smsuser", "sms-pass"
FIELDS = ["number", "company", "name", "currency", "address", "balance", "mobile", "email"]

cfg = {}
accounts = {}      # number -> dict of FIELDS (balance as Decimal)
ft_by_id = {}      # FT id -> transaction dict
posted = {}        # requestId -> FT id
counters = {"ft": 0, "sms": 0}
lock = threading.Lock()


def err(code, msg):
    return "ERROR::%s::%s" % (code, msg)


def load_accounts(path):
    with open(path, newline="") as f:
        for row in csv.DictReader(f):
            acc = {k: (row.get(k) or "").strip() for k in FIELDS}
            if any("~" in v for v in acc.values()):
                sys.exit("field contains '~' in account %s" % acc["number"])
            acc["balance"] = Decimal(acc["balance"] or "0")
            accounts[acc["number"]] = acc


def account(q):
    if q.get("loginId") != cfg["login"] or q.get("password") != cfg["password"]:
        return err("LOGIN", "Invalid loginId or password")
    if q.get("rss") != cfg["inputer"]:
        return err("LOGIN", "Invalid rss")
    if q.get("routineId") != "rtgs_ac":
        return err("ROUTINE", "Unknown routineId %s" % q.get("routineId", ""))
    with lock:
        a = accounts.get(q.get("routineParam", "").strip())
        if a is None:
            return err("AC01", "Account not found")
        return "~".join("%.2f" % a[k] if k == "balance" else a[k] for k in FIELDS)


def ft_input(q):
    req, dr, cr = q.get("requestId", ""), q.get("debitAccount", ""), q.get("creditAccount", "")
    if not req:
        return err("REQ", "Missing requestId")
    mode = q.get("ftMode", "")
    if mode not in ("0", "1"):
        return err("MODE", "Invalid ftMode %s" % mode)
    try:
        amt = Decimal(q.get("amount", ""))
        if not amt.is_finite() or amt <= 0:
            raise InvalidOperation
    except InvalidOperation:
        return err("AMT", "Invalid amount %s" % q.get("amount", ""))
    with lock:
        # A posting to an unknown account is refused, not an error of the gateway: the
        # program dishonours the item (status -1), while an error token means BridgeError.
        for n in (dr, cr):
            if n not in accounts:
                return "%s/%s/-1,Account not found: %s" % (req, req, n)
        if dr == cr:
            return err("AC02", "Debit and credit account are the same")
        ccy = q.get("debitCurrency", "")
        if accounts[dr]["currency"] != ccy or accounts[cr]["currency"] != ccy:
            return err("CCY", "Currency mismatch: %s %s/%s %s/%s" % (
                ccy, dr, accounts[dr]["currency"], cr, accounts[cr]["currency"]))
        if mode == "1" and req in posted:
            return err("DUP", "Duplicate requestId %s" % req)
        if accounts[dr]["balance"] < amt:
            return "%s/%s/-1,Insufficient balance" % (req, req)
        if mode == "0":
            return "%s/%s/1,Validated" % (req, req)
        accounts[dr]["balance"] -= amt
        accounts[cr]["balance"] += amt
        counters["ft"] += 1
        fid = "FT%s%05d" % (datetime.date.today().strftime("%y%j"), counters["ft"])
        ft_by_id[fid] = {"id": fid, "request": req, "debit": dr, "credit": cr,
                         "amount": amt, "state": "INAU", "company": q.get("ftCompanyId", ""),
                         "details": q.get("paymentDetails", "")}
        posted[req] = fid
        return "%s/%s/1,Posted" % (fid, req)


def ft_action(q, fn):
    req, fid = q.get("requestId", ""), q.get("txnId", "")
    with lock:
        t = ft_by_id.get(fid)
        if t is None:
            return err("FT", "Unknown txnId %s" % fid)
        allowed = {"A": ("INAU",), "D": ("INAU",), "R": ("INAU", "AUTH")}[fn]
        if t["state"] not in allowed:
            return err("FT", "Cannot %s %s in state %s" % (fn, fid, t["state"]))
        if fn in ("R", "D"):
            accounts[t["credit"]]["balance"] -= t["amount"]
            accounts[t["debit"]]["balance"] += t["amount"]
        t["state"], word = {"A": ("AUTH", "Authorised"), "R": ("REVE", "Reversed"),
                            "D": ("DELE", "Deleted")}[fn]
        return "%s/%s/1,%s" % (fid, req or t["request"], word)


def ft(q):
    fn = q.get("ftFunction", "")
    if q.get("loginId") != cfg["login"] or q.get("password") != cfg["password"]:
        return err("LOGIN", "Invalid loginId or password")
    if fn not in ("I", "A", "R", "D"):
        return err("FUNC", "Invalid ftFunction %s" % fn)
    if q.get("rss") != (cfg["inputer"] if fn == "I" else cfg["authorizer"]):
        return err("LOGIN", "Invalid rss for function %s" % fn)
    return ft_input(q) if fn == "I" else ft_action(q, fn)


def sms(q):
    if q.get("user") != cfg["sms_user"] or q.get("pass") != cfg["sms_pass"]:
        return err("LOGIN", "Invalid SMS user or pass")
    mobile = q.get("mobile", "").strip()
    if not mobile:
        return err("MOB", "No mobile")
    text = q.get("txt", "")
    with lock:
        counters["sms"] += 1
        rid = "SMS%06d" % counters["sms"]
        if cfg["sms_log"]:
            line = "\t".join([datetime.datetime.now().isoformat(timespec="seconds"),
                              q.get("requestId", ""), mobile, text])
            with open(cfg["sms_log"], "a", encoding="utf-8") as f:
                f.write(re.sub(r"[\r\n]+", " ", line) + "\n")
    return "OK~%s~1~000~T24" % rid


ROUTES = {"/t24/account": (account, "routineId"), "/t24/ft": (ft, "ftFunction"), "/t24/sms": (sms, None)}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        u = urlsplit(self.path)
        route = ROUTES.get(u.path.rstrip("/"))
        if route is None:
            body, status, what = "Not found", 404, "-"
        else:
            q = {k: v[0] for k, v in parse_qs(u.query, keep_blank_values=True).items()}
            body, status = route[0](q), 200
            what = q.get(route[1], "") if route[1] else "sms"
            if route[1] == "ftFunction":
                what += " mode=%s req=%s" % (q.get("ftMode", "-"), q.get("requestId", ""))
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)
        print("%s %s %s -> %s" % (u.path, what, status, body), flush=True)

    def log_message(self, *args):
        pass


def main():
    p = argparse.ArgumentParser(description="T24 gateway stand-in")
    p.add_argument("--port", type=int, default=8024)
    p.add_argument("--host", default="127.0.0.1")
    p.add_argument("--accounts", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "t24_accounts.csv"))
    p.add_argument("--sms-log", dest="sms_log")
    p.add_argument("--login-id", dest="login", default=LOGIN_ID)
    p.add_argument("--password", default=PASSWORD)
    p.add_argument("--inputer-rss", dest="inputer", default=INPUTER_RSS)
    p.add_argument("--authorizer-rss", dest="authorizer", default=AUTHORIZER_RSS)
    p.add_argument("--sms-user", dest="sms_user", default=SMS_USER)
    p.add_argument("--sms-pass", dest="sms_pass", default=SMS_PASS)
    cfg.update(vars(p.parse_args()))
    load_accounts(cfg["accounts"])
    srv = ThreadingHTTPServer((cfg["host"], cfg["port"]), Handler)
    print("T24 stub on http://%s:%d (%d accounts)" % (cfg["host"], cfg["port"], len(accounts)), flush=True)
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
