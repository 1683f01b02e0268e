/*
 * Defines the string result codes for backup operations and a sortable summary of one backup log
 * entry. The critical codes are built from RCPREFIX_CRITICAL, so a prefix test separates them from
 * the other codes.
 */
using System;

namespace CALNETEC.Environment.Data.Backup
{
	public static class BackupManagerResultCodes {
		public static string RCPREFIX_CRITICAL="CRITICAL_";

		public static string RC_OK="OK";
		public static string RC_DATABASE_REALLY_CORRUPT=RCPREFIX_CRITICAL+"CORRUPT";
		public static string RC_DATABASE_CHECK_ERROR=RCPREFIX_CRITICAL+"CHECK_ERROR";
		public static string RC_BACKUP_RUNNING="RUNNING";
		public static string RC_CHECK_RUNNING="DBCCRUNNING";
		public static string RC_NONCRITIC_BACKUP_ERROR="BAKERR";
		public static string RC_CRITICAL_BACKUP_ERROR=RCPREFIX_CRITICAL+"BAKERR";
	}
	
	[Serializable]
	public class BackupLogKurzinfo : IComparable<BackupLogKurzinfo> , IComparable  {		
		private bool			_ok;		
		private string			_name="";
		private string			_fileName="";
		private DateTime		_datum=DateTime.MinValue; 

		public BackupLogKurzinfo()
		{
		}

		public string Name {
			get {
				return _name;
			}
			set {
				_name=value;
			}
		}
	

		public DateTime Datum {
			get {
				return _datum;
			}
			set {
				_datum=value;
			}
		}
	

		public bool OK {
			get {
				return _ok;
			}
			set {
				_ok=value;
			}
		}

		public string FileName {
			get {
				return _fileName;
			}
			set {
				_fileName=value;
			}
		}


		#region IComparable<BackupLogKurzinfo> Members

		/// <summary>
		/// Orders newest first: Datum is compared descending, and equal dates fall back to Name
		/// descending. A null other returns -1, so real entries sort ahead of nulls. When dates
		/// tie, Name on this instance is dereferenced, so it must not be null then.
		/// </summary>
		public int CompareTo(BackupLogKurzinfo other) {
			if (other == null) {
				return -1;
			}
			int n = -(Datum.CompareTo(other.Datum));
			if (n == 0)
			{
				n = -(this.Name.CompareTo(other.Name));
			}
			return n;
		}


		#endregion


        #region IComparable Member

        /// <summary>
        /// An argument that is not a BackupLogKurzinfo becomes null through the as cast and gets -1
        /// rather than an exception.
        /// </summary>
        int IComparable.CompareTo( object obj )
		{
			return this.CompareTo( obj as BackupLogKurzinfo );
		}

        #endregion
    }
}
