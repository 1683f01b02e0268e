/*
 * Holds four strings describing one logical file of a restore: Name, Path, FileGroupName and Type.
 * Each starts as an empty string, and the properties store and return values with no checks.
 */
using System;

namespace CALNETEC.Common.SQL.Restore
{
	public class RestoreLogicalFileInfo
	{
		private string _name = String.Empty;
		private string _path = String.Empty;
		private string _fileGroupName = String.Empty;
		private string _type = String.Empty;

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}
		public string Path
		{
			get
			{
				return this._path;
			}
			set
			{
				this._path = value;
			}
		}
		public string FileGroupName
		{
			get
			{
				return this._fileGroupName;
			}
			set
			{
				this._fileGroupName = value;
			}
		}
		public string Type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}
		
		
		public RestoreLogicalFileInfo()
		{
		}
	}
}
