/*
 * Emits PDF path operators for a rectangle outline in which each of the four sides and the two
 * diagonals can be switched on or off. The page's top-left-based Y is turned into PDF's bottom-up
 * coordinate by subtracting it from the page height. The sides are chained as one path in the
 * order left (upwards), top, right (downwards), bottom; a move-to is inserted only when the side
 * before was skipped. The path is closed only when all four sides are drawn, and it is stroked
 * once if anything was drawn.
 */
using System;
using System.Text;
using System.Globalization;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Summary description for PDFDrawRectangle.
	/// </summary>
	[Serializable]
	public class PDFDrawRectangle : PDFPageObject
	{
		private bool _drawDiagTLRB = false;
		private bool _drawDiagBLRT = false;
		private bool _drawLeft = true;
		private bool _drawRight = true;
		private bool _drawbottom = true;
		private bool _drawTop = true;

		public PDFDrawRectangle(PDFPage yPage) : base(yPage)
		{
			
		}
		//-------------------
		public override string GetPDFString(PDFWriteContext yContext)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(base.GetPDFString(yContext));
			// yPos is the top edge in PDF coordinates. For example, Height72 842 and Y72 100 give
			// yPos 742, which puts the bottom edge at 742 - Height72.
			float yPos = Page.PageSize.Height72 - this.Y72;
			bool gefunden = false;
			if (_drawLeft)
			{
				// The left side runs from the bottom-left corner up to the top-left corner, so the
				// top side can continue from there.
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r{2:F3} {3:F3} l\r", this.X72, yPos - this.Height72, this.X72, yPos);
				gefunden = true;
			}
			if (_drawTop)
			{
				// Without the left side the pen is not at the top-left corner, so a move is needed
				// first.
				if (!_drawLeft)
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r", this.X72, yPos);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", this.X72 + this.Width72, yPos);
				gefunden = true;
			}
			if (_drawRight)
			{
				if (!_drawTop)
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r", this.X72 + this.Width72, yPos);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", this.X72 + this.Width72, yPos - this.Height72);
				gefunden = true;
			}
			if (_drawbottom)
			{
				if (!_drawRight)
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r", this.X72 + this.Width72, yPos - this.Height72);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} l\r", this.X72, yPos - this.Height72);
				gefunden = true;
			}
			// "h" closes the subpath only when all four sides form one continuous loop.
			if (_drawLeft && _drawTop
				&& _drawRight && _drawbottom)
			{
				sb.Append("h\r");
			}
			// Each diagonal is its own subpath with its own move, so it does not depend on which
			// sides were drawn.
			if (_drawDiagBLRT)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r{2:F3} {3:F3} l\r", this.X72, yPos - this.Height72, this.X72 + this.Width72, yPos);
				gefunden = true;
			}
			if (_drawDiagTLRB)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F3} {1:F3} m\r{2:F3} {3:F3} l\r", this.X72, yPos, this.X72 + this.Width72, yPos - this.Height72);
				gefunden = true;
			}
			// A single stroke covers all subpaths. When every flag is false, only the base string
			// is returned.
			if (gefunden)
				sb.Append("S\r");
			return sb.ToString();
		}
		//-------------------
		public bool DrawLeft
		{
			get
			{
				return _drawLeft;
			}
			set
			{
				_drawLeft = value;
			}
		}
		//-------------------
		public bool DrawRight
		{
			get
			{
				return _drawRight;
			}
			set
			{
				_drawRight = value;
			}
		}
		//-------------------
		public bool Drawbottom
		{
			get
			{
				return _drawbottom;
			}
			set
			{
				_drawbottom = value;
			}
		}
		//-------------------
		public bool DrawTop
		{
			get
			{
				return _drawTop;
			}
			set
			{
				_drawTop = value;
			}
		}
		//-------------------
		public bool DrawDiagTLRB
		{
			get
			{
				return _drawDiagTLRB;
			}
			set
			{
				_drawDiagTLRB = value;
			}
		}
		//-------------------
		public bool DrawDiagBLRT
		{
			get
			{
				return _drawDiagBLRT;
			}
			set
			{
				_drawDiagBLRT = value;
			}
		}
		//-------------------

	}
}
