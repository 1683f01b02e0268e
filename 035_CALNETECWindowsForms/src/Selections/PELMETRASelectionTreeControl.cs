/*
 * Shows a selection tree as three linked views: a column of category labels, a large-icon list of
 * the chosen category's child nodes, and a details list below it that stays hidden while empty.
 * PELMETRAReadTree turns the tree's top-level nodes into labels and calls PerformClickAndSelect on
 * the first one. A label click records the category, clears the node and detail selection and
 * fills lvwNodes through ReadTreeNode. The details list is filled only by callers, through
 * PELMETRAFillDetailsList. Selection changes, clicks, Enter and double clicks update the shared
 * fields behind SelectedCategory, SelectedNode, SelectedDetail and CurrentSelected and raise the
 * matching Selected or Picked events, while icons are loaded once per key into two image lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Selections;

namespace CALNETEC.Windows.Forms.Selections
{
	/// <summary>
	/// Every event is kept in the inherited Events list under its own key object, so an event with
	/// no subscribers costs no delegate field.
	/// </summary>
	public class PELMETRASelectionTreeControl : PELMETRAUserControl, IE2KEventNotifier
	{
		/// <summary>
		/// Owns imageList32 and imageList16, which are created with it in InitializeComponent, so
		/// disposing it in Dispose releases both image lists.
		/// </summary>
		private IContainer components;
		private Panel panelBase;
		private ListView lvwNodes;
		private Splitter splitter1;
		private PELMETRASelectionListLabelsControl panelCategory;
		private Label lblInfo;
		private ImageList imageList32;
		private ImageList imageList16;
		private Panel panelTemplates;
		private ListView lvwDetails;
		private Splitter splitter2;
		private Label lbsTop;

		/// <summary>
		///  Erzeugt ein eigenes Control, mit welchem Selection-Trees angezeigt, gelesen und bearbeitet werden können.
		/// </summary>
		public PELMETRASelectionTreeControl()
		{
			// Must run first: the run-mode block below works on controls that only exist after
			// this call.
			InitializeComponent();
			
			// ------ Nicht im Designer
			if( CALNETECRunMode.Active )
			{
				panelCategory.AutoSelectLabel = true;
				// This subscription is the only path from a category label click to filling
				// lvwNodes and raising CategorySelected.
				panelCategory.ListLabelClicked += new PELMETRASelectionListLabelEventHandler(panelCategory_ListLabelClicked);
				// lvwNodes keeps the default ListView view and takes 32x32 icons, while lvwDetails
				// is set to View.Details in InitializeComponent and takes 16x16 icons.
				lvwNodes.LargeImageList = imageList32;
				lvwDetails.SmallImageList = imageList16;
				// ---------- Spalten einmalig initialisieren
				lvwNodes.Columns.Add("Text", 150);
				// The second column shows SubItems[1], which ReadTreeNode and
				// PELMETRAFillDetailsList always add and which the selection handlers also copy
				// into lblInfo.
				lvwNodes.Columns.Add("Beschreibung");
				lvwDetails.Columns.Add("Weitere", 150);
				lvwDetails.Columns.Add("Beschreibung");
			}
		}

		/// <summary>
		/// Gibt die verwendeten Ressourcen frei.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
				
		#region EventVerwaltung
		/// <summary>
		/// Key fields are matched to their events by name, not by where they stand; this one
		/// belongs to NodeSelected.
		/// </summary>
		private object _eventKeyNodeSelected = new object();
	
		[Category("PELMETRASelectionTreeControl")]
		public event PELMETRASelectionTreeNodeEventHandler NodePicked
		{
			// Raised by Enter in lvwNodes for the selected node, and by a left double click only
			// when that node has DoubleClickAvaliable set.
			add { Events.AddHandler(_eventKeyNodePicked, value); }
			remove { Events.RemoveHandler(_eventKeyNodePicked, value); }
		}

		/// <summary>
		/// Lets derived controls check whether anyone listens before building event arguments.
		/// </summary>
		protected Boolean IsHookedNodePicked()
		{
			return (Events[_eventKeyNodePicked] != null);
		}
 
		private void RaiseNodePicked(object ySender, PELMETRASelectionTreeNodeEventArgs yArgs)
		{
			// Events returns null for a key with no handlers, so the cast yields null and nothing
			// is invoked.
			PELMETRASelectionTreeNodeEventHandler myHandler = (PELMETRASelectionTreeNodeEventHandler)Events[_eventKeyNodePicked];
			if (myHandler != null)
			{ 
				myHandler(ySender, yArgs); 
			}
		}

		/// <summary>
		/// Key for CategorySelected.
		/// </summary>
		private object _eventKeyCategorySelected = new object();
	
		[Category("PELMETRASelectionTreeControl")]
		public event PELMETRASelectionTreeNodeEventHandler DetailPicked
		{
			add { Events.AddHandler(_eventKeyDetailPicked, value); }
			remove { Events.RemoveHandler(_eventKeyDetailPicked, value); }
		}

		protected Boolean IsHookedDetailPicked()
		{
			return (Events[_eventKeyDetailPicked] != null);
		}
 
		private void RaiseDetailPicked(object ySender, PELMETRASelectionTreeNodeEventArgs yArgs)
		{
			PELMETRASelectionTreeNodeEventHandler myHandler = (PELMETRASelectionTreeNodeEventHandler)Events[_eventKeyDetailPicked];
			if (myHandler != null)
			{ 
				myHandler(ySender, yArgs); 
			}
		}

		/// <summary>
		/// Key for NodePicked.
		/// </summary>
		private object _eventKeyNodePicked = new object();
	
		[Category("PELMETRASelectionTreeControl")]
		public event PELMETRASelectionTreeNodeEventHandler DetailSelected
		{
			add { Events.AddHandler(_eventKeyDetailSelected, value); }
			remove { Events.RemoveHandler(_eventKeyDetailSelected, value); }
		}

		protected Boolean IsHookedDetailSelected()
		{
			return (Events[_eventKeyDetailSelected] != null);
		}
 
		private void RaiseDetailSelected(object ySender, PELMETRASelectionTreeNodeEventArgs yArgs)
		{
			PELMETRASelectionTreeNodeEventHandler myHandler = (PELMETRASelectionTreeNodeEventHandler)Events[_eventKeyDetailSelected];
			if (myHandler != null)
			{ 
				myHandler(ySender, yArgs); 
			}
		}

		/// <summary>
		/// Key for DetailSelected.
		/// </summary>
		private object _eventKeyDetailSelected = new object();
	
		[Category("PELMETRASelectionTreeControl")]
		public event PELMETRASelectionTreeNodeEventHandler CategorySelected
		{
			add { Events.AddHandler(_eventKeyCategorySelected, value); }
			remove { Events.RemoveHandler(_eventKeyCategorySelected, value); }
		}

		protected Boolean IsHookedCategorySelected()
		{
			return (Events[_eventKeyCategorySelected] != null);
		}
 
		private void RaiseCategorySelected(object ySender, PELMETRASelectionTreeNodeEventArgs yArgs)
		{
			PELMETRASelectionTreeNodeEventHandler myHandler = (PELMETRASelectionTreeNodeEventHandler)Events[_eventKeyCategorySelected];
			if (myHandler != null)
			{ 
				myHandler(ySender, yArgs); 
			}
		}

		/// <summary>
		/// Key for DetailPicked.
		/// </summary>
		private object _eventKeyDetailPicked = new object();
	
		[Category("PELMETRASelectionTreeControl")]
		public event PELMETRASelectionTreeNodeEventHandler NodeSelected
		{				
			add { Events.AddHandler(_eventKeyNodeSelected, value); }
			remove { Events.RemoveHandler(_eventKeyNodeSelected, value); }
		}

		protected Boolean IsHookedNodeSelected()
		{
			return (Events[_eventKeyNodeSelected] != null);
		}
 
		private void RaiseNodeSelected(object ySender, PELMETRASelectionTreeNodeEventArgs yArgs)
		{
			PELMETRASelectionTreeNodeEventHandler myHandler = (PELMETRASelectionTreeNodeEventHandler)Events[_eventKeyNodeSelected];
			if (myHandler != null)
			{ 
				myHandler(ySender, yArgs); 
			}
		}

		private object _eventKeyPELMETRAEventOccurred = new Object();

		/// <summary>
		/// faked event for event propagation to the outside
		/// </summary>
		public event PELMETRANotificationEventHandler PELMETRAEventOccurred
		{
			add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
		}

		/// <summary>
		/// faked event for event propagation to the outside
		/// </summary>
		protected Boolean IsHookedPELMETRAEventOccurred()
		{
			return (Events[_eventKeyPELMETRAEventOccurred] != null);
		}

		private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
		{
			PELMETRANotificationEventHandler myHandler = (PELMETRANotificationEventHandler)Events[_eventKeyPELMETRAEventOccurred];
			if (myHandler != null)
			{ myHandler(ySender, yArgs); }
		}
		#endregion EventVerwaltung
		
		#region Properties

		private string _defaultImageKeyName = "";

		/// <summary>
		/// Name des Standard-Images für Nodes und Detailseinträge, falls kein Name im Image angegeben wurde.
		/// Dieser KeyName wird in Instanzen übernommen, welche mit dieser Instanz verbunden sind.
		/// </summary>
		
		[Browsable(true), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		DefaultValue(""),
		Category("PELMETRASelectionTreeControl")]
		public string DefaultImageKeyName
		{
			get { return _defaultImageKeyName; }
			// Read only when labels or list items are built, so changing it does not update
			// entries already shown.
			set { _defaultImageKeyName = value; }
		}

		private bool _categoryUseBigImages;

		/// <summary>
		/// Stellt ein, ob Large Images verwendet werden
		/// </summary>
		[ Browsable(true), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		DefaultValue(false),
		Category("PELMETRASelectionTreeControl")]
		public bool CategoryUseBigImages
		{
			get { return _categoryUseBigImages; }
			set 
			{  
				_categoryUseBigImages = value;
			}
		}

		/// <summary>
		/// Matches the 150-pixel width that InitializeComponent gives panelCategory.
		/// </summary>
		private int _categoryWidth = 150;				// kann sofort gesetzt werden, da lediglich ein Aussehensproperty
		/// <summary>
		/// Gibt die Breite der Zeile für die Kategorien an
		/// </summary>
		
		[Browsable(true), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
		DefaultValue(150),
		Category("PELMETRASelectionTreeControl")]
		public int CategoryWidth
		{
			get { return _categoryWidth; }
			set 
			{
				_categoryWidth = value;
				// Unlike the other properties, this one is applied to the layout at once.
				XShowCategoryWidth();
			}
		}
		/// <summary>
		/// Called from a non-UI thread, it re-enters itself on the UI thread through Invoke; there
		/// InvokeRequired is false and the width is set.
		/// </summary>
		private void XShowCategoryWidth()
		{
			if( this.InvokeRequired )
			{
				this.Invoke( new MethodInvoker( XShowCategoryWidth ) );
				return;
			}
			panelCategory.Width = _categoryWidth;
		}

		/// <summary>
		/// The selection fields are written only inside this control. A category change resets the
		/// node, detail and current selection to null together.
		/// </summary>
		private PELMETRASelectionTreeNode _selectedCategory;

		/// <summary>
		/// aktuell angezeigte Kategorie
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionTreeNode SelectedCategory
		{
			get { return _selectedCategory; }
			private set { _selectedCategory = value; }
		}

		private PELMETRASelectionTreeNode _selectedNode;

		/// <summary>
		/// aktuell selektierter Knoten
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionTreeNode SelectedNode
		{
			get { return _selectedNode; }
			private set { _selectedNode = value; }
		}

		private PELMETRASelectionTreeNode _selectedDetail;

		/// <summary>
		/// aktuell selektierter Detaileintrag
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionTreeNode SelectedDetail
		{
			get { return _selectedDetail; }
			private set { _selectedDetail = value; }
		}

		/// <summary>
		/// Holds whichever of node or detail was selected last: a node selection points it at the
		/// node, and a detail selection points it at the detail.
		/// </summary>
		private PELMETRASelectionTreeNode _currentSelected;

		/// <summary>
		/// aktuell selektierter Eintrag
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionTreeNode CurrentSelected
		{
			get { return _currentSelected; }
			private set { _currentSelected = value; }
		}


		/// <summary>
		/// Referenz auf internes Control
		/// </summary>
		[Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionListLabelsControl PanelCategory
		{
			get { return panelCategory; }
		}

		/// <summary>
		/// Referenz auf internes Control der Knoten
		/// </summary>
		[Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public ListView ListViewNodes
		{
			get { return lvwNodes; }
		}

		/// <summary>
		/// Referenz auf internes Control der Details
		/// </summary>
		[Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public ListView ListViewDetails
		{
			get { return lvwDetails; }
		}
		#endregion
		
		#region Kategoriezeile
		/// <summary>
		/// ListLabelClicked: Umschaltung in Kategorie
		/// </summary>
		private void panelCategory_ListLabelClicked(object sender, PELMETRASelectionListLabelEventArgs e)
		{
			// Cleared here so that, when the label carries no tree node, the node list is left
			// empty instead of showing the previous category.
			lvwNodes.Items.Clear();
			PELMETRASelectionListLabel myLabel = e.Label;
			PELMETRASelectionTreeNode myNode = null;

			if (myLabel != null)
			{
				// Label tags are the tree nodes handed to PELMETRAAddSelectionLabel in
				// PELMETRAReadTree; any other tag turns into null through the as cast.
				myNode = myLabel.Tag as PELMETRASelectionTreeNode;
			}

			if( myNode != null )
			{
				_selectedCategory = myNode;
				_selectedNode = null;
				_selectedDetail = null;
				_currentSelected = null;

				// ReadTreeNode selects the first child, so NodeSelected for that child can reach
				// subscribers before CategorySelected does. The details list keeps its items until
				// PELMETRAFillDetailsList runs again.
				ReadTreeNode(myNode, true);
				RaiseCategorySelected(this, new PELMETRASelectionTreeNodeEventArgs(myNode));
			}
			else
			{
				_selectedCategory = null;
				_selectedNode = null;
				_selectedDetail = null;
				_currentSelected = null;
				RaiseCategorySelected(this, new PELMETRASelectionTreeNodeEventArgs(null));
			}

			// Raised in both branches, so outside listeners hear about every label click, even one
			// without a category.
			RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlClick, ""));
		}

		/// <summary>
		/// Selektion einer Kategorie
		/// </summary>
		public void SelectCategoryByName(string yCategoryName, bool yReadNodes)
		{
			// markierungslistbox korrigieren
			PELMETRASelectionListLabel myLabel = panelCategory.SingleSelectLabelByName( yCategoryName);
			// With yReadNodes false, or no label of that name, only the label marking in
			// panelCategory changes; the node list and selection fields stay as they were.
			if (myLabel != null &  yReadNodes)
			{
				lvwNodes.Items.Clear();
				PELMETRASelectionTreeNode myNode = null;
				myNode = myLabel.Tag as PELMETRASelectionTreeNode;
				if(myNode != null)
				{
					_selectedCategory = myNode;
					_selectedNode = null;
					_selectedDetail = null;
					_currentSelected = null;

					// No focus is moved here, but selecting the first child in ReadTreeNode still
					// goes through lvwNodes_SelectedIndexChanged and updates SelectedNode.
					ReadTreeNode(myNode, false);
				}
				else
				{
					_selectedCategory = null;
					_selectedNode = null;
					_selectedDetail = null;
					_currentSelected = null;
				}
			}
		}

		/// <summary>
		/// Selektion eines Knotens anhand seines Namens
		/// </summary>
		public void SelectNodeByName(string yNodeName, bool yReadDetails)
		{
			// Matches the Name that ReadTreeNode copies from each tree node, and the first match
			// wins. Selecting it triggers lvwNodes_SelectedIndexChanged, which updates the
			// selection fields; with no match, nothing changes.
			foreach(ListViewItem myItem in lvwNodes.Items)
			{
				if( myItem.Name == yNodeName )
				{
					myItem.Selected = true;
					return;
				}
			}
		}

		/// <summary>
		/// Selektion eines Detaileintrags anhand seines Namens
		/// </summary>
		public void SelectDetailByName(string yDetailName)
		{
			// Selecting an item here changes selection state only if lvwDetails has focus, because
			// lvwDetails_SelectedIndexChanged ignores unfocused changes; otherwise SelectedDetail
			// keeps its old value until a click.
			foreach(ListViewItem myItem in lvwDetails.Items)
			{
				if( myItem.Name == yDetailName )
				{
					myItem.Selected = true;
					return;
				}
			}
		}
		#endregion
		
		#region Zeile der Blättereinträge
		private void lvwNodes_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so only a plain Enter matches; Enter picks the node even
			// when DoubleClickAvaliable is false.
			if( e.KeyData == Keys.Enter )
			{
				if( _selectedNode != null )
				{
					RaiseNodePicked(this, new PELMETRASelectionTreeNodeEventArgs(_selectedNode));
				}
			}
		}

		private void lvwNodes_MouseClick(object sender, MouseEventArgs e)
		{
			// beim unabsichtlichen Rechts-Klick gibt es nichts zu tun
			if( e.Button == MouseButtons.Right )
			{
				return;
			}
			
			// A click on an already selected item changes no selection, so this is the only
			// NodeSelected that such a click raises.
			if( _selectedNode != null )
			{
				RaiseNodeSelected(this, new PELMETRASelectionTreeNodeEventArgs(_selectedNode));
			}
		}

		private void lvwNodes_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// beim unabsichtlichen Rechts-Klick gibt es nichts zu tun
			if( e.Button == MouseButtons.Right )
			{
				return;
			}
			
			if( _selectedNode != null && _selectedNode.DoubleClickAvaliable )
			{
				RaiseNodePicked(this, new PELMETRASelectionTreeNodeEventArgs(_selectedNode));
			}
		}

		private void lvwNodes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// MultiSelect is false, so the count is 0 or 1; 0 occurs while an old item is
			// deselected before a new one is selected.
			if( lvwNodes.SelectedItems.Count == 1 )
			{
				lblInfo.Text = lvwNodes.SelectedItems[0].SubItems[1].Text;
				// Items added from outside through ListViewNodes may carry another tag, and the as
				// cast then leaves SelectedNode null.
				_selectedNode = lvwNodes.SelectedItems[0].Tag as PELMETRASelectionTreeNode;
				// Choosing another node drops the detail selection, but items already in
				// lvwDetails stay until PELMETRAFillDetailsList is called again.
				_selectedDetail = null;	// nur wenn ein gültiger Eintrag selektiert wird
				_currentSelected = _selectedNode;
			}
			else
			{	// weder selektierbarer Knoten noch Eintrag
				lblInfo.Text = "";
				_selectedNode = null;
				_selectedDetail = null;	// nur wenn ein gültiger Eintrag selektiert wird
				_currentSelected = null;
			}
			// Raised in both branches, so subscribers must expect a null node.
			RaiseNodeSelected(this, new PELMETRASelectionTreeNodeEventArgs(_selectedNode));
			RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlClick, ""));
		}
		#endregion
		
		#region Methoden
		/// <summary>
		/// füllt die Kategorien der obersten Ebene
		/// </summary>
		public void PELMETRAReadTree(PELMETRASelectionTree yTree)
		{
			// yTree must not be null, since the foreach below reads yTree.Nodes directly.
			panelCategory.E2XRemoveControlsAndDispose();    // Liste leeren
			
			foreach(PELMETRASelectionTreeNode myNode in yTree.Nodes)
			{
				// Only one fallback step here: an empty key takes DefaultImageKeyName, with no
				// parent key in between.
				string myImageKey = myNode.ImageKeyName == "" ? _defaultImageKeyName : myNode.ImageKeyName;
				panelCategory.PELMETRAAddSelectionLabel( myNode.Name, myNode.Text, myImageKey, myNode.Description, myNode);
			}

			// initiale Anzeige

			if( panelCategory.PELMETRAGetFirstSelectionLabel() != null )
			{
				panelCategory.PELMETRAGetFirstSelectionLabel().PerformClickAndSelect();
			}

		}
		
		/// <summary>
		/// Füllt den angegebenen Node als Grundlage für das Auffüllen des oberen Blätterbereichs.
		/// </summary>
		private void ReadTreeNode(PELMETRASelectionTreeNode yNode, bool yFocus)
		{
			lvwNodes.Items.Clear();
			foreach(PELMETRASelectionTreeNode myTreeNode in yNode.Nodes)
			{
				// Falls back in three steps: the child's key, then the parent's, then
				// DefaultImageKeyName. Example: child "" and parent "folder" give "folder"; both
				// "" give the default key.
				string myImageKey = myTreeNode.ImageKeyName == "" ? yNode.ImageKeyName : myTreeNode.ImageKeyName;
				if ( myImageKey == "" )
				{
					myImageKey = _defaultImageKeyName;
				}

				// Each key is loaded once and then reused from imageList32. When no image is
				// found, the item still carries the key and shows no icon.
				if( !imageList32.Images.ContainsKey(myImageKey) )
				{
					Image myImage = PELMETRAImageListStatifier.GetImage32x32(myImageKey);
					if(myImage != null )
					{	// nur Image aufnehmen, falls es existiert
						imageList32.Images.Add(myImageKey, myImage);
					}
				}
				ListViewItem myItem = new ListViewItem(myTreeNode.Text, myImageKey);
				// Name lets SelectNodeByName find the item, and Tag lets the selection handlers
				// get back to the tree node.
				myItem.Name = myTreeNode.Name;
				myItem.Tag = myTreeNode;
				// A subitem is always added, with the text used when the description is empty, so
				// SubItems[1] exists for lblInfo.
				if( myTreeNode.Description != "" )
				{
					myItem.SubItems.Add(myTreeNode.Description);
				}
				else
				{
					myItem.SubItems.Add(myTreeNode.Text);
				}
				lvwNodes.Items.Add(myItem);
			}
			if( lvwNodes.Items.Count > 0 )
			{
				// Runs lvwNodes_SelectedIndexChanged, so SelectedNode becomes the first child.
				// HideSelection is false, so the highlight shows even when yFocus is false and no
				// focus is moved.
				lvwNodes.Items[0].Selected = true;
				if( yFocus )
				{
					lvwNodes.Focus();
				}
			}
		}
		#endregion

		/// <summary>
		/// füllt die Detailsheets egal welcher behinhaltung
		/// </summary>
		public void PELMETRAFillDetailsList(IEnumerable<PELMETRASelectionTreeNode> yNodes, bool yFocus)
		{
			lvwDetails.Items.Clear();

			foreach(PELMETRASelectionTreeNode myTreeNode in yNodes )
			{ 
				// Same empty-key fallback as PELMETRAReadTree, with no parent step; 16x16 images
				// come from ImageListStatifier.GetEnsuredImage and are cached per key in
				// imageList16.
				string myImageKey = myTreeNode.ImageKeyName == "" ? _defaultImageKeyName : myTreeNode.ImageKeyName;
				if( !imageList16.Images.ContainsKey(myImageKey) )
				{
					Image myImage = ImageListStatifier.GetEnsuredImage(myImageKey);
					if(myImage != null )
					{	// nur Image aufnehmen, falls es existiert
						imageList16.Images.Add(myImageKey, myImage);
					}
				}
				ListViewItem myItem = new ListViewItem(myTreeNode.Text, myImageKey);
				myItem.Tag = myTreeNode;
				// Setzen des "Name"-Property, damit nicht nur anhand Text und Desc selektiert werden kann
				myItem.Name = myTreeNode.Name;
				if( myTreeNode.Description != "" )
				{
					myItem.SubItems.Add(myTreeNode.Description);
				}
				else
				{
					myItem.SubItems.Add(myTreeNode.Text);
				}
				lvwDetails.Items.Add(myItem);
			}
			if( lvwDetails.Items.Count > 0 )
			{
				lvwDetails.Visible = true;
				splitter2.Visible = true;
				// Child order in panelTemplates decides how the Fill-docked lvwNodes and the
				// Bottom-docked splitter2 and lvwDetails share the space once they become visible.
				panelTemplates.Controls.SetChildIndex(lvwDetails, 3);	// Korrektur
				// Selection is set before Focus is called; if the selection event runs at once,
				// its focus test sees whatever focus lvwDetails had before this call.
				lvwDetails.Items[0].Selected = true;
				if( yFocus )
				{
					lvwDetails.Focus();
				}
			}
			else
			{
				// Hiding both the list and its splitter lets lvwNodes fill the whole panel.
				// SelectedDetail is not reset here.
				splitter2.Visible = false;
				lvwDetails.Visible = false;
			}
		}
		

		#region Zeile der Detailangaben
		private void lvwDetails_KeyUp(object sender, KeyEventArgs e)
		{
			if( e.KeyData == Keys.Enter )
			{
				if( _selectedDetail != null )
				{
					// Uses the stored detail, which can differ from the visible highlight if the
					// selection last changed while lvwDetails had no focus.
					RaiseDetailPicked(this, new PELMETRASelectionTreeNodeEventArgs(_selectedDetail));
				}
			}
		}

		private void lvwDetails_MouseClick(object sender, MouseEventArgs e)
		{
			// beim unabsichtlichen Rechts-Klick gibt es nichts zu tun
			if( e.Button == MouseButtons.Right )
			{
				return;
			}
			
			// Unlike lvwDetails_SelectedIndexChanged, this reads the visible selection without a
			// focus test, so a click brings SelectedDetail up to date after an unfocused
			// programmatic selection.
			if( lvwDetails.SelectedItems.Count == 1 )
			{
				lblInfo.Text = lvwDetails.SelectedItems[0].SubItems[1].Text;
				_selectedDetail = lvwDetails.SelectedItems[0].Tag as PELMETRASelectionTreeNode;
				_currentSelected = _selectedDetail;
			}
			else
			{	// weder selektierbarer Knoten noch Eintrag
				lblInfo.Text = "";
				_selectedDetail = null;
				_currentSelected = null;
			}
			// Only a non-null detail is announced here, and no PELMETRAEventOccurred is raised;
			// one click that changes the selection can therefore raise DetailSelected twice, once
			// from the selection change and once from here.
			if( _selectedDetail != null )
			{
				RaiseDetailSelected(this, new PELMETRASelectionTreeNodeEventArgs(_selectedDetail));
			}
		}

		private void lvwDetails_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// beim unabsichtlichen Rechts-Klick gibt es nichts zu tun
			if( e.Button == MouseButtons.Right )
			{
				return;
			}
			
			if( _selectedDetail != null && _selectedDetail.DoubleClickAvaliable )
			{
				RaiseDetailPicked(this, new PELMETRASelectionTreeNodeEventArgs(_selectedDetail));
			}
		}

		private void lvwDetails_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting the first item in PELMETRAFillDetailsList also fires this event. Without focus,
			// that programmatic selection changes no state and raises nothing, so with yFocus
			// false, SelectedDetail stays unchanged until the user clicks.
			if( this.lvwDetails.Focused )
			{	// nur wenn der Control den Fokus hat, kann auch ein Knoteneintrag auf der Ebene angeklickt werden
				if( lvwDetails.SelectedItems.Count == 1 )
				{
					lblInfo.Text = lvwDetails.SelectedItems[0].SubItems[1].Text;
					_selectedDetail = lvwDetails.SelectedItems[0].Tag as PELMETRASelectionTreeNode;
					_currentSelected = _selectedDetail;
				}
				else
				{	// weder selektierbarer Knoten noch Eintrag
					lblInfo.Text = "";
					_selectedDetail = null;
					_currentSelected = null;
				}
				// Raised even when nothing is selected, so subscribers must expect a null detail
				// here.
				RaiseDetailSelected(this, new PELMETRASelectionTreeNodeEventArgs(_selectedDetail));
				RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlClick, ""));
			}
		}

		private void lvwDetails_SizeChanged(object sender, EventArgs e)
		{	// macht detailStaatenSpalte flexibel mit der Listenbreite
				ControlHelpers.ResizeLastListViewColumn(lvwDetails);
		}
		#endregion

		#region Zeile der Templates mit Blättereinträgen und Detaileinträgen
		private void panelTemplates_SizeChanged(object sender, EventArgs e)
		{	// ------ lvwDetails mit anteiligen 2/3 der gesamten Höhe im ListView füllen
			// hier wird die Size-Eigenschaft erst korrekt gesetzt
			if( lvwDetails != null )
			{
				// Gives the bottom-docked details list two thirds of the panel height, and
				// lvwNodes fills what is left. Example: 264 pixels gives 176 for lvwDetails and
				// 264 - 176 - 3 = 85 for lvwNodes after splitter2. Every resize resets any
				// splitter drag.
				lvwDetails.Height = panelTemplates.Height * 2 / 3;
			}
		}
		#endregion

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// panelBase fills the control. Inside it, the hidden top label, the bottom info label, the
		/// left category panel with splitter1, and panelTemplates are docked in turn.
		/// panelTemplates holds lvwNodes and the details list with splitter2, both of which start
		/// hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelBase = new Panel();
			this.panelTemplates = new Panel();
			this.lvwNodes = new ListView();
			this.splitter2 = new Splitter();
			this.lvwDetails = new ListView();
			this.splitter1 = new Splitter();
			this.panelCategory = new PELMETRASelectionListLabelsControl();
			this.lblInfo = new Label();
			this.lbsTop = new Label();
			this.imageList32 = new ImageList(this.components);
			this.imageList16 = new ImageList(this.components);
			this.panelBase.SuspendLayout();
			this.panelTemplates.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.BackColor = SystemColors.Window;
			this.panelBase.Controls.Add(this.panelTemplates);
			this.panelBase.Controls.Add(this.splitter1);
			this.panelBase.Controls.Add(this.panelCategory);
			this.panelBase.Controls.Add(this.lblInfo);
			this.panelBase.Controls.Add(this.lbsTop);
			this.panelBase.Dock = DockStyle.Fill;
			this.panelBase.Location = new Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new Padding(4);
			this.panelBase.Size = new Size(397, 313);
			this.panelBase.TabIndex = 3;
			// 
			// panelTemplates
			// 
			this.panelTemplates.Controls.Add(this.lvwNodes);
			this.panelTemplates.Controls.Add(this.splitter2);
			this.panelTemplates.Controls.Add(this.lvwDetails);
			this.panelTemplates.Dock = DockStyle.Fill;
			this.panelTemplates.Location = new Point(157, 22);
			this.panelTemplates.Name = "panelTemplates";
			this.panelTemplates.Size = new Size(236, 264);
			this.panelTemplates.TabIndex = 6;
			this.panelTemplates.SizeChanged += new EventHandler(this.panelTemplates_SizeChanged);
			// 
			// lvwNodes
			// 
			this.lvwNodes.Dock = DockStyle.Fill;
			this.lvwNodes.FullRowSelect = true;
			this.lvwNodes.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lvwNodes.HideSelection = false;
			this.lvwNodes.Location = new Point(0, 0);
			this.lvwNodes.MultiSelect = false;
			this.lvwNodes.Name = "lvwNodes";
			this.lvwNodes.Size = new Size(236, 119);
			this.lvwNodes.TabIndex = 3;
			this.lvwNodes.UseCompatibleStateImageBehavior = false;
			this.lvwNodes.SelectedIndexChanged += new EventHandler(this.lvwNodes_SelectedIndexChanged);
			this.lvwNodes.KeyUp += new KeyEventHandler(this.lvwNodes_KeyUp);
			this.lvwNodes.MouseClick += new MouseEventHandler(this.lvwNodes_MouseClick);
			this.lvwNodes.MouseDoubleClick += new MouseEventHandler(this.lvwNodes_MouseDoubleClick);
			// 
			// splitter2
			// 
			this.splitter2.Dock = DockStyle.Bottom;
			this.splitter2.Location = new Point(0, 119);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new Size(236, 3);
			this.splitter2.TabIndex = 8;
			this.splitter2.TabStop = false;
			this.splitter2.Visible = false;
			// 
			// lvwDetails
			// 
			this.lvwDetails.Dock = DockStyle.Bottom;
			this.lvwDetails.FullRowSelect = true;
			this.lvwDetails.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lvwDetails.HideSelection = false;
			this.lvwDetails.Location = new Point(0, 122);
			this.lvwDetails.MultiSelect = false;
			this.lvwDetails.Name = "lvwDetails";
			this.lvwDetails.Size = new Size(236, 142);
			this.lvwDetails.TabIndex = 4;
			this.lvwDetails.TileSize = new Size(168, 20);
			this.lvwDetails.UseCompatibleStateImageBehavior = false;
			this.lvwDetails.View = View.Details;
			this.lvwDetails.Visible = false;
			this.lvwDetails.SelectedIndexChanged += new EventHandler(this.lvwDetails_SelectedIndexChanged);
			this.lvwDetails.SizeChanged += new EventHandler(this.lvwDetails_SizeChanged);
			this.lvwDetails.KeyUp += new KeyEventHandler(this.lvwDetails_KeyUp);
			this.lvwDetails.MouseClick += new MouseEventHandler(this.lvwDetails_MouseClick);
			this.lvwDetails.MouseDoubleClick += new MouseEventHandler(this.lvwDetails_MouseDoubleClick);
			// 
			// splitter1
			// 
			this.splitter1.Location = new Point(154, 22);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new Size(3, 264);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// panelCategory
			// 
			this.panelCategory.BorderStyle = BorderStyle.FixedSingle;
			this.panelCategory.Dock = DockStyle.Left;
			this.panelCategory.Location = new Point(4, 22);
			this.panelCategory.Name = "lvwCategory";
			this.panelCategory.Size = new Size(150, 264);
			this.panelCategory.TabIndex = 1;
			// 
			// lblInfo
			// 
			this.lblInfo.Dock = DockStyle.Bottom;
			this.lblInfo.Location = new Point(4, 286);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new Size(389, 23);
			this.lblInfo.TabIndex = 4;
			this.lblInfo.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lbsTop
			// 
			this.lbsTop.Dock = DockStyle.Top;
			this.lbsTop.Location = new Point(4, 4);
			this.lbsTop.Name = "lbsTop";
			this.lbsTop.Padding = new Padding(1);
			this.lbsTop.Size = new Size(389, 18);
			this.lbsTop.TabIndex = 5;
			this.lbsTop.TextAlign = ContentAlignment.MiddleLeft;
			this.lbsTop.Visible = false;
			// 
			// imageList32
			// 
			this.imageList32.ColorDepth = ColorDepth.Depth24Bit;
			this.imageList32.ImageSize = new Size(32, 32);
			this.imageList32.TransparentColor = Color.Transparent;
			// 
			// imageList16
			// 
			this.imageList16.ColorDepth = ColorDepth.Depth24Bit;
			this.imageList16.ImageSize = new Size(16, 16);
			this.imageList16.TransparentColor = Color.Transparent;
			// 
			// PELMETRASelectionTreeControl
			// 
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRASelectionTreeControl";
			this.Size = new Size(397, 313);
			this.panelBase.ResumeLayout(false);
			this.panelTemplates.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
