#!/usr/bin/python3
# Plain stand-in for SQL Server, handing on to PostgreSQL. SQL Server can't be had here: this small TDS 7.4 server
# takes what System.Data.SqlClient under Mono sends (PRELOGIN without encryption, LOGIN7, SQL batches, RPC
# sp_executesql, SqlBulkCopy's metadata batch, "insert bulk" and its BULK LOAD) and hands each statement on to the
# PostgreSQL database that the login names, with the login's user and password. It carries over to PostgreSQL's
# dialect only what the given statements use (EXEC sp_x @a, @b as SELECT * FROM sp_x(a, b); [name]; N'..'; GETDATE();
# SELECT TOP n; OFFSET expression ROWS; UPDATE ... OUTPUT inserted.* WHERE ...; DELETE table; several statements split
# at ';'); values go as psycopg2 parameters. A batch runs in one PostgreSQL transaction; a procedure with several
# result sets is a function returning refcursors, one result set each. Rows, row counts and PostgreSQL's errors go
# back as TDS tokens. It is no T-SQL engine.
#   /usr/bin/python3 stubs/SqlServer/sqlserver_stub.py [--port 1433] [--pg-host localhost] [--pg-port 5432]
import argparse, datetime, decimal, re, socketserver, struct, sys, uuid
import psycopg2, psycopg2.extras
from psycopg2 import sql

psycopg2.extras.register_uuid()
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
GUIDN, INTN, BITN, FLTN, DECIMALN, NUMERICN, DATETIMEN, DATETIME2N, NVARCHAR = 0x24, 0x26, 0x68, 0x6D, 0x6A, 0x6C, 0x6F, 0x2A, 0xE7
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
EPOCH2, EPOCH1900 = datetime.datetime(1, 1, 1), datetime.datetime(1900, 1, 1)
TOP = re.compile(r"\bSELECT\s+TOP\s*\(?\s*(\d+|%\(\w+\)s)\s*\)?", re.I)
REFCURSOR = 1790
BULK_METADATA = re.compile(r"select @@trancount;\s*SET FMTONLY ON select \* from (.+?) SET FMTONLY OFF", re.I | re.S)


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(kind, status, curcmd=0, count=0):
    return bytes([kind]) + struct.pack("<HHQ", status, curcmd, count)


def error(message, number=50000):
    message = message[:4000]
    body = struct.pack("<iBBH", number, 1, 16, len(message)) + message.encode("utf-16-le")
    return token(0xAA, body + b_varchar("sqlserver-stand-in") + b_varchar("") + struct.pack("<i", 1))


class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]

    def b_varchar(self):
        return self.take(2 * self.unpack("B")).decode("utf-16-le")

    def type_info(self):
        kind = self.unpack("B")
        if kind in (GUIDN, INTN, BITN, FLTN, DATETIMEN, DATETIME2N):
            return kind, self.unpack("B")
        if kind in (DECIMALN, NUMERICN):
            return kind, self.take(3)[2]
        if kind == NVARCHAR:
            size = self.unpack("H")
            self.take(5)
            return kind, size
        raise ValueError("TDS type 0x%02x is not taken by this stand-in" % kind)

    def value(self, kind, size):
        if kind == NVARCHAR and size == 0xFFFF:
            if self.unpack("Q") == 0xFFFFFFFFFFFFFFFF:
                return None
            data = b""
            chunk = self.unpack("I")
            while chunk:
                data += self.take(chunk)
                chunk = self.unpack("I")
            return data.decode("utf-16-le")
        if kind == NVARCHAR:
            length = self.unpack("H")
            return None if length == 0xFFFF else self.take(length).decode("utf-16-le")
        raw = self.take(self.unpack("B"))
        if not raw:
            return None
        if kind == GUIDN:
            return uuid.UUID(bytes_le=raw)
        if kind == INTN:
            return int.from_bytes(raw, "little", signed=len(raw) > 1)
        if kind == BITN:
            return raw[0] != 0
        if kind == FLTN:
            return struct.unpack("<d" if len(raw) == 8 else "<f", raw)[0]
        if kind in (DECIMALN, NUMERICN):
            number = int.from_bytes(raw[1:], "little")
            return decimal.Decimal(number if raw[0] else -number).scaleb(-size)
        if kind == DATETIMEN:
            days, ticks = struct.unpack("<iI", raw) if len(raw) == 8 else (struct.unpack("<HH", raw)[0], struct.unpack("<HH", raw)[1] * 18000)
            return EPOCH1900 + datetime.timedelta(days=days, microseconds=round(ticks * 10000 / 3))
        time, days = int.from_bytes(raw[:-3], "little"), int.from_bytes(raw[-3:], "little")  # DATETIME2N
        return EPOCH2 + datetime.timedelta(days=days, microseconds=time * 10 ** 6 // 10 ** size)


def column(description):
    """The TYPE_INFO of a PostgreSQL result column and the encoder of its values."""
    oid = description.type_code
    if oid == 2950:
        return bytes([GUIDN, 16]), lambda v: b"\x10" + v.bytes_le
    if oid in (20, 21, 23, 26):
        size = {20: 8, 21: 2}.get(oid, 4)
        return bytes([INTN, size]), lambda v: bytes([size]) + v.to_bytes(size, "little", signed=True)
    if oid == 16:
        return bytes([BITN, 1]), lambda v: bytes([1, 1 if v else 0])
    if oid in (700, 701):
        return bytes([FLTN, 8]), lambda v: b"\x08" + struct.pack("<d", v)
    if oid == 1700:
        precision, scale = (description.precision, description.scale) if (description.precision or 99) <= 38 else (38, 4)
        return bytes([DECIMALN, 17, precision, scale]), lambda v: b"\x11" + bytes([v >= 0]) + abs(
            int(v.scaleb(scale).to_integral_value(decimal.ROUND_HALF_UP))).to_bytes(16, "little")

    if oid in (1082, 1114, 1184):
        def datetime2(v):
            if isinstance(v, datetime.datetime) and v.tzinfo:
                v = v.astimezone().replace(tzinfo=None)
            delta = (v if isinstance(v, datetime.datetime) else datetime.datetime.combine(v, datetime.time())) - EPOCH2
            return b"\x08" + ((delta.seconds * 10 ** 6 + delta.microseconds) * 10).to_bytes(5, "little") + delta.days.to_bytes(3, "little")
        return bytes([DATETIME2N, 7]), datetime2

    def nvarchar_max(v):
        data = str(v).encode("utf-16-le")
        return struct.pack("<Q", len(data)) + (struct.pack("<I", len(data)) + data if data else b"") + b"\0\0\0\0"
    return bytes([NVARCHAR, 0xFF, 0xFF]) + COLLATION, nvarchar_max


def result_set(descriptions, rows):
    """COLMETADATA and ROW tokens of a result set."""
    columns = [column(d) for d in descriptions]
    out = bytearray(b"\x81" + struct.pack("<H", len(columns)))
    for d, (type_info, _) in zip(descriptions, columns):
        out += struct.pack("<IH", 0, 0x0009) + type_info + b_varchar(d.name)
    for row in rows:
        out += b"\xD1"
        for value, (type_info, encode) in zip(row, columns):
            out += encode(value) if value is not None else (b"\xFF" * 8 if type_info[0] == NVARCHAR else b"\0")
    return bytes(out)


def split(text):
    """The statements of a batch, split at the semicolons outside quotes and parentheses."""
    parts, depth, quoted, start = [], 0, False, 0
    for i, c in enumerate(text):
        if c == "'":
            quoted = not quoted
        elif not quoted and c in "();":
            depth += {"(": 1, ")": -1}.get(c, 0)
            if c == ";" and depth == 0:
                parts.append(text[start:i])
                start = i + 1
    return [p for p in parts + [text[start:]] if p.strip()]


def translate(text, names):
    """The given T-SQL as PostgreSQL statements; @name becomes the psycopg2 parameter %(name)s."""
    text = text.replace("%", "%%")
    text = re.sub(r"\[(\w+)\]", r"\1", text)
    text = re.sub(r"\bN'", "'", text)
    text = re.sub(r"\bGETDATE\(\)", "LOCALTIMESTAMP", text, flags=re.I)
    text = re.sub(r"\bDELETE(?!\s+FROM\b)\s+", "DELETE FROM ", text, flags=re.I)
    text = re.sub(r"\bOFFSET\s+(.+?)\s+ROWS\b", r"OFFSET (\1) ROWS", text, flags=re.I)
    text = re.sub(r"(?<!@)@(\w+)", lambda m: "%%(%s)s" % m.group(1).lower() if m.group(1).lower() in names else m.group(0), text)
    statements = []
    for s in split(text):
        m = re.match(r"\s*EXEC(?:UTE)?\s+([\w.]+)\s*(.*)$", s, re.I | re.S)
        if m:
            statements.append("SELECT * FROM %s(%s)" % (m.group(1), m.group(2).strip()))
            continue
        m = re.search(r"\s+OUTPUT\s+(.+?)(?=\s+WHERE\b|\s*$)", s, re.I | re.S)
        if m:
            s = s[:m.start()] + s[m.end():].rstrip() + " RETURNING " + re.sub(r"\b(?:inserted|deleted)\.", "", m.group(1), flags=re.I)
        m = TOP.search(s)
        while m:
            depth, end = 0, len(s)
            for i in range(m.end(), len(s)):
                depth += {"(": 1, ")": -1}.get(s[i], 0)
                if depth < 0:
                    end = i
                    break
            s = s[:m.start()] + "SELECT " + s[m.end():end].rstrip() + " LIMIT " + m.group(1) + s[end:]
            m = TOP.search(s)
        statements.append(s)
    return statements


class Session(socketserver.BaseRequestHandler):
    def handle(self):
        self.pg, self.bulk_table, self.packet_id = None, None, 0
        try:
            while True:
                kind, data = self.receive()
                if kind == 0x12:  # PRELOGIN: version, encryption not supported, instance ok, no MARS
                    options = [(0, bytes([15, 0, 0x07, 0xD0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (4, b"\x00")]
                    offset, head, body = 5 * len(options) + 1, b"", b""
                    for option, value in options:
                        head += struct.pack(">BHH", option, offset + len(body), len(value))
                        body += value
                    self.send(head + b"\xFF" + body)
                elif kind == 0x10:
                    if not self.login(data):
                        return
                elif kind == 0x01:
                    self.run(data[struct.unpack_from("<I", data)[0]:].decode("utf-16-le"), {}, False)
                elif kind == 0x03:
                    try:
                        self.rpc(Reader(data, struct.unpack_from("<I", data)[0]))
                    except ValueError as e:
                        self.send(error(str(e)) + done(DONEPROC, 0x02))
                elif kind == 0x07:
                    self.bulk_load(Reader(data))
                elif kind == 0x06:  # attention
                    self.send(done(DONE, 0x20))
                else:
                    self.send(error("TDS message type 0x%02x is not taken by this stand-in" % kind) + done(DONE, 0x02))
        except (ConnectionError, EOFError):
            pass
        finally:
            if self.pg:
                self.pg.close()

    def receive(self):
        kind, data, status = None, b"", 0
        while not status & 0x01:
            header = self.read(8)
            kind, status, length = struct.unpack(">BBH", header[:4])
            data += self.read(length - 8)
        return kind, data

    def read(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise EOFError()
            data += chunk
        return data

    def send(self, payload):
        for start in range(0, max(len(payload), 1), 4088):
            part = payload[start:start + 4088]
            self.packet_id = (self.packet_id + 1) % 256
            last = start + 4088 >= len(payload)
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(part) + 8, 0, self.packet_id, 0) + part)

    def login(self, data):
        def field(at):
            offset, length = struct.unpack_from("<HH", data, at)
            return data[offset:offset + 2 * length]
        user, database = field(40).decode("utf-16-le"), field(68).decode("utf-16-le")
        password = bytes((((b ^ 0xA5) & 0x0F) << 4) | ((b ^ 0xA5) >> 4) for b in field(44)).decode("utf-16-le")
        try:
            self.pg = psycopg2.connect(host=self.server.args.pg_host, port=self.server.args.pg_port, dbname=database, user=user, password=password)
        except psycopg2.Error as e:
            self.send(error("Login failed for user '%s': %s" % (user, str(e).strip()), 18456) + done(DONE, 0x02))
            return False
        self.send(token(0xE3, b"\x01" + b_varchar(database) + b_varchar("master"))
                  + token(0xE3, b"\x07\x05" + COLLATION + b"\x00")
                  + token(0xAD, b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0]))
                  + done(DONE, 0))
        return True

    def rpc(self, r):
        name_length = r.unpack("H")
        procedure = r.unpack("H") if name_length == 0xFFFF else r.take(2 * name_length).decode("utf-16-le")
        r.unpack("H")
        parameters = []
        while r.pos < len(r.data):
            name = r.b_varchar()
            r.unpack("B")
            parameters.append((name, r.value(*r.type_info())))
        if procedure not in (10, "sp_executesql"):
            return self.send(error("only sp_executesql is taken by this stand-in") + done(DONEPROC, 0x02))
        self.run(parameters[0][1], {n.lstrip("@").lower(): v for n, v in parameters[2:]}, True)

    def run(self, text, values, rpc):
        results, failure = [], None
        try:
            with self.pg.cursor() as cur:
                m = BULK_METADATA.search(text)
                if m:
                    self.bulk_metadata(cur, m.group(1).replace("[", "").replace("]", ""), results)
                elif re.match(r"\s*insert bulk ", text, re.I):
                    self.bulk_table = re.match(r"\s*insert bulk\s+(\S+)", text, re.I).group(1).replace("[", "").replace("]", "")
                    results.append((b"", None, 0))
                else:
                    for statement in translate(text, values):
                        print(statement.strip(), values, flush=True)
                        cur.execute(statement, values)
                        results.extend(self.results(cur))
            self.pg.commit()
        except (psycopg2.Error, ValueError) as e:
            self.pg.rollback()
            failure = str(e).strip()
            print("error:", failure, flush=True)
        out, kind = bytearray(), DONEINPROC if rpc else DONE
        for i, (head, count, curcmd) in enumerate(results):
            more = 0x01 if rpc or failure or i < len(results) - 1 else 0
            out += head + done(kind, more | (0x10 if count is not None else 0), curcmd, count or 0)
        if failure:
            out += error(failure)
        if rpc:
            out += b"\x79" + struct.pack("<i", 0) + done(DONEPROC, 0x02 if failure else 0)
        elif failure or not results:
            out += done(DONE, 0x02 if failure else 0)
        self.send(bytes(out))

    def results(self, cur):
        """A statement's result sets: a function returning refcursors gives one result set a cursor."""
        if cur.description and [d.type_code for d in cur.description] == [REFCURSOR]:
            names, results = [row[0] for row in cur.fetchall()], []
            for name in names:
                cur.execute(sql.SQL("FETCH ALL FROM {}").format(sql.Identifier(name)))
                results.append(self.result(cur))
            return results
        return [self.result(cur)]

    @staticmethod
    def result(cur):
        """A statement's result set (none for a function returning void) and its row count."""
        if cur.description is None:
            verb = (cur.statusmessage or "").split(" ")[0]
            return b"", cur.rowcount if cur.rowcount >= 0 else None, {"INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}.get(verb, 0)
        if len(cur.description) == 1 and cur.description[0].type_code == 2278:
            return b"", None, 0
        rows = cur.fetchall()
        return result_set(cur.description, rows), len(rows), 0xC1

    @staticmethod
    def bulk_metadata(cur, table, results):
        """SqlBulkCopy's first batch: @@trancount, the destination table's columns, their collations."""
        cur.execute(sql.SQL("SELECT * FROM {} LIMIT 0").format(sql.SQL(table)))
        columns = cur.description
        cur.execute("SELECT 0 AS trancount")
        results.append((result_set(cur.description, [(0,)]), 1, 0xC1))
        results.append((result_set(columns, []), 0, 0xC1))
        cur.execute("SELECT 0 AS colid, ''::text AS name, ''::text AS tds_collation, ''::text AS collation_name LIMIT 0")
        results.append((result_set(cur.description, [(i + 1, c.name, None, None) for i, c in enumerate(columns)]), len(columns), 0xC1))

    def bulk_load(self, r):
        """The BULK LOAD message after "insert bulk": COLMETADATA and ROW tokens, inserted into the table."""
        r.take(1)
        columns = []
        for _ in range(r.unpack("H")):
            r.take(6)
            kind, size = r.type_info()
            columns.append((r.b_varchar(), kind, size))
        rows = []
        while r.unpack("B") == 0xD1:
            rows.append(tuple(r.value(kind, size) for _, kind, size in columns))
        try:
            with self.pg.cursor() as cur:
                if rows:
                    psycopg2.extras.execute_values(cur, sql.SQL("INSERT INTO {} ({}) VALUES %s").format(
                        sql.SQL(self.bulk_table), sql.SQL(", ").join(sql.Identifier(name) for name, _, _ in columns)), rows, page_size=1000)
            self.pg.commit()
            self.send(done(DONE, 0x10, 0, len(rows)))
        except psycopg2.Error as e:
            self.pg.rollback()
            print("error:", str(e).strip(), flush=True)
            self.send(error(str(e).strip()) + done(DONE, 0x02))


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--pg-host", default="localhost")
    parser.add_argument("--pg-port", type=int, default=5432)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", parser.parse_args().port), Session)
    server.args = parser.parse_args()
    server.serve_forever()
