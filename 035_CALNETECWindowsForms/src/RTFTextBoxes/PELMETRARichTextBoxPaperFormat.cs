/*
 * A named paper size in millimetres with preset A and B style formats. Lookup by name goes through
 * the same list data source that pickers use, so only A3, A4 and A5 can be found by name. A0 is a
 * preset but is not in that list. Each preset property builds a new instance, and Import and
 * ImportByName overwrite an existing instance in place.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region PELMETRARichTextBoxPaperFormat
	[Serializable]
	public class PELMETRARichTextBoxPaperFormat
		{
		private string _name = "";
		private float _widthMM = 0;
		private float _heightMM = 0;

		public static PELMETRARichTextBoxPaperFormat GetFormatByName(string yName)
			{
			// Searches the entries built by GetListDataSource. If nothing is found, the fallback
			// below makes the method always return a non-null format.
			PELMETRARichTextBoxPaperFormat aPaperFormat = PELMETRARichTextBoxPaperFormat.GetListDataSource().GetTagByName<PELMETRARichTextBoxPaperFormat>(yName);
			if (aPaperFormat == null)
				aPaperFormat = new PELMETRARichTextBoxPaperFormat(yName);
			return aPaperFormat;
			}

		public static PELMETRARichTextBoxPaperFormat[] GetList()
			{
			return new[] { PELMETRARichTextBoxPaperFormat.A3, PELMETRARichTextBoxPaperFormat.A4, PELMETRARichTextBoxPaperFormat.A5 };
			}

		public static PELMETRAListDataSource GetListDataSource()
			{
			PELMETRAListDataSource aDataSource = new PELMETRAListDataSource();
			foreach (PELMETRARichTextBoxPaperFormat anItem in GetList())
				aDataSource.Add(new PELMETRAListDataItem(anItem.Name, $"{anItem.Name} {anItem.WidthMM} mm x {anItem.HeightMM} mm", anItem));
			return aDataSource;
			}

		/// <summary>
		/// A nameless 0 x 0 format, used as the starting value of a page layout.
		/// </summary>
		public static PELMETRARichTextBoxPaperFormat Empty => new PELMETRARichTextBoxPaperFormat("", 0, 0);
		public static PELMETRARichTextBoxPaperFormat A0 => new PELMETRARichTextBoxPaperFormat("A0", 841, 1189);
		public static PELMETRARichTextBoxPaperFormat A3 => new PELMETRARichTextBoxPaperFormat("A3", 297, 420);
		public static PELMETRARichTextBoxPaperFormat A4 => new PELMETRARichTextBoxPaperFormat("A4", 210, 297);
		public static PELMETRARichTextBoxPaperFormat A5 => new PELMETRARichTextBoxPaperFormat("A5", 148, 210);

		public PELMETRARichTextBoxPaperFormat()
			{ }

		public PELMETRARichTextBoxPaperFormat(string yName, float yWidthMM = 0, float yHeightMM = 0)
			{
			_name = yName;
			_widthMM = yWidthMM;
			_heightMM = yHeightMM;
			}

		public void Clear()
			{
			_name = "";
			_widthMM = 0;
			_heightMM = 0;
			}

		public void Import(PELMETRARichTextBoxPaperFormat yOther)
			{
			_name = yOther._name;
			_widthMM = yOther._widthMM;
			_heightMM = yOther._heightMM;
			}

		/// <summary>
		/// GetFormatByName always returns an object. An unknown name therefore also resets width
		/// and height to 0 through Import.
		/// </summary>
		public void ImportByName(string yName)
			{
			_name = yName;
			PELMETRARichTextBoxPaperFormat aPaperFormat = GetFormatByName(yName);
			if (aPaperFormat != null)
				Import(aPaperFormat);
			}

		public string Name
			{
			get => _name;
			set => _name = value;
			}

		public float WidthMM
			{
			get => _widthMM;
			set => _widthMM = value;
			}

		public float HeightMM
			{
			get => _heightMM;
			set => _heightMM = value;
			}

		public override string ToString()
			{
			return GetFormatted();
			}

		public string GetFormatted()
			{
			// Example: A4 gives "A4 210 mm x 297 mm".
			return $"{Name} {WidthMM} mm x {HeightMM} mm";
			}
		}
	#endregion PELMETRARichTextBoxPaperFormat
	}
