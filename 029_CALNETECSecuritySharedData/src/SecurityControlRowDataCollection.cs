using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Die Zeilen der Rechteverwaltung einer SecurityIdentity.
	/// </summary>
	[Serializable]
	public class SecurityControlRowDataCollection : System.Collections.CollectionBase
	{
		private bool _isInInitialGrantAllState=false;

		public void AddRow(SecurityControlRowData yRow)
		{
			List.Add(yRow);
		}

		/// <summary>
		/// Gibt an, ob noch keine Rechte vergeben sind und darum alles freigegeben gilt.
		/// </summary>
		public bool IsInInitialGrantAllState
		{
			get
			{
				return _isInInitialGrantAllState;
			}
			set
			{
				_isInInitialGrantAllState=value;
			}
		}
	}
}
