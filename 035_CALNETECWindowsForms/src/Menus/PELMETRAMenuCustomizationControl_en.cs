/*
 * Lets the user build an ordered menu layout by copying command definitions from a source list
 * into a target list, inserting separators, removing entries and moving them up or down.
 * SetQuickStepDefinition stores the definitions and a starting layout, and the read override fills
 * both lists from them. Every edit of the target list ends in RecalcItemsLayout, which rebuilds
 * _itemsLayout from the target list's order, so that list is the one source of truth for
 * ResultingItemsLayout. XAbleControls re-evaluates the button states after each selection change
 * or read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Images;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{
    public partial class PELMETRAMenuCustomizationControl : PELMETRADataControl
    {
        /// <summary>
        /// Commands offered in the source list, in display order; replaced as a whole by
        /// SetQuickStepDefinition.
        /// </summary>
        private List<PELMETRAMenuItemDefinition> _sourceDefinitions = new List<PELMETRAMenuItemDefinition>();
        /// <summary>
        /// Maps a definition's Name to its source list item; the read override uses it to find the
        /// item to clone for each layout entry.
        /// </summary>
        private HashtableEx<string, ListViewItem> _htxSourceItemByKey = new HashtableEx<string, ListViewItem>();
        /// <summary>
        /// Working layout that mirrors the target list, with one entry per row and a separator
        /// entry for each row whose Tag holds no definition.
        /// </summary>
        private PELMETRAMenuItemsLayoutCollection _itemsLayout = new PELMETRAMenuItemsLayoutCollection();

        /// <summary>
        /// Built as an array from the current layout items at the moment of the call.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRAMenuItemLayout> ResultingItemsLayout => _itemsLayout.Items.ToArray();

        public PELMETRAMenuCustomizationControl()
        {
            InitializeComponent();

            // Both lists share one image list, so an icon is loaded once and a cloned item keeps a
            // valid ImageKey in the target list.
            lvwSource.SmallImageList = iml;
             lvwTarget.SmallImageList = iml;

            // All the add, remove and move logic reads only index 0 of the selection, which holds
            // because at most one item can be selected.
            lvwSource.MultiSelect = false;
            lvwTarget.MultiSelect = false;

            if (PELMETRAImageListStatifier.PELMETRANativeImageList != null)
            {
                btnMoveUp.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.ARROWS.MoveUp);
                btnMoveDown.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.ARROWS.MoveDown);
            }

            lblInfo.Text =
                "Bitte wählen Sie aus der Liste der verfügbaren Befehle aus." + "\r\n" +
                "\r\n" +
                "Wenn Sie Vorschläge für weitere sinnvolle Befehle haben, setzen Sie sich bitte mit uns in Verbindung,\r\n" +
                "wir werden versuchen, Ihren Wünschen zu entsprechen und die Liste erweitern...";
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The source panel takes half of the width left over after the two button panels, and
            // the target panel fills the rest. For example, (675 - 107 - 56) / 2 gives 256 pixels.
            panelSource.Width = (Width - panelAdding.Width - panelMoving.Width) / 2;
        }

        public void SetQuickStepHeader(string yHeaderText, string yImageKeyPath, bool yPreferLageImage)
        {
            lblHeader.PreferLargeImage = yPreferLageImage;
            lblHeader.PELMETRASetImageAndText(yImageKeyPath, yHeaderText, ContentAlignment.MiddleLeft);
        }

        /// <summary>
        /// The contents of both arguments are copied into the control's own lists before
        /// PELMETRAReadData is called, so later changes to the caller's collections are not seen
        /// here.
        /// </summary>
        public void SetQuickStepDefinition(IEnumerable<PELMETRAMenuItemDefinition> ySourceDefinitions, PELMETRAMenuItemsLayoutCollection yCurrentLayout)
        {
            _sourceDefinitions.Clear();
            _sourceDefinitions.AddRange(ySourceDefinitions);

            _itemsLayout.Items.Clear();
            _itemsLayout.Items.AddRange(yCurrentLayout.Items);

            PELMETRAReadData();
        }

        protected override void OnPELMETRAWriteData()
        {

        }

        /// <summary>
        /// Only the two list views are emptied, while the stored definitions and _itemsLayout are
        /// kept.
        /// </summary>
        protected override void OnPELMETRAClearData()
        {
            lvwSource.Items.Clear();
            lvwTarget.Items.Clear();

            XAbleControls();
        }

        /// <summary>
        /// The source list is built first because the target rows are clones of source items looked
        /// up by name through _htxSourceItemByKey.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            lvwSource.Items.Clear();
            lvwTarget.Items.Clear();

            foreach (PELMETRAMenuItemDefinition item in _sourceDefinitions)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.SubItems.Add(item.Text);

                // Definitions with an empty image key get no icon; any other key is added to the
                // shared image list the first time it appears.
                if (item.ImageKeyPath != "")
                {
                    if (!iml.Images.ContainsKey(item.ImageKeyPath))
                    {
                        iml.Images.Add(item.ImageKeyPath, ImageListStatifier.GetEnsuredImage(item.ImageKeyPath));
                    }
                    lvi.ImageKey = item.ImageKeyPath;
                }

                // The definition rides in Tag, which XAbleControls, AddSourceToTarget and
                // RecalcItemsLayout read back to tell a command from a separator.
                lvi.Tag = item;

                lvwSource.Items.Add(lvi);
                _htxSourceItemByKey[item.Name] = lvi;
            }

            foreach (PELMETRAMenuItemLayout layout in _itemsLayout.Items)
            {
                // A layout entry named "-" becomes a row of 30 dashes with no Tag, which
                // RecalcItemsLayout turns back into a separator.
                if (layout.Name == "-")
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.SubItems.Add("".PadRight(30, '-'));
                    lvwTarget.Items.Add(lvi);
                }
                else
                {
                    // A layout name whose lookup yields null is skipped, so that entry drops out
                    // of the layout at the next recalculation.
                    ListViewItem lviS = _htxSourceItemByKey[layout.Name];
                    if (lviS != null)
                    {
                        lvwTarget.Items.Add((ListViewItem)(lviS.Clone()));
                    }
                }
            }

            XAbleControls();
        } 

        /// <summary>
        /// Sets the button states from the current selections and the layout; when called off the
        /// UI thread it re-invokes itself on that thread and returns.
        /// </summary>
        private void XAbleControls()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(XAbleControls));
                return;
            }

            if (lvwSource.SelectedIndices.Count == 1)
            {
                btnAdd.Enabled = true;
                PELMETRAMenuItemDefinition itemD = ((ListViewItem)lvwSource.SelectedItems[0].Clone()).Tag as PELMETRAMenuItemDefinition;
                // A command already in the layout cannot be added again, so each command appears
                // at most once in the target list.
                if (itemD != null && _itemsLayout.Contains(itemD.Name))
                {
                    btnAdd.Enabled = false;
                }
            }

            btnRemove.Enabled = lvwTarget.SelectedItems.Count == 1;
            // Up needs a row above the selected one and down needs a row below it. With 4 rows,
            // index 0 enables only down and index 3 enables only up.
            btnMoveUp.Enabled = lvwTarget.SelectedItems.Count == 1 && lvwTarget.SelectedItems[0].Index > 0;
            btnMoveDown.Enabled = lvwTarget.SelectedItems.Count == 1 && lvwTarget.SelectedItems[0].Index < lvwTarget.Items.Count - 1;
        }

        private void btnAddSeparator_Click(object sender, EventArgs e)
        {
            AddSeparatorToTarget();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddSourceToTarget();
        }

        private void AddSeparatorToTarget()
        {
            ListViewItem lvi = new ListViewItem();
            lvi.SubItems.Add("".PadRight(30, '-'));

            // The new row goes directly below the selected target row, or at the top when nothing
            // is selected. For example, with row 2 selected it is inserted at 3.
            lvwTarget.Items.Insert(lvwTarget.SelectedIndices.Count == 0 ? 0 : lvwTarget.SelectedIndices[0] + 1, lvi);
            lvi.Selected = true;
            RecalcItemsLayout();
        }

        private void AddSourceToTarget()
        {
            if (lvwSource.SelectedIndices.Count == 1)
            {
                // A clone is inserted because a ListViewItem can belong to only one ListView, and
                // the source list has to keep its own item.
                ListViewItem lviClone = (ListViewItem)lvwSource.SelectedItems[0].Clone();
                PELMETRAMenuItemDefinition itemDef = lviClone.Tag as PELMETRAMenuItemDefinition;
                if (itemDef != null)
                {
                    if (_itemsLayout.Contains(itemDef.Name))
                    {
                        MessageBox.Show(this, "Dieser Befehl ist bereits in den QuickSteps enthalten!", "QuickSteps Anpassen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    lvwTarget.Items.Insert(lvwTarget.SelectedIndices.Count == 0 ? 0 : lvwTarget.SelectedIndices[0] + 1, lviClone);
                    lviClone.Selected = true;
                    RecalcItemsLayout();
                }
            }
        }

        /// <summary>
        /// The layout is rebuilt from the rows in their current order. Rows with a definition Tag
        /// become NewLayout entries, and every other row becomes a separator.
        /// </summary>
        private void RecalcItemsLayout()
        {
            _itemsLayout.Items.Clear();

            foreach (ListViewItem item in lvwTarget.Items)
            {
                PELMETRAMenuItemDefinition itemDef = item.Tag as PELMETRAMenuItemDefinition;
                if (itemDef != null)
                {
                    _itemsLayout.Add(PELMETRAMenuItemLayout.NewLayout(itemDef));
                }
                else
                {
                    _itemsLayout.AddSeparator();
                }
            }

            // Listeners are told about the change only while _uiEvents is enabled.
            if (_uiEvents.Enabled)
            {
                OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs.Validate(this));
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemoveFromTarget();
        }

        private void RemoveFromTarget()
        {
            if (lvwTarget.SelectedIndices.Count == 1)
            {
                // Commands and separators are removed the same way, and a removed command can be
                // added again once the layout has been rebuilt without it.
                lvwTarget.Items.RemoveAt(lvwTarget.SelectedIndices[0]);
                RecalcItemsLayout();
            }
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lvwTarget.SelectedIndices.Count == 1 && lvwTarget.SelectedIndices[0] > 0)
            {
                int newIndex = lvwTarget.SelectedIndices[0] - 1;
                ListViewItem lvi = lvwTarget.SelectedItems[0];

                // The item is taken out before it is re-inserted because it cannot sit in the list
                // twice. Moving index 3 up removes it and inserts it at 2.
                lvi.Remove();
                lvwTarget.Items.Insert(newIndex, lvi);
                lvi.Selected = true;
                RecalcItemsLayout();
            }
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            // Moving index 1 down in 4 rows removes it, leaving 3 rows, and inserting at 2 places
            // it after its former next neighbour.
            if (lvwTarget.SelectedIndices.Count == 1 && lvwTarget.SelectedIndices[0] < lvwTarget.Items.Count - 1)
            {
                int newIndex = lvwTarget.SelectedIndices[0] + 1;
                ListViewItem lvi = lvwTarget.SelectedItems[0];

                lvi.Remove();
                lvwTarget.Items.Insert(newIndex, lvi);
                lvi.Selected = true;
                RecalcItemsLayout();
            }
        }

        private void lvwSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            XAbleControls();
        }

        private void lvwTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            XAbleControls();
        }

        private void lvwSource_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AddSourceToTarget();
        }

        /// <summary>
        /// A double-click in the target list removes the selected row, just as a double-click in
        /// the source list adds one.
        /// </summary>
        private void lvwTarget_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            RemoveFromTarget();
        }

        /// <summary>
        /// The last (text) column is stretched whenever the list is resized, so the text uses the
        /// list's full width.
        /// </summary>
        private void lvwSource_Resize(object sender, EventArgs e)
        {
            ControlHelpers.ResizeLastListViewColumn(lvwSource);
        }

        private void lvwTarget_Resize(object sender, EventArgs e)
        {
            ControlHelpers.ResizeLastListViewColumn(lvwTarget);
        }
    }
}
