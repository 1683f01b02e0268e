using System;
using System.Drawing;

namespace CALNETEC.Common
{
	/// <summary>
	/// Ein (gesamter) Skalierungsfaktor, z.B. der seit dem Entwurf auf ein Control angewandte;
	/// (1, 1) heißt unskaliert.
	/// </summary>
	public class PELMETRAScaleFactor
	{
		private SizeF _size;

		public PELMETRAScaleFactor(SizeF ySize)
		{
			_size = ySize;
		}

		public SizeF Size
		{
			get { return _size; }
		}

		public float Width
		{
			get { return _size.Width; }
		}

		public float Height
		{
			get { return _size.Height; }
		}

		public override string ToString()
		{
			return _size.ToString();
		}
	}
}
