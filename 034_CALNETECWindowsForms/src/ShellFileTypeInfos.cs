/*
 * Serializable holder for two settable strings, a file type name and a display name, both starting
 * empty.
 */
using System;

namespace CALNETEC.Windows.Forms
{
	[Serializable]
	public class ShellFileTypeInfos
	{
		private string _fileTypeName = "";
		private string _fileDisplayName = "";
		public string FileTypeName
		{
			get { return this._fileTypeName; }
			set { this._fileTypeName = value; }
		}

		public string FileDisplayName
		{
			get { return this._fileDisplayName; }
			set { this._fileDisplayName = value; }
		}

	
	}
}
