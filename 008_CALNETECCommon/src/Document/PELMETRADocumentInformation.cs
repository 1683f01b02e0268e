/*
 * Holds a document's page setup and default font and colour, and copies or serializes them. Paper
 * size and margins start at 210 × 297 with 20 on every side, and TextWidthMM gives the usable
 * width between the margins. Import copies values from another instance, and
 * GetWidthAndMarginsFromDocumentState copies from a PELMETRADocumentState. ReadFromXmlNode and
 * WriteToXmlNode store the font and layout values under a "DocumentInfo" child node.
 */
using System;
using System.Xml;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Common.Document
{
	[Serializable]
	public sealed class PELMETRADocumentInformation : IXmlNodeSaveable
	{
		/// <summary>
		/// Null means the document has no default font of its own. EnsureDefaultFontExists fills it
		/// in when required.
		/// </summary>
		private PELMETRADocFont _defaultFont = null;
		public bool UseColorTable = false;
		private Color _defaultColor = Color.Black;

		/// <summary>
		/// Paper size and margins share one unit, which TextWidthMM calls millimetres.
		/// </summary>
		private float _paperWidth = 210;
		private float _paperHeight = 297;
		private float _leftMargin = 20;
		private float _topMargin = 20;
		private float _rightMargin = 20;
		private float _bottomMargin = 20;

		public PELMETRADocumentInformation()
		{
		}

		public PELMETRADocFont DefaultFont
		{
			get
			{
				return _defaultFont;
			}
			set
			{
				SetDefaultFont(value);
			}
		}

		/// <summary>
		/// Only acts when no default font is set, in which case it uses the built-in Arial 10
		/// fallback.
		/// </summary>
		public void EnsureDefaultFontExists()
		{
			EnsureDefaultFontExists(null);
		}

		/// <summary>
		/// An existing default font is never replaced. The fallback, or Arial 10 in blue when none
		/// is given, is used only while _defaultFont is null.
		/// </summary>
		public void EnsureDefaultFontExists(PELMETRADocFont yFallbackFont)
		{
			PELMETRADocFont temp = yFallbackFont;

			if (temp == null)
				temp = new PELMETRADocFont("Arial", 10, Color.Blue);

			if (_defaultFont == null)
			{
				SetDefaultFont(temp);
			}
		}

		public void SetDefaultFont(PELMETRADocFont yDefaultFont)
		{
			_defaultFont = yDefaultFont;
		}


		public Color DefaultColor
		{
			get { return _defaultColor; }
			set { _defaultColor = value; }
		}

		public float PaperWidth
		{
			get { return _paperWidth; }
			set { _paperWidth = value; }
		}

		public float PaperHeight
		{
			get { return _paperHeight; }
			set { _paperHeight = value; }
		}

		public float LeftMargin
		{
			get { return _leftMargin; }
			set { _leftMargin = value; }
		}

		public float TopMargin
		{
			get { return _topMargin; }
			set { _topMargin = value; }
		}

		public float RightMargin
		{
			get { return _rightMargin; }
			set { _rightMargin = value; }
		}

		public float BottomMargin
		{
			get { return _bottomMargin; }
			set { _bottomMargin = value; }
		}

		/// <summary>
		/// Only the default font is reset here. Paper size, margins and colour keep their values.
		/// </summary>
		public void Clear()
		{
			this.DefaultFont = null;
		}

        /// <summary>
        /// Clamped at zero so that margins wider than the paper give no negative width. For
        /// example, 210 − 20 − 20 = 170, and 100 − 60 − 60 gives 0.
        /// </summary>
        public float TextWidthMM { get { return Math.Max(0.0f,
            PaperWidth - LeftMargin - RightMargin); } }

		/// <summary>
		/// The other object's font is copied field by field, either into a new PELMETRADocFont or
		/// into the existing one. The result follows the source, so a null source font clears this
		/// one.
		/// </summary>
		public void Import(PELMETRADocumentInformation yOtherObject)
		{
			if (yOtherObject.DefaultFont != null)
			{
				if (_defaultFont == null)
				{
					_defaultFont = new PELMETRADocFont(yOtherObject.DefaultFont);
				}
				else
				{
					_defaultFont.Import(yOtherObject.DefaultFont);
				}
			}
			else
			{
				_defaultFont = null;
			}

			// The private field is read directly, which is possible because both objects are the
			// same class.
			_defaultColor = yOtherObject._defaultColor;

			_paperWidth = yOtherObject.PaperWidth;
			_paperHeight = yOtherObject.PaperHeight;
			_leftMargin = yOtherObject.LeftMargin;
			_topMargin = yOtherObject.TopMargin;
			_rightMargin = yOtherObject.RightMargin;
			_bottomMargin = yOtherObject.BottomMargin;

		}

		/// <summary>
		/// Pulls all six layout values from the state's millimetre properties. It overwrites the
		/// current values and leaves the font and colour alone.
		/// </summary>
		public void GetWidthAndMarginsFromDocumentState(PELMETRADocumentState yPELMETRADocumentState)
		{
			this._paperWidth = yPELMETRADocumentState.PaperWidthMM;
			this._paperHeight = yPELMETRADocumentState.PaperHeightMM;
			this._leftMargin = yPELMETRADocumentState.LeftMarginMM;
			this._topMargin = yPELMETRADocumentState.TopMarginMM;
			this._rightMargin = yPELMETRADocumentState.RightMarginMM;
			this._bottomMargin = yPELMETRADocumentState.BottomMarginMM;
		}

		#region IXmlNodeSaveable Members

		/// <summary>
		/// Works on the "DocumentInfo" child of the node given. Each layout attribute that is
		/// missing keeps the current value, because that value is passed as the default.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			XmlNode lInfoNode = XmlHelper.GetSubNode("DocumentInfo", yNode);

			// The font is read into an empty font. If nothing was filled in, the font is set back
			// to null, matching a document written without a DefaultFont node.
			_defaultFont = PELMETRADocFont.Empty;
			XmlHelper.FillFromSubNode(_defaultFont, "DefaultFont", lInfoNode);
			if (_defaultFont.IsEmpty())
				_defaultFont = null;

			_paperWidth = XmlHelper.GetAttributeValue("PaperWidth", _paperWidth, lInfoNode);
			_paperHeight = XmlHelper.GetAttributeValue("PaperHeight", _paperHeight, lInfoNode);
			_leftMargin = XmlHelper.GetAttributeValue("LeftMargin", _leftMargin, lInfoNode);
			_topMargin = XmlHelper.GetAttributeValue("TopMargin", _topMargin, lInfoNode);
			_rightMargin = XmlHelper.GetAttributeValue("RightMargin", _rightMargin, lInfoNode);
			_bottomMargin = XmlHelper.GetAttributeValue("BottomMargin", _bottomMargin, lInfoNode);
		}

		/// <summary>
		/// Writes into the "DocumentInfo" child, creating that child if needed, so that
		/// ReadFromXmlNode finds the same layout.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlNode lInfoNode = XmlHelper.EnsureSubNode("DocumentInfo", yNode, yDocument);

			// No DefaultFont node is written for a null font. Reading the node back then leaves
			// the font null.
			if (_defaultFont != null)
				XmlHelper.WriteToSubNode(_defaultFont, "DefaultFont", lInfoNode, yDocument);

			XmlHelper.SetAttributeValue("PaperWidth", _paperWidth, lInfoNode, yDocument);
			XmlHelper.SetAttributeValue("PaperHeight", _paperHeight, lInfoNode, yDocument);
			XmlHelper.SetAttributeValue("LeftMargin", _leftMargin, lInfoNode, yDocument);
			XmlHelper.SetAttributeValue("TopMargin", _topMargin, lInfoNode, yDocument);
			XmlHelper.SetAttributeValue("RightMargin", _rightMargin, lInfoNode, yDocument);
			XmlHelper.SetAttributeValue("BottomMargin", _bottomMargin, lInfoNode, yDocument);
		}

		#endregion
	}
}
