using System;
using System.Collections;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Defines a structured tree of <see cref="SqlFSDirectory"/>.
	/// </summary>
	[Serializable]
	public class SqlFSDirectoryTree : SqlFSDirectory
	{
		private ArrayList _alSubDirs = new ArrayList();

		/// <summary>
		/// Import copies sub-trees only when the source is itself a tree. A plain directory starts
		/// with none.
		/// </summary>
		internal SqlFSDirectoryTree(SqlFSDirectory yDirectory)
		{
			this.Import(yDirectory);
		}

		internal void AddSubTree(SqlFSDirectoryTree ySubTree)
		{
			_alSubDirs.Add(ySubTree);
		}

		/// <summary>
		/// Liefert die Unterverzeichnisse zu dem Verzeichnis zurück.
		/// </summary>
		public SqlFSDirectoryTree[] SubDirectories => this._alSubDirs.ToArray(typeof(SqlFSDirectoryTree)) as SqlFSDirectoryTree[];

		internal override void Import(SqlFSObject yOtherObject)
		{
			base.Import (yOtherObject);
			if (yOtherObject is SqlFSDirectoryTree lOtherObject)
			{
				// Deep-cloned so the two trees share no sub-directory objects.
				this._alSubDirs = DeepCloner.CloneWithSerialize(lOtherObject._alSubDirs);
			}
		}
	}
}
