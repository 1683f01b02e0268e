/*
 * A named set of four page margins in millimetres, with three presets: Normal at 20 mm, Small at
 * 10 mm and Empty at 0. The presets are offered as an array and as a PELMETRAListDataSource for
 * pickers. Pixel values are worked out on every read through PELMETRAGraphics, and FromPx converts
 * pixels back to millimetres. Each preset property builds a new instance, so changing a returned
 * object never affects later reads. Import and ImportByName overwrite an existing instance in
 * place.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region PELMETRARichTextBoxMargins
	[Serializable]
	public class PELMETRARichTextBoxMargins
		{
		private string _name = "";
		private float _leftMM = 0;
		private float _topMM = 0;
		private float _rightMM = 0;
		private float _bottomMM = 0;

		/// <summary>
		/// Matches with case-sensitive string equality against the preset names and returns a fresh
		/// instance, or null when no preset matches.
		/// </summary>
		public static PELMETRARichTextBoxMargins GetMarginByName(string yName)
			{
			foreach (PELMETRARichTextBoxMargins aMargins in GetList())
				{
				if (aMargins.Name == yName)
					return aMargins;
				}
			return null;
			}

		public static PELMETRARichTextBoxMargins[] GetList()
			{
			return new[] { PELMETRARichTextBoxMargins.Normal, PELMETRARichTextBoxMargins.Small, PELMETRARichTextBoxMargins.Empty };
			}

		public static PELMETRAListDataSource GetListDataSource()
			{
			PELMETRAListDataSource aDataSource = new PELMETRAListDataSource();
			// Each entry carries the short text, the long text and the margins object itself.
			foreach (PELMETRARichTextBoxMargins anItem in GetList())
				aDataSource.Add(new PELMETRAListDataItem(anItem.FormattedSmall(), anItem.FormattedLong(), anItem));
			return aDataSource;
			}

		public static PELMETRARichTextBoxMargins Empty => new PELMETRARichTextBoxMargins("Keine", 0, 0, 0, 0);
		public static PELMETRARichTextBoxMargins Normal => new PELMETRARichTextBoxMargins("Normal", 20, 20, 20, 20);
		public static PELMETRARichTextBoxMargins Small => new PELMETRARichTextBoxMargins("Schmal", 10, 10, 10, 10);

		public PELMETRARichTextBoxMargins()
			{ }

		public PELMETRARichTextBoxMargins(string yName, float yLeftMM = 0, float yTopMM = 0, float yRightMM = 0, float yBottomMM = 0)
			{
			_name = yName;
			_leftMM = yLeftMM;
			_topMM = yTopMM;
			_rightMM = yRightMM;
			_bottomMM = yBottomMM;
			}

		/// <summary>
		/// All four sides, vertical ones included, are converted with the same width-based
		/// conversion.
		/// </summary>
		public static PELMETRARichTextBoxMargins FromPx(string yName, int yLeftPx = 0, int yTopPx = 0, int yRightPx = 0, int yBottomPx = 0)
			{
			return new PELMETRARichTextBoxMargins()
				{
				Name = yName,
				LeftMM = PELMETRAGraphics.E2XToWidthMM(yLeftPx),
				TopMM = PELMETRAGraphics.E2XToWidthMM(yTopPx),
				RightMM = PELMETRAGraphics.E2XToWidthMM(yRightPx),
				BottomMM = PELMETRAGraphics.E2XToWidthMM(yBottomPx),
				};
			}

		public string FormattedSmall()
			{
			// Names that start with "<" are shown as they are, without the numbers.
			if (Name.StartsWith("<"))
				return Name;
			// The order is left, right, top, bottom. Example: Normal gives "Normal (20,20,20,20
			// mm)".
			return $"{Name} ({LeftMM},{RightMM},{TopMM},{BottomMM} mm)";
			}

		public string FormattedLong()
			{
			if (Name.StartsWith("<"))
				return Name;
			return $"{Name} Links: {LeftMM} mm, Rechts: {RightMM} mm: Oben: {TopMM} mm, Unten: {BottomMM} mm";
			}

		public void Clear()
			{
			_name = "";
			_leftMM = 0;
			_topMM = 0;
			_rightMM = 0;
			_bottomMM = 0;
			}

		public void Import(PELMETRARichTextBoxMargins yOther)
			{
			_name = yOther._name;
			_leftMM = yOther._leftMM;
			_topMM = yOther._topMM;
			_rightMM = yOther._rightMM;
			_bottomMM = yOther._bottomMM;
			}

		/// <summary>
		/// The name is set first. For an unknown name the given name is kept while the four values
		/// stay unchanged. For a known name Import copies the preset's values.
		/// </summary>
		public void ImportByName(string yName)
			{
			_name = yName;
			PELMETRARichTextBoxMargins aMargins = GetMarginByName(yName);
			if (aMargins != null)
				Import(aMargins);
			}

		public string Name
			{
			get => _name;
			set => _name = value;
			}

		public float LeftMM
			{
			get => _leftMM;
			set => _leftMM = value;
			}

		public float TopMM
			{
			get => _topMM;
			set => _topMM = value;
			}

		public float RightMM
			{
			get => _rightMM;
			set => _rightMM = value;
			}

		public float BottomMM
			{
			get => _bottomMM;
			set => _bottomMM = value;
			}

		/// <summary>
		/// Recomputed from LeftMM on every read. The other three pixel properties work the same way
		/// and also use the width conversion.
		/// </summary>
		public int LeftPx => PELMETRAGraphics.E2XToWidthPx(LeftMM);

		public int TopPx => PELMETRAGraphics.E2XToWidthPx(TopMM);

		public int RightPx => PELMETRAGraphics.E2XToWidthPx(RightMM);

		public int BottomPx => PELMETRAGraphics.E2XToWidthPx(BottomMM);
		}
	#endregion PELMETRARichTextBoxMargins
	}
