/*
 * Delegate for drop lock handlers, given the sender and LockEventArgs.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Environment.Data.Admin.Locking
{
	public delegate void DropLockHandler(object sender, LockEventArgs e);
}
