/*
 * Identifies one file of a set by its name alone; equality and hashing ignore letter case.
 */
using System;

namespace CALNETEC.FileDelivery.Remoting
{
	[Serializable]
	public class
	FileSetFileInfo
	{
		private string _fileName = string.Empty;   // nur Name
		public string FileName { get { return _fileName; } set { _fileName = value; } }

		public override string
		ToString()
		{ return _fileName; }

		public override bool
		Equals(Object obj)
		{
			if (obj == null) 
			{ return false; }
			Type t = obj.GetType();
			// Accepts this type or a subclass of it, then compares the upper-cased names.
			if (t.IsSubclassOf(GetType()) || t == GetType())
			{ if (((FileSetFileInfo)obj).FileName.ToUpper() == FileName.ToUpper()) return true; 
				  else return false; }
			else 
			{ return false; }
		}
		public override int
		GetHashCode ()
		{ return _fileName == null ? 0 : _fileName.ToUpper().GetHashCode (); }
	}
}
