/*
 * Combines a paper format, an orientation and margins into a page layout and derives the usable
 * text area from them. TextDimensions subtracts the margins from the paper size and swaps width
 * and height for landscape. A layout can be built from a format name, from explicit sizes, or
 * imported from a PELMETRADocumentInformation. SetByTextDimensions instead describes a bare text
 * area by setting the paper size and zeroing the margins. ExpandableObjectConverter lets property
 * grids expand the layout into its parts.
 */
using System;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region PELMETRARichTextBoxPageLayout
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PELMETRARichTextBoxPageLayout
		{
		/// <summary>
		/// Starts as a nameless 0 x 0 format, so TextDimensions reports 0 x 0 until a size is set.
		/// </summary>
		private PELMETRARichTextBoxPaperFormat _paperFormat = PELMETRARichTextBoxPaperFormat.Empty;
		private PELMETRARichTextBoxOrientation _orientation;
		private PELMETRARichTextBoxMargins _margins = new PELMETRARichTextBoxMargins();

		// Preconfigurations
		public static PELMETRARichTextBoxPageLayout Empty => new PELMETRARichTextBoxPageLayout();
		/// <summary>
		/// Each access builds a new layout. Its margins are all zero because the margins field
		/// starts from the parameterless constructor.
		/// </summary>
		public static PELMETRARichTextBoxPageLayout A4_Portrait => new PELMETRARichTextBoxPageLayout("A4", PELMETRARichTextBoxOrientation.Portrait);
		public static PELMETRARichTextBoxPageLayout A4_Landscape => new PELMETRARichTextBoxPageLayout("A4", PELMETRARichTextBoxOrientation.Landscape);

		// CTor
		public PELMETRARichTextBoxPageLayout()
			{ }

		public PELMETRARichTextBoxPageLayout(PELMETRARichTextBoxPaperFormat yPaperFormat, PELMETRARichTextBoxOrientation yOrientation = PELMETRARichTextBoxOrientation.Portrait)
			{
			_paperFormat = yPaperFormat;
			_orientation = yOrientation;
			}

		public PELMETRARichTextBoxPageLayout(string yPaperFormatName, PELMETRARichTextBoxOrientation yOrientation = PELMETRARichTextBoxOrientation.Portrait)
			{
			// GetFormatByName never returns null. An unknown name gives a format with that name
			// and a 0 x 0 size.
			_paperFormat = PELMETRARichTextBoxPaperFormat.GetFormatByName(yPaperFormatName);
			_orientation = yOrientation;
			}

		public PELMETRARichTextBoxPageLayout(string yPaperFormatName, int yWidthMM, int yHeightMM, PELMETRARichTextBoxOrientation yOrientation)
			{
			_paperFormat = new PELMETRARichTextBoxPaperFormat(yPaperFormatName, yWidthMM, yHeightMM);
			_orientation = yOrientation;
			}

		// from/into
		public void ImportFromPELMETRADocumentInfo(PELMETRADocumentInformation yPELMETRADocInfo)
			{
			// Replaces the paper format with a new nameless one. Each value passes through
			// E2XToInt before it is stored as float millimetres. Orientation and the margins' name
			// are left as they were.
			_paperFormat = new PELMETRARichTextBoxPaperFormat();
			_paperFormat.WidthMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.PaperWidth);
			_paperFormat.HeightMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.PaperHeight);
			_margins.LeftMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.LeftMargin);
			_margins.RightMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.RightMargin);
			_margins.TopMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.TopMargin);
			_margins.BottomMM = PELMETRAMathHelpers.E2XToInt(yPELMETRADocInfo.BottomMargin);
			}

		public void SetByTextDimensions(float yWidthMM, float yHeightMM = 0)
			{
			// Changes the current PaperFormat and Margins objects in place. Any other holder of
			// the same references sees the change too. Clear also resets both names to "".
			PaperFormat.Clear();
			PaperFormat.WidthMM = yWidthMM;
			PaperFormat.HeightMM = yHeightMM;
			Margins.Clear();
			}

		// properties
		public PELMETRARichTextBoxTextDimensions TextDimensions
			{
			get
				{
				// get max. size depending on orientation
				float aWidth = 0, aHeight = 0;
				// A zero width or height stays 0 instead of going negative. Math.Max clamps
				// margins wider than the paper to 0. Example: A4 210 x 297 with 20 mm margins
				// gives 170 x 257, or 257 x 170 in landscape.
				if (PaperFormat.WidthMM > 0)
					aWidth = Math.Max(0, PaperFormat.WidthMM - Margins.LeftMM - Margins.RightMM);
				if (PaperFormat.HeightMM > 0)
					aHeight = Math.Max(0, PaperFormat.HeightMM - Margins.TopMM - Margins.BottomMM);
				if (Orientation == PELMETRARichTextBoxOrientation.Landscape)
					return new PELMETRARichTextBoxTextDimensions(aHeight, aWidth);
				else
					return new PELMETRARichTextBoxTextDimensions(aWidth, aHeight);
				}
			}

		public PELMETRARichTextBoxPaperFormat PaperFormat
			{
			get => _paperFormat;
			set => _paperFormat = value;
			}

		public PELMETRARichTextBoxOrientation Orientation
			{
			get => _orientation;
			set => _orientation = value;
			}

		public string OrientationName
			{
			get
				{
				if (Orientation == PELMETRARichTextBoxOrientation.Landscape)
					return "Querformat";
				else
					return "Hochformat";
				}
			}

		public string OrientationShort
			{
			get
				{
				// Gives "" for every orientation other than Landscape.
				if (Orientation != PELMETRARichTextBoxOrientation.Landscape)
					return "";
				else
					return "quer";
				}
			}

		public override string ToString()
			{
			return GetFormatted();
			}

		public string GetFormatted()
			{
			// Uses the format's ToString. Example: "A4 210 mm x 297 mm (Hochformat)".
			return $"{PaperFormat} ({OrientationName})";
			}

		public PELMETRARichTextBoxMargins Margins
			{
			get => _margins;
			set => _margins = value;
			}
		}
	#endregion
	}
