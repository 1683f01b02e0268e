"""SQL Server stand-in, statement side: the catalog of databases and the T-SQL that reaches them.

Each database is an SQLite file, its primary data file (<data>/<name>.mdf unless a RESTORE moved
it); its log file is listed, never written. The server's own catalog (sys.databases,
sys.master_files, the view sysdatabases) is <data>/catalog.sqlite, attached to every session as
schema "sys". Stored procedures, functions, keys and identity columns of a database are listed in
its table _standin_objects; the system tables and procedures are catalog.py's.

A batch is tokenized and parsed into statements (IF/ELSE, BEGIN..END, WHILE, DECLARE, SET @v,
RETURN, EXEC, and single statements). A single statement is either taken by a handler registered
with @statement (USE, CREATE/ALTER DATABASE, DDL here and in catalog.py; BACKUP/RESTORE in
backup.py) or translated to SQLite (brackets, TOP, table hints, OBJECT_ID, @@ROWCOUNT, string +,
DELETE TOP, UPDATE .. FROM) and run. Errors carry SQL Server's numbers; a lock that can't be had
is answered with 1205, the deadlock victim, and its transaction is rolled back.
"""
import datetime
import os
import re
import sqlite3
import threading

# ---------------------------------------------------------------- errors


class SqlError(Exception):
    """SQL Server errors (number, severity, state, text); the first is the one the client reports."""

    def __init__(self, number, text, severity=16, state=1, more=()):
        super().__init__(text)
        self.number = number
        self.messages = [(number, severity, state, text)] + [(n, 16, 1, t) for n, t in more]


DEADLOCK = (1205, "Transaction (Process ID 51) was deadlocked on lock resources with another process and has been "
            "chosen as the deadlock victim. Rerun the transaction.")
SQLITE_ERRORS = [  # SQLite's message -> SQL Server's number and text
    (r"no such table: (?:\w+\.)?(.*)", 208, "Invalid object name '{0}'."),
    (r"no such column: (.*)", 207, "Invalid column name '{0}'."),
    (r"(?:table|index) (.*) already exists", 2714, "There is already an object named '{0}' in the database."),
    (r"UNIQUE constraint failed: (.*)", 2627, "Violation of PRIMARY KEY or UNIQUE constraint. Cannot insert duplicate key ({0})."),
    (r"NOT NULL constraint failed: (.*)", 515, "Cannot insert the value NULL into column '{0}'; column does not allow nulls."),
    (r'near "(.*)": syntax error', 102, "Incorrect syntax near '{0}'."),
    (r"database is locked", ) + DEADLOCK,
]


def translate_error(error):
    for pattern, number, text in SQLITE_ERRORS:
        m = re.match(pattern, str(error))
        if m:
            return SqlError(number, text.format(*(g.strip('"') for g in m.groups())), severity=13 if number == 1205 else 16)
    return SqlError(50000, "SQL Server stand-in: " + str(error))


# ---------------------------------------------------------------- tokens

TOKEN = re.compile(r"""(?P<ws>\s+|--[^\n]*|/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')|(?P<br>\[(?:[^\]]|\]\])*\])
    |(?P<dq>"(?:[^"]|"")*")|(?P<var>@@?\w+)|(?P<num>0x[0-9A-Fa-f]*|\d+(?:\.\d*)?(?:[eE][+-]?\d+)?)
    |(?P<word>[A-Za-z_#][\w$#]*)|(?P<op><>|!=|<=|>=|.)""", re.S | re.X)


class Token:
    def __init__(self, kind, text):
        self.kind, self.text = kind, text

    @property
    def upper(self):
        return self.text.upper() if self.kind == "word" else self.text

    def name(self):
        """An identifier's name: [a]]b] -> a]b, "x" -> x, word -> word."""
        if self.kind == "br":
            return self.text[1:-1].replace("]]", "]")
        if self.kind == "dq":
            return self.text[1:-1].replace('""', '"')
        return self.text

    def is_name(self):
        return self.kind in ("word", "br", "dq")

    def __repr__(self):
        return self.text


def tokens_of(sql):
    return [Token(m.lastgroup, m.group()) for m in TOKEN.finditer(sql) if m.lastgroup != "ws"]


def words(tokens):
    return [t.upper for t in tokens]


def close_of(tokens, i):
    """The index of the ")" that closes the "(" at i."""
    depth = 0
    for j in range(i, len(tokens)):
        depth += {"(": 1, ")": -1}.get(tokens[j].text, 0)
        if depth == 0:
            return j
    raise SqlError(102, "Incorrect syntax near '%s'." % tokens[-1])


def split_top(tokens, separator=","):
    """Splits tokens at separators outside parentheses."""
    parts, depth = [[]], 0
    for t in tokens:
        depth += {"(": 1, ")": -1}.get(t.text, 0)
        if depth == 0 and t.text == separator:
            parts.append([])
        else:
            parts[-1].append(t)
    return [p for p in parts if p]


def text_of(tokens):
    """Tokens as text, spaced as people write T-SQL: f(a, b), not f ( a , b )."""
    out = ""
    for t in tokens:
        if out and not (out[-1] in "(." or t.text in "),." or t.text == "(" and out[-1].isalnum()):
            out += " "
        out += t.text
    return out


def object_name(text):
    """[dbo].[Name], dbo.Name, N'[Name]' -> Name (the last part of a name)."""
    if text is None:
        return None
    parts = [t.name() for t in tokens_of(str(text)) if t.text != "."]
    return parts[-1] if parts else ""


# ---------------------------------------------------------------- parsing

STARTERS = {"SELECT", "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "BEGIN", "END", "DECLARE", "SET", "CREATE", "ALTER",
            "DROP", "EXEC", "EXECUTE", "RETURN", "WHILE", "USE", "PRINT", "TRUNCATE", "BACKUP", "RESTORE", "DBCC",
            "RAISERROR", "GRANT", "BREAK", "CONTINUE", "COMMIT", "ROLLBACK", "GO", "UPDATETEXT"}


class Parser:
    """A batch as statements: ("sql", tokens), ("if", cond, then, else), ("block", [..]), ("while", cond, body),
    ("declare", tokens), ("set", variable, tokens), ("return", tokens), ("exec", tokens)."""

    def __init__(self, tokens):
        self.t, self.i = tokens, 0

    def peek(self, k=0):
        return self.t[self.i + k].upper if self.i + k < len(self.t) else ""

    def batch(self):
        nodes = []
        while self.i < len(self.t):
            node = self.statement(first=not nodes)
            if node is not None:
                nodes.append(node)
        return nodes

    def statement(self, first=False):
        while self.peek() == ";":
            self.i += 1
        if self.i >= len(self.t):
            return None
        w, start = self.peek(), self.i
        if w in ("IF", "WHILE"):
            self.i += 1
            condition = self.span(expression=True)
            then = self.statement()
            if then is None:
                raise SqlError(102, "Incorrect syntax near '%s'." % self.t[-1])
            if w == "WHILE":
                return ("while", condition, then)
            other = None
            while self.peek() == ";":
                self.i += 1
            if self.peek() == "ELSE":
                self.i += 1
                other = self.statement()
            return ("if", condition, then, other)
        if w == "BEGIN" and self.peek(1) not in ("TRAN", "TRANSACTION", "DISTRIBUTED"):
            self.i += 1
            body = []
            while self.peek() != "END":
                if self.i >= len(self.t):
                    raise SqlError(102, "Incorrect syntax near '%s'." % self.t[-1])
                node = self.statement()
                if node is not None:
                    body.append(node)
            self.i += 1
            return ("block", body)
        if w in ("ELSE", "END"):
            raise SqlError(156, "Incorrect syntax near the keyword '%s'." % w)
        if w == "CREATE" and self.peek(1) in ("PROC", "PROCEDURE", "FUNCTION", "TRIGGER", "VIEW") or \
                w == "ALTER" and self.peek(1) in ("PROC", "PROCEDURE", "FUNCTION"):
            self.i = len(self.t)  # the rest of the batch is the body
            return ("sql", self.t[start:])
        if w == "RETURN":
            self.i += 1
            return ("return", self.span(expression=True))
        tokens = self.span()
        if w == "DECLARE":
            return ("declare", tokens[1:])
        if w == "SET" and len(tokens) > 2 and tokens[1].kind == "var" and tokens[1].text[1] != "@":
            return ("set", tokens[1].text, tokens[2:])
        if w in ("EXEC", "EXECUTE"):
            return ("exec", tokens[1:])
        if first and tokens[0].is_name() and w not in STARTERS:
            return ("exec", tokens)  # a batch that starts with a procedure's name
        return ("sql", tokens)

    def span(self, expression=False):
        """The tokens up to the next statement (an expression ends at any statement keyword)."""
        start, depth, case, seen_set = self.i, 0, 0, False
        first = "" if expression else self.peek()
        j = self.i if expression else self.i + 1
        while j < len(self.t):
            t = self.t[j]
            if t.text == "(":
                depth += 1
            elif t.text == ")":
                depth -= 1
            elif t.text == ";" and depth == 0:
                break
            elif depth == 0 and t.kind == "word":
                u, prev = t.upper, self.t[j - 1].upper if j > start else ""
                nxt = self.t[j + 1].upper if j + 1 < len(self.t) else ""
                if u == "CASE":
                    case += 1
                elif u == "END" and case:
                    case -= 1
                elif u == "ELSE" and case:
                    pass
                elif u in STARTERS:
                    if u == "SELECT" and (first == "INSERT" and "VALUES" not in words(self.t[start:j]) or
                                          prev in ("UNION", "ALL", "EXCEPT", "INTERSECT")):
                        pass
                    elif u == "SET" and first in ("UPDATE", "ALTER") and not seen_set:
                        seen_set = True
                    elif first == "ALTER" and (u, nxt) in (("ALTER", "COLUMN"), ("DROP", "CONSTRAINT"), ("DROP", "COLUMN")):
                        pass
                    elif prev == "ON" and u in ("DELETE", "UPDATE") and first in ("CREATE", "ALTER") or first == "GRANT":
                        pass
                    else:
                        break
            j += 1
        self.i = j
        return self.t[start:j]


# ---------------------------------------------------------------- translation to SQLite

SYSTEM_TABLES = {"sysdatabases"}  # legacy system tables, served from the attached catalog
SYS_VIEWS = {"indexes", "index_columns", "columns", "stats", "stats_columns", "sysprocesses", "objects", "tables"}
HINTS = {"NOLOCK", "XLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "PAGLOCK", "TABLOCK", "TABLOCKX", "NOWAIT",
         "READCOMMITTED", "READUNCOMMITTED", "REPEATABLEREAD", "SERIALIZABLE", "READCOMMITTEDLOCK", "FASTFIRSTROW", ","}
RENAMED = {"ISNULL": "IFNULL", "LEFT": "T_LEFT", "RIGHT": "T_RIGHT", "LEN": "T_LEN"}
DATE_PARTS = {"DATEADD", "DATEDIFF", "DATEPART", "DATENAME"}


def tok(text):
    return tokens_of(text)


OPERAND_START = ("word", "br", "dq", "var", "str", "num")


def operand_before(tokens, i):
    """The start of the operand that ends at i (a name, a.b, a literal, f(..) or (..)), or None."""
    j = i
    if tokens[j].text == ")":
        depth = 0
        while j >= 0:
            depth += {")": 1, "(": -1}.get(tokens[j].text, 0)
            if depth == 0:
                break
            j -= 1
        if j > 0 and tokens[j - 1].kind == "word":
            j -= 1
    elif tokens[j].kind not in OPERAND_START:
        return None
    while j >= 2 and tokens[j - 1].text == "." and tokens[j - 2].is_name():
        j -= 2
    return j


def operand_after(tokens, i):
    """The end (exclusive) of the operand that starts at i, or None."""
    if i >= len(tokens):
        return None
    j = i
    if tokens[j].text == "(":
        return close_of(tokens, j) + 1
    if tokens[j].kind not in OPERAND_START:
        return None
    while j + 2 < len(tokens) and tokens[j + 1].text == "." and tokens[j + 2].is_name():
        j += 2
    if j + 1 < len(tokens) and tokens[j + 1].text == "(" and tokens[j].kind == "word":
        return close_of(tokens, j + 1) + 1
    return j + 1


def plus(tokens):
    """a + b -> T_ADD(a, b): T-SQL's + adds numbers and joins strings and binaries, so the values decide."""
    i = 1
    while i < len(tokens) - 1:
        if tokens[i].text == "+":
            start, end = operand_before(tokens, i - 1), operand_after(tokens, i + 1)
            if start is not None and end is not None and (start == 0 or tokens[start - 1].text not in ("*", "/", "%", "-")) \
                    and (end >= len(tokens) or tokens[end].text not in ("*", "/", "%")):
                tokens[start:end] = tok("T_ADD(") + tokens[start:i] + tok(",") + tokens[i + 1:end] + tok(")")
                i = start + 1
                continue
        i += 1
    return tokens


def rewrite(tokens, frame=None):
    """T-SQL tokens as tokens SQLite takes (shapes of statements and expressions)."""
    tokens = plus(list(tokens))
    # table hints: WITH (NOLOCK), (XLOCK, ROWLOCK) after a table name
    i = 0
    while i < len(tokens):
        if tokens[i].text == "(" and i > 0 and (tokens[i - 1].is_name() or tokens[i - 1].upper == "WITH"):
            j = close_of(tokens, i)
            inner = words(tokens[i + 1:j])
            if inner and all(x in HINTS for x in inner) and tokens[i - 1].upper not in RENAMED:
                del tokens[i - (tokens[i - 1].upper == "WITH"):j + 1]
                continue
        i += 1
    out, i = [], 0
    while i < len(tokens):
        t, u = tokens[i], tokens[i].upper
        nxt = tokens[i + 1].text if i + 1 < len(tokens) else ""
        if u == "COLLATE" and t.kind == "word":
            i += 2
            continue
        if u == "OBJECT_ID" and nxt == "(":
            j = close_of(tokens, i + 1)
            argument = split_top(tokens[i + 2:j])[0]
            out += tok("(SELECT id FROM sysobjects WHERE name = OBJNAME(") + rewrite(argument, frame) + tok("))")
            i = j + 1
            continue
        if u == "CONVERT" and nxt == "(":
            j = close_of(tokens, i + 1)
            parts = split_top(tokens[i + 2:j])
            out += tok("CAST(") + rewrite(parts[1], frame) + tok("AS") + parts[0] + tok(")")
            i = j + 1
            continue
        if u == "TEXTPTR" and nxt == "(":  # the pointer names the row: its rowid
            j = close_of(tokens, i + 1)
            out += tok("T_TEXTPTR(rowid,") + rewrite(tokens[i + 2:j], frame) + tok(")")
            i = j + 1
            continue
        if u in DATE_PARTS and nxt == "(":
            out += [Token("word", "T_" + u), tokens[i + 1], Token("str", "'%s'" % tokens[i + 2].text)]
            i += 3
            continue
        if u in RENAMED and nxt == "(" and t.kind == "word":
            out.append(Token("word", RENAMED[u]))
        elif u == "SELECT" and i + 1 < len(tokens) and tokens[i + 1].upper in ("TOP", "DISTINCT"):
            k = i + 1 + (tokens[i + 1].upper == "DISTINCT")
            if tokens[k].upper != "TOP":
                out.append(t)
                i += 1
                continue
            count, after = (tokens[k + 2], close_of(tokens, k + 1) + 1) if tokens[k + 1].text == "(" else (tokens[k + 1], k + 2)
            if after < len(tokens) and tokens[after].upper == "PERCENT":
                after += 1
            depth, end = 0, len(tokens)
            for j in range(after, len(tokens)):
                depth += {"(": 1, ")": -1}.get(tokens[j].text, 0)
                if depth < 0:
                    end = j
                    break
            body = tokens[i:k] + tokens[after:end]
            out += rewrite(body, frame) + tok("LIMIT") + [count]
            out += rewrite(tokens[end:], frame)
            return out
        elif t.kind == "var" and t.text.startswith("@@"):
            out.append(Token("num", str(frame.system(t.text[2:].upper()) if frame else 0)))
        elif t.is_name() and nxt == "." and t.name().lower() == "sys" and i + 2 < len(tokens) and \
                tokens[i + 2].name().lower() in SYS_VIEWS:
            out.append(Token("word", "sys_" + tokens[i + 2].name().lower()))
            i += 3
            continue
        elif t.is_name() and nxt == "." and t.name().upper() == "INFORMATION_SCHEMA":
            out.append(Token("word", "information_schema_" + tokens[i + 2].name().lower()))
            i += 3
            continue
        else:
            out.append(t)
        i += 1
    return out


def to_sqlite(tokens, frame=None):
    """Tokens as SQLite text: quoting, N'' literals, schema prefixes, the statement shapes of rewrite()."""
    tokens = rewrite(tokens, frame)
    w = words(tokens)
    if w[:1] == ["INSERT"] and len(w) > 1 and w[1] != "INTO":
        tokens.insert(1, Token("word", "INTO"))
    if w[:1] == ["DELETE"] and len(w) > 1 and w[1] not in ("FROM", "TOP"):
        at = top_level(w, "FROM", 1)
        if at is not None and at <= 4:  # DELETE a FROM t a JOIN .. WHERE ..: the rows chosen by rowid
            table = next((t for j, t in enumerate(tokens[at + 1:], at + 1) if t.is_name() and (
                j + 1 < len(tokens) and tokens[j + 1].name().lower() == tokens[1].name().lower() or
                t.name().lower() == tokens[1].name().lower())), tokens[1])
            tokens = tok("DELETE FROM") + [table] + tok("WHERE rowid IN (SELECT") + [tokens[1]] + tok(". rowid") + \
                tokens[at:] + tok(")")
        else:
            tokens.insert(1, Token("word", "FROM"))
    w = words(tokens)
    if w[:2] == ["DELETE", "TOP"] or w[:2] == ["UPDATE", "TOP"] or (w[:1] == ["UPDATE"] and top_level(w, "FROM")):
        tokens = by_rowid(tokens)
    out, i = [], 0
    while i < len(tokens):
        t = tokens[i]
        nxt = tokens[i + 1].text if i + 1 < len(tokens) else ""
        if t.is_name() and nxt == "." and t.name().lower() in ("dbo", "master"):
            i += 2 if tokens[i + 2].text != "." else 3  # dbo.x, master.dbo.x, master..x -> x
            continue
        if t.is_name() and t.name().lower() in SYSTEM_TABLES and (not out or out[-1] != "."):
            out.append("sys." + t.name().lower())
        elif t.kind in ("br", "dq") or t.kind == "word" and t.text.startswith("#"):
            out.append('"' + t.name().replace('"', '""') + '"')
        elif t.kind == "str":
            out.append(t.text[1:] if t.text[0] in "Nn" else t.text)
        elif t.kind == "num" and t.text[:2].lower() == "0x":  # 0x alone: no bytes; else the number
            out.append(str(int(t.text, 16)) if len(t.text) > 2 else "X''")
        elif t.kind == "var" and frame is not None and t.text.lower() in frame.tables:
            out.append('"%s"' % t.text)  # a table variable
        else:
            out.append(t.text)
        i += 1
    return " ".join(out)


def depth_at(tokens, start, end):
    return sum({"(": 1, ")": -1}.get(t.text, 0) for t in tokens[start:end])


def top_level(w, word, start=0):
    """The index of word outside parentheses, or None."""
    depth = 0
    for j in range(start, len(w)):
        depth += {"(": 1, ")": -1}.get(w[j], 0)
        if depth == 0 and w[j] == word:
            return j
    return None


def by_rowid(tokens):
    """DELETE TOP (n) FROM t WHERE .., UPDATE [TOP (n)] t SET .. FROM .. WHERE .. -> the rows chosen by rowid."""
    w = words(tokens)
    limit, k = [], 1
    if w[1] == "TOP":
        end = close_of(tokens, 2) if w[2] == "(" else 2
        limit = tok("LIMIT") + tokens[k + 1:end + 1]
        k = end + 1
    if w[0] == "DELETE":
        table = tokens[k + 1]
        rest = tokens[k + 2:]
        return tok("DELETE FROM") + [table] + tok("WHERE rowid IN (SELECT rowid FROM") + [table] + rest + limit + tok(")")
    target = tokens[k]
    frm = top_level(w, "FROM", k)
    where = top_level(w, "WHERE", k)
    sets = tokens[k + 1:frm if frm is not None else where if where is not None else len(tokens)]
    if frm is None:
        source, condition = [target], tokens[where:] if where is not None else []
    else:
        source = tokens[frm + 1:where if where is not None else len(tokens)]
        condition = tokens[where:] if where is not None else []
    # the target is a table of the FROM list or the alias of one
    table = target
    sw = words(source)
    for j, t in enumerate(source[:-1]):
        if source[j + 1].is_name() and source[j + 1].name().lower() == target.name().lower() and t.is_name() and \
                (j == 0 or sw[j - 1] in ("JOIN", ",")):
            table = t
    if not limit and frm is not None and source[0].name().lower() == table.name().lower() and \
            not {"LEFT", "RIGHT", "FULL", "OUTER", "CROSS", ","} & set(sw):
        # UPDATE t SET .. FROM t a JOIN u b ON c WHERE w -> UPDATE t AS a SET .. FROM u b WHERE c AND (w)
        alias = source[1] if len(source) > 1 and source[1].is_name() and sw[1] not in ("INNER", "JOIN") else table
        joined, conditions, j = [], [], 2 if alias is not table else 1
        while j < len(source):
            if sw[j] in ("INNER", "JOIN"):
                j += 1
                continue
            on = top_level(sw, "ON", j)
            end = next((x for x in range(on, len(sw)) if sw[x] in ("INNER", "JOIN") and depth_at(source, on, x) == 0), len(sw))
            joined += (tok(",") if joined else []) + source[j:on]
            conditions.append(source[on + 1:end])
            j = end
        condition = condition[1:] if condition else []
        where_all = tok("WHERE") + sum((tok("(") + c + tok(") AND") for c in conditions), []) + \
            (tok("(") + condition + tok(")") if condition else tok("1 = 1"))
        return tok("UPDATE") + [table] + tok("AS") + [alias] + sets + (tok("FROM") + joined if joined else []) + where_all
    return tok("UPDATE") + [table] + sets + tok("WHERE rowid IN (SELECT") + [target] + tok(". rowid FROM") + source + \
        condition + limit + tok(")")


# ---------------------------------------------------------------- handlers

HANDLERS = []  # (leading words, function(session, tokens, params) -> items)


def statement(*leading):
    def register(function):
        HANDLERS.append((list(leading), function))
        return function
    return register


TYPES = ("bigint", "int", "smallint", "tinyint", "bit", "float", "real", "decimal", "numeric", "money",
         "datetime", "smalldatetime", "uniqueidentifier", "char", "varchar", "text", "nchar", "nvarchar",
         "ntext", "sysname", "binary", "varbinary", "image")


class Params(dict):
    """Parameters and variables by name, without "@" and regardless of case, as T-SQL looks them up."""

    def __getitem__(self, key):
        try:
            return dict.__getitem__(self, key.lstrip("@").lower())
        except KeyError:
            raise SqlError(137, 'Must declare the scalar variable "@%s".' % key.lstrip("@"))

    def __setitem__(self, key, value):
        dict.__setitem__(self, key.lstrip("@").lower(), value)

    def __contains__(self, key):
        return dict.__contains__(self, key.lstrip("@").lower())

    @classmethod
    def of(cls, pairs):
        result = cls()
        for name, value in pairs:
            result[name] = value
        return result


class Frame:
    """A batch's or a procedure's variables (with their declared types) and @@ROWCOUNT."""

    def __init__(self, session, params=None):
        self.session, self.vars, self.types, self.rowcount = session, params if params is not None else Params(), {}, 0
        self.tables = set()  # table variables, as temporary tables of their own name

    def is_text(self, name):
        return self.types.get(name.lower(), "").split("(")[0] in ("char", "varchar", "nchar", "nvarchar", "sysname") \
            or isinstance(self.vars.get(name.lstrip("@").lower()), str) and name.lower() not in self.types

    def system(self, name):
        return {"ROWCOUNT": self.rowcount, "ERROR": 0, "SPID": 51, "TRANCOUNT": int(self.session.db.in_transaction),
                "FETCH_STATUS": -1}.get(name, 0)


def value_of(token, params):
    """The value a token stands for in a statement: a variable, a literal or an identifier."""
    if token.kind == "var":
        return params[token.text]
    if token.kind == "str":
        return token.text[token.text.index("'") + 1:-1].replace("''", "'")
    if token.kind == "num":
        return int(token.text) if token.text.isdigit() else float(token.text)
    return token.name()


def now():
    return datetime.datetime.now().isoformat(" ", "milliseconds")


class Return(Exception):
    def __init__(self, value):
        self.value = value


# ---------------------------------------------------------------- engine and sessions

CATALOG = """
CREATE TABLE IF NOT EXISTS databases (name sysname COLLATE NOCASE PRIMARY KEY, database_id int, create_date datetime,
    recovery_model_desc nvarchar, state int DEFAULT 0, snapshot_isolation_state int DEFAULT 0,
    is_read_committed_snapshot_on bit DEFAULT 0, is_auto_close_on bit DEFAULT 0, is_auto_shrink_on bit DEFAULT 0);
CREATE TABLE IF NOT EXISTS master_files (database_id int, file_id int, type char, name sysname, physical_name nvarchar,
    filegroup sysname);
CREATE VIEW IF NOT EXISTS sysdatabases AS SELECT d.name AS name, d.database_id AS dbid, d.create_date AS crdate,
    f.physical_name AS filename FROM databases d LEFT JOIN master_files f ON f.database_id = d.database_id AND f.file_id = 1;
"""
OBJECTS = """CREATE TABLE IF NOT EXISTS _standin_objects (id INTEGER PRIMARY KEY, name nvarchar COLLATE NOCASE,
    xtype varchar, parent nvarchar COLLATE NOCASE, text ntext, flags varchar)"""


class Engine:
    """The server's databases: the catalog and the data folder."""

    def __init__(self, folder):
        self.folder = os.path.abspath(folder)
        self.catalog_path = os.path.join(self.folder, "catalog.sqlite")
        self.lock = threading.RLock()  # one catalog change at a time
        self.functions = 0  # counts changes of user-defined functions, so that sessions load them anew
        os.makedirs(self.folder, exist_ok=True)
        with self.catalog() as c:
            c.executescript(CATALOG)
            known = {row[1] for row in c.execute("PRAGMA table_info(databases)")}
            for column in ("snapshot_isolation_state", "is_read_committed_snapshot_on", "is_auto_close_on", "is_auto_shrink_on"):
                if column not in known:  # a catalog of an earlier stand-in
                    c.execute("ALTER TABLE databases ADD COLUMN %s int DEFAULT 0" % column)
            for number, name in enumerate(("master", "tempdb", "model", "msdb"), 1):
                if not c.execute("SELECT 1 FROM databases WHERE name = ?", (name,)).fetchone():
                    self.add_database(c, name, "SIMPLE" if name in ("master", "tempdb") else "FULL", number)

    def catalog(self):
        connection = sqlite3.connect(self.catalog_path, timeout=30)
        return Closing(connection)

    def add_database(self, c, name, recovery, number=None, files=None):
        """Enters a database (its files: (file_id, type, logical name, physical path, filegroup))."""
        number = number or c.execute("SELECT MAX(database_id) + 1 FROM databases").fetchone()[0]
        c.execute("INSERT INTO databases (name, database_id, create_date, recovery_model_desc) VALUES (?, ?, ?, ?)",
                  (name, number, now(), recovery))
        base = os.path.join(self.folder, name)
        for f in files or [(1, "D", name, base + ".mdf", "PRIMARY"), (2, "L", name + "_log", base + "_log.ldf", None)]:
            c.execute("INSERT INTO master_files VALUES (?, ?, ?, ?, ?, ?)", (number,) + tuple(f))
        return number

    def database(self, name):
        """(database_id, exact name, recovery model, primary file) or None."""
        with self.catalog() as c:
            return c.execute("SELECT d.database_id, d.name, d.recovery_model_desc, f.physical_name FROM databases d "
                             "JOIN master_files f ON f.database_id = d.database_id AND f.file_id = 1 WHERE d.name = ?",
                             (name,)).fetchone()

    def files(self, database_id):
        with self.catalog() as c:
            return c.execute("SELECT file_id, type, name, physical_name, filegroup FROM master_files "
                             "WHERE database_id = ? ORDER BY file_id", (database_id,)).fetchall()

    def open_session(self, database):
        session = Session(self)
        found = self.database(database or "master")
        if found is None:
            raise SqlError(4060, 'Cannot open database "%s" requested by the login. The login failed.' % database, severity=11)
        session.open(found[1])
        session.login_database = found[1]
        return session


class Closing:
    """A catalog connection that commits and closes at the end of a with block."""

    def __init__(self, connection):
        self.connection = connection

    def __enter__(self):
        return self.connection

    def __exit__(self, kind, value, trace):
        if kind is None:
            self.connection.commit()
        self.connection.close()


class Session:
    """One client's state: the current database (an SQLite connection) and its transaction."""

    def __init__(self, engine):
        self.engine, self.db, self.database, self.functions = engine, None, None, -1
        self.nocount = False  # SET NOCOUNT ON: no counts of rows in the replies

    def open(self, name):
        import catalog
        if self.db is not None:
            self.db.close()
        path = self.engine.database(name)[3]
        self.db = sqlite3.connect(path, timeout=10, isolation_level=None,
                                  check_same_thread=False)
        if self.db.execute("PRAGMA journal_mode").fetchone()[0] != "wal":
            self.db.execute("PRAGMA journal_mode = WAL")  # readers go on beside one writer
        self.db.execute("ATTACH DATABASE ? AS sys", (self.engine.catalog_path,))
        self.db.execute(OBJECTS)
        self.database = name
        catalog.prepare(self)
        self.functions = -1

    def close(self):
        if self.db is not None:
            self.db.close()
            self.db = None

    def reset(self):
        """RESETCONNECTION: the pooled connection starts again as after its login."""
        if self.db.in_transaction:
            self.db.execute("ROLLBACK")
        self.drop_temporary_tables()
        if self.database != self.login_database:
            self.open(self.login_database)

    def begin(self):
        self.db.execute("BEGIN")

    def commit(self):
        if self.db.in_transaction:
            self.db.execute("COMMIT")

    def rollback(self):
        if self.db.in_transaction:
            self.db.execute("ROLLBACK")

    # ------------------------------------------------ batches and statements

    def batch(self, sql, params=None):
        frame = Frame(self, params)
        try:
            for node in Parser(tokens_of(sql)).batch():
                yield from self.run(node, frame)
        except Return:
            pass
        finally:
            for name in frame.tables:
                self.db.execute('DROP TABLE IF EXISTS temp."%s"' % name)

    def drop_temporary_tables(self):
        for name, in self.db.execute("SELECT name FROM temp.sqlite_master WHERE type = 'table' AND "
                                     "(name LIKE '#%' OR name LIKE '@%')").fetchall():
            self.db.execute('DROP TABLE temp."%s"' % name)

    def run(self, node, frame):
        kind = node[0]
        if kind == "sql":
            yield from self.simple(node[1], frame)
        elif kind == "block":
            for inner in node[1]:
                yield from self.run(inner, frame)
        elif kind == "if":
            if self.truth(node[1], frame):
                yield from self.run(node[2], frame)
            elif node[3] is not None:
                yield from self.run(node[3], frame)
        elif kind == "while":
            while self.truth(node[1], frame):
                yield from self.run(node[2], frame)
        elif kind == "declare" and len(node[1]) > 1 and node[1][1].upper == "TABLE":
            import catalog
            frame.tables.add(node[1][0].text.lower())
            yield from catalog.create_table(self, tok("CREATE TABLE") + [Token("br", "[%s]" % node[1][0].text)] + node[1][2:], None)
        elif kind == "declare":
            for part in split_top(node[1]):
                name, sqltype = part[0].text, " ".join(t.text for t in part[1:]).lower()
                eq = next((k for k, t in enumerate(part) if t.text == "="), None)
                if eq is not None:
                    sqltype = " ".join(t.text for t in part[1:eq]).lower()
                frame.types[name.lower()] = sqltype.replace("as ", "")
                frame.vars[name] = self.scalar(part[eq + 1:], frame) if eq is not None else None
        elif kind == "set":
            expression = node[2][1:] if node[2][0].text == "=" else node[2]
            frame.vars[node[1]] = self.scalar(expression, frame)
        elif kind == "return":
            raise Return(self.scalar(node[1], frame) if node[1] else 0)
        elif kind == "exec":
            yield from self.exec_statement(node[1], frame)

    def scalar(self, tokens, frame):
        row = self.query("SELECT " + to_sqlite(tokens, frame), frame).fetchone()
        return row[0] if row else None

    def truth(self, tokens, frame):
        return self.query("SELECT CASE WHEN %s THEN 1 ELSE 0 END" % to_sqlite(tokens, frame), frame).fetchone()[0] == 1

    def query(self, sql, frame):
        import catalog
        if self.functions != self.engine.functions:
            catalog.load_functions(self)
            self.functions = self.engine.functions
        try:
            return self.db.execute(sql, frame.vars)
        except sqlite3.Error as e:
            error = translate_error(e)
            if error.number == 1205:
                self.rollback()  # SQL Server ends the victim's transaction
            raise error

    def simple(self, tokens, frame):
        w = words(tokens[:3])
        for leading, handler in HANDLERS:
            if w[:len(leading)] == leading:
                yield from handler(self, tokens, frame.vars)
                return
        k = (3 if tokens[2].text != "(" else close_of(tokens, 2) + 1) if w[0] == "SELECT" and w[1:2] == ["TOP"] else 1
        if w[0] == "SELECT" and len(tokens) > k + 1 and tokens[k].kind == "var" and tokens[k + 1].text == "=":
            yield from self.assigning_select(tokens, frame)
            return
        into = top_level(w_all := words(tokens), "INTO") if w[0] == "SELECT" else None
        if into is not None and into < (top_level(w_all, "FROM") or len(tokens)):
            # SELECT .. INTO #t FROM .. -> a temporary table made from the rows
            sql = 'CREATE TEMP TABLE "%s" AS %s' % (tokens[into + 1].name(), to_sqlite(tokens[:into] + tokens[into + 2:], frame))
            cursor = self.query(sql, frame)
            frame.rowcount = self.db.execute('SELECT COUNT(*) FROM temp."%s"' % tokens[into + 1].name()).fetchone()[0]
            yield ("done", frame.rowcount)
            return
        sql = to_sqlite(tokens, frame)
        cursor = self.query(sql, frame)
        if cursor.description is None:
            frame.rowcount = cursor.rowcount if cursor.rowcount >= 0 else 0
            yield ("done", frame.rowcount if w[0] in ("INSERT", "UPDATE", "DELETE") and not self.nocount else None)
            return
        rows = cursor.fetchall()
        frame.rowcount = len(rows)
        import catalog
        names = [d[0] if re.match(r"^[\w#$]*$", d[0]) else "" for d in cursor.description]  # expressions go unnamed
        declared = self.declared_types(sql, names)
        yield ("rows", [(n, d or catalog.COLUMN_TYPES.get(n.lower())) for n, d in zip(names, declared)], rows)
        yield ("done", None if self.nocount else len(rows), "select")

    def declared_types(self, sql, names):
        """The declared types of result columns named as columns of the tables a query reads (None for others)."""
        tables = {t.name().lower() for t in tokens_of(sql) if t.is_name()}
        columns = {}
        for table, in self.db.execute("SELECT name FROM sqlite_master WHERE type = 'table' UNION ALL "
                                      "SELECT name FROM temp.sqlite_master WHERE type = 'table'").fetchall():
            if table.lower() in tables:
                for name, declared in self.db.execute("SELECT name, type FROM pragma_table_info(?)", (table,)):
                    columns.setdefault(name.lower(), declared.split("(")[0].strip().lower())
        return [columns.get(n.lower()) if columns.get(n.lower()) in TYPES else None for n in names]

    def assigning_select(self, tokens, frame):
        """SELECT [TOP n] @a = x, @b = y FROM ..: the variables take the last row's values."""
        k = (3 if tokens[2].text != "(" else close_of(tokens, 2) + 1) if tokens[1].upper == "TOP" else 1
        end = top_level(words(tokens), "FROM") or len(tokens)
        targets, select = [], tokens[:k]
        for part in split_top(tokens[k:end]):
            targets.append(part[0].text)
            select += (tok(",") if len(targets) > 1 else []) + part[2:]
        rows = self.query(to_sqlite(select + tokens[end:], frame), frame).fetchall()
        for row in rows[-1:]:
            for name, value in zip(targets, row):
                frame.vars[name] = value
        frame.rowcount = len(rows)
        yield ("done", None)

    # ------------------------------------------------ procedures

    def exec_statement(self, tokens, frame):
        """EXEC [@status =] name [@p =] value [OUTPUT], ..."""
        status_var = None
        if len(tokens) > 2 and tokens[0].kind == "var" and tokens[1].text == "=":
            status_var, tokens = tokens[0].text, tokens[2:]
        name_end = 1
        while name_end + 1 < len(tokens) and tokens[name_end].text == ".":
            name_end += 2
        name = tokens[name_end - 1].name()
        args, back = [], {}
        for part in split_top(tokens[name_end:]):
            output = part[-1].upper in ("OUTPUT", "OUT")
            if output:
                part = part[:-1]
            pname = part[0].text if len(part) > 2 and part[0].kind == "var" and part[1].text == "=" else None
            value_token = part[-1]
            value = frame.vars[value_token.text] if value_token.kind == "var" else \
                self.scalar(part[2:] if pname else part, frame)
            args.append((pname, value, None, output))
            if output:
                back[pname.lstrip("@").lower() if pname else len(args) - 1] = value_token.text
        for item in self.call(name, args):
            if item[0] == "output":
                key = item[1] if item[1] in back else item[4]
                if key in back:  # by name, else by position
                    frame.vars[back[key]] = item[2]
            elif item[0] == "status":
                if status_var:
                    frame.vars[status_var] = item[1]
            else:
                yield item

    def rpc(self, name, params):
        if name.lower() == "sp_executesql":
            return self.batch(params[0][1], Params.of((p[0], p[1]) for p in params[2:]))
        return self.call(name, [(p[0] or None, p[1], p[2], p[3]) for p in params])

    def call(self, name, args):
        """Runs a procedure with args (name or None, value, type, output); yields its items, then
        ("output", name, value, type, position) for each output parameter and ("status", n)."""
        import catalog
        name = object_name(name)
        system = catalog.PROCEDURES.get(name.lower())
        if system is not None:
            yield from system(self, Params.of((a[0] or "", a[1]) for a in args), [a[1] for a in args])
            yield ("status", 0)
            return
        row = self.db.execute("SELECT text FROM _standin_objects WHERE name = ? AND xtype = 'P'", (name,)).fetchone()
        if row is None:
            raise SqlError(2812, "Could not find stored procedure '%s'." % name)
        declared, body = catalog.routine(row[0])
        frame, given = Frame(self), {}
        for position, (pname, value, sqltype, output) in enumerate(args):
            key = (pname or declared[position][0]).lstrip("@").lower() if pname or position < len(declared) else None
            if key is None:
                raise SqlError(8144, "Procedure or function %s has too many arguments specified." % name)
            given[key] = position
            frame.vars[key] = value
        for pname, ptype, default, output in declared:
            frame.types[pname.lower()] = ptype
            if pname.lstrip("@").lower() not in given:
                if default is None:
                    raise SqlError(201, "Procedure or function '%s' expects parameter '%s', which was not supplied." % (name, pname))
                frame.vars[pname] = self.scalar(default, frame)
        status, nocount = 0, self.nocount
        try:
            for node in body:
                yield from self.run(node, frame)
        except Return as r:
            status = r.value or 0
        finally:
            self.nocount = nocount  # SET NOCOUNT in a procedure lasts until it returns
        for pname, ptype, default, output in declared:
            key = pname.lstrip("@").lower()
            if output and key in given:
                yield ("output", key, frame.vars[pname], ptype.split("(")[0].strip(), given[key])
        yield ("status", status)


# ---------------------------------------------------------------- databases

@statement("USE")
def use(session, tokens, params):
    name = value_of(tokens[1], params)
    found = session.engine.database(name)
    if found is None:
        raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % name)
    old = session.database
    session.open(found[1])
    yield ("database", old, found[1])
    yield ("info", 5701, "Changed database context to '%s'." % found[1])
    yield ("done", None)


@statement("CREATE", "DATABASE")
def create_database(session, tokens, params):
    name = value_of(tokens[2], params)
    if session.db.in_transaction:
        raise SqlError(226, "CREATE DATABASE statement not allowed within multi-statement transaction.")
    with session.engine.lock, session.engine.catalog() as c:
        if c.execute("SELECT 1 FROM databases WHERE name = ?", (name,)).fetchone():
            raise SqlError(1801, "Database '%s' already exists. Choose a different database name." % name)
        number = session.engine.add_database(c, name, "FULL")
        path = c.execute("SELECT physical_name FROM master_files WHERE database_id = ? AND file_id = 1", (number,)).fetchone()[0]
        sqlite3.connect(path).close()
    yield ("done", None)


DATABASE_OPTIONS = {"ALLOW_SNAPSHOT_ISOLATION": "snapshot_isolation_state", "READ_COMMITTED_SNAPSHOT":
                    "is_read_committed_snapshot_on", "AUTO_CLOSE": "is_auto_close_on", "AUTO_SHRINK": "is_auto_shrink_on"}


@statement("ALTER", "DATABASE")
def alter_database(session, tokens, params):
    name = value_of(tokens[2], params)
    w = words(tokens[3:])
    with session.engine.lock, session.engine.catalog() as c:
        if not c.execute("SELECT 1 FROM databases WHERE name = ?", (name,)).fetchone():
            raise SqlError(5011, "User does not have permission to alter database '%s', the database does not exist, "
                           "or the database is not in a state that allows access checks." % name,
                           more=[(5069, "ALTER DATABASE statement failed.")])
        if w[:2] == ["SET", "RECOVERY"] and len(w) == 3 and w[2] in ("SIMPLE", "FULL", "BULK_LOGGED"):
            c.execute("UPDATE databases SET recovery_model_desc = ? WHERE name = ?", (w[2], name))
        elif w[:1] == ["SET"] and len(w) >= 3 and w[1] in DATABASE_OPTIONS and w[2] in ("ON", "OFF"):
            c.execute("UPDATE databases SET %s = ? WHERE name = ?" % DATABASE_OPTIONS[w[1]], (int(w[2] == "ON"), name))
        elif w[:1] == ["SET"] and w[1:2] in (["SINGLE_USER"], ["MULTI_USER"]):
            pass
        else:
            raise SqlError(50000, "SQL Server stand-in: ALTER DATABASE ... %s is not handled." % " ".join(w))
    yield ("done", None)
