/*
 * Builds a complete color and font scheme for the GUI layout from two inputs: a significant color
 * style and a brightness style. The constructor first picks a family of six primary shades from
 * the color style. It then sets baseline values for a set of local colors and label color sets,
 * and lets the brightness switch override only some of them. Finally it writes the resulting
 * values into the inherited layout members (common colors, menus, side bars, forms, ribbon,
 * navigation bar and others). Several of those writes read members assigned just before them, so
 * the order of the blocks matters. CurrentSetName reports the chosen combination as a dotted name.
 */
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
	////
	/// <summary>
	/// O2013-System-Ebene für E2KGUILayout
	/// </summary>
	////
	public class E2KGUILayoutO2013 : E2KGUILayoutSet
	{
		#region " CurrentSetName "

		/// <summary>
		/// Joins the style names with dots, so Green with LightGray gives "Office.Green.LightGray".
		/// Both fields are assigned in the constructor, so the name reflects the arguments as
		/// passed. An enum value with no named member prints as its number.
		/// </summary>
		public override string CurrentSetName() {
			string s = E2KGUILayout.GUILayoutStyle.Office.ToString();

			s += "." + this._significantColorStyle.ToString() + "." + this._brightnessStyle.ToString();

			return s;
		}

		#endregion

		/// <summary>
		/// Has no initializer; the constructor assigns it before the brightness switch reads it.
		/// </summary>
		private E2KGUILayout.GUIBrightnessStyle _brightnessStyle;
		/// <summary>
		/// The Blue initializer is always replaced in the constructor by the argument, even when
		/// that argument falls through to the default color branch.
		/// </summary>
		private E2KGUILayout.GUISignificantColorStyle _significantColorStyle = E2KGUILayout.GUISignificantColorStyle.Blue;

		public E2KGUILayoutO2013(E2KGUILayout.GUIBrightnessStyle yBrightnessStyle, E2KGUILayout.GUISignificantColorStyle ySignificantColorStyle)
	{
			// Strong color for normal, hover and pressed states, plus three light highlight
			// shades. Every branch of the following switch assigns all six, which C# definite
			// assignment requires before they are read later.
			Color COLOR_PRIMARY, COLOR_PRIMARY_HOVER, COLOR_PRIMARY_PRESSED;
			Color COLOR_PRIMARY_HIGHLIGHT, COLOR_PRIMARY_HIGHLIGHT_HOVER, COLOR_PRIMARY_HIGHLIGHT_PRESSED;

			// Each named style sets hand-picked shades. The default branch repeats the Blue
			// values, so an unlisted enum value still gets Blue colors, while CurrentSetName shows
			// the unlisted value itself.
			switch (ySignificantColorStyle) {
				case E2KGUILayout.GUISignificantColorStyle.Blue:
					// Blue
					COLOR_PRIMARY = Color.FromArgb(0, 114, 198);
					COLOR_PRIMARY_HOVER = Color.FromArgb(42, 141, 212);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(0, 103, 176);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(177, 214, 240);
					// #CDE6F7
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(205, 230, 247);
					// #92C0E0
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(146, 192, 224);
					break;
				case E2KGUILayout.GUISignificantColorStyle.DarkBlue:
					// Dark Blue
					COLOR_PRIMARY = Color.FromArgb(43, 87, 154);
					COLOR_PRIMARY_HOVER = Color.FromArgb(62, 109, 181);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(25, 71, 138);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(194, 213, 242);
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(213, 225, 242);
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(163, 189, 227);
					break;
				case E2KGUILayout.GUISignificantColorStyle.Green:
					// Green
					COLOR_PRIMARY = Color.FromArgb(33, 115, 70);
					COLOR_PRIMARY_HOVER = Color.FromArgb(67, 148, 103);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(10, 99, 50);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(159, 213, 183);
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(211, 240, 224);
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(134, 191, 160);
					break;
				case E2KGUILayout.GUISignificantColorStyle.Red:
					// Red
					COLOR_PRIMARY = Color.FromArgb(164, 55, 58);
					COLOR_PRIMARY_HOVER = Color.FromArgb(199, 86, 89);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(145, 44, 47);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(252, 194, 196);
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(250, 220, 221);
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(247, 168, 171);
					break;
				case E2KGUILayout.GUISignificantColorStyle.Orange:
					// Orange
					COLOR_PRIMARY = Color.FromArgb(210, 71, 38);
					COLOR_PRIMARY_HOVER = Color.FromArgb(240, 98, 62);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(184, 59, 29);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(252, 205, 182);
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(252, 228, 220);
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(245, 186, 157);
					break;
				case E2KGUILayout.GUISignificantColorStyle.Magenta:
					// Magenta
					COLOR_PRIMARY = Color.FromArgb(128, 57, 123);
					COLOR_PRIMARY_HOVER = Color.FromArgb(163, 86, 158);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(108, 47, 104);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(224, 191, 222);
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(240, 218, 238);
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(212, 169, 209);
					break;
				default:
					// Blue
					COLOR_PRIMARY = Color.FromArgb(0, 114, 198);
					COLOR_PRIMARY_HOVER = Color.FromArgb(42, 141, 212);
					COLOR_PRIMARY_PRESSED = Color.FromArgb(0, 103, 176);
					COLOR_PRIMARY_HIGHLIGHT = Color.FromArgb(177, 214, 240);
					// #CDE6F7
					COLOR_PRIMARY_HIGHLIGHT_HOVER = Color.FromArgb(205, 230, 247);
					// #92C0E0
					COLOR_PRIMARY_HIGHLIGHT_PRESSED = Color.FromArgb(146, 192, 224);
					break;
			}

			// The brightness switch below switches on this field, not on the parameter, so this
			// assignment must stay ahead of it.
			this._brightnessStyle = yBrightnessStyle;
			this._significantColorStyle = ySignificantColorStyle;

			Color COL_MENUTEXTCOLOR, COL_MENUBACKCOLOR;
			Color COL_DISABLEDCOLOR, COL_DISABLEDBACK;
			Color COL_HOVERCOLOR, COL_HOVERBACK;
			Color COL_SIGCOLORBACK;
			Color COL_STRIPBORDER, COL_STRIPFORE, COL_PANELBACK;
			Color COL_GROUPHEADBACK, COL_GROUPHEADBORDER;
			Color TRANS_TRANS;
			Color COL_HSPOTTEXT, COL_HSPOTHOVER, COL_HSPOTFORE;
			Color BORDERCOL;
			Color COL_SIDEBARBACK;
			Color NAVFORECOL, NAVBACKCOL;
			Color FORMTITLECOL, FORMBACKCOL;
			Color FILEMENUNORMALCOL, FILEMENUHOVERCOL, FILEMENUPRESSCOL;
			Color FILEMENUINACTCOL;
			Color FILEMENUFORECOL;

			// Baseline values. The brightness switch overrides only some of them in each branch,
			// and untouched ones keep these values. For example, LightGray never sets
			// COL_MENUTEXTCOLOR, so it stays SystemColors.WindowText, while White sets it to
			// Black.
			COL_MENUTEXTCOLOR = SystemColors.WindowText;
			COL_MENUBACKCOLOR = SystemColors.Window;
			COL_DISABLEDCOLOR = Color.DarkGray;
			COL_DISABLEDBACK = SystemColors.ControlText;
			COL_HOVERCOLOR = SystemColors.Control;
			COL_HOVERBACK = Color.FromArgb(77, 130, 184);
			// Defaults to the light highlight-hover shade, which becomes the dashboard's active
			// caption background. Only the Black branch replaces it, with gray 150.
			COL_SIGCOLORBACK = COLOR_PRIMARY_HIGHLIGHT_HOVER;
			COL_STRIPBORDER = Color.Empty;
			COL_GROUPHEADBACK = Color.Empty;
			COL_GROUPHEADBORDER = Color.Cyan;
			COL_STRIPFORE = Color.Empty;
			COL_PANELBACK = Color.Empty;
			TRANS_TRANS = Color.FromArgb(255, 255, 255);
			COL_HSPOTTEXT = Color.Black;
			COL_HSPOTHOVER = Color.FromArgb(255, 255, 255);
			BORDERCOL = Color.FromArgb(215, 228, 242);
			// These four copy earlier values. Color is a struct, so a later override of the source
			// does not reach the copy. Black sets COL_HSPOTFORE and NAVFORECOL to White directly.
			COL_HSPOTFORE = COL_DISABLEDBACK;
			COL_SIDEBARBACK = COL_HOVERCOLOR;
			NAVFORECOL = COL_DISABLEDBACK;
			NAVBACKCOL = COL_HOVERCOLOR;
			FORMTITLECOL = Color.Black;
			FORMBACKCOL = Color.White;
			// The file menu colors follow the primary family, and FILEMENUFORECOL uses the pressed
			// shade. Black later replaces only the inactive and normal colors with dark grays, so
			// hover and press keep the primary shades in that style.
			FILEMENUNORMALCOL = COLOR_PRIMARY;
			FILEMENUHOVERCOL = COLOR_PRIMARY_HOVER;
			FILEMENUPRESSCOL = COLOR_PRIMARY_PRESSED;
			FILEMENUINACTCOL = COLOR_PRIMARY;
			FILEMENUFORECOL = COLOR_PRIMARY_PRESSED;

			//--- Common Bright Dark Color Definitions

			PELMETRALabelColorSet _COMMON_LCS_FALLBACK = new PELMETRALabelColorSet(
				PELMETRAColorPair.Transparent,
				new PELMETRAColorPair(COL_HOVERBACK, COLOR_PRIMARY_HIGHLIGHT_HOVER),
				new PELMETRAColorPair(COL_HOVERBACK, COLOR_PRIMARY_HIGHLIGHT_PRESSED),
				new PELMETRAColorPair(COL_HOVERBACK, COLOR_PRIMARY_HIGHLIGHT),
				Color.Gainsboro
			);
			// Left unassigned here. Every branch of the brightness switch assigns all four,
			// because each is read after the switch.
			PELMETRALabelColorSet _COMMON_LCS_NORMAL, _COMMON_LCS_BUTTON, _COMMON_LCS_LINK, _COMMON_LCS_CONTROL;
			// Used only by the form header set built after the switch.
			PELMETRAFontInfo LAYFONT_DEFAULT = new PELMETRAFontInfo("Segoe UI", 9f, FontStyle.Regular);

			// White shares its branch with default, so any unlisted brightness value gets the
			// White scheme. Every branch sets the fallback set's borders, the strip border, the
			// group header colors and the four label sets.
			switch (_brightnessStyle) {
				case E2KGUILayout.GUIBrightnessStyle.White:
				default:
					// Only White and Black assign the menu text, menu back and disabled colors.
					// The other styles keep the system-color baseline.
					COL_MENUTEXTCOLOR = Color.Black;
					COL_MENUBACKCOLOR = Color.White;
					COL_DISABLEDCOLOR = Color.DarkGray;
					FORMBACKCOL = Color.FromArgb(255, 255, 255);
					COL_STRIPFORE = Color.Black;
					COL_PANELBACK = Color.FromArgb(255, 255, 255);
					TRANS_TRANS = Color.FromArgb(255, 255, 255);
					COL_HSPOTHOVER = Color.FromArgb(255, 255, 255);
					COL_SIDEBARBACK = Color.FromArgb(255, 255, 255);
					NAVBACKCOL = Color.FromArgb(240, 240, 240);

					// LCS
					COL_STRIPBORDER = Color.Gainsboro;
					COL_GROUPHEADBACK = Color.WhiteSmoke;
					COL_GROUPHEADBORDER = Color.Gainsboro;
					// The fallback's Borders is set before the three copies below, so they start
					// from this border color.
					_COMMON_LCS_FALLBACK.Borders = Color.Gainsboro;

					_COMMON_LCS_NORMAL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_CONTROL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					// The button set differs from the normal and control sets only by its border,
					// which takes the primary highlight-hover shade.
					_COMMON_LCS_BUTTON.Borders = COLOR_PRIMARY_HIGHLIGHT_HOVER;

					// The link set uses FILEMENUNORMALCOL, which is COLOR_PRIMARY in this branch,
					// so ribbon tab labels take the chosen primary color.
					_COMMON_LCS_LINK = new PELMETRALabelColorSet(PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Transparent),
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Transparent),
					new PELMETRAColorPair(FILEMENUNORMALCOL, TRANS_TRANS),
					Color.Empty);
					break;
				// LightGray leaves menu text, menu back and disabled colors at their system
				// baseline and only lightens the surfaces.
				case E2KGUILayout.GUIBrightnessStyle.LightGray:
					FORMBACKCOL = Color.FromArgb(240, 240, 240);
					COL_STRIPFORE = Color.Black;
					COL_PANELBACK = Color.FromArgb(241, 241, 241);
					TRANS_TRANS = Color.FromArgb(250, 250, 250);
					COL_HSPOTHOVER = Color.FromArgb(241, 241, 241);
					COL_SIDEBARBACK = Color.FromArgb(240, 240, 240);
					NAVBACKCOL = Color.FromArgb(228, 228, 228);

					// LCS
					_COMMON_LCS_FALLBACK.Borders = Color.DarkGray;
					COL_STRIPBORDER = Color.DarkGray;
					COL_GROUPHEADBACK = Color.Gainsboro;
					COL_GROUPHEADBORDER = Color.DarkGray;

					_COMMON_LCS_FALLBACK.Borders = Color.DarkGray;

					// These copies are made after Borders was set to DarkGray, so all three start
					// with that border before the button set replaces its own.
					_COMMON_LCS_NORMAL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_CONTROL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON.Borders = COLOR_PRIMARY_HIGHLIGHT_HOVER;

					_COMMON_LCS_LINK = new PELMETRALabelColorSet(PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Silver),
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Silver),
					new PELMETRAColorPair(FILEMENUNORMALCOL, TRANS_TRANS),
					Color.Empty
				);
					break;
				// DarkGray and Colorful assign the same surface and border values. They differ in
				// COL_HSPOTTEXT, COL_HSPOTHOVER and the link set.
				case E2KGUILayout.GUIBrightnessStyle.DarkGray:
					FORMBACKCOL = Color.FromArgb(228, 228, 228);
					COL_STRIPFORE = Color.Black;
					COL_PANELBACK = Color.FromArgb(222, 222, 222);
					TRANS_TRANS = Color.FromArgb(243, 243, 243);
					COL_HSPOTHOVER = Color.FromArgb(222, 222, 222);
					COL_SIDEBARBACK = Color.FromArgb(228, 228, 228);
					NAVBACKCOL = Color.FromArgb(228, 228, 228);

					// LCS
					COL_STRIPBORDER = Color.FromArgb(0, 120, 215);
					COL_GROUPHEADBACK = Color.Silver;
					COL_GROUPHEADBORDER = Color.DimGray;
					_COMMON_LCS_FALLBACK.Borders = Color.DimGray;

					_COMMON_LCS_NORMAL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_CONTROL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON.Borders = COLOR_PRIMARY_HIGHLIGHT_HOVER;

					_COMMON_LCS_LINK = new PELMETRALabelColorSet(PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Silver),
						new PELMETRAColorPair(FILEMENUNORMALCOL, Color.Silver),
						new PELMETRAColorPair(FILEMENUNORMALCOL, TRANS_TRANS),
						Color.Empty
				);
					break;
				// Black builds the normal, control and button sets from scratch instead of copying
				// the fallback. The fallback still gets a DarkGray border, because it becomes
				// CommonColors.Labels below.
				case E2KGUILayout.GUIBrightnessStyle.Black:
					COL_MENUTEXTCOLOR = Color.White;
					COL_MENUBACKCOLOR = Color.DimGray;
					COL_DISABLEDCOLOR = Color.Silver;
					// These overwrite values derived from the primary shade above. As a result the
					// ribbon File label is gray 68 normally, but uses the primary hover and
					// pressed shades on mouse-over and mouse-down.
					FILEMENUINACTCOL = Color.FromArgb(38, 38, 38);
					FILEMENUNORMALCOL = Color.FromArgb(68, 68, 68);
					FORMTITLECOL = Color.White;
					FORMBACKCOL = Color.FromArgb(106, 106, 106);
					COL_STRIPFORE = Color.Black;
					COL_PANELBACK = Color.FromArgb(222, 222, 222);
					TRANS_TRANS = Color.FromArgb(178, 178, 178);
					COL_HSPOTTEXT = Color.White;
					COL_HSPOTHOVER = Color.FromArgb(68, 68, 68);
					COL_HSPOTFORE = Color.White;
					COL_SIDEBARBACK = Color.FromArgb(106, 106, 106);
					NAVFORECOL = Color.White;
					NAVBACKCOL = Color.FromArgb(88, 88, 88);
					COL_SIGCOLORBACK = Color.FromArgb(150, 150, 150);

					// LCS
					COL_STRIPBORDER = Color.Magenta;
					COL_GROUPHEADBACK = Color.Silver;
					COL_GROUPHEADBORDER = Color.DimGray;
					_COMMON_LCS_FALLBACK.Borders = Color.DarkGray;

					_COMMON_LCS_NORMAL = new PELMETRALabelColorSet(
						PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(Color.White, Color.FromArgb(87, 87, 87)),
						new PELMETRAColorPair(Color.White, Color.FromArgb(48, 48, 48)),
						new PELMETRAColorPair(Color.White, Color.FromArgb(68, 68, 68)),
						Color.Gray
					);
					// The control set mixes the primary hover and pressed shades
					// (FILEMENUHOVERCOL, FILEMENUFORECOL) with the gray 68 that FILEMENUNORMALCOL
					// now holds.
					_COMMON_LCS_CONTROL = new PELMETRALabelColorSet(
						PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(Color.White, FILEMENUHOVERCOL),
						new PELMETRAColorPair(Color.White, FILEMENUFORECOL),
						new PELMETRAColorPair(Color.White, FILEMENUNORMALCOL),
						Color.Gray
					);
					_COMMON_LCS_BUTTON = new PELMETRALabelColorSet(
						PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(Color.Black, Color.FromArgb(150, 150, 150)),
						new PELMETRAColorPair(Color.Black, Color.FromArgb(128, 128, 128)),
						new PELMETRAColorPair(Color.Black, Color.FromArgb(150, 150, 150)),
						Color.Gray
					);

					// COL_HSPOTTEXT was set to White earlier in this branch, so the hover and
					// pressed link states show white text on the file menu shades.
					_COMMON_LCS_LINK = new PELMETRALabelColorSet(
						PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(COL_HSPOTTEXT, FILEMENUHOVERCOL),
						new PELMETRAColorPair(COL_HSPOTTEXT, FILEMENUPRESSCOL),
						new PELMETRAColorPair(Color.Black, TRANS_TRANS),
						Color.Empty
				);
					break;
				// COL_HSPOTHOVER takes FILEMENUNORMALCOL, which here is still COLOR_PRIMARY. The
				// ribbon tab heads therefore get a primary background with white text.
				case E2KGUILayout.GUIBrightnessStyle.Colorful:
					FORMBACKCOL = Color.FromArgb(228, 228, 228);
					COL_STRIPFORE = Color.Black;
					COL_PANELBACK = Color.FromArgb(222, 222, 222);
					TRANS_TRANS = Color.FromArgb(243, 243, 243);
					COL_HSPOTTEXT = Color.White;
					COL_HSPOTHOVER = FILEMENUNORMALCOL;
					COL_SIDEBARBACK = Color.FromArgb(228, 228, 228);
					NAVBACKCOL = Color.FromArgb(228, 228, 228);

					// LCS
					COL_STRIPBORDER = Color.FromArgb(0, 120, 215);
					COL_GROUPHEADBACK = Color.Silver;
					COL_GROUPHEADBORDER = Color.DimGray;
					_COMMON_LCS_FALLBACK.Borders = Color.DimGray;

					_COMMON_LCS_NORMAL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_CONTROL = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON = new PELMETRALabelColorSet(_COMMON_LCS_FALLBACK);
					_COMMON_LCS_BUTTON.Borders = COLOR_PRIMARY_HIGHLIGHT_HOVER;

					_COMMON_LCS_LINK = new PELMETRALabelColorSet(
						PELMETRAColorPair.Transparent,
						new PELMETRAColorPair(COL_HSPOTTEXT, FILEMENUHOVERCOL),
						new PELMETRAColorPair(COL_HSPOTTEXT, FILEMENUPRESSCOL),
						new PELMETRAColorPair(FILEMENUNORMALCOL, TRANS_TRANS),
						Color.Empty
);
					break;
			}

			// From here on only the values left by the chosen branch feed the layout members.
			CommonColors.DropDownNothingSelectedColor = new PELMETRAColorPair(COL_HOVERBACK, Color.Empty);
			CommonColors.TextboxPromptColor = new PELMETRAColorPair(Color.LightGray, Color.Empty);

			CommonColors.PreviewCaptionColor = new PELMETRAColorPair(COL_HOVERBACK, Color.White);
			CommonColors.PreviewGridlineColor = new PELMETRAColorPair(BORDERCOL, Color.Empty);

			// Labels gets the fallback set and LabelsDark the normal set. In every branch except
			// Black, the normal set starts as a copy of the fallback.
			CommonColors.Labels = _COMMON_LCS_FALLBACK;
			CommonColors.LabelsDark = _COMMON_LCS_NORMAL;

			// These link label colors are fixed and do not depend on either style. This
			// constructor takes four pairs and no border color.
			CommonColors.LinkLabels = new PELMETRALabelColorSet(
				new PELMETRAColorPair(Color.SteelBlue, Color.Transparent),
				new PELMETRAColorPair(Color.Navy, Color.Transparent),
				new PELMETRAColorPair(Color.Orange, Color.Transparent),
			new PELMETRAColorPair(Color.SteelBlue, Color.Transparent)
		);

			// Reads CommonColors.LabelsDark and, in the next statement, CommonColors.LinkLabels.
			// Both must be assigned before these panel sets are built.
			CommonColors.LabelStrips = new PELMETRALabelStripLayoutSet(
				new PELMETRAPanelColorSet(COL_STRIPFORE, COL_PANELBACK, COL_STRIPBORDER),
				CommonColors.LabelsDark
			);
			CommonColors.LabelFlowPanels = new PELMETRALabelFlowLayoutSet(
				new PELMETRAPanelColorSet(COL_STRIPFORE, COL_PANELBACK, COL_STRIPBORDER),
				CommonColors.LabelsDark,
				CommonColors.LinkLabels,
				CommonColors.LabelsDark,
				Color.Gray
			);

			// The header background comes from COL_GROUPHEADBACK with an empty foreground. Header
			// and close labels take the Labels set assigned above.
			CommonColors.CollapsibleGroups.PanelHeader = new PELMETRAPanelColorSet(new PELMETRAColorPair(Color.Empty, COL_GROUPHEADBACK), COL_GROUPHEADBORDER);
			CommonColors.CollapsibleGroups.LabelHeader.ImportFrom(CommonColors.Labels);
			CommonColors.CollapsibleGroups.LabelClose.ImportFrom(CommonColors.Labels);

			// Menüstreifen in Formularen und Fenstern
			this.Menus.ToolStrips.ForeColor = Color.Empty;
			this.Menus.ToolStrips.Borders = Color.Empty;
			// A gradient with direction None and identical start and end colors gives a flat
			// COL_PANELBACK fill. TabbedMDI groups and the wizard header use the same pattern.
			this.Menus.ToolStrips.BackGround.Gradient = new PELMETRAGradient(PELMETRAGradientDirection.None, COL_PANELBACK, COL_PANELBACK);
			this.Menus.ToolStrips.BackGround.BackColor = COL_PANELBACK;
			CommonColors.GradienPanelGradient = new PELMETRAGradient(PELMETRAGradientDirection.None, COL_PANELBACK, COL_PANELBACK);

			//--- SideBar

			SideBars.StripExpanded.Panel.Normal = new PELMETRAColorPair(COL_HSPOTFORE, COL_SIDEBARBACK);
			SideBars.StripExpanded.Panel.Borders = Color.DarkGray;

			SideBars.StripExpanded.Content.Normal = new PELMETRAColorPair(COL_HSPOTFORE, COL_SIDEBARBACK);
			// Imports from CommonColors.Labels, so it must stay after the assignment to Labels.
			SideBars.StripExpanded.Header.LabelCaption.ImportFrom(CommonColors.Labels);
			SideBars.StripExpanded.Header.Labels.ImportFrom(CommonColors.Labels);
			SideBars.StripExpanded.Header.ImageColorStyle = E2KGUILayoutImageColorStyle.InheritForeground;

			//--- RightPanel
			SideBars.ContentHost.Header.Panel.Normal = new PELMETRAColorPair(COL_HSPOTFORE, COL_SIDEBARBACK);
			SideBars.ContentHost.Header.Panel.Borders = Color.DarkGray;
			SideBars.ContentHost.Header.LabelCaption.ImportFrom(CommonColors.Labels);
			SideBars.ContentHost.Header.Labels.ImportFrom(CommonColors.Labels);
			SideBars.ContentHost.Header.ImageColorStyle = E2KGUILayoutImageColorStyle.InheritForeground;

			// The collapsed strip border reuses COL_GROUPHEADBORDER, the same value used below as
			// the window host splitter color.
			SideBars.StripCollapsed = new PELMETRALabelStripLayoutSet(
				new PELMETRAPanelColorSet(COL_HSPOTFORE, COL_SIDEBARBACK, COL_GROUPHEADBORDER),
				CommonColors.Labels);

			SideBars.WindowHost.SplitterColor = COL_GROUPHEADBORDER;
			// Only the panel body follows the brightness style. The active header is fixed white
			// on SteelBlue, and the inactive header uses DefaultInactive label sets on
			// SystemColors.Control.
			SideBars.WindowHost.ActiveSet = new PELMETRAToolWindowLayoutSet.PELMETRAToolWindowStatedLayoutSet(
				new PELMETRAPanelColorSet(new PELMETRAColorPair(COL_HSPOTFORE, COL_SIDEBARBACK), Color.Gainsboro),
				new PELMETRAGroupHeaderLayoutSet(
					E2KGUILayoutImageColorStyle.White,
					new PELMETRAPanelColorSet(new PELMETRAColorPair(Color.White, Color.SteelBlue), Color.White),
					CommonColors.Labels,
					CommonColors.Labels,
					PELMETRAHatchTextureStyle.Standard,
					Color.White
				)
			);

			SideBars.WindowHost.InActiveSet = new PELMETRAToolWindowLayoutSet.PELMETRAToolWindowStatedLayoutSet(
				new PELMETRAPanelColorSet(new PELMETRAColorPair(COL_HSPOTFORE, COL_SIDEBARBACK), Color.Gainsboro),
				new PELMETRAGroupHeaderLayoutSet(
					E2KGUILayoutImageColorStyle.Black,
					new PELMETRAPanelColorSet(new PELMETRAColorPair(Color.Black, SystemColors.Control), Color.Gainsboro),
					PELMETRALabelColorSet.DefaultInactive(),
					PELMETRALabelColorSet.DefaultInactive(), PELMETRAHatchTextureStyle.Standard,
					Color.DimGray
				)
			);

			///--- StatusStrips
			this.Menus.StatusStrips.Strip = PELMETRAPanelColorSet.Default();
			// The status strip starts from the default panel colors and takes its labels from
			// CommonColors.Labels.
			this.Menus.StatusStrips.Labels.ImportFrom(CommonColors.Labels);

			// The main form status strip uses FILEMENUNORMALCOL as its background: the primary
			// color, or gray 68 under Black.
			MainForm.StatusStrips.Strip.Normal = new PELMETRAColorPair(Color.White, FILEMENUNORMALCOL);
			MainForm.StatusStrips.Strip.Borders = Color.WhiteSmoke;
			MainForm.StatusStrips.Labels.ImportFrom(CommonColors.Labels);

			// Hover and press change only the background, to system colors. Foreground and borders
			// stay empty.
			PELMETRALabelColorSet _COMMON_LCS_INFOFORM = new PELMETRALabelColorSet(
				PELMETRAColorPair.Transparent,
				new PELMETRAColorPair(Color.Empty, SystemColors.ControlLight),
				new PELMETRAColorPair(Color.Empty, SystemColors.AppWorkspace),
				new PELMETRAColorPair(Color.Empty, Color.Empty),
				Color.Empty
			);

			// Under LightGray, DarkGray and Colorful these three colors are still the system-color
			// baseline from above.
			var LAY_G_FORMBACK = new PELMETRAFormColorSet(new PELMETRAColorPair(COL_MENUTEXTCOLOR, COL_MENUBACKCOLOR), COL_DISABLEDCOLOR);

			var LAY_G_FORMHEADBACK = new PELMETRAFormHeaderLayoutSet(E2KGUILayoutImageColorStyle.InheritForeground,
						new PELMETRAPanelColorSet(PELMETRAColorPair.Empty, COL_DISABLEDCOLOR),
						_COMMON_LCS_INFOFORM,
						_COMMON_LCS_INFOFORM,
						new PELMETRAFontInfo(LAYFONT_DEFAULT));

			// Edit, dialog and popup forms all import this base set, so it must be built before
			// those imports.
			FORMSBASE = new PELMETRAFormLayoutSet(LAY_G_FORMBACK, LAY_G_FORMHEADBACK);
			this.EditForms.ImportFrom(FORMSBASE);
			this.DialogForms.ImportFrom(FORMSBASE);
			this.PopupForms.ImportFrom(FORMSBASE);

			//--- Ribbon
			Ribbon.FontInfo = new PELMETRAFontInfo("Segoe UI", 8.25f, FontStyle.Regular);

			// TRANS_TRANS sets the band background per brightness style, from white down to gray
			// 178 under Black.
			Ribbon.Band.Normal = new PELMETRAColorPair(Color.Empty, TRANS_TRANS);
			Ribbon.Band.Borders = Color.DarkGray;

			// Only Black changes FORMTITLECOL, to White, and FORMBACKCOL differs by brightness
			// style.
			Ribbon.FileTab.Normal = new PELMETRAColorPair(FORMTITLECOL, FORMBACKCOL);
			Ribbon.FileTab.Borders = Color.Empty;
			Ribbon.FileTab.MenuPanel.Normal = new PELMETRAColorPair(Color.White, FILEMENUINACTCOL);
			Ribbon.FileTab.MenuPanel.Borders = Color.Empty;

			Ribbon.FileTab.FileLabel.Normal = new PELMETRAColorPair(Color.White, FILEMENUNORMALCOL);
			Ribbon.FileTab.FileLabel.MouseOver = new PELMETRAColorPair(Color.White, FILEMENUHOVERCOL);
			Ribbon.FileTab.FileLabel.MouseDown = new PELMETRAColorPair(Color.White, FILEMENUPRESSCOL);
			Ribbon.FileTab.FileLabel.Selected = PELMETRAColorPair.Transparent;
			Ribbon.FileTab.MenuLabels.Normal = PELMETRAColorPair.Transparent;
			Ribbon.FileTab.MenuLabels.MouseOver = new PELMETRAColorPair(Color.White, FILEMENUFORECOL);
			Ribbon.FileTab.MenuLabels.MouseDown = new PELMETRAColorPair(Color.White, FILEMENUFORECOL);
			Ribbon.FileTab.MenuLabels.Selected = new PELMETRAColorPair(Color.White, FILEMENUHOVERCOL);

			Ribbon.TabHead.Normal = new PELMETRAColorPair(COL_HSPOTTEXT, COL_HSPOTHOVER);
			// Copies Band.Borders, so it must follow the line that sets it.
			Ribbon.TabHead.Borders = Ribbon.Band.Borders;
			// Tab head labels reuse the link set chosen in the brightness switch.
			Ribbon.TabHead.Labels.ImportFrom(_COMMON_LCS_LINK);

			Ribbon.TabBar.Borders = Color.DarkGray;
			Ribbon.TabBar.Normal = new PELMETRAColorPair(SystemColors.WindowText, TRANS_TRANS);

			Ribbon.TabGroup.Borders = Color.LightGray;
			Ribbon.TabGroup.Normal = new PELMETRAColorPair(SystemColors.WindowText, TRANS_TRANS);
			Ribbon.TabGroup.Caption = new PELMETRAColorPair(SystemColors.WindowText, Color.Transparent);

			// Ribbon buttons reuse the button set, which carries a primary highlight border in
			// every branch except Black.
			Ribbon.Button.ImportFrom(_COMMON_LCS_BUTTON);

			//--- NavigationBar
			NavigationBar.SmallFont = new PELMETRAFontInfo("Calibri", 9, FontStyle.Regular);
			// The navigation bar uses Calibri, unlike the Segoe UI used for the ribbon and form
			// headers.
			NavigationBar.LargeFont = new PELMETRAFontInfo("Calibri", 12, FontStyle.Regular);

			NavigationBar.Bar.Borders = Color.DarkGray;
			// NAVFORECOL and NAVBACKCOL hold the baseline system colors unless a brightness branch
			// replaced them.
			NavigationBar.Bar.Normal = new PELMETRAColorPair(NAVFORECOL, NAVBACKCOL);
			NavigationBar.TabPanel.Borders = Color.Gainsboro;

			// Navigation labels use the control set. Under Black, its hover and pressed states
			// show primary shades.
			NavigationBar.Labels.ImportFrom(_COMMON_LCS_CONTROL);

			// Tab label colors are fixed and ignore both styles.
			TabbedMDI.TabLabel.Normal = new PELMETRAColorPair(Color.Black, Color.WhiteSmoke);
			TabbedMDI.TabLabel.Selected = new PELMETRAColorPair(Color.White, Color.SteelBlue);
			TabbedMDI.TabLabel.MouseOver = new PELMETRAColorPair(Color.Black, Color.Gainsboro);
			TabbedMDI.TabLabel.MouseDown = new PELMETRAColorPair(Color.Black, Color.SkyBlue);
			TabbedMDI.TabLabelControls.Normal = new PELMETRAColorPair(Color.Empty, Color.Empty);
			TabbedMDI.TabLabelControls.Selected = new PELMETRAColorPair(Color.Empty, Color.Empty);
			TabbedMDI.TabLabelControls.MouseOver = new PELMETRAColorPair(Color.Empty, Color.FromArgb(28, 151, 234));
			TabbedMDI.TabLabelControls.MouseDown = new PELMETRAColorPair(Color.Empty, Color.FromArgb(14, 97, 152));

			TabbedMDI.TabGroupActive = new PELMETRAGradient(PELMETRAGradientDirection.None, COL_PANELBACK, COL_PANELBACK);
			TabbedMDI.TabGroupInActive = new PELMETRAGradient(PELMETRAGradientDirection.None, COL_PANELBACK, COL_PANELBACK);

			// Dashboard
			Dashboard.LayoutPanel.Normal = new PELMETRAColorPair(SystemColors.WindowText, COL_SIDEBARBACK);
			Dashboard.Panel.Normal = new PELMETRAColorPair(SystemColors.WindowText, COL_PANELBACK);
			// The active caption uses COL_SIGCOLORBACK, the primary highlight-hover shade in every
			// style except Black.
			Dashboard.PanelActiveCaption = new PELMETRAColorPair(SystemColors.WindowText, COL_SIGCOLORBACK);
			Dashboard.PanelInactiveCaption = new PELMETRAColorPair(SystemColors.WindowText, COL_PANELBACK);

			// DesktopIcons
			Desktop.DesktopItem = new E2KGUILayoutSet.PELMETRADesktopLayoutSet.PELMETRADesktopItemLayoutSet(
				new PELMETRAColorPair(Color.Black, Color.AliceBlue),
				CommonColors.Labels.MouseOver,
				CommonColors.Labels.MouseDown,
				new PELMETRAColorPair(Color.Black, Color.Linen),
				new PELMETRAColorPair(Color.Black, Color.Bisque),
				SystemColors.ControlDark
			);
			// The hot spot labels import CommonColors.Labels, the same set whose mouse-over and
			// mouse-down pairs the desktop item was built with.
			Desktop.DesktopItem.LabelHotSpot.ImportFrom(CommonColors.Labels);

			//Notifications
			Notifications.NotificationItem = new E2KGUILayoutSet.PELMETRANotificationLayoutSet.PELMETRANotificationItemLayoutSet(
				new PELMETRAColorPair(Color.Black, Color.White),
				new PELMETRAColorPair(Color.Black, Color.Wheat),
				new PELMETRAColorPair(Color.Black, Color.Orange),
				new PELMETRAColorPair(Color.Black, Color.LightSteelBlue),
				new PELMETRAColorPair(Color.Black, Color.Bisque),
				SystemColors.ControlDark
			);

			// Wizards
			Wizards.HeaderPanel = new PELMETRAGradient(PELMETRAGradientDirection.None, COL_PANELBACK, COL_PANELBACK);
			// A fixed Moccasin-to-DarkOrange horizontal separator that does not depend on either
			// style.
			Wizards.HeaderSeparator = new PELMETRAGradient(PELMETRAGradientDirection.Horizontal, Color.Moccasin, Color.DarkOrange);
			// The footer background follows COL_PANELBACK, so it matches the flat header fill set
			// just above.
			Wizards.FooterPanel = new PELMETRAColorPair(Color.Empty, COL_PANELBACK);
		}
	}
}
