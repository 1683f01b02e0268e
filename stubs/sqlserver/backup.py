"""SQL Server stand-in, BACKUP and RESTORE (the statements of BackupSql and RestoreSql).

A backup file (the path as given, seen from the server) is a zip holding backup.json (the source
database, its recovery model, its logical files, the backup's name and description) and, for
BACKUP DATABASE, data.mdf: a copy of the database's SQLite file. Each backup writes the file anew
(one backup set a file). RESTORE FILELISTONLY lists the logical files; RESTORE DATABASE writes the
copy to the data file's place (WITH MOVE, else the original path) and enters the database.
STATS=n reports progress as SQL Server does, in INFO messages.
"""
import json
import os
import sqlite3
import tempfile
import time
import zipfile
from decimal import Decimal

from tsql import SqlError, now, statement, value_of

OS_ERRORS = {2: "2(The system cannot find the file specified.)", 3: "3(The system cannot find the path specified.)",
             5: "5(Access is denied.)"}


def abnormal(what):
    return (3013, "%s is terminating abnormally." % what)


def device(tokens, start, params):
    """TO|FROM DISK = path -> (path, the tokens after it)."""
    if [t.upper for t in tokens[start:start + 3]] not in (["TO", "DISK", "="], ["FROM", "DISK", "="]):
        raise SqlError(102, "Incorrect syntax near '%s'." % (tokens[start] if start < len(tokens) else ""))
    return value_of(tokens[start + 3], params), tokens[start + 4:]


def with_options(tokens, params):
    """WITH FORMAT, NAME = 'x', STATS = 1, MOVE 'a' TO 'b' -> {"FORMAT": True, "NAME": "x", "STATS": 1, "MOVE": [(a, b)]}"""
    options, groups = {"MOVE": []}, [[]]
    for t in tokens[1:] if tokens and tokens[0].upper == "WITH" else []:
        if t.text == ",":
            groups.append([])
        else:
            groups[-1].append(t)
    for g in filter(None, groups):
        if g[0].upper == "MOVE":
            options["MOVE"].append((value_of(g[1], params), value_of(g[3], params)))
        else:
            options[g[0].upper] = value_of(g[2], params) if len(g) > 2 and g[1].text == "=" else True
    return options


def copy_database(source, target, stats, messages):
    """Copies one SQLite file onto another page by page; progress into messages; returns the pages."""
    done = [0]

    def progress(status, remaining, total):
        percent = (total - remaining) * 100 // max(total, 1)
        while stats and done[0] + stats <= percent:
            done[0] += stats
            messages.append(("info", 3211, "%d percent processed." % done[0]))

    src, dst = sqlite3.connect(source), sqlite3.connect(target)
    try:
        src.backup(dst, pages=16, progress=progress)
        pages = dst.execute("PRAGMA page_count").fetchone()[0]
    finally:
        src.close()
        dst.close()
    progress(0, 0, 1)
    return pages


def finished(what, pages, started):
    seconds = max(time.time() - started, 0.001)
    return ("info", 3014, "%s successfully processed %d pages in %.3f seconds (%.3f MB/sec)." % (
        what, pages, seconds, pages * 4096 / 1048576 / seconds))


@statement("BACKUP")
def backup(session, tokens, params):
    kind = tokens[1].upper
    what, started, messages = "BACKUP " + kind, time.time(), []
    name = value_of(tokens[2], params)
    path, rest = device(tokens, 3, params)
    options = with_options(rest, params)
    found = session.engine.database(name)
    if found is None:
        raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % name,
                       more=[abnormal(what)])
    if kind == "LOG" and found[2] == "SIMPLE":
        raise SqlError(4208, "The statement BACKUP LOG is not allowed while the recovery model is SIMPLE. Use BACKUP "
                       "DATABASE or change the recovery model using ALTER DATABASE.", more=[abnormal(what)])
    files = session.engine.files(found[0])
    header = {"database": found[1], "type": "D" if kind == "DATABASE" else "L", "recovery": found[2],
              "name": options.get("NAME", ""), "description": options.get("MEDIADESCRIPTION", ""), "date": now(),
              "files": [list(f) for f in files]}
    pages = 0
    try:
        with zipfile.ZipFile(path, "w", zipfile.ZIP_DEFLATED) as archive:
            archive.writestr("backup.json", json.dumps(header))
            if kind == "DATABASE":
                with tempfile.TemporaryDirectory(dir=session.engine.folder) as folder:
                    copy = os.path.join(folder, "data.mdf")
                    pages = copy_database(found[3], copy, options.get("STATS"), messages)
                    archive.write(copy, "data.mdf")
    except OSError as e:
        raise SqlError(3201, "Cannot open backup device '%s'. Operating system error %s." % (
            path, OS_ERRORS.get({2: 3, 13: 5}.get(e.errno), e.strerror)), more=[abnormal(what)])
    yield from messages
    log = [f for f in files if f[1] == "L"]
    yield ("info", 4035, "Processed %d pages for database '%s', file '%s' on file 1." % (
        pages, found[1], files[0][2] if kind == "DATABASE" else log[0][2]))
    yield finished(what, pages, started)
    yield ("done", None)


def read_backup(path, what):
    """The backup's header and its zip."""
    try:
        archive = zipfile.ZipFile(path)
        return json.loads(archive.read("backup.json")), archive
    except OSError as e:
        raise SqlError(3201, "Cannot open backup device '%s'. Operating system error %s." % (
            path, OS_ERRORS.get(e.errno, e.strerror)), more=[abnormal(what)])
    except (zipfile.BadZipFile, KeyError, ValueError):
        raise SqlError(3241, "The media family on device '%s' is incorrectly formed. SQL Server cannot process this "
                       "media family." % path, more=[abnormal(what)])


FILELIST_COLUMNS = [("LogicalName", "nvarchar"), ("PhysicalName", "nvarchar"), ("Type", "char"),
                    ("FileGroupName", "nvarchar"), ("Size", "numeric"), ("MaxSize", "numeric"), ("FileId", "bigint"),
                    ("BackupSizeInBytes", "bigint"), ("FileGroupId", "int"), ("IsReadOnly", "bit"), ("IsPresent", "bit")]


@statement("RESTORE", "FILELISTONLY")
def restore_filelist(session, tokens, params):
    path, rest = device(tokens, 2, params)
    header, archive = read_backup(path, "RESTORE FILELIST")
    with archive:
        size = archive.getinfo("data.mdf").file_size if header["type"] == "D" else 0
    rows = [(logical, physical, kind, group, Decimal(size if kind == "D" else 0), Decimal(35184372080640),
             file_id, size if kind == "D" else 0, 1 if group else 0, 0, 1)
            for file_id, kind, logical, physical, group in header["files"]]
    yield ("rows", FILELIST_COLUMNS, rows)
    yield ("done", len(rows))


@statement("RESTORE", "DATABASE")
def restore_database(session, tokens, params):
    what, started, messages, engine = "RESTORE DATABASE", time.time(), [], session.engine
    name = value_of(tokens[2], params)
    path, rest = device(tokens, 3, params)
    options = with_options(rest, params)
    header, archive = read_backup(path, what)
    with archive:
        if header["type"] != "D":
            raise SqlError(3135, "The backup set in file '%s' was created by BACKUP LOG and cannot be used for this "
                           "restore operation." % path, more=[abnormal(what)])
        existing = engine.database(name)
        if existing and not options.get("REPLACE") and existing[1].lower() != header["database"].lower():
            raise SqlError(3154, "The backup set holds a backup of a database other than the existing '%s' database."
                           % existing[1], more=[abnormal(what)])
        moves = {logical.lower(): physical for logical, physical in options["MOVE"]}
        files = header["files"]
        for logical, physical in options["MOVE"]:
            if logical.lower() not in [f[2].lower() for f in files]:
                raise SqlError(3234, "Logical file '%s' is not part of database '%s'. Use RESTORE FILELISTONLY to list "
                               "the logical file names." % (logical, name), more=[abnormal(what)])
        files = [(i, kind, logical, moves.get(logical.lower(), physical), group) for i, kind, logical, physical, group in files]
        with engine.lock:
            with engine.catalog() as c:
                for f in files:
                    owner = c.execute("SELECT d.name FROM master_files f JOIN databases d ON d.database_id = f.database_id "
                                      "WHERE f.physical_name = ? AND d.name <> ?", (f[3], name)).fetchone()
                    if owner:
                        raise SqlError(1834, "The file '%s' cannot be overwritten.  It is being used by database '%s'."
                                       % (f[3], owner[0]), more=[(3156, "File '%s' cannot be restored to '%s'. Use WITH "
                                                                   "MOVE to identify a valid location for the file." % (f[2], f[3])),
                                                                  abnormal(what)])
            target = next(f[3] for f in files if f[1] == "D")
            with tempfile.TemporaryDirectory(dir=engine.folder) as folder:
                try:
                    pages = copy_database(archive.extract("data.mdf", folder), target, options.get("STATS"), messages)
                except sqlite3.OperationalError as e:
                    if "unable to open" not in str(e):
                        raise
                    raise SqlError(5133, 'Directory lookup for the file "%s" failed with the operating system error %s.'
                                   % (target, OS_ERRORS[3]), more=[abnormal(what)])
            with engine.catalog() as c:
                number = existing[0] if existing else None
                if existing:
                    c.execute("DELETE FROM databases WHERE database_id = ?", (number,))
                    c.execute("DELETE FROM master_files WHERE database_id = ?", (number,))
                engine.add_database(c, name, header["recovery"], number, files)
            if existing and existing[3] != target and os.path.exists(existing[3]):
                os.remove(existing[3])
    yield from messages
    yield ("info", 4035, "Processed %d pages for database '%s', file '%s' on file 1." % (pages, name, files[0][2]))
    yield finished(what, pages, started)
    yield ("done", None)
