/*
 * Marks a range of text by start offset and length together with the color to show it in, which is
 * red by default.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for ValidatedTextPiece.
	/// </summary>
	[Serializable()]
	public class ValidatedTextPiece
	{
    private int _offset;
    private int _length;
    private Color _color = Color.Red;

		/// <summary>
		/// Offset and length are stored as given, without checks against any text.
		/// </summary>
		public ValidatedTextPiece(int yOffset, int yLength)
		{
      this._offset = yOffset;
      this._length = yLength;
		}

    public int Offset
    {
      get { return this._offset; }
    }

    public int Length
    {
      get { return this._length; }
    }

    public Color Color
    {
      get { return this._color; }
      set { this._color = value; }
    }
	}
}
