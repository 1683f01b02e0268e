/*
 * Defines a serializable item category that pairs a name with a tile color and a frame color,
 * alongside a fixed palette of 26 preset colors exposed as public static fields. The two-argument
 * constructor derives the frame color from the tile color, while the three-argument constructor
 * takes both colors explicitly. GetKnownColors gathers the palette into a static list built on
 * first use and hands back an array copy. An empty serializable argument class for list view item
 * operations is declared next to it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Permissions;
using CALNETEC.Windows.Forms.ListViews;

using Excel = CALNETEC.XML.Excel;

namespace CALNETEC.Windows.Forms.ListViews
{
    #region PELMETRAListViewItemOperationArgs
    /// <summary>
    /// Carries no data; its only member is a parameterless constructor.
    /// </summary>
    [Serializable]
	public class PELMETRAListViewItemOperationArgs
	{
        public PELMETRAListViewItemOperationArgs()
		{
		}
	}
    #endregion PELMETRAListViewItemOperationArgs
}

namespace CALNETEC.Windows.Forms.ListViews
{
	[Serializable]
	public class PELMETRAListViewItemCategory
	{
		/// <summary>
		/// Light tile colors; GetKnownColors lists this row first, in declaration order.
		/// </summary>
		public static Color White = Color.FromArgb(255,255,255);
		public static Color Red = Color.FromArgb(217,136,137);
		public static Color Orange = Color.FromArgb(241,157,90);
		public static Color Peach = Color.FromArgb(180,128,2);
		public static Color Yellow = Color.FromArgb(248,242,100);
		public static Color Green = Color.FromArgb(124,206,110);
		public static Color BlueGreen = Color.FromArgb(117,202,177);
		public static Color OliveGreen = Color.FromArgb(171,187,141);
		public static Color Blue = Color.FromArgb(116,153,225);
		public static Color Magenta = Color.FromArgb(147,123,209);
		public static Color Chestnut = Color.FromArgb(205,141,170);

		/// <summary>
		/// Neutral row, listed second by GetKnownColors.
		/// </summary>
		public static Color Steel = Color.FromArgb(193,191,195);
		public static Color DarkSteel = Color.FromArgb(83,97,125);
		public static Color Gray = Color.FromArgb(162,162,162);
		public static Color DarkGray = Color.FromArgb(85,85,85);
		public static Color Black = Color.FromArgb(61,61,61);

		/// <summary>
		/// Dark row, listed last by GetKnownColors.
		/// </summary>
		public static Color DarkRed = Color.FromArgb(160,11,21);
		public static Color DarkOrange = Color.FromArgb(204,82,0);
		public static Color DarkPeach = Color.FromArgb(174,128,24);
		public static Color DarkYellow = Color.FromArgb(122,122,29);
		public static Color DarkGreen = Color.FromArgb(44,102,37);
		public static Color DarkBlueGreen = Color.FromArgb(35,122,94);
		public static Color DarkOlive = Color.FromArgb(95,116,43);
		public static Color DarkBlue = Color.FromArgb(24,67,135);
		public static Color DarkMagenta = Color.FromArgb(74,46,139);
		public static Color DarkChestnut = Color.FromArgb(123,51,87);

		/// <summary>
		/// These are the values the parameterless constructor leaves in place: Color.Empty for both
		/// colors and an empty name.
		/// </summary>
		private Color _tileColor = Color.Empty;
		private Color _frameColor = Color.Empty;
		private string _name = "";

		public PELMETRAListViewItemCategory(string yName, Color yTileColor, Color yFrameColor)
		{
			_name = yName;
			_tileColor = yTileColor;
			_frameColor = yFrameColor;
		}

		public PELMETRAListViewItemCategory(string yName, Color yTileColor)
		{
			_name = yName;
			_tileColor = yTileColor;
			// The frame color is computed once from the tile color through HSBColor.ShiftBrighness
			// with -40. Setting TileColor later does not recompute FrameColor.
			_frameColor = HSBColor.ShiftBrighness(yTileColor,-40);
		}

		public PELMETRAListViewItemCategory()
		{
		}

		public string Name
		{
			get {return _name;}
			set {_name = value;}
		}
		public Color TileColor
		{
			get {return _tileColor;}
			set {_tileColor = value;}
		}
		public Color FrameColor
		{
			get {return _frameColor;}
			set {_frameColor = value;}
		}
		/// <summary>
		/// The list is filled on the first GetKnownColors call and reused afterwards. Reassigning a
		/// public static color field after that call does not change what GetKnownColors returns.
		/// </summary>
		static List<Color> _list = null;
		public static Color[] GetKnownColors()
		{
			if (_list == null)
			{
				_list = new List<Color>();
				_list.Add(White);
				_list.Add(Red);
				_list.Add(Orange);
				_list.Add(Peach);
				_list.Add(Yellow);
				_list.Add(Green);
				_list.Add(BlueGreen);
				_list.Add(OliveGreen);
				_list.Add(Blue);
				_list.Add(Magenta);
				_list.Add(Chestnut);

				_list.Add(Steel);
				_list.Add(DarkSteel);
				_list.Add(Gray);
				_list.Add(DarkGray);
				_list.Add(Black);

				_list.Add(DarkRed);
				_list.Add(DarkOrange);
				_list.Add(DarkPeach);
				_list.Add(DarkYellow);
				_list.Add(DarkGreen);
				_list.Add(DarkBlueGreen);
				_list.Add(DarkOlive);
				_list.Add(DarkBlue);
				_list.Add(DarkMagenta);
				_list.Add(DarkChestnut);
			}

			// ToArray yields a new array on each call, so callers can change their copy without
			// touching the cached list. The array holds 26 entries: 11 light, 5 neutral and 10
			// dark.
			return _list.ToArray();
		}
	}
}
