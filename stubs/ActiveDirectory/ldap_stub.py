#!/usr/bin/env python3
# Stand-in for the Active Directory domain controller that ActiveDirectoryAppService reaches through
# System.DirectoryServices (LDAP v3 on TCP). Debian's slapd can't take AD's logon names ("DOMAIN\user" is no DN), so
# this small LDAP server holds the directory read from an LDIF file (directory.ldif next to this file) and answers
# what the code asks: simple binds by DN, "DOMAIN\sAMAccountName" or userPrincipalName, checked against the entry's
# userPassword; searches (base, one level, subtree) evaluating the filter (and, or, not, equality, substrings,
# presence; an objectCategory given as a class name matches that objectClass, as AD does) and returning the asked
# attributes (distinguishedName is the entry's DN); unbind and abandon. Searches need an authenticated bind.
#   python3 stubs/ActiveDirectory/ldap_stub.py [--port 3890] [--domain SACCO] [--ldif stubs/ActiveDirectory/directory.ldif]
import argparse, asyncio, os

SUCCESS, OPERATIONS_ERROR, PROTOCOL_ERROR, NO_SUCH_OBJECT, INVALID_CREDENTIALS = 0, 1, 2, 32, 49


def encode_length(n):
    if n < 0x80:
        return bytes([n])
    raw = n.to_bytes((n.bit_length() + 7) // 8, "big")
    return bytes([0x80 | len(raw)]) + raw


def tlv(tag, value):
    return bytes([tag]) + encode_length(len(value)) + value


def integer(n, tag=0x02):
    return tlv(tag, n.to_bytes(max(1, (n.bit_length() + 8) // 8), "big", signed=True))


def octets(text, tag=0x04):
    return tlv(tag, text.encode("utf-8") if isinstance(text, str) else text)


def sequence(*items, tag=0x30):
    return tlv(tag, b"".join(items))


def parse(data):
    """Splits BER data into (tag, value) pairs."""
    items, i = [], 0
    while i < len(data):
        tag, length, i = data[i], data[i + 1], i + 2
        if length & 0x80:
            count = length & 0x7F
            length, i = int.from_bytes(data[i:i + count], "big"), i + count
        items.append((tag, data[i:i + length]))
        i += length
    return items


def frame(buffer):
    """The first whole LDAP message in the buffer and the rest, or None while it is incomplete."""
    if len(buffer) < 2:
        return None
    length, header = buffer[1], 2
    if length & 0x80:
        header += length & 0x7F
        length = int.from_bytes(buffer[2:header], "big")
    if len(buffer) < header + length:
        return None
    return buffer[header:header + length], buffer[header + length:]


def normalize_dn(dn):
    return ",".join(part.strip().lower().replace(" = ", "=").replace("= ", "=").replace(" =", "=") for part in dn.split(",")) if dn else ""


def read_ldif(path):
    entries, entry = [], None
    with open(path) as handle:
        for line in handle.read().splitlines() + [""]:
            if not line.strip():
                if entry:
                    entries.append(entry)
                entry = None
            elif not line.startswith("#"):
                name, value = line.split(":", 1)
                if name.lower() == "dn":
                    entry = {"dn": value.strip(), "attrs": {}}
                else:
                    entry["attrs"].setdefault(name.strip().lower(), []).append(value.strip())
    return entries


class Directory:
    def __init__(self, entries, domain):
        self.entries, self.domain = entries, domain.lower()

    def values(self, entry, name):
        return [entry["dn"]] if name.lower() == "distinguishedname" else entry["attrs"].get(name.lower(), [])

    def authenticate(self, name, password):
        if not name and not password:
            return None
        lowered = name.lower()
        for entry in self.entries:
            names = {normalize_dn(entry["dn"])} | {v.lower() for v in self.values(entry, "userPrincipalName")}
            names |= {"%s\\%s" % (self.domain, v.lower()) for v in self.values(entry, "sAMAccountName")}
            if (normalize_dn(name) if "=" in name else lowered) in names:
                return entry if password and password in self.values(entry, "userPassword") else False
        return False

    def matches(self, entry, tag, value):
        kind = tag & 0x1F
        if kind in (0, 1):
            results = [self.matches(entry, t, v) for t, v in parse(value)]
            return all(results) if kind == 0 else any(results)
        if kind == 2:
            return not self.matches(entry, *parse(value)[0])
        if kind == 7:
            return bool(self.values(entry, value.decode())) or value.decode().lower() == "objectclass"
        parts = parse(value)
        name, stored = parts[0][1].decode(), [v.lower() for v in self.values(entry, parts[0][1].decode())]
        if kind == 3:
            asserted = parts[1][1].decode().lower()
            if name.lower() == "objectcategory" and "=" not in asserted:
                return asserted in [v.lower() for v in self.values(entry, "objectClass")]
            return asserted in stored
        if kind == 4:
            pieces = [(t & 0x1F, v.decode().lower()) for t, v in parse(parts[1][1])]
            return any(self.substring(v, pieces) for v in stored)
        return False

    @staticmethod
    def substring(value, pieces):
        position = 0
        for kind, piece in pieces:
            if kind == 0:
                if not value.startswith(piece):
                    return False
                position = len(piece)
            elif kind == 1:
                found = value.find(piece, position)
                if found < 0:
                    return False
                position = found + len(piece)
            elif not value.endswith(piece) or len(value) - len(piece) < position:
                return False
        return True

    def in_scope(self, entry, base, scope):
        dn, base = normalize_dn(entry["dn"]), normalize_dn(base)
        if scope == 0:
            return dn == base
        if not base:
            return scope == 2 or "," not in dn
        if not dn.endswith("," + base):
            return scope == 2 and dn == base
        return scope == 2 or "," not in dn[:-len(base) - 1]


async def session(reader, writer, directory):
    bound = None
    buffer = b""
    try:
        while True:
            chunk = await reader.read(65536)
            if not chunk:
                break
            buffer += chunk
            while True:
                framed = frame(buffer)
                if framed is None:
                    break
                message, buffer = framed
                fields = parse(message)
                message_id, (op, body) = int.from_bytes(fields[0][1], "big", signed=True), fields[1]
                reply = lambda data: writer.write(sequence(integer(message_id), data))
                if op == 0x60:
                    version, name, (auth_tag, password) = parse(body)[:3]
                    user = directory.authenticate(name[1].decode(), password.decode() if auth_tag == 0x80 else "")
                    code = INVALID_CREDENTIALS if user is False else SUCCESS
                    bound = user if code == SUCCESS else None
                    reply(sequence(integer(code, 0x0A), octets(""), octets("" if code == SUCCESS else "80090308: LdapErr: invalid credentials"), tag=0x61))
                elif op == 0x42:
                    return
                elif op == 0x63:
                    base, scope, _, size_limit, _, _, (filter_tag, filter_value), attributes = parse(body)
                    if bound is None:
                        reply(sequence(integer(OPERATIONS_ERROR, 0x0A), octets(""), octets("000004DC: a successful bind must be completed"), tag=0x65))
                        continue
                    wanted = [v.decode() for _, v in parse(attributes[1])]
                    scope, size_limit, sent = int.from_bytes(scope[1], "big"), int.from_bytes(size_limit[1], "big"), 0
                    for entry in directory.entries:
                        if directory.in_scope(entry, base[1].decode(), scope) and directory.matches(entry, filter_tag, filter_value):
                            names = wanted or [n for n in entry["attrs"] if n != "userpassword"]
                            attrs = [sequence(octets(n), sequence(*[octets(v) for v in directory.values(entry, n)], tag=0x31))
                                     for n in names if n.lower() != "userpassword" and directory.values(entry, n)]
                            reply(sequence(octets(entry["dn"]), sequence(*attrs), tag=0x64))
                            sent += 1
                            if size_limit and sent >= size_limit:
                                break
                    exists = not normalize_dn(base[1].decode()) or any(normalize_dn(e["dn"]) == normalize_dn(base[1].decode()) for e in directory.entries)
                    reply(sequence(integer(SUCCESS if exists else NO_SUCH_OBJECT, 0x0A), octets(""), octets(""), tag=0x65))
                elif op != 0x50:
                    # Any other request gets its response type (the next application tag) with protocolError.
                    reply(sequence(integer(PROTOCOL_ERROR, 0x0A), octets(""), octets("operation not supported"), tag=(op | 0x20) + 1))
                await writer.drain()
    finally:
        writer.close()


async def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=3890)
    parser.add_argument("--domain", default="SACCO")
    parser.add_argument("--ldif", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "directory.ldif"))
    args = parser.parse_args()
    directory = Directory(read_ldif(args.ldif), args.domain)
    server = await asyncio.start_server(lambda r, w: session(r, w, directory), "127.0.0.1", args.port)
    async with server:
        await server.serve_forever()


if __name__ == "__main__":
    asyncio.run(main())
