"""SQL Server stand-in, a database's catalog: the system tables and views (sysobjects, syscolumns,
syscomments, systypes, sysindexes, sysconstraints, sys.indexes, sys.index_columns, sys.columns,
INFORMATION_SCHEMA.TABLES) as temporary views over SQLite's own catalog and _standin_objects, the
system functions (OBJECTPROPERTY, SERVERPROPERTY, DATABASEPROPERTYEX, ...), the system procedures
sp_tables and sp_columns, and the DDL: CREATE/ALTER/DROP TABLE, INDEX, PROCEDURE, FUNCTION.

Object ids: a table's is its rowid in sqlite_master; a procedure's, function's or constraint's is
its id in _standin_objects plus a base that tells its kind (OBJECTPROPERTY reads it from there).
Identity columns are filled by a trigger; ALTER COLUMN changes the declared type only.
"""
import datetime
import re
import sqlite3
import uuid

import tds
from tsql import (Frame, Parser, Return, SqlError, Token, close_of, depth_at, object_name, split_top, statement,
                  text_of, to_sqlite, tokens_of, translate_error, value_of, words)

KIND_BASE = {"P": 2000000, "FN": 3000000, "PK": 4000000, "UQ": 5000000, "D": 6000000}
TYPE_IDS = {"image": 34, "text": 35, "uniqueidentifier": 36, "tinyint": 48, "smallint": 52, "int": 56,
            "smalldatetime": 58, "real": 59, "money": 60, "datetime": 61, "float": 62, "ntext": 99, "bit": 104,
            "decimal": 106, "numeric": 108, "bigint": 127, "varbinary": 165, "varchar": 167, "binary": 173,
            "char": 175, "nvarchar": 231, "nchar": 239, "sysname": 256}
# result columns of the catalog whose type SQL Server fixes (the readers ask for exactly these)
COLUMN_TYPES = {"xusertype": "smallint", "colid": "smallint", "isoutparam": "int",
                "is_unique": "bit", "is_primary_key": "bit", "is_included_column": "bit", "is_hypothetical": "bit",
                "user_created": "bit", "index_id": "int", "object_id": "int", "column_id": "int", "indid": "smallint",
                "state": "tinyint", "spid": "smallint", "dbid": "smallint", "length": "smallint", "status": "int",
                "is_nullable": "bit", "is_identity": "bit", "key_ordinal": "tinyint", "index_column_id": "int"}

VIEWS = """
CREATE TEMP VIEW sysobjects AS
  SELECT m.rowid AS id, m.name AS name, 'U' AS xtype, 'U' AS type, 1 AS uid, 0 AS parent_obj, 0 AS status,
         0 AS category, '2000-01-01 00:00:00.000' AS crdate FROM main.sqlite_master m
   WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND m.name <> '_standin_objects'
  UNION ALL
  SELECT o.id + CASE o.xtype WHEN 'P' THEN 2000000 WHEN 'FN' THEN 3000000 WHEN 'PK' THEN 4000000 WHEN 'UQ' THEN 5000000
         ELSE 6000000 END, o.name, o.xtype, o.xtype, 1,
         IFNULL((SELECT m.rowid FROM main.sqlite_master m WHERE m.type = 'table' AND m.name = o.parent), 0), 0, 0,
         '2000-01-01 00:00:00.000' FROM main._standin_objects o WHERE o.xtype IN ('P', 'FN', 'PK', 'UQ', 'D')
  UNION ALL
  SELECT -m.rowid, m.name, 'U', 'U', 1, 0, 0, 0, '2000-01-01 00:00:00.000' FROM temp.sqlite_master m
   WHERE m.type = 'table' AND m.name LIKE '#%';
CREATE TEMP VIEW syscomments AS
  SELECT o.id + CASE o.xtype WHEN 'P' THEN 2000000 ELSE 3000000 END AS id, 1 AS colid, o.text AS text
    FROM main._standin_objects o WHERE o.xtype IN ('P', 'FN');
CREATE TEMP VIEW syscolumns AS
  SELECT m.rowid AS id, p.name AS name, p.cid + 1 AS colid, TYPEID(p.type) AS xtype, TYPEID(p.type) AS xusertype,
         TYPELENGTH(p.type) AS length, 0 AS isoutparam, 1 - p."notnull" AS isnullable
    FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table';
CREATE TEMP VIEW systypes AS
  SELECT name, id AS xusertype, id AS xtype, TYPELENGTH(name) AS length, NULL AS tdefault, 0 AS domain,
         0 AS prec, 0 AS scale, name LIKE '%var%' AS variable FROM temp.standin_types;
CREATE TEMP VIEW sysindexes AS
  SELECT i.name AS name, t.rowid AS id, i.rowid AS indid FROM main.sqlite_master i
    JOIN main.sqlite_master t ON t.type = 'table' AND t.name = i.tbl_name WHERE i.type = 'index';
CREATE TEMP VIEW sysconstraints AS
  SELECT o.id + 6000000 AS constid, t.rowid AS id, p.cid + 1 AS colid, 5 AS status
    FROM main._standin_objects o JOIN main.sqlite_master t ON t.type = 'table' AND t.name = o.parent,
         pragma_table_info(t.name) p WHERE o.xtype = 'D' AND p.name = o.text COLLATE NOCASE;
CREATE TEMP VIEW sys_indexes AS
  SELECT t.rowid AS object_id, i.rowid AS index_id, i.name AS name,
         CASE WHEN o.flags LIKE '%C%' THEN 1 ELSE 2 END AS type,
         (SELECT l."unique" FROM pragma_index_list(t.name) l WHERE l.name = i.name) AS is_unique,
         o.xtype = 'PK' AS is_primary_key, o.xtype = 'UQ' AS is_unique_constraint, 0 AS is_hypothetical
    FROM main.sqlite_master i JOIN main.sqlite_master t ON t.type = 'table' AND t.name = i.tbl_name
    LEFT JOIN main._standin_objects o ON o.name = i.name AND o.xtype IN ('PK', 'UQ', 'IX') WHERE i.type = 'index';
CREATE TEMP VIEW sys_index_columns AS
  SELECT t.rowid AS object_id, i.rowid AS index_id, c.seqno + 1 AS index_column_id, c.seqno + 1 AS key_ordinal,
         c.cid + 1 AS column_id, 0 AS is_included_column, c."desc" AS is_descending_key
    FROM main.sqlite_master i JOIN main.sqlite_master t ON t.type = 'table' AND t.name = i.tbl_name,
         pragma_index_xinfo(i.name) c WHERE i.type = 'index' AND c."key" = 1;
CREATE TEMP VIEW sys_columns AS
  SELECT m.rowid AS object_id, p.name AS name, p.cid + 1 AS column_id, 1 - p."notnull" AS is_nullable,
         TYPEID(p.type) AS system_type_id FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table';
CREATE TEMP VIEW sys_stats AS SELECT 0 AS object_id, 0 AS stats_id, '' AS name, 0 AS user_created WHERE 0;
CREATE TEMP VIEW sys_stats_columns AS SELECT 0 AS object_id, 0 AS stats_id, 0 AS column_id, 0 AS stats_column_id WHERE 0;
CREATE TEMP VIEW sys_sysprocesses AS SELECT 0 AS spid, 0 AS dbid, '' AS loginame, '' AS hostname, '' AS nt_domain,
         '' AS nt_username, '' AS program_name WHERE 0;
CREATE TEMP VIEW sys_objects AS SELECT id AS object_id, name, xtype AS type FROM sysobjects;
CREATE TEMP VIEW sys_tables AS SELECT id AS object_id, name FROM sysobjects WHERE xtype = 'U';
CREATE TEMP VIEW information_schema_tables AS SELECT DB_NAME() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
         'BASE TABLE' AS TABLE_TYPE FROM sysobjects WHERE xtype = 'U';
CREATE TEMP VIEW information_schema_columns AS SELECT DB_NAME() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA,
         m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, p.type AS DATA_TYPE
    FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table';
"""

SERVER_PROPERTIES = {"productversion": "10.50.1600.1", "productlevel": "RTM", "edition": "Standard Edition",
                     "engineedition": 2, "servername": tds.SERVER_NAME, "machinename": tds.SERVER_NAME,
                     "collation": "SQL_Latin1_General_CP1_CI_AS", "isfulltextinstalled": 0,
                     "isintegratedsecurityonly": 0, "issingleuser": 0, "isclustered": 0}


def parse_date(text):
    text = str(text).replace("T", " ")
    for form in ("%Y-%m-%d %H:%M:%S.%f", "%Y-%m-%d %H:%M:%S", "%Y-%m-%d", "%d.%m.%Y", "%Y%m%d"):
        try:
            return datetime.datetime.strptime(text, form)
        except ValueError:
            pass
    raise ValueError("Conversion failed when converting date and/or time from character string.")


def stamp(value):
    return value.isoformat(" ", "milliseconds")


PART_SECONDS = {"second": 1, "ss": 1, "s": 1, "minute": 60, "mi": 60, "n": 60, "hour": 3600, "hh": 3600,
                "day": 86400, "dd": 86400, "d": 86400, "week": 604800, "wk": 604800, "ww": 604800,
                "millisecond": 0.001, "ms": 0.001}


def date_add(part, number, value):
    if value is None or number is None:
        return None
    part, value = part.lower(), parse_date(value)
    if part in ("month", "mm", "m", "year", "yy", "yyyy"):
        months = value.month - 1 + int(number) * (12 if part.startswith("y") else 1)
        return stamp(value.replace(year=value.year + months // 12, month=months % 12 + 1))
    return stamp(value + datetime.timedelta(seconds=PART_SECONDS[part] * number))


def date_diff(part, start, end):
    if start is None or end is None:
        return None
    part, start, end = part.lower(), parse_date(start), parse_date(end)
    if part in ("month", "mm", "m", "year", "yy", "yyyy"):
        months = (end.year - start.year) * 12 + end.month - start.month
        return months // 12 if part.startswith("y") else months
    return int((end - start).total_seconds() // PART_SECONDS[part])


def add(a, b):
    """T-SQL's +: numbers add, strings and binaries join; a string beside a number counts as a number."""
    if a is None or b is None:
        return None
    if isinstance(a, bytes) or isinstance(b, bytes):
        return (a if isinstance(a, bytes) else str(a).encode("utf-8")) + (b if isinstance(b, bytes) else str(b).encode("utf-8"))
    if isinstance(a, str) and isinstance(b, str):
        return a + b
    try:
        return (float(a) if "." in str(a) else int(a)) + (float(b) if "." in str(b) else int(b))
    except ValueError:
        return str(a) + str(b)


def charindex(find, text, start=1):
    if find is None or text is None:
        return None
    return str(text).lower().find(str(find).lower(), max(int(start) - 1, 0)) + 1


def object_property(object_id, prop):
    if object_id is None:
        return None
    kind = "U" if object_id < 2000000 else next((k for k, b in KIND_BASE.items() if b <= object_id < b + 1000000), "")
    prop = prop.lower()
    answers = {"isusertable": kind == "U", "istable": kind == "U", "isprocedure": kind == "P",
               "isscalarfunction": kind == "FN", "isprimarykey": kind == "PK", "isuniquecnst": kind == "UQ",
               "isconstraint": kind in ("PK", "UQ", "D"), "isdefaultcnst": kind == "D", "isview": False,
               "istrigger": False, "isforeignkey": False, "ismsshipped": False, "isexecuted": kind == "P"}
    return int(answers[prop]) if prop in answers else None


def prepare(session):
    """The functions and temporary catalog views of a new SQLite connection."""
    db = session.db
    functions = {
        ("GETDATE", 0): lambda: stamp(datetime.datetime.now()),
        ("GETUTCDATE", 0): lambda: stamp(datetime.datetime.utcnow()),
        ("NEWID", 0): lambda: str(uuid.uuid4()).upper(),
        ("T_ADD", 2): add,
        ("T_TEXTPTR", 2): lambda rowid, value: None if value is None else rowid.to_bytes(8, "little") + bytes(8),
        ("T_LEN", 1): lambda v: None if v is None else len(str(v).rstrip(" ")),
        ("DATALENGTH", 1): lambda v: None if v is None else len(v if isinstance(v, bytes) else str(v).encode("utf-16-le")),
        ("T_LEFT", 2): lambda v, n: None if v is None else str(v)[:max(int(n), 0)],
        ("T_RIGHT", 2): lambda v, n: None if v is None else (str(v)[-int(n):] if int(n) > 0 else ""),
        ("CHARINDEX", 2): charindex, ("CHARINDEX", 3): charindex,
        ("QUOTENAME", 1): lambda v: None if v is None else "[" + str(v).replace("]", "]]") + "]",
        ("OBJNAME", 1): object_name,
        ("OBJECTPROPERTY", 2): object_property,
        ("SERVERPROPERTY", 1): lambda p: SERVER_PROPERTIES.get(str(p).lower()),
        ("DATABASEPROPERTYEX", 2): lambda name, prop: database_property(session, name, prop),
        ("DB_NAME", 0): lambda: session.database,
        ("DB_NAME", 1): lambda number: database_name(session, number),
        ("DB_ID", 0): lambda: session.engine.database(session.database)[0],
        ("DB_ID", 1): lambda name: (session.engine.database(name) or [None])[0],
        ("TYPEID", 1): lambda t: TYPE_IDS.get(str(t).split("(")[0].strip().lower(), 0),
        ("TYPELENGTH", 1): type_length,
        ("T_DATEADD", 3): date_add, ("T_DATEDIFF", 3): date_diff,
        ("T_DATEPART", 2): lambda part, v: None if v is None else getattr(parse_date(v), {
            "yy": "year", "yyyy": "year", "mm": "month", "m": "month", "dd": "day", "d": "day", "hh": "hour",
            "mi": "minute", "n": "minute", "ss": "second", "s": "second"}.get(part.lower(), part.lower())),
        ("SUSER_SNAME", 0): lambda: "sa", ("USER_NAME", 0): lambda: "dbo", ("HOST_NAME", 0): lambda: "localhost",
        ("APP_NAME", 0): lambda: "", ("IS_MEMBER", 1): lambda role: 1, ("IS_SRVROLEMEMBER", 1): lambda role: 1,
        ("FULLTEXTSERVICEPROPERTY", 1): lambda prop: 0,
        ("COL_NAME", 2): lambda table, column: (db.execute(
            "SELECT name FROM syscolumns WHERE id = ? AND colid = ?", (table, column)).fetchone() or [None])[0],
    }
    for (name, count), function in functions.items():
        db.create_function(name, count, function)
    db.execute("CREATE TEMP TABLE standin_types (name, id)")
    db.executemany("INSERT INTO temp.standin_types VALUES (?, ?)", TYPE_IDS.items())
    db.executescript(VIEWS)


def database_name(session, number):
    with session.engine.catalog() as c:
        row = c.execute("SELECT name FROM databases WHERE database_id = ?", (number,)).fetchone()
    return row[0] if row else None


def database_property(session, name, prop):
    found = session.engine.database(name)
    if found is None:
        return None
    return {"recovery": found[2], "status": "ONLINE", "collation": "SQL_Latin1_General_CP1_CI_AS",
            "updateability": "READ_WRITE", "useraccess": "MULTI_USER", "isautoclose": 0, "isautoshrink": 0,
            "version": 661, "isfulltextenabled": 0}.get(str(prop).lower())


def type_length(declared):
    """The storage length SQL Server gives a declared type (syscolumns.length)."""
    text = str(declared).lower().replace(" ", "")
    base = text.split("(")[0]
    fixed = {"int": 4, "bigint": 8, "smallint": 2, "tinyint": 1, "bit": 1, "datetime": 8, "smalldatetime": 4,
             "uniqueidentifier": 16, "float": 8, "real": 4, "money": 8, "text": 16, "ntext": 16, "image": 16,
             "decimal": 9, "numeric": 9, "sysname": 256}
    if "(" in text:
        size = text.split("(")[1].rstrip(")").split(",")[0]
        size = -1 if size == "max" else int(size)
        return size * 2 if base in ("nchar", "nvarchar") and size > 0 else size
    return fixed.get(base, 1)


def load_functions(session):
    """Registers the database's user-defined functions with its SQLite connection."""
    for name, text in session.db.execute("SELECT name, text FROM _standin_objects WHERE xtype = 'FN'").fetchall():
        declared, body = routine(text)
        session.db.create_function(name, len(declared), lambda *args, d=declared, b=body: call_function(session, d, b, args))


def call_function(session, declared, body, args):
    frame = Frame(session)
    for (pname, ptype, default, output), value in zip(declared, args):
        frame.vars[pname], frame.types[pname.lower()] = value, ptype
    try:
        for node in body:
            for _ in session.run(node, frame):
                pass
    except Return as r:
        return r.value
    return None


ROUTINES = {}


def routine(text):
    """CREATE PROCEDURE|FUNCTION name [(] @p type [= default] [OUTPUT], .. [)] [RETURNS type] AS body
    -> ([(name, type, default tokens or None, output)], body statements)."""
    if text not in ROUTINES:
        tokens = tokens_of(text)
        w = words(tokens)
        k = 3
        while k < len(tokens) and tokens[k].text == ".":  # dbo.Name
            k += 2
        as_at = next(j for j in range(k, len(w)) if w[j] == "AS" and depth_at(tokens, k, j) == 0)
        head = tokens[k:as_at]
        returns = next((j for j, t in enumerate(head) if t.upper == "RETURNS"), len(head))
        head = head[:returns]
        if head and head[0].text == "(":
            head = head[1:close_of(head, 0)]
        declared = []
        for part in split_top(head):
            pw = words(part)
            output = pw[-1] in ("OUTPUT", "OUT")
            part = part[:-1] if output else part
            eq = next((j for j, t in enumerate(part) if t.text == "="), None)
            ptype = " ".join(t.text for t in part[1:eq]).lower().replace("as ", "")
            declared.append((part[0].text, ptype, part[eq + 1:] if eq is not None else None, output))
        ROUTINES[text] = (declared, Parser(tokens[as_at + 1:]).batch())
    return ROUTINES[text]


# ---------------------------------------------------------------- system procedures

def sp_tables(session, params, values):
    pattern = params.get("table_name", values[0] if values else "%")
    rows = session.db.execute("SELECT name FROM sysobjects WHERE xtype = 'U' AND name LIKE ? ORDER BY name",
                              (pattern or "%",)).fetchall()
    columns = [("TABLE_QUALIFIER", "sysname"), ("TABLE_OWNER", "sysname"), ("TABLE_NAME", "sysname"),
               ("TABLE_TYPE", "varchar"), ("REMARKS", "varchar")]
    yield ("rows", columns, [[session.database, "dbo", r[0], "TABLE", None] for r in rows])
    yield ("done", len(rows), "select")


# type: (DATA_TYPE, PRECISION, LENGTH, SCALE, RADIX, SQL_DATA_TYPE, SQL_DATETIME_SUB, SS_DATA_TYPE) ("n": the length)
ODBC_TYPES = {"int": (4, 10, 4, 0, 10, 4, None, 56), "bigint": (-5, 19, 8, 0, 10, -5, None, 63),
              "smallint": (5, 5, 2, 0, 10, 5, None, 52), "tinyint": (-6, 3, 1, 0, 10, -6, None, 48),
              "bit": (-7, 1, 1, None, None, -7, None, 50), "datetime": (11, 23, 16, 3, None, 9, 3, 111),
              "smalldatetime": (11, 16, 16, 0, None, 9, 3, 111), "uniqueidentifier": (-11, 36, 16, None, None, -11, None, 0),
              "float": (6, 15, 8, None, 10, 6, None, 109), "real": (7, 7, 4, None, 10, 7, None, 109),
              "money": (3, 19, 21, 4, 10, 3, None, 110), "text": (-1, 2147483647, 2147483647, None, None, -1, None, 35),
              "ntext": (-10, 1073741823, 2147483646, None, None, -10, None, 35),
              "image": (-4, 2147483647, 2147483647, None, None, -4, None, 34),
              "varchar": (12, "n", "n", None, None, 12, None, 39), "nvarchar": (-9, "n", "2n", None, None, -9, None, 39),
              "char": (1, "n", "n", None, None, 1, None, 47), "nchar": (-8, "n", "2n", None, None, -8, None, 47),
              "sysname": (-9, 128, 256, None, None, -9, None, 39), "varbinary": (-3, "n", "n", None, None, -3, None, 37),
              "binary": (-2, "n", "n", None, None, -2, None, 45), "decimal": (3, "n", "n+2", "s", 10, 3, None, 106),
              "numeric": (2, "n", "n+2", "s", 10, 2, None, 108)}


def sp_columns(session, params, values):
    table = object_name(params.get("table_name", values[0] if values else None))
    defaults = dict((c.lower(), d) for c, d in session.db.execute(
        "SELECT text, flags FROM _standin_objects WHERE xtype = 'D' AND parent = ?", (table,)).fetchall())
    identity = set(c.lower() for c, in session.db.execute(
        "SELECT text FROM _standin_objects WHERE xtype = 'ID' AND parent = ?", (table,)).fetchall())
    exists = session.db.execute("SELECT name FROM sysobjects WHERE xtype = 'U' AND name = ?", (table,)).fetchone()
    rows = []
    for cid, name, declared, notnull, default, pk in session.db.execute(
            "SELECT cid, name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(?)", (exists[0],)).fetchall() if exists else []:
        text = declared.lower().replace(" ", "")
        base = text.split("(")[0]
        size = text.split("(")[1].rstrip(")").split(",") if "(" in text else ["1"]
        n = 2147483647 if size[0] == "max" else int(size[0])
        s = int(size[1]) if len(size) > 1 else 0
        data_type, precision, length, scale, radix, sql_type, sub, ss = ODBC_TYPES.get(base, ODBC_TYPES["varchar"])
        precision = n if precision == "n" else precision
        length = {"n": n, "2n": 2 * n, "n+2": n + 2}.get(length, length)
        scale = s if scale == "s" else scale
        nullable = 0 if notnull or name.lower() in identity else 1
        octet = length if base in ("char", "varchar", "nchar", "nvarchar", "sysname", "text", "ntext", "binary",
                                   "varbinary", "image") else None
        rows.append([session.database, "dbo", exists[0], name, data_type,
                     base + (" identity" if name.lower() in identity else ""), precision, length, scale, radix,
                     nullable, None, defaults.get(name.lower()), sql_type, sub, octet, cid + 1,
                     "YES" if nullable else "NO", ss])
    columns = [("TABLE_QUALIFIER", "sysname"), ("TABLE_OWNER", "sysname"), ("TABLE_NAME", "sysname"),
               ("COLUMN_NAME", "sysname"), ("DATA_TYPE", "smallint"), ("TYPE_NAME", "sysname"), ("PRECISION", "int"),
               ("LENGTH", "int"), ("SCALE", "smallint"), ("RADIX", "smallint"), ("NULLABLE", "smallint"),
               ("REMARKS", "varchar"), ("COLUMN_DEF", "nvarchar"), ("SQL_DATA_TYPE", "smallint"),
               ("SQL_DATETIME_SUB", "smallint"), ("CHAR_OCTET_LENGTH", "int"), ("ORDINAL_POSITION", "int"),
               ("IS_NULLABLE", "varchar"), ("SS_DATA_TYPE", "tinyint")]
    yield ("rows", columns, rows)
    yield ("done", len(rows), "select")


def sp_databases(session, params, values):
    with session.engine.catalog() as c:
        rows = [[r[0], 0, None] for r in c.execute("SELECT name FROM databases ORDER BY name")]
    yield ("rows", [("DATABASE_NAME", "sysname"), ("DATABASE_SIZE", "int"), ("REMARKS", "varchar")], rows)
    yield ("done", len(rows), "select")


PROCEDURES = {"sp_tables": sp_tables, "sp_columns": sp_columns, "sp_databases": sp_databases}


# ---------------------------------------------------------------- DDL

def execute(session, sql, params=()):
    try:
        return session.db.execute(sql, params)
    except sqlite3.Error as e:
        raise translate_error(e)


def record(session, name, xtype, parent=None, text=None, flags=""):
    execute(session, "INSERT INTO _standin_objects (name, xtype, parent, text, flags) VALUES (?, ?, ?, ?, ?)",
            (name, xtype, parent, text, flags))


def quoted(name):
    return '"' + name.replace('"', '""') + '"'


def table_name(tokens):
    """The table named by tokens like [dbo].[T] or #t: its name."""
    return object_name(" ".join(t.text for t in tokens))


def column_list(tokens):
    """(a, [b] DESC) -> SQLite's column list."""
    return ", ".join(quoted(p[0].name()) + (" DESC" if words(p)[-1:] == ["DESC"] else "") for p in split_top(tokens))


def add_key(session, table, name, primary, tokens):
    """PRIMARY KEY|UNIQUE [CLUSTERED|NONCLUSTERED] (columns) as a unique index that the catalog shows as the key."""
    w = words(tokens)
    opening = w.index("(")
    flags = ("P" if primary else "") + "U" + ("C" if "CLUSTERED" in w or primary and "NONCLUSTERED" not in w else "")
    execute(session, "CREATE UNIQUE INDEX %s ON %s (%s)" % (quoted(name), quoted(table),
                                                           column_list(tokens[opening + 1:close_of(tokens, opening)])))
    record(session, name, "PK" if primary else "UQ", table, None, flags)


ENDS_DEFAULT = {"NOT", "NULL", "CONSTRAINT", "IDENTITY", "PRIMARY", "UNIQUE", "ROWGUIDCOL", "COLLATE", "REFERENCES"}


def column_definition(session, table, part, adding=False):
    """One column of CREATE TABLE or ALTER TABLE ADD in SQLite's form; identity and default are recorded."""
    w = words(part)
    name, declared, k = part[0].name(), part[1].name().lower(), 2
    if k < len(part) and part[k].text == "(":
        end = close_of(part, k)
        declared += "(" + "".join(t.text for t in part[k + 1:end]) + ")"
        k = end + 1
    sql = "%s %s" % (quoted(name), declared)
    if declared.split("(")[0] in ("char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname", "uniqueidentifier"):
        sql += " COLLATE NOCASE"  # SQL Server's default collation ignores case
    identity = "IDENTITY" in w
    if "NOT" in w[k:] and not identity:
        sql += " NOT NULL"
    if "DEFAULT" in w[k:]:
        d = w.index("DEFAULT", k) + 1
        end = d
        while end < len(part) and not (w[end] in ENDS_DEFAULT and depth_at(part, d, end) == 0):
            end += 1
        text = text_of(part[d:end])
        if declared == "uniqueidentifier":  # stored as the client sends GUIDs: upper case, no braces
            part[d:end] = [Token("str", t.text.upper().replace("{", "").replace("}", "")) if t.kind == "str" else t
                           for t in part[d:end]]
        if declared in ("datetime", "smalldatetime"):  # stored as the client sends dates: '1753-01-01 00:00:00.000'
            part[d:end] = [Token("str", "'%s'" % stamp(parse_date(value_of(t, None)))) if t.kind == "str" else t
                           for t in part[d:end]]
        sql += " DEFAULT (%s)" % to_sqlite(part[d:end])
        record(session, "DF_%s_%s" % (table, name), "D", table, name, text)
    elif adding and " NOT NULL" in sql:
        sql = sql.replace(" NOT NULL", "")  # SQLite adds a NOT NULL column only with a default
    if identity:
        record(session, "%s.%s" % (table, name), "ID", table, name)
    return sql, identity and name


def identity_trigger(session, table, column):
    execute(session, "CREATE TRIGGER %s AFTER INSERT ON %s WHEN new.%s IS NULL BEGIN UPDATE %s SET %s = "
            "(SELECT IFNULL(MAX(%s), 0) + 1 FROM %s) WHERE rowid = new.rowid; END" % (
                quoted("_standin_identity_" + table), quoted(table), quoted(column), quoted(table), quoted(column),
                quoted(column), quoted(table)))


@statement("CREATE", "TABLE")
def create_table(session, tokens, params):
    opening = words(tokens).index("(")
    table = table_name(tokens[2:opening])
    definitions, keys, identity = [], [], None
    for part in split_top(tokens[opening + 1:close_of(tokens, opening)]):
        w = words(part)
        name = None
        if w[0] == "CONSTRAINT":
            name, part, w = part[1].name(), part[2:], w[2:]
        if w[0] in ("PRIMARY", "UNIQUE"):
            keys.append((name or ("PK_" if w[0] == "PRIMARY" else "UQ_") + table, w[0] == "PRIMARY", part))
        elif w[0] not in ("FOREIGN", "CHECK"):
            if "PRIMARY" in w or "UNIQUE" in w[2:]:
                keys.append(("PK_" + table, "PRIMARY" in w, tokens_of("(%s)" % quoted(part[0].name()))))
            sql, column = column_definition(session, table, part)
            definitions.append(sql)
            identity = identity or column
    temporary = table.startswith(("#", "@"))  # a temporary table or a table variable: no keys kept
    execute(session, "CREATE %sTABLE %s (%s)" % ("TEMP " if temporary else "", quoted(table), ", ".join(definitions)))
    if identity:
        identity_trigger(session, table, identity)
    for name, primary, part in keys if not temporary else []:
        add_key(session, table, name, primary, part)
    yield ("done", None)


@statement("ALTER", "TABLE")
def alter_table(session, tokens, params):
    w = words(tokens)
    k = 3
    while w[k] == ".":
        k += 2
    table = table_name(tokens[2:k])
    if w[k] == "WITH":
        k += 2  # WITH CHECK | NOCHECK
    action = w[k]
    if action == "ADD" and w[k + 1] == "CONSTRAINT":
        name, kind = tokens[k + 2].name(), w[k + 3]
        if kind in ("PRIMARY", "UNIQUE"):
            add_key(session, table, name, kind == "PRIMARY", tokens[k + 3:])
        elif kind == "DEFAULT":
            column = tokens[w.index("FOR", k) + 1].name()
            record(session, name, "D", table, column, text_of(tokens[k + 4:w.index("FOR", k)]))
    elif action == "ADD":
        for part in split_top(tokens[k + 1 + (w[k + 1] == "COLUMN"):]):
            sql, column = column_definition(session, table, part, adding=True)
            execute(session, "ALTER TABLE %s ADD COLUMN %s" % (quoted(table), sql))
            if column:
                identity_trigger(session, table, column)
    elif action == "DROP" and w[k + 1] == "CONSTRAINT":
        name = tokens[k + 2].name()
        execute(session, "DROP INDEX IF EXISTS %s" % quoted(name))
        execute(session, "DELETE FROM _standin_objects WHERE name = ? AND xtype IN ('PK', 'UQ', 'D')", (name,))
    elif action == "DROP" and w[k + 1] == "COLUMN":
        for part in split_top(tokens[k + 2:]):
            execute(session, "ALTER TABLE %s DROP COLUMN %s" % (quoted(table), quoted(part[0].name())))
    elif action == "ALTER":
        alter_column_type(session, table, tokens[k + 2:])
    else:
        raise SqlError(50000, "SQL Server stand-in: ALTER TABLE ... %s is not handled." % " ".join(w[k:k + 3]))
    yield ("done", None)


def alter_column_type(session, table, tokens):
    """ALTER COLUMN c type [(n)] [NULL|NOT NULL]: the column's declared type (which types its values) changes in
    the table's definition; its rows and its NULL or NOT NULL stay as they are."""
    column, declared = tokens[0].name(), tokens[1].name().lower()
    if len(tokens) > 2 and tokens[2].text == "(":
        declared += "(" + "".join(t.text for t in tokens[3:close_of(tokens, 2)]) + ")"
    row = session.db.execute("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = ?", (table,)).fetchone()
    if row is None:
        raise SqlError(4902, "Cannot find the object \"%s\" because it does not exist or you do not have permissions." % table)
    changed = re.sub(r'("%s"\s+)[A-Za-z]+(\([^)]*\))?' % re.escape(column.replace('"', '""')),
                     lambda m: m.group(1) + declared, row[0], count=1, flags=re.I)
    if changed != row[0]:
        version = session.db.execute("PRAGMA schema_version").fetchone()[0]
        session.db.execute("PRAGMA writable_schema = ON")
        execute(session, "UPDATE sqlite_master SET sql = ? WHERE type = 'table' AND name = ?", (changed, table))
        session.db.execute("PRAGMA writable_schema = OFF")
        session.db.execute("PRAGMA schema_version = %d" % (version + 1))


def create_index(session, tokens, params):
    w = words(tokens)
    at = w.index("INDEX")
    name = tokens[at + 1].name()
    on = w.index("ON", at)
    opening = w.index("(", on)
    table = table_name(tokens[on + 1:opening])
    close = close_of(tokens, opening)
    flags = ("U" if "UNIQUE" in w[:at] else "") + ("C" if "CLUSTERED" in w[:at] else "")
    key = session.db.execute("SELECT xtype FROM _standin_objects WHERE name = ? AND xtype IN ('PK', 'UQ')", (name,)).fetchone()
    if "DROP_EXISTING" in w[close:]:
        execute(session, "DROP INDEX IF EXISTS %s" % quoted(name))
        execute(session, "DELETE FROM _standin_objects WHERE name = ? AND xtype = 'IX'", (name,))
    execute(session, "CREATE %sINDEX %s ON %s (%s)" % ("UNIQUE " if "U" in flags or key else "", quoted(name),
                                                      quoted(table), column_list(tokens[opening + 1:close])))
    if not key:  # a key rebuilt in place stays the key
        record(session, name, "IX", table, None, flags)
    yield ("done", None)


for _leading in ("INDEX", "UNIQUE", "CLUSTERED", "NONCLUSTERED"):
    statement("CREATE", _leading)(create_index)


@statement("CREATE", "PROCEDURE")
def create_routine(session, tokens, params):
    w = words(tokens)
    kind = "FN" if w[1] == "FUNCTION" else "P"
    k = 3
    while k < len(tokens) and tokens[k].text == ".":
        k += 2
    name = tokens[k - 1].name()
    text = text_of(tokens)
    if w[0] == "ALTER":
        execute(session, "DELETE FROM _standin_objects WHERE name = ? AND xtype = ?", (name, kind))
    elif session.db.execute("SELECT 1 FROM sysobjects WHERE name = ?", (name,)).fetchone():
        raise SqlError(2714, "There is already an object named '%s' in the database." % name)
    routine(text)  # a routine that can't be parsed is refused here
    record(session, name, kind, None, text)
    if kind == "FN":
        session.engine.functions += 1
    yield ("done", None)


for _leading in (("CREATE", "PROC"), ("CREATE", "FUNCTION"), ("ALTER", "PROC"), ("ALTER", "PROCEDURE"),
                 ("ALTER", "FUNCTION")):
    statement(*_leading)(create_routine)


@statement("DROP")
def drop(session, tokens, params):
    w = words(tokens)
    kind = w[1]
    for part in split_top(tokens[2:]):
        pw = words(part)
        if kind == "INDEX":  # DROP INDEX t.name | name ON t
            name = part[pw.index("ON") - 1].name() if "ON" in pw else part[-1].name()
            execute(session, "DROP INDEX IF EXISTS %s" % quoted(name))
            execute(session, "DELETE FROM _standin_objects WHERE name = ? AND xtype = 'IX'", (name,))
        elif kind == "TABLE":
            name = table_name(part)
            if not session.db.execute("SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = ? UNION ALL "
                                      "SELECT 1 FROM temp.sqlite_master WHERE name = ?", (name, name)).fetchone():
                raise SqlError(3701, "Cannot drop the table '%s', because it does not exist or you do not have permission." % name)
            execute(session, "DROP TABLE %s" % quoted(name))
            execute(session, "DELETE FROM _standin_objects WHERE parent = ?", (name,))
        elif kind in ("PROC", "PROCEDURE", "FUNCTION"):
            name = table_name(part)
            xtype = "FN" if kind == "FUNCTION" else "P"
            if execute(session, "DELETE FROM _standin_objects WHERE name = ? AND xtype = ?", (name, xtype)).rowcount == 0:
                raise SqlError(3701, "Cannot drop the %s '%s', because it does not exist or you do not have permission."
                               % ("function" if xtype == "FN" else "procedure", name))
            session.engine.functions += xtype == "FN"
        elif kind not in ("STATISTICS", "VIEW", "TRIGGER"):
            raise SqlError(50000, "SQL Server stand-in: DROP %s is not handled." % kind)
    yield ("done", None)


def nothing(session, tokens, params):
    """Statements without effect here: session options (but NOCOUNT), statistics, rights, views and triggers."""
    if words(tokens[:2]) == ["SET", "NOCOUNT"]:
        session.nocount = tokens[2].upper == "ON"
    yield ("done", None)


for _leading in (("SET",), ("CREATE", "STATISTICS"), ("UPDATE", "STATISTICS"), ("GRANT",), ("DENY",),
                 ("CREATE", "VIEW"), ("CREATE", "TRIGGER"), ("DBCC", "FREEPROCCACHE")):
    statement(*_leading)(nothing)


@statement("PRINT")
def print_message(session, tokens, params):
    yield ("info", 0, str(value_of(tokens[1], params)))
    yield ("done", None)


@statement("RAISERROR")
def raise_error(session, tokens, params):
    parts = split_top(tokens[2:close_of(tokens, 1)])
    severity = int(value_of(parts[1][0], params)) if len(parts) > 1 else 16
    raise SqlError(50000, str(value_of(parts[0][0], params)), severity=severity)


@statement("TRUNCATE", "TABLE")
def truncate(session, tokens, params):
    execute(session, "DELETE FROM %s" % quoted(table_name(tokens[2:])))
    yield ("done", None)


@statement("BEGIN", "TRAN")
def begin_transaction(session, tokens, params):
    if not session.db.in_transaction:
        session.begin()
    yield ("done", None)


@statement("COMMIT")
def commit_transaction(session, tokens, params):
    session.commit()
    yield ("done", None)


@statement("ROLLBACK")
def rollback_transaction(session, tokens, params):
    session.rollback()
    yield ("done", None)


statement("BEGIN", "TRANSACTION")(begin_transaction)


@statement("UPDATETEXT")
def update_text(session, tokens, params):
    """UPDATETEXT table.column pointer offset length [WITH LOG] [data]: offset NULL appends, length NULL cuts to the end."""
    w = words(tokens)
    dot = w.index(".", 1)
    table, column = table_name(tokens[1:dot]), tokens[dot + 1].name()
    rest = [t for t in tokens[dot + 2:] if t.upper not in ("WITH", "LOG")]
    pointer, offset, length = (value_of(t, params) if t.upper != "NULL" else None for t in rest[:3])
    data = value_of(rest[3], params) if len(rest) > 3 else None
    if pointer is None:
        raise SqlError(7133, "NULL textptr (text, ntext, or image pointer) passed to UpdateText function.")
    rowid = int.from_bytes(pointer[:8], "little")
    row = execute(session, "SELECT %s FROM %s WHERE rowid = ?" % (quoted(column), quoted(table)), (rowid,)).fetchone()
    if row is None:
        raise SqlError(7123, "Invalid text, ntext, or image pointer value %s." % pointer.hex())
    old = row[0]
    binary = isinstance(data, bytes) or isinstance(old, bytes)
    old = (old.encode("utf-8") if binary and isinstance(old, str) else old) or (b"" if binary else "")
    data = (data.encode("utf-8") if binary and isinstance(data, str) else data) or (b"" if binary else "")
    start = len(old) if offset is None else offset
    end = len(old) if length is None else start + length
    execute(session, "UPDATE %s SET %s = ? WHERE rowid = ?" % (quoted(table), quoted(column)), (old[:start] + data + old[end:], rowid))
    yield ("done", None)
