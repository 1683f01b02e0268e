/*
 * Holds a core's name as a serializable credential; for objects of the same runtime type, equality
 * and hash code depend only on that name.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Authentication
{
	[Serializable]
	public class CoreCredentials
	{
		private string _coreName = string.Empty;

		public CoreCredentials()
		{
		}

		#region Properties
		public string CoreName
		{
			get {return _coreName;}
			set {_coreName = value;}
		}
		#endregion
		#region Overrides
		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType() == this.GetType())
			{
				return this.CoreName == ((CoreCredentials)obj).CoreName;
			}
			else
			{
				// A null or differently typed object goes to Object.Equals, which compares
				// references, so the result here is false.
				return base.Equals (obj);
			}
		}			

		public override int GetHashCode()
		{
			return _coreName != null ? _coreName.GetHashCode() : 0;
		}	
		#endregion
	}
}
