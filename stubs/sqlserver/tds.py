"""SQL Server stand-in, protocol core: a small TDS 7.4 server (the part of the protocol that
System.Data.SqlClient speaks; see ../shared/analysis/sql.md sections 4 to 6).

PRELOGIN is answered with "encryption not supported", so the session stays in clear. LOGIN7 takes
SQL logins only (Windows logins never reach here). Requests: SQL batches, RPC (sp_executesql and
procedures by name), transaction-manager requests, attention. Replies: result sets, DONE tokens,
INFO/ERROR tokens, ENVCHANGE, RETURNSTATUS.

The statements themselves are the engine's work (tsql.py): a session object with
batch(sql, params), rpc(name, params), begin/commit/rollback, reset() and .database; it yields
("rows", columns, rows), ("done", rowcount or None[, "select"]), ("info", number, text),
("database", old, new) and, for a procedure, ("output", name, value, type, position) and
("status", n), and raises tsql.SqlError. With SQLSTANDIN_LOG=<file> in its environment the
stand-in appends each request and error to that file.
"""
import datetime
import decimal
import os
import re
import socketserver
import struct
import traceback
import uuid

from tsql import SqlError

SERVER_NAME = "SQLSTANDIN"
VERSION = (10, 50, 1600)  # reported product version (SQL Server 2008 R2)
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS, code page 1252
CODEPAGE = "cp1252"

# packet types
BATCH, RPC, REPLY, ATTENTION, TRANSACTION, LOGIN7, PRELOGIN = 0x01, 0x03, 0x04, 0x06, 0x0E, 0x10, 0x12
# DONE status bits
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20
PROC_IDS = {10: "sp_executesql"}
LOG = os.environ.get("SQLSTANDIN_LOG")  # debug: each request and error is appended to this file


def log(text):
    if LOG:
        with open(LOG, "a", encoding="utf-8") as f:
            f.write(text + "\n")


# ---------------------------------------------------------------- small writers / readers

def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        values = struct.unpack_from("<" + fmt, self.data, self.pos)
        self.pos += struct.calcsize("<" + fmt)
        return values[0] if len(values) == 1 else values

    def b_varchar(self):
        return self.take(2 * self.unpack("B")).decode("utf-16-le")

    def at_end(self):
        return self.pos >= len(self.data)


# ---------------------------------------------------------------- types

DATETIME_BASE = datetime.datetime(1900, 1, 1)
INT_SIZES = {"tinyint": 1, "smallint": 2, "int": 4, "bigint": 8}
CHAR_TYPES = {"char": 0xAF, "varchar": 0xA7, "text": 0xA7, "nchar": 0xEF, "nvarchar": 0xE7, "ntext": 0xE7,
              "sysname": 0xE7, "binary": 0xAD, "varbinary": 0xA5, "image": 0xA5}
LONG_TYPES = ("text", "ntext", "image")  # sent as varchar(max), nvarchar(max), varbinary(max)
STORED_FORMATS = {"datetime": re.compile(r"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$"),
                  "uniqueidentifier": re.compile(r"[0-9A-F]{8}(-[0-9A-F]{4}){3}-[0-9A-F]{12}$")}


def infer_type(values):
    """The SQL type of a result column whose values carry no declared type."""
    kinds = {type(v) for v in values if v is not None}
    if kinds and kinds <= {int, bool}:
        return "int" if all(-2**31 <= v < 2**31 for v in values if v is not None) else "bigint"
    if kinds and kinds <= {int, float}:
        return "float"
    if kinds == {decimal.Decimal}:
        return "decimal"
    if kinds == {bytes}:
        return "varbinary"
    for sqltype, pattern in STORED_FORMATS.items():  # e.g. GETDATE(), MAX(<datetime column>)
        if kinds == {str} and all(pattern.match(v) for v in values if v is not None):
            return sqltype
    return "nvarchar"


def to_python(sqltype, value):
    """A stored (SQLite) value as the Python value of its SQL type."""
    if value is None:
        return None
    if isinstance(value, bytes) and sqltype not in ("binary", "varbinary", "image"):
        value = value.decode("utf-8")
    if sqltype in INT_SIZES or sqltype == "bit":
        return int(float(value))
    if sqltype in ("float", "real"):
        return float(value)
    if sqltype in ("decimal", "numeric", "money"):
        return decimal.Decimal(str(value))
    if sqltype in ("datetime", "smalldatetime"):
        return value if isinstance(value, datetime.datetime) else datetime.datetime.fromisoformat(str(value))
    if sqltype == "uniqueidentifier":
        return uuid.UUID(str(value).strip("{}"))
    if sqltype in ("binary", "varbinary", "image"):
        return value if isinstance(value, bytes) else str(value).encode("utf-8")
    return str(value)


class Column:
    """One result column: its name, SQL type and the TYPE_INFO that goes with it."""

    def __init__(self, name, sqltype, values):
        self.name, self.sqltype = name, sqltype
        if sqltype in INT_SIZES:
            self.size = INT_SIZES[sqltype]
        elif sqltype in ("float", "real"):
            self.size = 8 if sqltype == "float" else 4
        elif sqltype in ("decimal", "numeric", "money"):
            self.scale = max([-v.as_tuple().exponent for v in values if v is not None and v.is_finite()] + [0])
            self.scale = min(self.scale, 10)
        elif sqltype in CHAR_TYPES:
            self.unicode = CHAR_TYPES[sqltype] in (0xEF, 0xE7)
            longest = max([len(self.encode_text(v)) for v in values if v is not None] + [1])
            self.maxlen = 0xFFFF if sqltype in LONG_TYPES or longest > 8000 else (
                longest if sqltype in ("char", "nchar", "binary") else 8000)

    def encode_text(self, value):
        if self.sqltype in ("binary", "varbinary", "image"):
            return value
        return value.encode("utf-16-le" if self.unicode else CODEPAGE, "replace")

    def type_info(self):
        t = self.sqltype
        if t in INT_SIZES:
            return bytes([0x26, self.size])
        if t == "bit":
            return bytes([0x68, 1])
        if t in ("float", "real"):
            return bytes([0x6D, self.size])
        if t in ("decimal", "numeric", "money"):
            return bytes([0x6A, 17, 38, self.scale])
        if t in ("datetime", "smalldatetime"):
            return bytes([0x6F, 8])
        if t == "uniqueidentifier":
            return bytes([0x24, 16])
        code = CHAR_TYPES[t]
        if self.maxlen == 0xFFFF:  # (max) exists for the varying types only
            code = {0xAF: 0xA7, 0xEF: 0xE7, 0xAD: 0xA5}.get(code, code)
        info = bytes([code]) + struct.pack("<H", self.maxlen)
        return info if t in ("binary", "varbinary", "image") else info + COLLATION

    def value(self, value):
        """The value in ROW form (TYPE_VARBYTE)."""
        t = self.sqltype
        if t in CHAR_TYPES:
            if self.maxlen == 0xFFFF:  # PLP: total length, one chunk, terminator
                if value is None:
                    return b"\xff" * 8
                data = self.encode_text(value)
                return struct.pack("<QI", len(data), len(data)) + data + b"\0\0\0\0" if data else b"\0" * 12
            if value is None:
                return b"\xff\xff"
            data = self.encode_text(value)
            if t in ("char", "nchar", "binary"):
                fill = b"\0" if t == "binary" else " ".encode("utf-16-le" if self.unicode else CODEPAGE)
                data += fill * ((self.maxlen - len(data)) // len(fill))
            return struct.pack("<H", len(data)) + data
        if value is None:
            return b"\0"
        if t in INT_SIZES:
            return bytes([self.size]) + value.to_bytes(self.size, "little", signed=t != "tinyint")
        if t == "bit":
            return b"\x01" + bytes([1 if value else 0])
        if t in ("float", "real"):
            return bytes([self.size]) + struct.pack("<d" if self.size == 8 else "<f", value)
        if t in ("decimal", "numeric", "money"):
            scaled = int(value.scaleb(self.scale).to_integral_value())
            return b"\x11" + bytes([1 if scaled >= 0 else 0]) + abs(scaled).to_bytes(16, "little")
        if t in ("datetime", "smalldatetime"):
            delta = value - DATETIME_BASE
            ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
            return b"\x08" + struct.pack("<iI", delta.days, ticks)
        if t == "uniqueidentifier":
            return b"\x10" + value.bytes_le
        raise ValueError("type " + t)


def make_columns(columns, rows):
    """Columns from (name, sqltype or None) pairs; a column without a type takes one from its values."""
    result = []
    for i, (name, sqltype) in enumerate(columns):
        cells = [row[i] for row in rows]
        sqltype = sqltype or infer_type(cells)
        values = [to_python(sqltype, c) for c in cells]
        for row, v in zip(rows, values):
            row[i] = v
        result.append(Column(name, sqltype, values))
    return result


def read_param_value(r):
    """Reads one RPC parameter's TYPE_INFO and value; returns (value, sqltype)."""
    t = r.unpack("B")
    fixed = {0x30: ("B", "tinyint"), 0x32: ("B", "bit"), 0x34: ("h", "smallint"), 0x38: ("i", "int"),
             0x7F: ("q", "bigint"), 0x3B: ("f", "real"), 0x3E: ("d", "float")}
    if t in fixed:
        fmt, name = fixed[t]
        return r.unpack(fmt), name
    if t in (0x26, 0x68, 0x6D, 0x6F, 0x24, 0x6A, 0x6C):
        precision = scale = 0
        r.unpack("B")  # max length
        if t in (0x6A, 0x6C):
            precision, scale = r.unpack("BB")
        length = r.unpack("B")
        data = r.take(length)
        if length == 0:
            return None, {0x26: "int", 0x68: "bit", 0x6D: "float", 0x24: "uniqueidentifier", 0x6F: "datetime"}.get(t, "decimal")
        if t == 0x26:
            return int.from_bytes(data, "little", signed=True), {1: "tinyint", 2: "smallint", 4: "int", 8: "bigint"}[length]
        if t == 0x68:
            return data[0], "bit"
        if t == 0x6D:
            return struct.unpack("<d" if length == 8 else "<f", data)[0], "float"
        if t == 0x24:
            return str(uuid.UUID(bytes_le=data)).upper(), "uniqueidentifier"
        if t in (0x6A, 0x6C):
            number = decimal.Decimal(int.from_bytes(data[1:], "little")).scaleb(-scale)
            return float(number if data[0] else -number) if scale else int(number if data[0] else -number), "decimal"
        if length == 8:  # datetime
            days, ticks = struct.unpack("<iI", data)
            stamp = DATETIME_BASE + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        else:  # smalldatetime
            days, minutes = struct.unpack("<HH", data)
            stamp = DATETIME_BASE + datetime.timedelta(days=days, minutes=minutes)
        return stamp.isoformat(" ", "milliseconds"), "datetime"
    if t in (0xA7, 0xAF, 0xE7, 0xEF, 0xA5, 0xAD):
        maxlen = r.unpack("H")
        binary = t in (0xA5, 0xAD)
        if not binary:
            r.take(5)
        if maxlen == 0xFFFF:  # PLP
            total = r.unpack("Q")
            data = None if total == 0xFFFFFFFFFFFFFFFF else b""
            while data is not None:
                chunk = r.unpack("I")
                if chunk == 0:
                    break
                data += r.take(chunk)
        else:
            length = r.unpack("H")
            data = None if length == 0xFFFF else r.take(length)
    elif t in (0x23, 0x63, 0x22):  # text, ntext, image
        r.unpack("i")
        binary = t == 0x22
        if not binary:
            r.take(5)
        length = r.unpack("i")
        data = None if length == -1 else r.take(length)
    else:
        raise SqlError(8009, "The incoming TDS RPC protocol stream is incorrect: data type 0x%02X unknown to the stand-in." % t)
    unicode = t in (0xE7, 0xEF, 0x63)
    name = "varbinary" if binary else "nvarchar" if unicode else "varchar"
    if data is None or binary:
        return data, name
    return data.decode("utf-16-le" if unicode else CODEPAGE), name


# ---------------------------------------------------------------- tokens

def done_token(token, status, rowcount, command=0):
    """DONE, DONEPROC or DONEINPROC; command 0xC1 marks a SELECT's count, which is no count of rows changed."""
    return struct.pack("<BHHQ", token, status | (DONE_COUNT if rowcount is not None else 0), command, rowcount or 0)


def message_token(token, number, severity, state, text):
    body = struct.pack("<iBB", number, state, severity) + us_varchar(text) + b_varchar(SERVER_NAME) + b_varchar("") + struct.pack("<i", 1)
    return struct.pack("<BH", token, len(body)) + body


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return struct.pack("<BH", 0xE3, len(body)) + body


def env_database(old, new):
    return envchange(1, b_varchar(new), b_varchar(old))


def result_tokens(columns, rows):
    columns = make_columns(columns, rows)
    out = [struct.pack("<BH", 0x81, len(columns))]
    for c in columns:
        out.append(struct.pack("<IH", 0, 0x0001) + c.type_info() + b_varchar(c.name))
    for row in rows:
        out.append(b"\xd1" + b"".join(c.value(v) for c, v in zip(columns, row)))
    return b"".join(out)


def return_value(position, name, sqltype, value):
    """RETURNVALUE: an output parameter's value after a procedure."""
    known = sqltype in CHAR_TYPES or sqltype in INT_SIZES or sqltype in (
        "bit", "float", "real", "decimal", "numeric", "money", "datetime", "smalldatetime", "uniqueidentifier")
    row = [value]
    column = make_columns([(name, sqltype if known else None)], [row])[0]
    return struct.pack("<BH", 0xAC, position) + b_varchar(name) + struct.pack("<BIH", 1, 0, 1) + \
        column.type_info() + column.value(row[0])


class TokenStream:
    """Collects a reply's tokens; a DONE waits until the next token shows whether more follow."""

    def __init__(self, done_kind):
        self.parts, self.pending, self.done_kind = [], None, done_kind

    def add(self, data):
        self.flush(DONE_MORE)
        self.parts.append(data)

    def flush(self, more):
        if self.pending is not None:
            status, count, command = self.pending
            self.parts.append(done_token(self.done_kind, status | more, count, command))
            self.pending = None

    def done(self, count, status=0, command=0):
        self.flush(DONE_MORE)
        self.pending = (status, count, command)

    def error(self, error):
        log("  ERROR %s" % (error.messages,))
        for number, severity, state, text in error.messages:
            self.add(message_token(0xAA if severity > 10 else 0xAB, number, severity, state, text))
        self.done(None, DONE_ERROR)

    def run(self, items):
        """Turns the engine's items into tokens; returns False after an error. A procedure's
        ("status", n) and ("output", name, value, type, position) are kept for its reply's end."""
        self.status, self.outputs = 0, []
        try:
            for item in items:
                if item[0] == "status":
                    self.status = item[1]
                elif item[0] == "output":
                    self.outputs.append(item[1:])
                elif item[0] == "rows":
                    self.add(result_tokens(item[1], [list(r) for r in item[2]]))
                elif item[0] == "done":
                    self.done(item[1], command=0xC1 if item[2:] == ("select",) else 0)
                elif item[0] == "info":
                    self.add(message_token(0xAB, item[1], 0, 1, item[2]))
                elif item[0] == "database":
                    self.add(env_database(item[1], item[2]))
            return True
        except SqlError as e:
            self.error(e)
            return False
        except Exception as e:  # a statement shape the stand-in does not know
            traceback.print_exc()
            self.error(SqlError(50000, "SQL Server stand-in: %s: %s" % (type(e).__name__, e)))
            return False

    def finish(self):
        self.flush(0)
        if not self.parts or self.parts[-1][0] not in (0xFD, 0xFE):
            self.parts.append(done_token(self.done_kind, 0, None))
        return b"".join(self.parts)


# ---------------------------------------------------------------- connection

class Connection(socketserver.BaseRequestHandler):
    """One client connection: PRELOGIN, LOGIN7, then requests until the client leaves."""

    engine = None  # set by sqlserver.py: tsql.Engine
    login = ("", "")

    def handle(self):
        self.packet_size, self.session, self.transaction_id = 4096, None, 0
        try:
            while True:
                message = self.receive()
                if message is None:
                    break
                kind, status, data = message
                if kind == PRELOGIN:
                    self.send(self.prelogin_reply())
                elif kind == LOGIN7:
                    if not self.login7(data):
                        break
                elif self.session is None:
                    break
                else:
                    if status & 0x08:  # RESETCONNECTION
                        self.session.reset()
                    self.request_reply(kind, data)
        except ConnectionError:
            pass
        finally:
            if self.session is not None:
                self.session.close()

    def receive(self):
        data, kind, status = b"", None, 0
        while not status & 0x01:
            header = self.receive_exactly(8)
            if header is None:
                return None
            kind, status, length = struct.unpack(">BBH", header[:4])
            body = self.receive_exactly(length - 8)
            if body is None:
                return None
            data += body
        return kind, status, data

    def receive_exactly(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, data):
        room = self.packet_size - 8
        chunks = [data[i:i + room] for i in range(0, len(data), room)] or [b""]
        for number, chunk in enumerate(chunks, 1):
            last = number == len(chunks)
            self.request.sendall(struct.pack(">BBHHBB", REPLY, 1 if last else 0, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def prelogin_reply(self):
        options = [(0, struct.pack(">BBHH", VERSION[0], VERSION[1], VERSION[2], 0)), (1, b"\x02"), (2, b"\0"),
                   (3, b""), (4, b"\0")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        return head + b"\xff" + body

    def login7(self, data):
        self.packet_size = struct.unpack_from("<I", data, 8)[0]

        def field(offset_pos):
            offset, length = struct.unpack_from("<HH", data, offset_pos)
            return data[offset:offset + 2 * length]

        user = field(40).decode("utf-16-le")
        password = bytes(((b ^ 0xA5) >> 4 | (b ^ 0xA5) << 4) & 0xFF for b in field(44)).decode("utf-16-le")
        database = field(68).decode("utf-16-le")
        out = TokenStream(0xFD)
        try:
            if (user, password) != self.login:
                raise SqlError(18456, "Login failed for user '%s'." % user, severity=14)
            self.session = self.engine.open_session(database)
        except SqlError as e:
            if e.number != 18456:
                e.messages.append((18456, 14, 1, "Login failed for user '%s'." % user))
            out.error(e)
            self.send(out.finish())
            return False
        out.add(env_database("master", self.session.database))
        out.add(envchange(7, bytes([len(COLLATION)]) + COLLATION, b"\0"))
        out.add(message_token(0xAB, 5701, 0, 2, "Changed database context to '%s'." % self.session.database))
        out.add(envchange(2, b_varchar("us_english"), b_varchar("")))
        out.add(envchange(4, b_varchar(str(self.packet_size)), b_varchar("4096")))
        program = b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar("Microsoft SQL Server") + bytes(
            [VERSION[0], VERSION[1], VERSION[2] >> 8, VERSION[2] & 0xFF])
        out.add(struct.pack("<BH", 0xAD, len(program)) + program)
        self.send(out.finish())
        return True

    def request_reply(self, kind, data):
        r = Reader(data)
        if kind in (BATCH, RPC, TRANSACTION):
            r.pos = r.unpack("I")  # skip ALL_HEADERS
        if kind == BATCH:
            out = TokenStream(0xFD)
            log("BATCH " + data[r.pos:].decode("utf-16-le"))
            out.run(self.session.batch(data[r.pos:].decode("utf-16-le")))
        elif kind == RPC:
            out = self.rpc(r)
        elif kind == TRANSACTION:
            out = self.transaction(r)
        elif kind == ATTENTION:
            out = TokenStream(0xFD)
            out.done(None, DONE_ATTN)
        else:
            out = TokenStream(0xFD)
            out.error(SqlError(8009, "The stand-in does not handle TDS packets of type 0x%02X." % kind))
        self.send(out.finish())

    def rpc(self, r):
        length = r.unpack("H")
        name = PROC_IDS.get(r.unpack("H"), "?") if length == 0xFFFF else r.take(2 * length).decode("utf-16-le")
        r.unpack("H")  # option flags
        params = []
        while not r.at_end() and r.data[r.pos] not in (0x80, 0xFF):
            param_name = r.b_varchar()
            flags = r.unpack("B")
            value, sqltype = read_param_value(r)
            params.append((param_name, value, sqltype, bool(flags & 1)))
        log("RPC %s %r" % (name, params))
        out = TokenStream(0xFF)  # DONEINPROC inside, DONEPROC at the end
        ok = out.run(self.session.rpc(name, params))
        out.flush(DONE_MORE)
        if ok:
            out.parts.append(struct.pack("<Bi", 0x79, int(out.status)))  # RETURNSTATUS
            for key, value, sqltype, position in out.outputs:
                out.parts.append(return_value(position, params[position][0], sqltype, value))
        out.parts.append(done_token(0xFE, 0 if ok else DONE_ERROR, None))
        return out

    def transaction(self, r):
        request = r.unpack("H")
        log("TM %d" % request)
        out = TokenStream(0xFD)
        try:
            if request == 5:  # TM_BEGIN_XACT
                self.session.begin()
                self.transaction_id += 1
                out.add(envchange(8, b"\x08" + struct.pack("<Q", self.transaction_id), b"\0"))
            elif request in (7, 8):  # TM_COMMIT_XACT, TM_ROLLBACK_XACT
                self.session.commit() if request == 7 else self.session.rollback()
                out.add(envchange(9 if request == 7 else 10, b"\0", b"\x08" + struct.pack("<Q", self.transaction_id)))
            else:
                raise SqlError(8009, "The stand-in does not handle transaction-manager request %d." % request)
        except SqlError as e:
            out.error(e)
        except Exception as e:
            out.error(SqlError(50000, "SQL Server stand-in: %s: %s" % (type(e).__name__, e)))
        return out
