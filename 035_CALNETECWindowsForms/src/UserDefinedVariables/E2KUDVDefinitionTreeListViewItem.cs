/*
 * Shows one E2KUDVDefinitionBase as a row of a tree list, storing it in Tag and reading it back
 * through Definition. The constructor recursively creates a child item for every definition inside
 * a group, so building one item builds its whole subtree. ApplyColumnHeaders registers the columns
 * under the CH_ keys. OnRefreshEffectiveFromTag fills the row by setting Text for the ICON column
 * and then appending one cell per further column, in the order ApplyColumnHeaders adds them. Only
 * rows holding a Group definition accept new child items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    /// <summary>
    /// Item für Anzeige von <see cref="E2KUDVDefinitionBase"/>-Derivaten in <see cref="E2KUDVDefinitionTreeListControl"/>
    /// </summary>
    [Serializable]
    public class E2KUDVDefinitionTreeListViewItem : Windows.Forms.ListViews.PELMETRAListViewItem
    {
        #region Const

        /// <summary>
        /// Column keys passed to PELMETRAAddColumnHeader in ApplyColumnHeaders.
        /// </summary>
        public const string CH_ICON = "ICON";
        public const string CH_DATATYPE = "DATATYPE";
        public const string CH_SCOPETYPE = "SCOPETYPE";
        public const string CH_SCOPEICON = "SCOPEICON";
        public const string CH_VISIBLEICON = "INVISIBLEICON";

        public const string CH_CAPTION = "CAPTION";
        public const string CH_PROMPT = "PROMPT";
        public const string CH_DEFAULT = "DEFAULT";
        public const string CH_TAGNAME = "TAGNAME";
        public const string CH_HELPTEXT = "HELPTEXT";
        #endregion

        #region Events
        #endregion

        #region Static
        #endregion

        #region Fields
        #endregion

        #region Construction
        /// <summary>
        /// The candidate items are not inspected: the answer depends only on this row, and it is
        /// true only for a Group definition, so a row whose Tag is not a definition refuses every
        /// item.
        /// </summary>
        public override bool OnPELMETRACanAddItems(params ListViews.PELMETRAListViewItem[] yItem)
        {
            return Definition != null && Definition.DataType == E2KUDVDataType.Group;
        }

        /// <summary>
        /// <see cref="E2KUDVDefinitionBase"/>, die der <see cref="E2KUDVDefinitionTreeListViewItem"/> zugeordnet ist
        /// </summary>
        public E2KUDVDefinitionBase Definition
        {
            get
            {
                // The as-cast yields null when Tag is empty or holds another type, which is why
                // OnPELMETRACanAddItems checks Definition for null.
                return Tag as E2KUDVDefinitionBase;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public E2KUDVDefinitionTreeListViewItem(E2KUDVDefinitionBase yDefinition)
        {
            // With this false, WinForms draws each subitem with its own font and colours instead
            // of the item's.
            UseItemStyleForSubItems = false;
            // Tag must be set before the group check, because Definition reads it from Tag.
            Tag = yDefinition;
            if (Definition is E2KUDVGroupDefinition)
            {
                // Each child's constructor repeats this loop, so group A holding group B holding
                // variable C yields the nested rows A, B, C.
                foreach (E2KUDVDefinitionBase i in Definition.AsGroup.Definitions)
                {
                    ItemAdd(new E2KUDVDefinitionTreeListViewItem(i));
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Erzeugt im Zielcontrol die notwendigen Spaltenüberschriften
        /// </summary>
        /// <param name="yLCB"></param>
        public override void ApplyColumnHeaders(Windows.Forms.ListControls.PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);

            // SCOPEICON and VISIBLEICON are typed ImageKeyPath, so their cells hold image keys
            // that the list shows as icons.
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 60, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 60, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Struktur", "");
            yLCB.PELMETRAAddColumnHeader(CH_SCOPEICON, "G", 20, HorizontalAlignment.Center, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Gültigkeitsbereich", "").ColumnTyp = Windows.Forms.ListViews.PELMETRAListViewColumnType.ImageKeyPath;
            yLCB.PELMETRAAddColumnHeader(CH_VISIBLEICON, "A", 20, HorizontalAlignment.Center, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Abfragen?", "").ColumnTyp = Windows.Forms.ListViews.PELMETRAListViewColumnType.ImageKeyPath;
            yLCB.PELMETRAAddColumnHeader(CH_CAPTION, "Beschriftung", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Beschriftung", "");
            yLCB.PELMETRAAddColumnHeader(CH_DEFAULT, "Defaultwert", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Defaultwert", "");
            yLCB.PELMETRAAddColumnHeader(CH_DATATYPE, "Typ", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Datentyp", "");
            yLCB.PELMETRAAddColumnHeader(CH_SCOPETYPE, "Gültigkeitsbereich", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "ScopeType", "");
            yLCB.PELMETRAAddColumnHeader(CH_TAGNAME, "Tag-Name", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Name des erzeugten Formulartags", "");
            yLCB.PELMETRAAddColumnHeader(CH_HELPTEXT, "Hilfetext", 100, HorizontalAlignment.Left, true, Windows.Forms.ListViews.PELMETRAListAutoSizeType.None, 30, 0, Windows.Forms.ListViews.PELMETRAListSortType.None, "Hilfetext", "");
        }

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";

            // Icon chosen from the data type; message rows replace it further down.
            ImageKeyPath = E2KUDVDefinitionTreeListControl.PELMETRAGetImageKeyPath(Definition.DataType);

            // Every branch appends exactly two cells, one for SCOPEICON and one for VISIBLEICON,
            // so the following cells stay under their columns: a local variable gets the lock plus
            // a blank, a published one the published icon plus a text box icon or a blank when
            // invisible, anything else two blanks.
            if (Definition.IsVariable)
            {
                if (Definition.IsLocal)
                {
                    AddImage(Windows.Forms.Images.PELMETRAImageNames.LOCKING.Lock);
                    AddBlank();
                }
                else
                {
                    AddImage(Windows.Forms.Images.PELMETRAImageNames.SCOPES.Published);
                    if (!Definition.Invisible)
                    {
                        AddImage(Windows.Forms.Images.PELMETRAImageNames.CONTROLS.TextBox);
                    }
                    else
                    {
                        AddBlank();
                    }
                }
            }
            else
            {
                AddBlank(2);
            }

            // The cell after the caption fills the DEFAULT column: blank for groups and messages,
            // the formatted value for variables.
            Add(Definition.Caption);
            if (Definition.IsGroup)
            {
                FontStyle = FontStyle.Bold;
                AddBlank();
                // The row's expanded state mirrors the group's stored State.
                SetExpandedSimple(Definition.AsGroup.State == Windows.Forms.Collapsibles.PELMETRACollapsibleState.Expanded);
            }
            else if (Definition.IsMessage)
            {
                AddBlank();

                ImageKeyPath = Definition.AsMessage.GetImageKeyName();
            }
            else
            {
                Add(Definition.AsVariable.GetFormattedValue());
            }

            Add(Definition.DataTypeText);
            Add(Definition.ScopeTyp.ToString());
            Add(Definition.Name);
            // Only CRLF pairs become spaces, so multi-line help text shows on one line; a lone LF
            // is left as it is.
            Add(Definition.HelpText.Replace("\r\n", " "));

            // Groups get AliceBlue and messages LemonChiffon; variable rows keep the default
            // background.
            if (Definition.IsGroup)
            {
                SetBackColor(Color.AliceBlue);
            }
            else if (Definition.IsMessage)
            {
                SetBackColor(Color.LemonChiffon);
            }

            // Both the out flag and the return value are true for every definition.
            yClearInternalSubItemsAfterwards = true;
            return true;
        }
        #endregion
    }
}
