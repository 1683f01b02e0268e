"""SQL Server stand-in: starts the TDS server (tds.py) on 127.0.0.1 with the databases (tsql.py,
backup.py) of a data folder, for the one SQL login it is given.

    python3 stubs/sqlserver/sqlserver.py --port N --data DIR --user U --password P

Clients reach it as Server=127.0.0.1,N with User ID=U and Password=P. It prints one line once it
listens, and runs until it is stopped. With SQLSTANDIN_LOG=<file> in its environment it appends
every request it gets and every error it answers to that file.

What it runs: BACKUP/RESTORE (backup.py); the catalog the structure checks read, the DDL they
generate, stored procedures and scalar functions (catalog.py); the T-SQL the product sends, as a
translation to SQLite (tsql.py). Not: views and triggers (taken, without effect), ALTER COLUMN
(the column stays as it is), cursors, three-part names, full text.
"""
import argparse
import socketserver
import sys

sys.dont_write_bytecode = True  # no __pycache__ in the work tree
import backup  # noqa: E402,F401  (registers BACKUP and RESTORE)
import catalog  # noqa: E402,F401  (registers the DDL, system procedures and catalog views)
import tds  # noqa: E402
import tsql  # noqa: E402


def main():
    parser = argparse.ArgumentParser(description="SQL Server stand-in (TDS 7.4, SQLite files)")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--data", required=True, help="folder of the databases")
    parser.add_argument("--user", required=True)
    parser.add_argument("--password", required=True)
    args = parser.parse_args()
    tds.Connection.engine = tsql.Engine(args.data)
    tds.Connection.login = (args.user, args.password)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", args.port), tds.Connection) as server:
        print("SQL Server stand-in listening on 127.0.0.1,%d" % args.port, flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
