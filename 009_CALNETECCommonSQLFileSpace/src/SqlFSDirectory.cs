/*
 * Models one directory record linked to its parent, with a default repository ID that is inherited
 * along the parent chain. DefaultRepositoryID returns this directory's own value unless it is
 * Guid.Empty, in which case it asks the parent, recursively up to the root;
 * HasOwnDefaultRepositoryID either pins the currently inherited value onto this directory or
 * clears it so inheritance resumes.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Directory Object.
	/// </summary>
	/// <remarks>
	/// <seealso cref="CALNETEC.Common.SQL.FileSpace.SQLFileSpaceFactory"/>
	/// </remarks>
	[Serializable]
	public class SqlFSDirectory : SqlFSObject 
	{
		#region privates Datefeld
		
		private SqlFSDirectory _parentDirectory;
		private bool _hasOwnDefaultRepositoryID;
		private Guid _defaultRepositoryID=Guid.Empty;
		#endregion

		#region Konstruktoren und Destruktoren

		protected internal SqlFSDirectory(){}

		internal SqlFSDirectory(Guid yID, SqlFSDirectory yParentDirectory, string yName, string yPath, DateTime yCreateDate, bool yWriteProtected, Guid yRepositoryID)
			:base(yID, yName, yPath, yCreateDate, yWriteProtected)
		{
			_parentDirectory = yParentDirectory;
			_defaultRepositoryID = yRepositoryID;
			// The flag is true exactly when a non-empty repository ID was passed in.
			_hasOwnDefaultRepositoryID = (yRepositoryID != Guid.Empty);
		}



		#endregion

		#region internal Methoden

		/// <summary>
		/// Changing the parent also changes ParentID and any inherited DefaultRepositoryID.
		/// </summary>
		internal void SetParentDirectory(SqlFSDirectory yParentDirectory)
		{
			_parentDirectory = yParentDirectory;
		}
		#endregion

		#region public Properties

		/// <summary>
		/// ID des übergeordneten Datensatzes.
		/// </summary>
		public Guid ParentID => _parentDirectory?.ID ?? Guid.Empty;


		/// <summary>
		/// Bestimmt die Standard-Repository-ID für alle im Verzeichnis hinzugefügten Dateien.
		/// </summary>
		/// <remarks>
		/// Ist keine Repository-ID bestimmt, prüft jedes Verzeichnis sein übergeordnetes Verzeichnis.
		/// </remarks>
		public Guid DefaultRepositoryID
		{
			get
			{
				// Example: child and parent empty, grandparent G, so the child returns G; if every
				// level is empty the result is Guid.Empty.
				if (_defaultRepositoryID == Guid.Empty && _parentDirectory != null)
				{
					return _parentDirectory.DefaultRepositoryID;
				}
				else
				{
					return _defaultRepositoryID;
				}
			}
			set{_defaultRepositoryID = value;}
		}

		/// <summary>
		/// Verzeichnis besitzt eine individuelle auf dieses Verzeichnis gesetzte Standard-Repository-ID.
		/// </summary>
		public bool HasOwnDefaultRepositoryID
		{
			get{return _hasOwnDefaultRepositoryID;}
			set
			{
				if (value)
				{
					// Turning the flag on copies the inherited value into this directory, so later
					// parent changes no longer affect it.
					if (_defaultRepositoryID == Guid.Empty && _parentDirectory != null)
					{
						_defaultRepositoryID = _parentDirectory.DefaultRepositoryID;
					}
					_hasOwnDefaultRepositoryID = true;
				}
				else
				{
					// Turning it off empties the own value, so the getter falls back to the parent
					// again.
					_defaultRepositoryID = Guid.Empty;
					_hasOwnDefaultRepositoryID = false;
				}
			}
		}

		internal override void Import(SqlFSObject yOtherObject)
		{
			base.Import (yOtherObject);
			if (yOtherObject is SqlFSDirectory lOtherDirectory)
			{
				if (lOtherDirectory._parentDirectory != null)
				{
					// The parent is taken through DeepCloner.CloneWithSerialize rather than by
					// sharing the other directory's reference.
					this._parentDirectory = DeepCloner.CloneWithSerialize(lOtherDirectory._parentDirectory);
				}
				else
				{
					this._parentDirectory = null;
				}
				this._defaultRepositoryID = lOtherDirectory._defaultRepositoryID;
			}
		}

		public SqlFSDirectory ParentDirectory => this._parentDirectory;

		#endregion


	}
}
