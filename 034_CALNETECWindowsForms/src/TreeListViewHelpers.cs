/*
 * Builds TreeListView items that share one Tahoma font, turns column values into subitems,
 * attaches items to the view or to a parent item, and sets colors and header texts. GenerateNode
 * and AddRoot create the items, and the AddNode, InsertNode, color and header helpers place or
 * change them. Those placing helpers check InvokeRequired and, when called off the view's thread,
 * run themselves again through Invoke using one of the private delegates declared at the end,
 * returning the item that comes back. A font whose style differs from the default is created per
 * call and handed to the view's FontDisposer. Several separator helpers finish with SetBackColor
 * and WhiteSmoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms {

	/// <summary>
	/// Statische Hilfsklasse für die TreeListView.
	/// </summary>
	public class TreeListViewHelpers {

        #region Fields

        /// <summary>
        /// Used only for boolean column values, which are drawn as one of two fixed glyphs in this
        /// font.
        /// </summary>
        private static Font _staticWebs = new Font("Webdings", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(2)));
        private static Font _staticWings  = new Font("Wingdings", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(2)));
        /// <summary>
        /// Shared default for item text; a new font is created only when a caller asks for a
        /// different style.
        /// </summary>
        private static Font _staticDefaultFont = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));

        #endregion Fields


		public static TreeListViewItem GenerateNode(TreeListView yTreeListView, string yHeader, FontStyle yFontStyle, int yImageIndex, params object[] yColumns) {
			TreeListViewItem result = new TreeListViewItem(yHeader, yImageIndex);
			Font useFont = _staticDefaultFont;

			// FontStyle.Regular matches the default's style, so the Regular overloads reuse the
			// shared font and create nothing.
			if (yFontStyle != _staticDefaultFont.Style) {
				useFont = new Font(_staticDefaultFont, yFontStyle);
				// The new font is registered with the view's FontDisposer rather than kept here.
				yTreeListView.FontDisposer.RegisterFontToDispose(useFont);
			}

			result.Font = useFont;
			
			// Taken before any subitems are added so that every subitem starts with the item's own
			// fore color.
			Color foreColor = result.ForeColor;
			// Without this, ListView subitems take the item's style, and the per-subitem fonts set
			// below would have no effect.
			result.UseItemStyleForSubItems = false;
			foreach (object columnValue in yColumns) {
				// A bool becomes a glyph subitem in the symbol font, and anything else becomes
				// text in the item's font.
				if (columnValue is bool) {
					if ((bool)columnValue) {
						result.SubItems.Add("þ",foreColor,result.BackColor,_staticWings);	//check				
					}
					else {
						result.SubItems.Add("¨",foreColor,result.BackColor,_staticWings);	//circle
					}
				}
				else {
					// A null entry in yColumns fails the bool test and then throws here.
					string tempStr = columnValue.ToString();
					result.SubItems.Add(tempStr,foreColor,result.BackColor,useFont);					
				}
			}
			return result;
		}

		public static TreeListViewItem GenerateNode(TreeListView yTreeListView, string yHeader, int yImageIndex, params object[] yColumns) {
			// Regular keeps the shared default font.
			return GenerateNode(yTreeListView, yHeader, System.Drawing.FontStyle.Regular, yImageIndex, yColumns);
		}


		public static TreeListViewItem GenerateSeparator(TreeListView yTreeListView, string yHeader, FontStyle yFontStyle, int yImageIndex, params object[] yColumns) {
			TreeListViewItem result = GenerateNode(yTreeListView, yHeader, yFontStyle, yImageIndex,yColumns);
			SetBackColor(result, Color.WhiteSmoke);
			return result;
		}
		public static TreeListViewItem GenerateSeparator(TreeListView yTreeListView, string yHeader, int yImageIndex, params object[] yColumns) {
			return GenerateNode(yTreeListView, yHeader, FontStyle.Regular, yImageIndex,yColumns);
		}


		public static TreeListViewItem AddNode(TreeListView yTreeListView, TreeListViewItem yItem) {
			if (yTreeListView.InvokeRequired) {
				// Control.Invoke runs this same overload on the view's thread, where
				// InvokeRequired is false and the else branch adds the item; the boxed result is
				// cast back.
				Object rslt = yTreeListView.Invoke(new AddTreeListViewItemToTreeListViewDelegate(TreeListViewHelpers.AddNode), new Object[] {yTreeListView, yItem });
				return rslt as TreeListViewItem;
			} else {
				yTreeListView.Items.Add(yItem);
				return yItem;
			}
		}

		public static TreeListViewItem AddNode(TreeListView yTreeListView, string yHeader, int yImageIndex, params object[] yColumns) {
			// The item is built through GenerateSeparator and then appended to the top level of
			// the view.
			TreeListViewItem item = GenerateSeparator(yTreeListView, yHeader, yImageIndex, yColumns);
			return AddNode(yTreeListView, item);
		}


		public static TreeListViewItem AddNode(TreeListViewItem yParentNode, TreeListViewItem yItem) {
			// A parent not yet attached to a view has no thread to marshal to, so the child is
			// added directly.
			if (yParentNode.TreeListView != null) {
				if (yParentNode.TreeListView.InvokeRequired) {
					Object rslt = yParentNode.TreeListView.Invoke(new AddTreeListViewItemToItemDelegate(TreeListViewHelpers.AddNode), new Object[] {yParentNode, yItem });
					return rslt as TreeListViewItem;
				}
			}
			// -1 is passed where InsertNode passes a caller-given position.
			yParentNode.Items.InternAdd(yItem,-1);
			return yItem;
		}

		public static TreeListViewItem AddNode(TreeListView yTreeListView, TreeListViewItem yParentNode, string yHeader, int yImageIndex, params object[] yColumns) {
			// yTreeListView is used only for font registration; the item goes under yParentNode.
			TreeListViewItem item = GenerateNode(yTreeListView, yHeader, yImageIndex, yColumns);
			return AddNode(yParentNode, item);
		}

		public static TreeListViewItem AddSeparator(TreeListViewItem yParentNode, TreeListViewItem yItem) {
			// The color is set before attaching, so it applies even when AddNode marshals to
			// another thread.
			SetBackColor(yItem, Color.WhiteSmoke);
			return AddNode(yParentNode, yItem);
		}


		public static TreeListViewItem AddSeparator(TreeListView yTreeListView, string yHeader, int yImageIndex, params object[] yColumns) {
			TreeListViewItem item = GenerateSeparator(yTreeListView, yHeader,yImageIndex,yColumns);
			return AddNode(yTreeListView, item);
		}


		public static TreeListViewItem InsertNode(int yIndex, TreeListView yTreeListView, TreeListViewItem yItem) {
			if (yTreeListView.InvokeRequired) {
				// Same marshalling as the top-level AddNode, with the index passed first to match
				// the delegate's order.
				Object rslt = yTreeListView.Invoke(new InsertTreeListViewItemToTreeListViewDelegate(TreeListViewHelpers.InsertNode), new Object[] {yIndex, yTreeListView, yItem });
				return rslt as TreeListViewItem;
			} else {
				yTreeListView.Items.Insert(yIndex, yItem);
				return yItem;
			}		
		}

		public static TreeListViewItem InsertNode(int yIndex, TreeListView yTreeListView, string yHeader, int yImageIndex, params object[] yColumns) {
			TreeListViewItem item = GenerateSeparator(yTreeListView, yHeader, yImageIndex, yColumns);
			return InsertNode(yIndex, yTreeListView, item);
		}


		public static TreeListViewItem InsertNode(int yIndex, TreeListViewItem yParentNode, TreeListViewItem yItem) {
			if (yParentNode.TreeListView != null) {
				if (yParentNode.TreeListView.InvokeRequired) {
					Object rslt = yParentNode.TreeListView.Invoke(new InsertTreeListViewItemToItemDelegate(TreeListViewHelpers.InsertNode), new Object[] {yIndex, yParentNode, yItem });
					return rslt as TreeListViewItem;
				}
			}
			// yIndex goes straight to InternAdd, with no range check here.
			yParentNode.Items.InternAdd(yItem, yIndex);
			return yItem;
		}

		public static TreeListViewItem InsertNode(int yIndex, TreeListView yTreeListView, TreeListViewItem yParentNode, string yHeader, int yImageIndex, params object[] yColumns) {
			TreeListViewItem item = GenerateNode(yTreeListView, yHeader, yImageIndex, yColumns);
			return InsertNode(yIndex, yParentNode, item);
		}


		public static void SetForeColor(TreeListViewItem yItem, Color yColor) {
			if (yItem.TreeListView != null) {
				if (yItem.TreeListView.InvokeRequired) {
					// After the marshalled call the method returns, so the colors are set only
					// once, on the owning thread.
					yItem.TreeListView.Invoke(new TreeListViewItemColorSetDelegate(TreeListViewHelpers.SetForeColor), new Object[] {yItem, yColor });
					return;
				}
			}
			yItem.ForeColor = yColor;
			// Subitems carry their own colors because UseItemStyleForSubItems is turned off in
			// GenerateNode, so each one is set as well.
			foreach (ListViewItem.ListViewSubItem subItem in yItem.SubItems) {
				subItem.ForeColor = yColor;
			}
		}

		public static void SetBackColor(TreeListViewItem yItem, Color yColor) {
			if (yItem.TreeListView != null) {
				if (yItem.TreeListView.InvokeRequired) {
					yItem.TreeListView.Invoke(new TreeListViewItemColorSetDelegate(TreeListViewHelpers.SetBackColor), new Object[] {yItem, yColor });
					return;
				}
			}
			yItem.BackColor = yColor;
			// Same pattern as SetForeColor, applied to the background of the item and every
			// subitem.
			foreach (ListViewItem.ListViewSubItem subItem in yItem.SubItems) {
				subItem.BackColor = yColor;
			}
		}


		public static void SetColumnHeaders(TreeListView yTreeListView, params string[] yColumns) {
			if (yTreeListView.InvokeRequired) {
				// The array is passed as a single argument, so the marshalled call receives it
				// unchanged as its params list.
				yTreeListView.Invoke(new TreeListViewStringsTellerDelegate(TreeListViewHelpers.SetColumnHeaders), new Object[] {yTreeListView, yColumns });
				return;
			}
			int i = 0;
			foreach (string columnHeader in yColumns) {
				// Extra texts are ignored; with 3 columns and 5 texts the last 2 are dropped.
				if (i < yTreeListView.Columns.Count) {
					yTreeListView.Columns[i++].Text = columnHeader;
				}
			}
		}


        public static TreeListViewItem AddRoot(TreeListView yTreeListView, string yHeader, int yImageIndex, params string[] yColumns) {
            return AddRoot(yTreeListView, yHeader, yImageIndex, FontStyle.Regular, yColumns);
        }


        /// <summary>
        /// Unlike GenerateNode, this overload leaves UseItemStyleForSubItems unchanged and adds no
        /// boolean glyphs, since every column value is a string.
        /// </summary>
        public static TreeListViewItem AddRoot(TreeListView yTreeListView, string yHeader, int yImageIndex, FontStyle yFontStyle, params string[] yColumns) {
            TreeListViewItem result = new TreeListViewItem(yHeader,yImageIndex);
            Font useFont = _staticDefaultFont;

            if (_staticDefaultFont.Style != yFontStyle) {
                // The font actually used is the one SubstituteByFontToDispose returns, not
                // necessarily the one created here.
                useFont = yTreeListView.FontDisposer.SubstituteByFontToDispose(new Font(_staticDefaultFont, yFontStyle));
            }
            result.Font = useFont;
 
            foreach (string columnValue in yColumns) {
                result.SubItems.Add(columnValue, result.ForeColor, result.BackColor, useFont);
            }
            yTreeListView.Items.Add(result);
            return result;
        }

        public static TreeListViewItem AddSeparator(TreeListView yTreeListView, TreeListViewItem yParentNode, string yHeader, int yImageIndex) {
            // Resolves to the AddNode overload taking a parent with an empty column list, so the
            // node has no subitems.
            TreeListViewItem result = AddNode(yTreeListView, yParentNode, yHeader, yImageIndex);
            SetBackColor(result, Color.WhiteSmoke);
            return result;
        }


        /// <summary>
        /// Hinzufügen eines Knotens, der sich optisch von einem normalen Knoten absetzen soll. 
        /// Der Hintergrund wird im Gegensatz zum normalen Knoten in der TreeListBox zusätzlich eingefärbt.
        /// </summary>
        public static TreeListViewItem AddSeparator(TreeListView yTreeListView, string yHeader, int yImageIndex, params string[] yColumns) {
            // The explicit FontStyle argument selects the styled overload below.
            return AddSeparator(yTreeListView,yHeader, yImageIndex, FontStyle.Regular, yColumns);
        }
        /// <summary>
        /// Hinzufügen eines Knotens, der sich optisch von einem normalen Knoten absetzen soll mit der Möglichkeit ein FontStyle vorzugeben. 
        /// Der Hintergrund wird im Gegensatz zum normalen Knoten in der TreeListBox zusätzlich eingefärbt.
        /// </summary>
        public static TreeListViewItem AddSeparator(TreeListView yTreeListView, string yHeader, int yImageIndex, FontStyle yFontStyle, params string[] yColumns) {
            // The item is added at the top level through AddRoot and only then colored.
            TreeListViewItem result = AddRoot(yTreeListView, yHeader, yImageIndex, yFontStyle, yColumns);
            SetBackColor(result, Color.WhiteSmoke);
            return result;
        }

        /// <summary>
        /// These private delegates mirror the helper signatures so that Invoke can call the helpers
        /// back on the view's thread with the same arguments.
        /// </summary>
        private delegate void TreeListViewStringsTellerDelegate(TreeListView yTreeView, params string[] yColumns);
        private delegate void TreeListViewItemColorSetDelegate(TreeListViewItem yParentNode, Color yColor);
        private delegate TreeListViewItem AddTreeListViewItemToItemDelegate(TreeListViewItem yParentNode, TreeListViewItem yItem);
        private delegate TreeListViewItem AddTreeListViewItemToTreeListViewDelegate(TreeListView yTreeListView, TreeListViewItem yItem);
        private delegate TreeListViewItem InsertTreeListViewItemToItemDelegate(int yIndex, TreeListViewItem yParentNode, TreeListViewItem yItem);
        private delegate TreeListViewItem InsertTreeListViewItemToTreeListViewDelegate(int yIndex, TreeListView yTreeListView, TreeListViewItem yItem);
	}
}
