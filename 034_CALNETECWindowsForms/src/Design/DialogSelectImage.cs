/*
 * A modal picker that lists every partition of every registered image list store on the left and
 * the image keys of the chosen partition on the right. It returns the choice as a partition name
 * plus a key. Callers set SelectedPath, or its parts, before showing the dialog and read it after
 * OK; the "Kein" button clears it. The _initializing counter lets the setters and refresh methods
 * change list selections without the SelectedIndexChanged handlers overwriting the fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Design {
  public class DialogSelectImage : System.Windows.Forms.Form {
    System.Windows.Forms.Panel panButtons;
    System.Windows.Forms.Panel panSelection;
    System.Windows.Forms.Button btOK;
    System.Windows.Forms.Button btCancel;
    System.Windows.Forms.ListView lvPartitions;
    System.Windows.Forms.Splitter split;
    System.Windows.Forms.ListView lvImages;
    private CALNETEC.Windows.Forms.ImageListStorePartition _selectedPartition = null;
    /// <summary>
    /// A counter, not a flag: each setter and refresh raises and lowers it in try/finally, so
    /// nested calls such as RefreshPartitions to SetSeletedPartition to RefreshKeys stay suppressed
    /// until the outermost one returns. It starts at 1 so handlers ignore everything done before
    /// OnLoad.
    /// </summary>
    private int _initializing = 1;
    private string _selectedKey = "";
    System.Windows.Forms.Button btKeiner;
    private System.ComponentModel.Container components = null;

    public DialogSelectImage() {
      InitializeComponent();
      // SelectedPath is still null here, so the first listed partition and its first key end up
      // selected.
      RefreshPartitions();
    }

    protected override void Dispose( bool disposing ) {
      if ( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent() {
      this.panButtons = new System.Windows.Forms.Panel();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btKeiner = new System.Windows.Forms.Button();
      this.panSelection = new System.Windows.Forms.Panel();
      this.lvImages = new System.Windows.Forms.ListView();
      this.split = new System.Windows.Forms.Splitter();
      this.lvPartitions = new System.Windows.Forms.ListView();
      this.panButtons.SuspendLayout();
      this.panSelection.SuspendLayout();
      this.SuspendLayout();
      // 
      // panButtons
      // 
      this.panButtons.Controls.Add(this.btOK);
      this.panButtons.Controls.Add(this.btCancel);
      this.panButtons.Controls.Add(this.btKeiner);
      this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panButtons.Location = new System.Drawing.Point(0, 358);
      this.panButtons.Name = "panButtons";
      this.panButtons.Size = new System.Drawing.Size(648, 40);
      this.panButtons.TabIndex = 1;
      // 
      // btOK
      // 
      this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btOK.Location = new System.Drawing.Point(488, 8);
      this.btOK.Name = "btOK";
      this.btOK.TabIndex = 0;
      this.btOK.Text = "OK";
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(568, 8);
      this.btCancel.Name = "btCancel";
      this.btCancel.TabIndex = 0;
      this.btCancel.Text = "Abbrechen";
      // 
      // btKeiner
      // 
      this.btKeiner.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btKeiner.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btKeiner.Location = new System.Drawing.Point(8, 8);
      this.btKeiner.Name = "btKeiner";
      this.btKeiner.TabIndex = 0;
      this.btKeiner.Text = "Kein";
      this.btKeiner.Click += new System.EventHandler(this.btKeiner_Click);
      // 
      // panSelection
      // 
      this.panSelection.Controls.Add(this.lvImages);
      this.panSelection.Controls.Add(this.split);
      this.panSelection.Controls.Add(this.lvPartitions);
      this.panSelection.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panSelection.Location = new System.Drawing.Point(0, 0);
      this.panSelection.Name = "panSelection";
      this.panSelection.Size = new System.Drawing.Size(648, 358);
      this.panSelection.TabIndex = 0;
      // 
      // lvImages
      // 
      this.lvImages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lvImages.HideSelection = false;
      this.lvImages.Location = new System.Drawing.Point(165, 0);
      this.lvImages.MultiSelect = false;
      this.lvImages.Name = "lvImages";
      this.lvImages.Size = new System.Drawing.Size(483, 358);
      this.lvImages.TabIndex = 2;
      this.lvImages.View = System.Windows.Forms.View.List;
      this.lvImages.SelectedIndexChanged += new System.EventHandler(this.lvImages_SelectedIndexChanged);
      // 
      // split
      // 
      this.split.Location = new System.Drawing.Point(160, 0);
      this.split.Name = "split";
      this.split.Size = new System.Drawing.Size(5, 358);
      this.split.TabIndex = 1;
      this.split.TabStop = false;
      // 
      // lvPartitions
      // 
      this.lvPartitions.Dock = System.Windows.Forms.DockStyle.Left;
      this.lvPartitions.HideSelection = false;
      this.lvPartitions.Location = new System.Drawing.Point(0, 0);
      this.lvPartitions.MultiSelect = false;
      this.lvPartitions.Name = "lvPartitions";
      this.lvPartitions.Size = new System.Drawing.Size(160, 358);
      this.lvPartitions.TabIndex = 0;
      this.lvPartitions.View = System.Windows.Forms.View.List;
      this.lvPartitions.SelectedIndexChanged += new System.EventHandler(this.lvPartitions_SelectedIndexChanged);
      // 
      // DialogSelectImage
      // 
      this.AcceptButton = this.btOK;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(648, 398);
      this.Controls.Add(this.panSelection);
      this.Controls.Add(this.panButtons);
      this.Name = "DialogSelectImage";
      this.Text = "Image auswählen";
      this.panButtons.ResumeLayout(false);
      this.panSelection.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #region "Overrides"

    protected override void OnLoad( EventArgs e ) {
      base.OnLoad(e);
      // Set to 0 rather than decremented; from here on, user clicks in either list update the
      // selection fields.
      _initializing = 0;
    }

    #endregion

    #region "Public properties"

    public string SelectedPartitionName {
      get {
        CALNETEC.Windows.Forms.ImageListStorePartition partition = this.SelectedPartition;
        if ( partition != null ) {
          return partition.Name;
        }
        else return "";
      }
      set {
        this.SetSeletedPartition(value);
      }
    }

    public CALNETEC.Windows.Forms.ImageListStorePartition SelectedPartition {
      get {
        return _selectedPartition;
      }
      // Only the name is used, so the stored partition is whichever listed item has a
      // case-insensitively equal name, or null if none does.
      set {
        string partitionName = "";
        if ( value != null ) {
          partitionName = value.Name;
        }
        this.SetSeletedPartition(partitionName);
      }
    }

    public string SelectedKey {
      get {
        return _selectedKey;
      }
      set {
        this.SetSelectedKey(value);
      }
    }

    public CALNETEC.Windows.Forms.ImageListStoreKeyPath SelectedPath {
      get {
        CALNETEC.Windows.Forms.ImageListStoreKeyPath path = null;
        // Null unless both parts are non-empty; for example, partition "Icons" with key "" gives
        // null.
        if ( this.SelectedPartitionName != "" && this.SelectedKey != "" ) {
          path = new CALNETEC.Windows.Forms.ImageListStoreKeyPath(this.SelectedPartitionName, this.SelectedKey);
        }
        return path;
      }
      set {
        // The partition is set before the key because setting it clears the key and reloads
        // lvImages, which SetSelectedKey then searches.
        if ( value != null ) {
          this.SelectedPartitionName = value.Partition;
          this.SelectedKey = value.Key;
        }
        else {
          this.SelectedPartitionName = "";
          this.SelectedKey = "";
        }
      }
    }

    #endregion

    #region "Private helper methods"

    /// <summary>
    /// Resets partition and key, then selects the first item whose tagged partition name matches,
    /// ignoring case. yName must not be null because of ToUpper. It always ends by reloading keys,
    /// which may preselect the first key.
    /// </summary>
    private void SetSeletedPartition(string yName) {
      _initializing++;
      try {
        lvPartitions.SelectedItems.Clear();
        _selectedPartition = null;
        _selectedKey = "";
        string name = yName.ToUpper();
        if ( name != "" ) {
          foreach ( ListViewItem item in lvPartitions.Items ) {
            CALNETEC.Windows.Forms.ImageListStorePartition partition = item.Tag as CALNETEC.Windows.Forms.ImageListStorePartition;
            if ( partition != null ) {
              if ( partition.Name.ToUpper() == name ) {
                item.Selected = true;
                _selectedPartition = partition;
                break;
              }
            }
          }
        }
        this.RefreshKeys();
      }
      finally {
        _initializing--;
      }
    }

    /// <summary>
    /// Matches ignoring case but stores the item's own spelling; for example, "SAVE" selects and
    /// stores "Save". With no match, the key stays "" and nothing is selected.
    /// </summary>
    private void SetSelectedKey(string yKey) {
      _initializing++;
      try {
        _selectedKey = "";
        this.lvImages.SelectedItems.Clear();
        string key = yKey.ToUpper();
        foreach ( ListViewItem item in this.lvImages.Items ) {
          string imageKey = item.Tag as string;
          if ( imageKey != null ) {
            if ( imageKey.ToUpper() == key ) {
              item.Selected = true;
              _selectedKey = imageKey;
              break;
            }
          }
        }
      }
      finally {
        _initializing--;
      }
    }

    private void RefreshPartitions() {
      // Captured before the rebuild and reapplied afterwards, so the old selection comes back if
      // that partition is still listed. Otherwise the first partition is chosen.
      CALNETEC.Windows.Forms.ImageListStoreKeyPath selectPath = this.SelectedPath;
      _initializing++;
      try {
        this.lvPartitions.Items.Clear();
        ListViewItem firstItem = null;
        foreach ( CALNETEC.Windows.Forms.ImageListStore store in CALNETEC.Windows.Forms.ImageListStatifier.RegisteredImageListStores ) {
          foreach ( CALNETEC.Windows.Forms.ImageListStorePartition partition in store.Partitions ) {
            ListViewItem item = new System.Windows.Forms.ListViewItem(partition.Name);
            item.Tag = partition;
            this.lvPartitions.Items.Add(item);
            if ( firstItem == null ) {
              firstItem = item;
            }
          }
        }
        this.SelectedPath = selectPath;
        if ( this.SelectedPartitionName == "" && firstItem != null ) {
          if ( firstItem.Tag is CALNETEC.Windows.Forms.ImageListStorePartition ) {
            this.SetSeletedPartition((firstItem.Tag as CALNETEC.Windows.Forms.ImageListStorePartition).Name);
          }
        }
      }
      finally {
        _initializing--;
      }
    }

    private void RefreshKeys() {
      // With no registered stores it returns before clearing, leaving lvImages unchanged.
      if ( !CALNETEC.Windows.Forms.ImageListStatifier.HasRegisteredImageListStores ) return;
      string selectedKey = this.SelectedKey;
      _initializing++;
      try {
        this.lvImages.Items.Clear();
        ListViewItem firstItem = null;
        CALNETEC.Windows.Forms.ImageListStorePartition partition = this.SelectedPartition;
        if ( partition != null ) {
          ImageList smallList = null;
          foreach ( string key in new System.Collections.ArrayList(partition.Images.GetKeys()) ) {
            ImageList img = null;
            // Only the ImageList returned for the first key is attached to lvImages, and every
            // item's ImageIndex is applied against that list.
            int idx = CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImageIndex(partition.Name, key, out img);
            if ( smallList == null ) {
              smallList = img;
              this.lvImages.SmallImageList = img;
            }
            ListViewItem item = new System.Windows.Forms.ListViewItem(key);
            item.ImageIndex = idx;
            item.Tag = key;
            this.lvImages.Items.Add(item);
            if ( firstItem == null ) {
              firstItem = item;
            }
          }
        }
        // Reapplies the remembered key; if the new partition lacks it, the first key is selected
        // instead.
        this.SelectedKey = selectedKey;
        if ( this.SelectedKey == "" && firstItem != null ) {
          firstItem.Selected = true;
          // Assigned directly because the lvImages handler is suppressed while the counter is
          // raised.
          _selectedKey = firstItem.Tag as string;
        }
      }
      finally {
        _initializing--;
      }
    }

    #endregion

    #region "Event handling"

    /// <summary>
    /// When the user picks a partition, keys are reloaded, and the old key stays selected only if
    /// the new partition has it.
    /// </summary>
    private void lvPartitions_SelectedIndexChanged( object sender, EventArgs e ) {
      if ( _initializing <= 0 ) {
        if ( this.lvPartitions.SelectedItems.Count > 0 && this.lvPartitions.SelectedItems[0].Tag is CALNETEC.Windows.Forms.ImageListStorePartition ) {
          _selectedPartition = this.lvPartitions.SelectedItems[0].Tag as CALNETEC.Windows.Forms.ImageListStorePartition;
        }
        else {
          _selectedPartition = null;
        }
        this.RefreshKeys();
      }
    }

    private void btKeiner_Click( object sender, EventArgs e ) {
      // The button also carries DialogResult.OK, so the dialog closes with OK and callers read a
      // null SelectedPath.
      this.SelectedPath = null;
    }

    /// <summary>
    /// Deselecting leaves the key "", which makes SelectedPath null.
    /// </summary>
    private void lvImages_SelectedIndexChanged( object sender, EventArgs e ) {
      if ( _initializing <= 0 ) {
        if ( this.lvImages.SelectedItems.Count > 0 && this.lvImages.SelectedItems[0].Tag is string ) {
          _selectedKey = this.lvImages.SelectedItems[0].Tag as string;
        }
        else {
          _selectedKey = "";
        }
      }
    }

    #endregion
  }

}
