using System;
using System.IO;

namespace CALNETEC.Security.Shared.Data
{
	#region ImportUserResult
	/// <summary>
	/// Ergebnis von ISecurityIdentityManager.ImportUser: der HTML-Bericht über den Import
	/// (oder die Verprobung) der Benutzer.
	/// </summary>
	[Serializable]
	public class ImportUserResult
	{
		private MemoryStream _resultDocumentFile=new MemoryStream();

		/// <summary>
		/// Der Bericht; nach dem Schreiben steht die Position am Ende, der Leser spult zurück.
		/// </summary>
		public Stream ResultDocumentFile
		{
			get
			{
				return _resultDocumentFile;
			}
		}
	}
	#endregion
}
