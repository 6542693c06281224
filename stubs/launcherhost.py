#!/usr/bin/env python3
"""Stand-in for the launcher's outside world, which this machine cannot reach:
- the launcher backend (http://launcherhost.example/sistemler/launchersystem/launcher/), served as an HTTP
  forward proxy on 127.0.0.1: server.json, the launcher page, api.php, steam.php, ipcheck/ipsil/save.php;
- api.ipify.org, answered over TLS inside CONNECT with the caller's address;
- Discord's IPC socket ($XDG_RUNTIME_DIR/discord-ipc-0): handshake -> READY with the user, SET_ACTIVITY.
Data (launchers, servers, texts, Steam players, the Discord user) come from a JSON file; what reaches the
backend (whitelist, saved players) is kept in a JSON state file.
Usage: launcherhost.py DATA.json STATE.json CERT.pem KEY.pem [PORT]"""
import html, json, os, socket, socketserver, ssl, struct, sys, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

DATA_FILE, STATE_FILE, CERT, KEY = sys.argv[1:5]
PORT = int(sys.argv[5]) if len(sys.argv) > 5 else 8642
BASE = "/sistemler/launchersystem/launcher/"
data = json.load(open(DATA_FILE, encoding="utf-8"))
lock = threading.Lock()


def load_state():
    if os.path.exists(STATE_FILE):
        return json.load(open(STATE_FILE, encoding="utf-8"))
    return {"whitelist": [], "players": {}}


def change_state(change):
    with lock:
        state = load_state()
        change(state)
        with open(STATE_FILE + ".new", "w", encoding="utf-8") as f:
            json.dump(state, f, ensure_ascii=False, indent=1)
        os.replace(STATE_FILE + ".new", STATE_FILE)


def server_json(apikey):
    launcher = data["launchers"].get(apikey)
    if launcher is None:
        return None
    ayarlar = [{"apikey": launcher["server"], "lang": launcher["lang"]}]
    ayarlar += [{"lang" + code: [data["texts"][code]]} for code in ("tr", "en", "fr", "vn") if code in data["texts"]]
    return {"apikey": apikey, "ayarlar": ayarlar}


def page(query):
    server = data["servers"].get(query.get("key", [""])[0])
    if server is None:
        return None
    ids = "".join('<p id="%s"></p>' % i for i in ("username", "steamid", "realname", "gtaLock", "steamLock", "FiveMLock"))
    asked = "".join("<li>%s: %s</li>" % (html.escape(k), html.escape(v[0])) for k, v in sorted(query.items()))
    return ('<!DOCTYPE html><html><head><title>%s</title></head><body><div id="profImage"></div>%s<ul>%s</ul></body></html>'
            % (html.escape(server["sunucuadi"]), ids, asked))


class Backend(BaseHTTPRequestHandler):
    def reply(self, code, body, kind="application/json"):
        body = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def route(self):
        url = urlsplit(self.path)
        if url.hostname != "launcherhost.example" or not url.path.startswith(BASE):
            return 502, "this stand-in reaches no other host", "text/plain"
        name, query = url.path[len(BASE):], parse_qs(url.query)
        if self.command == "POST":
            length = int(self.headers.get("Content-Length", 0))
            form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8")).items()}
            return self.post(name, form)
        if name.startswith("cache/") and name.endswith("/server.json"):
            found = server_json(name[len("cache/"):-len("/server.json")])
            return (200, json.dumps(found)) if found else (404, "{}")
        if name == "":
            found = page(query)
            return (200, found, "text/html") if found else (404, "<title>404</title>", "text/html")
        if name == "api.php":
            found = data["servers"].get(query.get("key", [""])[0])
            return (200, json.dumps(found)) if found else (404, "{}")
        if name == "steam.php":
            found = data["players"].get(query.get("steamid", [""])[0])
            return 200, json.dumps(found) if found else ""
        return 404, "{}"

    def post(self, name, form):
        def same(entry):
            return entry["key"] == form.get("key") and entry["ip"] == form.get("ip")
        if name == "ipcheck.php":
            change_state(lambda s: s.update(whitelist=[e for e in s["whitelist"] if not same(e)] + [form]))
        elif name == "ipsil.php":
            change_state(lambda s: s.update(whitelist=[e for e in s["whitelist"] if not same(e)]))
        elif name == "save.php":
            change_state(lambda s: s["players"].update({form["steamid"]: form}))
        else:
            return 404, "{}"
        return 200, "ok", "text/plain"

    def do_GET(self):
        self.reply(*self.route())

    do_POST = do_GET

    def do_CONNECT(self):
        if self.path != "api.ipify.org:443":
            return self.reply(502, "this stand-in reaches no other host", "text/plain")
        self.send_response(200, "Connection established")
        self.end_headers()
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(CERT, KEY)
        with context.wrap_socket(self.connection, server_side=True) as tls:
            request = b""
            while b"\r\n\r\n" not in request:
                chunk = tls.recv(4096)
                if not chunk:
                    return
                request += chunk
            body = self.client_address[0].encode()
            tls.sendall(b"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nConnection: close\r\nContent-Length: %d\r\n\r\n%s" % (len(body), body))
        self.close_connection = True


class DiscordIpc(socketserver.BaseRequestHandler):
    def send(self, op, payload):
        body = json.dumps(payload).encode("utf-8")
        self.request.sendall(struct.pack("<ii", op, len(body)) + body)

    def handle(self):
        while True:
            head = self.request.recv(8, socket.MSG_WAITALL)
            if len(head) < 8:
                return
            op, length = struct.unpack("<ii", head)
            message = json.loads(self.request.recv(length, socket.MSG_WAITALL) or b"{}")
            if op == 0:
                self.send(1, {"cmd": "DISPATCH", "evt": "READY", "nonce": None, "data": {
                    "v": 1, "user": data["discord"],
                    "config": {"cdn_host": "cdn.discordapp.com", "api_endpoint": "//discord.com/api", "environment": "production"}}})
            elif op == 1 and message.get("cmd") == "SET_ACTIVITY":
                self.send(1, {"cmd": "SET_ACTIVITY", "evt": None, "nonce": message.get("nonce"),
                              "data": message.get("args", {}).get("activity")})
            elif op == 3:
                self.send(4, message)
            elif op == 2:
                return


class UnixServer(socketserver.ThreadingMixIn, socketserver.UnixStreamServer):
    daemon_threads = True


if __name__ == "__main__":
    ipc = os.path.join(os.environ.get("XDG_RUNTIME_DIR", "/tmp"), "discord-ipc-0")
    if os.path.exists(ipc):
        os.remove(ipc)
    threading.Thread(target=UnixServer(ipc, DiscordIpc).serve_forever, daemon=True).start()
    ThreadingHTTPServer(("127.0.0.1", PORT), Backend).serve_forever()
