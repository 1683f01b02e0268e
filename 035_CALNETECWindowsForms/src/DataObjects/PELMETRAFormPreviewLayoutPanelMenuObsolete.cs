/*
 * Builds the right-click menu of a form preview layout panel and passes each of its commands to
 * that panel. The constructor adds nine items under fixed names. A click is sent on by the clicked
 * item's name to the matching parent method. The enable/visible pass reads the parent's panel
 * count, open mode and size limits to switch items on or off. The bi* properties look items up by
 * the same names, so a name must match in all three places.
 */
#region Using directives

using System;

using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels.Dashboard;

#endregion

namespace CALNETEC.Windows.Forms.DataObjects
{
    public class PELMETRAFormPreviewLayoutPanelMenuObsolete : PELMETRAContextMenuStrip
    {
        /// <summary>
        /// Owning layout panel, set once in the constructor. Every click and every enable pass
        /// reads it, so it must not be null.
        /// </summary>
        private PELMETRAFormPreviewLayoutPanelObsolete _parent;

        public PELMETRAFormPreviewLayoutPanelMenuObsolete(System.ComponentModel.IContainer yComponents, PELMETRAFormPreviewLayoutPanelObsolete yParent)
            : base(yComponents, "", "")
        {
            this._parent = yParent;

            // The first argument is the item name used by the click switch and by the bi* indexer
            // lookups. Renaming it here needs the same change in both places.
            PELMETRAAddItem("MinimizeAndImport", "Alle Importieren", Shortcut.None, "Allgemein.Step", PELMETRASeparator.No, "");
            PELMETRAAddItem("Refresh", "Aktualisieren", Shortcut.None, "Ansicht.Refresh", PELMETRASeparator.Yes, "");
            PELMETRAAddItem("OpenAll", "Alle Öffnen", Shortcut.None, "Datei.Oeffnen", PELMETRASeparator.Yes, "");
            PELMETRAAddItem("CloseAll", "Alle Schließen", Shortcut.None, "Datei.AlleSchliessen", PELMETRASeparator.Yes, "");
            PELMETRAAddItem("SaveCloseAll", "Alle Speichern und schließen", Shortcut.None, "Datei.SpeichernUndSchliessen", PELMETRASeparator.Yes, "Alle speichern und Schließen");
            PELMETRAAddItem("SizeToMinimum", "Minimal", Shortcut.None, "Ansicht.FensterKleiner", PELMETRASeparator.Yes, "");
            PELMETRAAddItem("SizeDecrement", "Kleiner", Shortcut.None, "Ansicht.FensterMinus", PELMETRASeparator.No, "");
            PELMETRAAddItem("SizeIncrement", "Größer", Shortcut.None, "Ansicht.FensterPlus", PELMETRASeparator.No, "");
            PELMETRAAddItem("SizeToMaximum", "Maximal", Shortcut.None, "Ansicht.FensterGroesser", PELMETRASeparator.No, "");
        }

        /// <summary>
        /// gebraucht, wenn Benutzererweiterbares Menü
        /// </summary>
        /// <param name="e"></param>
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);

            // The switch uses the item's Name, so an item added in the constructor does nothing on
            // click until it gets a case here.
            String clickedItemName = e.ClickedItem.Name;
            switch (clickedItemName)
            {
                case "MinimizeAndImport":
                    _parent.MinimizeAndImportAddRegisteredForms();
                    break;
                case "Refresh":
                    _parent.RefreshFormInfos();
                    break;
                case "OpenAll":
                    _parent.OpenAllContainedForms();
                    break;
                case "CloseAll":
                    _parent.CloseAllContainedForms();
                    break;
                case "SaveCloseAll":
                    _parent.SaveAndCloseAllContainedForms();
                    break;
                case "SizeToMinimum":
                    _parent.SizeItemsToMinimum();
                    break;
                case "SizeDecrement":
                    // Decrement and increment both call SizeItemsByIncrement with a fixed 10-pixel
                    // step on width and height, so 200x200 becomes 190x190 or 210x210.
                    _parent.SizeItemsByIncrement(-10);
                    break;
                case "SizeIncrement":
                    _parent.SizeItemsByIncrement(10);
                    break;
                case "SizeToMaximum":
                    _parent.SizeItemsToMaximum();
                    break;
            }
        }

        /// <summary>
        /// bestimme aktiv, Inaktiv von Benutzermenüeinträgen
        /// </summary>
        /// <param name="e"></param>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            // The parent calls this after panels are added or removed and after every resize, so
            // the states follow PanelsCount and the current new-panel size.
            base.OnE2KXAbleMenuItems(e);

            // Import-all is shown only in RemovePanel mode, where opened forms lose their panel;
            // in LeavePanel mode it is hidden, not just disabled.
            this.biMinimizeAndImport.Visible = (_parent.HandleOpenFormTyp == DashboardHandleOpenFormType.RemovePanel);
            this.biRefresh.Enabled = (_parent.PanelsCount > 0);
            this.biOpenAll.Enabled = (_parent.PanelsCount > 0);
            this.biCloseAll.Enabled = (_parent.PanelsCount > 0);
            // Save-and-close depends on whether any registered form is a FormDialogBase, not on
            // the panel count.
            this.biSaveCloseAll.Enabled = (_parent.AnyFormDialogsContained());
            this.biSizeToMinimum.Enabled = (_parent.PanelsCount > 0);
            // Shrinking and growing also need the current new-panel size to be strictly above the
            // minimum or strictly below the maximum in both dimensions, as CompareSize decides.
            this.biSizeDecrement.Enabled = ((_parent.PanelsCount > 0) && _parent.CanDecrement());
            this.biSizeIncrement.Enabled = ((_parent.PanelsCount > 0) && _parent.CanIncrement());
            this.biSizeToMaximum.Enabled = (_parent.PanelsCount > 0);
        }

        #region Methoden die auf die MenuItemColletion caster

        /// <summary>
        /// Each accessor fetches an item by the name given in the constructor. The parent also uses
        /// these accessors to copy items onto a tool strip.
        /// </summary>
        public PELMETRAMenuItem biMinimizeAndImport
        {
            get { return this["MinimizeAndImport"]; }
        }
        public PELMETRAMenuItem biRefresh
        {
            get { return this["Refresh"]; }
        }
        public PELMETRAMenuItem biOpenAll
        {
            get { return this["OpenAll"]; }
        }
        public PELMETRAMenuItem biCloseAll
        {
            get { return this["CloseAll"]; }
        }
        public PELMETRAMenuItem biSaveCloseAll
        {
            get { return this["SaveCloseAll"]; }
        }
        public PELMETRAMenuItem biSizeToMinimum
        {
            get { return this["SizeToMinimum"]; }
        }
        public PELMETRAMenuItem biSizeDecrement
        {
            get { return this["SizeDecrement"]; }
        }
        public PELMETRAMenuItem biSizeIncrement
        {
            get { return this["SizeIncrement"]; }
        }
        public PELMETRAMenuItem biSizeToMaximum
        {
            get { return this["SizeToMaximum"]; }
        }
        #endregion
    }
}
