"""SQL Server stand-in, statement side: the catalog of databases and the T-SQL that reaches them.

Each database is an SQLite file, its primary data file (<data>/<name>.mdf unless a RESTORE moved
it); its log file is listed, never written. The server's own catalog (sys.databases,
sys.master_files, the view sysdatabases) is <data>/catalog.sqlite, attached to every session as
schema "sys". Statements are split at ";", tokenized and either taken by a handler registered
with @statement (USE, CREATE/ALTER DATABASE here; BACKUP/RESTORE in backup.py) or translated to
SQLite and run as they are (SELECT, INSERT, UPDATE, DELETE, CREATE TABLE ...). Errors carry SQL
Server's numbers. More statement shapes join by registering handlers or translation rules.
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


SQLITE_ERRORS = [  # SQLite's message -> SQL Server's number and text
    (r"no such table: (?:\w+\.)?(.*)", 208, "Invalid object name '{0}'."),
    (r"no such column: (.*)", 207, "Invalid column name '{0}'."),
    (r"(?:table|index) (.*) already exists", 2714, "There is already an object named '{0}' in the database."),
    (r"UNIQUE constraint failed: (.*)", 2627, "Violation of PRIMARY KEY or UNIQUE constraint. Cannot insert duplicate key ({0})."),
    (r"NOT NULL constraint failed: (.*)", 515, "Cannot insert the value NULL into column '{0}'; column does not allow nulls."),
    (r'near "(.*)": syntax error', 102, "Incorrect syntax near '{0}'."),
]


def translate_error(error):
    for pattern, number, text in SQLITE_ERRORS:
        m = re.match(pattern, str(error))
        if m:
            return SqlError(number, text.format(*m.groups()))
    return SqlError(50000, "SQL Server stand-in: " + str(error))


# ---------------------------------------------------------------- tokens

TOKEN = re.compile(r"""(?P<ws>\s+|--[^\n]*|/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')|(?P<br>\[(?:[^\]]|\]\])*\])
    |(?P<dq>"(?:[^"]|"")*")|(?P<var>@@?\w+)|(?P<num>\d+(?:\.\d*)?(?:[eE][+-]?\d+)?)|(?P<word>[A-Za-z_#][\w$#]*)
    |(?P<op><>|!=|<=|>=|.)""", re.S | re.X)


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

    def __repr__(self):
        return self.text


def statements(sql):
    """Splits a batch into statements (lists of tokens without blanks and comments) at ";"."""
    current, result = [], []
    for m in TOKEN.finditer(sql):
        if m.lastgroup == "ws":
            continue
        if m.group() == ";":
            result.append(current)
            current = []
        else:
            current.append(Token(m.lastgroup, m.group()))
    return [s for s in result + [current] if s]


SYSTEM_TABLES = {"sysdatabases"}  # legacy system tables, served from the attached catalog
CHAR_TYPES = {"CHAR", "VARCHAR", "NCHAR", "NVARCHAR", "TEXT", "NTEXT", "SYSNAME"}


def to_sqlite(tokens):
    """T-SQL tokens as SQLite text: quoting, N'' literals, schema prefixes, case-insensitive text columns."""
    out, create_table = [], [t.upper for t in tokens[:2]] == ["CREATE", "TABLE"]
    i = 0
    while i < len(tokens):
        t = tokens[i]
        nxt = tokens[i + 1].text if i + 1 < len(tokens) else ""
        if t.kind in ("word", "br", "dq") and nxt == "." and t.name().lower() in ("dbo", "master"):
            i += 2 if tokens[i + 2].text != "." else 3  # dbo.x, master.dbo.x, master..x -> x
            continue
        if t.kind in ("word", "br", "dq") and t.name().lower() in SYSTEM_TABLES and (not out or out[-1] != "."):
            out.append("sys." + t.name().lower())
        elif t.kind in ("br", "dq"):
            out.append('"' + t.name().replace('"', '""') + '"')
        elif t.kind == "str":
            out.append(t.text[1:] if t.text[0] in "Nn" else t.text)
        elif create_table and t.upper in ("CLUSTERED", "NONCLUSTERED"):
            pass
        else:
            out.append(t.text)
        if create_table and t.upper in CHAR_TYPES and i >= 2 and tokens[i - 2].text in ("(", ","):
            if nxt == "(":  # the length
                close = next(j for j in range(i, len(tokens)) if tokens[j].text == ")")
                out.extend(x.text for x in tokens[i + 1:close + 1])
                i = close
            out.append("COLLATE NOCASE")  # SQL Server's default collation ignores case
        i += 1
    return " ".join(out)


# ---------------------------------------------------------------- handlers

HANDLERS = []  # (leading words, function(session, tokens, params) -> items)


def statement(*words):
    def register(function):
        HANDLERS.append((list(words), function))
        return function
    return register


class Stored:
    """A value read from a column with a declared type (SQLite keeps T-SQL's type names)."""

    def __init__(self, sqltype, raw):
        self.sqltype, self.raw = sqltype, raw


for _type in ("bigint", "int", "smallint", "tinyint", "bit", "float", "real", "decimal", "numeric", "money",
              "datetime", "smalldatetime", "uniqueidentifier", "char", "varchar", "text", "nchar", "nvarchar",
              "ntext", "sysname", "binary", "varbinary", "image"):
    sqlite3.register_converter(_type, lambda raw, t=_type: Stored(t, raw))


class Params(dict):
    """Parameters by name, without "@" and regardless of case, as T-SQL looks them up."""

    def __getitem__(self, key):
        try:
            return dict.__getitem__(self, key.lstrip("@").lower())
        except KeyError:
            raise SqlError(137, 'Must declare the scalar variable "@%s".' % key.lstrip("@"))

    @classmethod
    def of(cls, pairs):
        return cls((name.lstrip("@").lower(), value) for name, value in pairs)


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


# ---------------------------------------------------------------- engine and sessions

CATALOG = """
CREATE TABLE IF NOT EXISTS databases (name sysname COLLATE NOCASE PRIMARY KEY, database_id int, create_date datetime,
    recovery_model_desc nvarchar, state int DEFAULT 0);
CREATE TABLE IF NOT EXISTS master_files (database_id int, file_id int, type char, name sysname, physical_name nvarchar,
    filegroup sysname);
CREATE VIEW IF NOT EXISTS sysdatabases AS SELECT d.name AS name, d.database_id AS dbid, d.create_date AS crdate,
    f.physical_name AS filename FROM databases d LEFT JOIN master_files f ON f.database_id = d.database_id AND f.file_id = 1;
"""


class Engine:
    """The server's databases: the catalog and the data folder."""

    def __init__(self, folder):
        self.folder = os.path.abspath(folder)
        self.catalog_path = os.path.join(self.folder, "catalog.sqlite")
        self.lock = threading.RLock()  # one catalog change at a time
        os.makedirs(self.folder, exist_ok=True)
        with self.catalog() as c:
            c.executescript(CATALOG)
            for number, name in enumerate(("master", "tempdb", "model", "msdb"), 1):
                if not c.execute("SELECT 1 FROM databases WHERE name = ?", (name,)).fetchone():
                    self.add_database(c, name, "SIMPLE" if name in ("master", "tempdb") else "FULL", number)

    def catalog(self):
        connection = sqlite3.connect(self.catalog_path, timeout=30)
        return Closing(connection)

    def add_database(self, c, name, recovery, number=None, files=None):
        """Enters a database (its files: (file_id, type, logical name, physical path, filegroup))."""
        number = number or c.execute("SELECT MAX(database_id) + 1 FROM databases").fetchone()[0]
        c.execute("INSERT INTO databases VALUES (?, ?, ?, ?, 0)", (name, number, now(), recovery))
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
        self.engine, self.db, self.database = engine, None, None

    def open(self, name):
        if self.db is not None:
            self.db.close()
        path = self.engine.database(name)[3]
        self.db = sqlite3.connect(path, timeout=30, isolation_level=None, detect_types=sqlite3.PARSE_DECLTYPES)
        self.db.execute("ATTACH DATABASE ? AS sys", (self.engine.catalog_path,))
        self.db.create_function("GETDATE", 0, now)
        self.db.create_function("DB_NAME", 0, lambda: self.database)
        self.db.create_function("DATABASEPROPERTYEX", 2, self.database_property)
        self.database = name

    def close(self):
        if self.db is not None:
            self.db.close()
            self.db = None

    def reset(self):
        """RESETCONNECTION: the pooled connection starts again as after its login."""
        if self.db.in_transaction:
            self.db.execute("ROLLBACK")
        if self.database != self.login_database:
            self.open(self.login_database)

    def database_property(self, name, prop):
        found = self.engine.database(name)
        if found is None:
            return None
        return {"recovery": found[2], "status": "ONLINE", "collation": "SQL_Latin1_General_CP1_CI_AS"}.get(prop.lower())

    def begin(self):
        self.db.execute("BEGIN")

    def commit(self):
        if self.db.in_transaction:
            self.db.execute("COMMIT")

    def rollback(self):
        if self.db.in_transaction:
            self.db.execute("ROLLBACK")

    def batch(self, sql, params=None):
        params = params if params is not None else Params()
        for tokens in statements(sql):
            words = [t.upper for t in tokens[:3]]
            for leading, handler in HANDLERS:
                if words[:len(leading)] == leading:
                    yield from handler(self, tokens, params)
                    break
            else:
                yield from self.execute(tokens, params)

    def execute(self, tokens, params):
        try:
            cursor = self.db.execute(to_sqlite(tokens), params)
            if cursor.description is None:
                yield ("done", cursor.rowcount if cursor.rowcount >= 0 else None)
                return
            rows = cursor.fetchall()
        except sqlite3.Error as e:
            raise translate_error(e)
        yield ("rows", [(d[0], None) for d in cursor.description], rows)
        yield ("done", len(rows))

    def rpc(self, name, params):
        if name.lower() == "sp_executesql":
            return self.batch(params[0][1], Params.of((p[0], p[1]) for p in params[2:]))
        raise SqlError(2812, "Could not find stored procedure '%s'." % name)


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


@statement("ALTER", "DATABASE")
def alter_database(session, tokens, params):
    name = value_of(tokens[2], params)
    words = [t.upper for t in tokens[3:]]
    with session.engine.lock, session.engine.catalog() as c:
        if not c.execute("SELECT 1 FROM databases WHERE name = ?", (name,)).fetchone():
            raise SqlError(5011, "User does not have permission to alter database '%s', the database does not exist, "
                           "or the database is not in a state that allows access checks." % name,
                           more=[(5069, "ALTER DATABASE statement failed.")])
        if words[:2] == ["SET", "RECOVERY"] and len(words) == 3 and words[2] in ("SIMPLE", "FULL", "BULK_LOGGED"):
            c.execute("UPDATE databases SET recovery_model_desc = ? WHERE name = ?", (words[2], name))
        else:
            raise SqlError(50000, "SQL Server stand-in: ALTER DATABASE ... %s is not handled." % " ".join(words))
    yield ("done", None)
