/*
 * A user control that shows document tags as a two-level tree in an inner list control. There is
 * one parent node per distinct tag path, with the tags of that path as its children. The lists
 * come either from a tag context, rebuilt first when dirty, or directly through
 * SetDocumentTaglist. Every replacement of the lists ends in RefreshList, which clears and
 * rebuilds the whole tree. The multi drop-down interface is met by forwarding activation and hover
 * selection to the inner list view.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Documents;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	public class PELMETRADocumentTagTreeListSelectionControl : PELMETRAUserControl, IE2KMultiDropDownListControl
	{
		private PELMETRADocumentTagContext _tagContext = null;

		private System.ComponentModel.IContainer components = null;
		private PELMETRADocumentTagListControl ctlListe;

		private List<PELMETRADocumentTagDescriptor> _descriptorList = new List<PELMETRADocumentTagDescriptor>();
		private List<PELMETRADocumentTagSection> _sectionList = new List<PELMETRADocumentTagSection>();

		/// <summary>
		/// Maps a tag path to its parent node; rebuilt on each refresh and used to gather tags of
		/// the same path.
		/// </summary>
		private HashtableEx<string, PELMETRADocumentTagListViewItem> _htxItemByPath = new HashtableEx<string, PELMETRADocumentTagListViewItem>();
		/// <summary>
		/// Maps a section name to its section; used only to choose a parent node's icon.
		/// </summary>
		private HashtableEx<string, PELMETRADocumentTagSection> _htxSectionsByName = new HashtableEx<string, PELMETRADocumentTagSection>();

		#region IE2KDropDownListControl
		//--------------------------------------------------------------
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		bool IE2KMultiDropDownListControl.SelectWithSingleClick
		{
			get 
			{
				// False maps to Standard activation, so reading back gives true only for OneClick.
				return ctlListe.ListView.Activation == ItemActivation.OneClick;
			}
            set 
			{
				ctlListe.ListView.Activation = value ? ItemActivation.OneClick: ItemActivation.Standard;
			}
		}

		//--------------------------------------------------------------
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		bool IE2KMultiDropDownListControl.HoverSelection
		{
			get 
			{
				return ctlListe.ListView.HoverSelection;
			}
            set 
			{
				ctlListe.ListView.HoverSelection = value;
			}
		}
		#endregion

        //--------------------------------------------------------------
        public void PELMETRASetDocumentTagContext(PELMETRADocumentTagContext yTagContext)
		{
			_tagContext = yTagContext;
			// A null context is stored but the list is not touched, so the previous entries stay
			// shown.
			if (_tagContext != null)
			{
				// A dirty context rebuilds its sections and descriptors before they are read, so
				// the tree reflects its current state.
				if (_tagContext.IsDirty)
				{
					_tagContext.PELMETRASetupTagSectionsAndDescriptors();
				}

				SetDocumentTaglist(_tagContext._tagSectionList,
								   _tagContext._tagDescriptorList);
			}
		}

        //--------------------------------------------------------------
        internal void SetDocumentTaglist(IEnumerable<PELMETRADocumentTagSection> ySections,
										IEnumerable<PELMETRADocumentTagDescriptor> yTags)
		{
			// Copies the sequences, so later changes to the caller's collections do not reach the
			// control until the next call.
			_sectionList = new List<PELMETRADocumentTagSection>(ySections);
			_descriptorList = new List<PELMETRADocumentTagDescriptor>(yTags);
			RefreshList();
		}

        //--------------------------------------------------------------
        public PELMETRADocumentTagTreeListSelectionControl(PELMETRADocumentTagContext yTagContext)
            : this()
        {
            PELMETRASetDocumentTagContext(yTagContext);
        }
        
        //--------------------------------------------------------------
        public PELMETRADocumentTagTreeListSelectionControl(PELMETRADocumentEditControl yParent)
            : this(yParent.PELMETRADocumentTagContext)
        {
        }

        //--------------------------------------------------------------
        public PELMETRADocumentTagTreeListSelectionControl()
		{
			InitializeComponent();

			if (CALNETECRunMode.Active)
			{
				// The tree style is set only in run mode.
				ctlListe.ListStyle = PELMETRAListViewStyle.TreeListView;
			}
		}

		//--------------------------------------------------------------
		//    Bilde Baum:  Tree der Tag-Knoten, gruppiert nach Pfad
		//--------------------------------------------------------------
		private void RefreshList()
		{
			ctlListe.PELMETRAClearList();

			var itemsToAdd = new List<PELMETRADocumentTagListViewItem>();

			_htxSectionsByName.Clear();
			_htxItemByPath.Clear();

			foreach (var section in _sectionList)
			{
				// With duplicate section names the later section wins.
				_htxSectionsByName[section.Name] = section;
			}

			foreach (var tag in _descriptorList)
			{
				// The first tag of a path creates its parent node. Later tags of that path are
				// attached under it. For example, tags A and B with path "P" and C with path "Q"
				// give two roots: one holding A and B, the other holding C.
				if (_htxItemByPath.ContainsKey(tag.Path))
				{
					_htxItemByPath[tag.Path].ItemAdd(new PELMETRADocumentTagListViewItem(tag));	// tag to parent
				}
				else
				{
					// The parent's icon comes from the section of the first tag seen for that
					// path, or the general tags image if that section is unknown. Its name is that
					// first tag's LeafName.
					var imageKey = PELMETRAImageNames.TEXT.Tags;
					if (_htxSectionsByName.ContainsKey(tag.SectionName))
					{
						imageKey = _htxSectionsByName[tag.SectionName].ImageKeyName;
					}

					var item = new PELMETRADocumentTagListViewItem(new PELMETRADocumentTagSection(tag.LeafName, "", imageKey, ""));
					_htxItemByPath[tag.Path] = item; // wird Parenttag werden
					itemsToAdd.Add(item);				// parent to root
					item.ItemAdd(new PELMETRADocumentTagListViewItem(tag));	// tag to parent
				}
			}

			// Only parent nodes are added at root, in one bulk call; the tags reach the list
			// through their parents.
			ctlListe.PELMETRABulkAddItems(itemsToAdd);
		}

		//--------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//--------------------------------------------------------------
		private void InitializeComponent()
		{
			this.ctlListe = new PELMETRADocumentTagListControl();
			this.SuspendLayout();
			// 
			// ctlListe
			// 
			this.ctlListe.Location = new System.Drawing.Point(141, 58);
			this.ctlListe.Name = "ctlListe";
			this.ctlListe.Size = new System.Drawing.Size(200, 100);
			this.ctlListe.TabIndex = 0;
			// 
			// PELMETRADocumentTagTreeListSelectionControl
			// 
			this.Controls.Add(this.ctlListe);
			this.Name = "PELMETRADocumentTagTreeSelectionControl";
			this.Size = new System.Drawing.Size(664, 409);
			this.ResumeLayout(false);
		}
	}
}
