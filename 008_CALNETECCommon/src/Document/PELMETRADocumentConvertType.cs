namespace CALNETEC.Common.Document
{
	using System;

	/// <summary>
	/// The format a PELMETRADocument is converted into (see PELMETRAConvertedDocument).
	/// </summary>
	[Serializable]
	public enum PELMETRADocumentConvertType
	{
		PDF = 0
	}
}
