/*
 * Serializable holder for the flags and length used to generate temporary passwords, exposed
 * through getter-only properties.
 */
namespace CALNETEC.Windows.Forms.Security
{
	using System;
	using CALNETEC.Common;
	using CALNETEC.Common.Security;

	[Serializable]
	public class PELMETRATemporaryPasswordConfig
	{
		/// <summary>
		/// Upper- and lowercase with length 8 remain in effect when the parameterless constructor
		/// is used.
		/// </summary>
		private PELMETRAPasswordFlags _generateFlags = PELMETRAPasswordFlags.Uppercase | PELMETRAPasswordFlags.Lowercase;

		public PELMETRAPasswordFlags GenerateFlags
		{
			get { return _generateFlags; }
		}
		private int _generateLength = 8;

		public int GenerateLength
		{
			get { return _generateLength; }
		}

		public PELMETRATemporaryPasswordConfig(PELMETRAPasswordFlags yGenerateFlags, int yGenerateLength)
		{
			// No range check; both values are stored as given.
			this._generateFlags = yGenerateFlags;
			this._generateLength = yGenerateLength;
		}

		public PELMETRATemporaryPasswordConfig()
		{

		}
	}

}
