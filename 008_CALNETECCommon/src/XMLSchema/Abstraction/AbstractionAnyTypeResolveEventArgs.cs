namespace CALNETEC.Common.XMLSchema.Abstraction
{
	using System;

	/// <summary>
	/// Fragt nach dem Typ, der für einen xs:anyType-Namen stehen soll; der Empfänger setzt ResolvedType.
	/// Serialisierbar wie der zugehörige Delegat.
	/// </summary>
	[Serializable]
	public class AbstractionAnyTypeResolveEventArgs : EventArgs
	{
		private string _typeName;
		private Type _resolvedType = null;

		public AbstractionAnyTypeResolveEventArgs(string yTypeName)
		{
			_typeName = yTypeName;
		}

		/// <summary>
		/// Der aufzulösende Typname
		/// </summary>
		public string TypeName
		{
			get { return _typeName; }
		}

		/// <summary>
		/// Der aufgelöste Typ; null, solange ihn kein Empfänger gesetzt hat
		/// </summary>
		public Type ResolvedType
		{
			get { return _resolvedType; }
			set { _resolvedType = value; }
		}
	}
}
