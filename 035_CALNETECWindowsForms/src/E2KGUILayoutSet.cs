/*
 * Builds the tree of look-and-feel settings for the Windows Forms UI, and loads it from XML or
 * saves it to XML. The root set and each nested set keep their values under string keys in the
 * inherited indexer, with typed properties that cast on read. Sets that declare a constructor fill
 * their slots with defaults by calling InitializeProperties from it. ReadFromXmlNode lets the base
 * read first, then walks the child elements and passes each one whose name matches a slot to that
 * slot's own ReadFromXmlNode. WriteToXmlNode lets the base write first, then emits one sub-element
 * per slot through XmlHelper, so the element names in the two methods must stay identical for a
 * round trip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Controls.Desktop;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Notifications;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Root of the layout tree: each public property is one UI area, whose settings are a nested
	/// set held under a string key in the inherited indexer.
	/// </summary>
	[Serializable()]
	public class E2KGUILayoutSet : E2KGUILayoutSetBase
	{
		/// <summary>
		/// Form layout kept in a private field rather than under an indexer key, so neither
		/// ReadFromXmlNode nor WriteToXmlNode of this class touches it; subclasses reach it through
		/// FORMSBASE.
		/// </summary>
		private PELMETRAFormLayoutSet _formsBase = new PELMETRAFormLayoutSet();

		protected PELMETRAFormLayoutSet FORMSBASE { get { return _formsBase; } set { _formsBase = value; } }
		/// <summary>
		/// Virtual so a subclass can report the name of its set; this class itself returns an empty
		/// string.
		/// </summary>
		public virtual string CurrentSetName()
		{ 
			return ""; 
		}

		/// <summary>
		/// InitializeProperties is virtual, so a subclass override runs from this call before the
		/// subclass's own constructor body does.
		/// </summary>
		public E2KGUILayoutSet()
		{
			this.InitializeProperties();
		}
		/// <summary>
		/// Replaces every slot, and _formsBase, with a fresh default instance, so a second call
		/// discards anything read from XML or assigned since. ReadFromXmlNode below only forwards
		/// child elements into these instances, so they must exist before a read; the constructor
		/// sees to that.
		/// </summary>
		public virtual void InitializeProperties()
		{
			_formsBase			= new PELMETRAFormLayoutSet();
			
			this.CommonColors	= new PELMETRACommonColorSet();
			this.MainForm		= new PELMETRAMainFormLayoutSet();
			this.Ribbon			= new PELMETRARibbonLayoutSet();
			this.SideBars		= new PELMETRASideBarLayoutSet();
            this.NavigationBar  = new PELMETRANavigationBarLayoutSet();
            this.TabbedMDI      = new PELMETRATabbedMDILayoutSet();


            this.EditForms = new PELMETRAEditFormLayoutSet();
			this.DialogForms = new PELMETRADialogFormLayoutSet();
			this.PopupForms = new PELMETRAPopupFormLayoutSet();
			this.ToolWindowForms = new PELMETRAToolWindowFormLayoutSet();

			this.ListViews		= new PELMETRAListViewLayoutSet();
			this.Menus			= new PELMETRAMenuLayoutSet();
			this.Dashboard		= new PELMETRADashboardLayoutSet();
			this.Wizards		= new PELMETRAWizardLayoutSet();
			this.Desktop        = new PELMETRADesktopLayoutSet();
			this.Notifications  = new PELMETRANotificationLayoutSet();
		}		


		/// <summary>
		/// Every typed property below follows one pattern. The key equals the property name, the
		/// getter casts what the indexer returns, and the setter stores the value under that key.
		/// Storing an object of another type under a key makes the getter's cast throw. The same
		/// strings serve as XML element names, so renaming a slot means changing the key, the read
		/// test and the write call together.
		/// </summary>
		public PELMETRACommonColorSet CommonColors
		{ 
			get => (PELMETRACommonColorSet) this["CommonColors"];
			set => this["CommonColors"] = value;
		}
		public PELMETRADashboardLayoutSet Dashboard
		{ 
			get => (PELMETRADashboardLayoutSet) this["Dashboard"];
			set => this["Dashboard"] = value;
		}
		
		public PELMETRAEditFormLayoutSet EditForms
		{ 
			get => (PELMETRAEditFormLayoutSet) this["EditForms"];
			set => this["EditForms"] = value;
		}
		public PELMETRADialogFormLayoutSet DialogForms
		{ 
			get => (PELMETRADialogFormLayoutSet) this["DialogForms"];
			set => this["DialogForms"] = value;
		}
		public PELMETRAPopupFormLayoutSet PopupForms
		{ 
			get => (PELMETRAPopupFormLayoutSet) this["PopupForms"];
			set => this["PopupForms"] = value;
		}
		public PELMETRAToolWindowFormLayoutSet ToolWindowForms
		{ 
			get => (PELMETRAToolWindowFormLayoutSet) this["ToolWindowForms"];
			set => this["ToolWindowForms"] = value;
		}
		
		public PELMETRAMainFormLayoutSet MainForm
		{ 
			get => (PELMETRAMainFormLayoutSet) this["MainForm"];
			set => this["MainForm"] = value;
		}
		public PELMETRARibbonLayoutSet Ribbon
		{ 
			get => (PELMETRARibbonLayoutSet) this["Ribbon"];
			set => this["Ribbon"] = value;
		}
		public PELMETRASideBarLayoutSet SideBars
		{ 
			get => (PELMETRASideBarLayoutSet) this["SideBars"];
			set => this["SideBars"] = value;
		}
        public PELMETRANavigationBarLayoutSet NavigationBar
        {
            get => (PELMETRANavigationBarLayoutSet)this["NavigationBar"];
            set => this["NavigationBar"] = value;
        }
        public PELMETRATabbedMDILayoutSet TabbedMDI
        {
            get => (PELMETRATabbedMDILayoutSet)this["TabbedMDI"];
            set => this["TabbedMDI"] = value;
        }

		public PELMETRAListViewLayoutSet ListViews
		{ 
			get => (PELMETRAListViewLayoutSet) this["ListViews"];
			set => this["ListViews"] = value;
		}
		public PELMETRAMenuLayoutSet Menus
		{ 
			get => (PELMETRAMenuLayoutSet) this["Menus"];
			set => this["Menus"] = value;
		}
		public PELMETRAWizardLayoutSet Wizards
		{ 
			get => (PELMETRAWizardLayoutSet) this["Wizards"];
			set => this["Wizards"] = value;
		}
		public PELMETRADesktopLayoutSet Desktop
		{
			get => (PELMETRADesktopLayoutSet) this["Desktop"];
			set => this["Desktop"] = value;
		}
        public PELMETRANotificationLayoutSet Notifications
        {
            get => (PELMETRANotificationLayoutSet)this["Notifications"];
            set => this["Notifications"] = value;
        }



		/// <summary>
		/// Lets the base read its own part first, then looks at each direct child element. Names
		/// are compared exactly and case-sensitively, each child is tested against every name, and
		/// a child that matches none is ignored. For example, children &lt;Menus/&gt;,
		/// &lt;menus/&gt; and &lt;Menus/&gt; in that order send the first and the third to
		/// Menus.ReadFromXmlNode in turn and skip the lowercase one. Slots with no element are left
		/// as they were.
		/// </summary>
		public override void ReadFromXmlNode(XmlNode yNode) 
		{
			base.ReadFromXmlNode(yNode);
			// Only direct children are examined here; deeper elements are left to the sub-set that
			// receives their parent.
			foreach (XmlNode childNode in yNode.ChildNodes)
			{
				if (childNode.Name == "CommonColors")		{ this.CommonColors.ReadFromXmlNode(childNode); }
				if (childNode.Name == "MainForm")			{ this.MainForm.ReadFromXmlNode(childNode); }
				if (childNode.Name == "Ribbon")				{ this.Ribbon.ReadFromXmlNode(childNode); }
				if (childNode.Name == "SideBars")			{ this.SideBars.ReadFromXmlNode(childNode); }
				if (childNode.Name == "NavigationBar")		{ this.NavigationBar.ReadFromXmlNode(childNode); }
                if (childNode.Name == "TabbedMDI")          { this.TabbedMDI.ReadFromXmlNode(childNode); }


                if (childNode.Name == "EditForms")			{ this.EditForms.ReadFromXmlNode(childNode); }
				if (childNode.Name == "DialogForms")		{ this.DialogForms.ReadFromXmlNode(childNode); }
				if (childNode.Name == "PopupForms")			{ this.PopupForms.ReadFromXmlNode(childNode); }
				if (childNode.Name == "ToolWindowForms")	{ this.ToolWindowForms.ReadFromXmlNode(childNode); }

				if (childNode.Name == "ListViews")			{ this.ListViews.ReadFromXmlNode(childNode); }
				if (childNode.Name == "Menus")				{ this.Menus.ReadFromXmlNode(childNode); }
				if (childNode.Name == "Dashboard")			{ this.Dashboard.ReadFromXmlNode(childNode); }
				if (childNode.Name == "Wizards")			{ this.Wizards.ReadFromXmlNode(childNode); }
				if (childNode.Name == "Desktop")			{ this.Desktop.ReadFromXmlNode(childNode); }
                if (childNode.Name == "Notifications")      { this.Notifications.ReadFromXmlNode(childNode); }
			}
		}
		/// <summary>
		/// Base content is written first, then one sub-element per slot in this fixed order.
		/// Reading does not depend on this order because it matches by name.
		/// </summary>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
		{
			base.WriteToXmlNode (yNode, yDocument);
			
			XmlHelper.WriteToSubNode(this.CommonColors	, "CommonColors"	, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.MainForm		, "MainForm"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.Ribbon		, "Ribbon"			, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.SideBars		, "SideBars"		, yNode, yDocument);
            XmlHelper.WriteToSubNode(this.NavigationBar, "NavigationBar", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.TabbedMDI, "TabbedMDI", yNode, yDocument);


            XmlHelper.WriteToSubNode(this.EditForms		, "EditForms"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.DialogForms	, "DialogForms"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.PopupForms	, "PopupForms"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.ToolWindowForms	, "ToolWindowForms"	, yNode, yDocument);

			XmlHelper.WriteToSubNode(this.ListViews		, "ListViews"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.Menus			, "Menus"			, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.Dashboard		, "Dashboard"		, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.Wizards		, "Wizards"			, yNode, yDocument);
			XmlHelper.WriteToSubNode(this.Desktop		, "Desktop"			, yNode, yDocument);
            XmlHelper.WriteToSubNode(this.Notifications , "Notifications"   , yNode, yDocument);
		}

		#region PELMETRACommonColorSet
		/// <summary>
		/// Colors shared across control kinds. ExpandableObjectConverter lets a property grid show
		/// this set as an expandable node with its properties as children.
		/// </summary>
		[Serializable()]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class PELMETRACommonColorSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			/// <summary>
			/// Order matters here: LabelsDark and LabelFlowPanels are built from Labels and
			/// LinkLabels, so those two must be assigned before them. The five-argument label color
			/// set takes pairs for the normal, mouse-over, mouse-down and selected states, followed
			/// by a border color, as the parameter names of the desktop item constructor below
			/// show.
			/// </summary>
			public void InitializeProperties()
			{
				this.Labels					= new PELMETRALabelColorSet(
					new PELMETRAColorPair(Color.Empty, Color.Transparent), new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption),
					new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption), new PELMETRAColorPair(Color.Empty, Color.Orange),
					Color.Gainsboro);
				// Needs Labels assigned first, since it is constructed from that instance.
				this.LabelsDark				= new PELMETRALabelColorSet(this.Labels);
				// Uses the four-pair overload, which takes no border color argument.
				this.LinkLabels				= new PELMETRALabelColorSet(
					new PELMETRAColorPair(Color.Blue, Color.Transparent), new PELMETRAColorPair(Color.Blue, Color.Transparent),
					new PELMETRAColorPair(Color.Red, Color.Transparent), new PELMETRAColorPair(Color.Blue, Color.Transparent));
				// The inner label color set repeats the arguments of Labels but is a separate new
				// object, so later changes to Labels do not reach it.
				this.LabelStrips			= new PELMETRALabelStripLayoutSet(
					new PELMETRAPanelColorSet(SystemColors.WindowText, SystemColors.Window, Color.Gainsboro),
					new PELMETRALabelColorSet(
					new PELMETRAColorPair(Color.Empty, Color.Transparent), new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption),
					new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption), new PELMETRAColorPair(Color.Empty, Color.Orange),
					Color.Gainsboro));
				// Takes the Labels and LinkLabels objects assigned above, with Labels passed
				// twice, plus its own panel colors and a gray color.
				this.LabelFlowPanels		= new PELMETRALabelFlowLayoutSet(
					new PELMETRAPanelColorSet(SystemColors.WindowText, SystemColors.Window, Color.Gainsboro), 
					this.Labels, this.LinkLabels, this.Labels, Color.Gray);
				this.CollapsibleGroups		 = new PELMETRACollapsibleGroupLayoutSet();
				// These two pairs have equal values but are constructed separately, so changing
				// one does not change the other.
				this.DropDownNothingSelectedColor	= new PELMETRAColorPair(Color.DarkGray, Color.Empty);
				this.TextboxPromptColor				= new PELMETRAColorPair(Color.DarkGray, Color.Empty);
				this.GradienPanelGradient	= new PELMETRAGradient(PELMETRAGradientDirection.None, SystemColors.GradientActiveCaption, SystemColors.ButtonHighlight);
				this.PreviewCaptionColor	= new PELMETRAColorPair(SystemColors.ActiveCaption, Color.Empty);
				this.PreviewGridlineColor	= new PELMETRAColorPair(SystemColors.GradientInactiveCaption, Color.Empty);
			}

			public PELMETRACommonColorSet()
			{
				this.InitializeProperties();
			}

			public PELMETRACollapsibleGroupLayoutSet CollapsibleGroups
			{ 
				get => (PELMETRACollapsibleGroupLayoutSet) this["CollapsibleGroups"];
				set => this["CollapsibleGroups"] = value;
			}
			
			public PELMETRAColorPair DropDownNothingSelectedColor
			{ 
				get => (PELMETRAColorPair) this["DropDownNothingSelectedColor"];
				set => this["DropDownNothingSelectedColor"] = value;
			}
			
			public PELMETRAColorPair TextboxPromptColor
			{ 
				get => (PELMETRAColorPair) this["TextboxPromptColor"];
				set => this["TextboxPromptColor"] = value; 
			}
			
			public PELMETRAGradient GradienPanelGradient
			{ 
				get => (PELMETRAGradient) this["GradienPanelGradient"];
				set => this["GradienPanelGradient"] = value; 
			}
			
			public PELMETRAColorPair PreviewCaptionColor
			{ 
				get => (PELMETRAColorPair) this["PreviewCaptionColor"];
				set => this["PreviewCaptionColor"] = value; 
			}
            
			public PELMETRAColorPair PreviewGridlineColor
			{ 
				get => (PELMETRAColorPair) this["PreviewGridlineColor"]; 
				set => this["PreviewGridlineColor"] = value; 
			}
			
			public PELMETRALabelColorSet Labels
			{ 
				get => (PELMETRALabelColorSet) this["Labels"];
				set => this["Labels"] = value; 
			}
			public PELMETRALabelColorSet LabelsDark
			{ 
				get => (PELMETRALabelColorSet) this["LabelsDark"];
				set => this["LabelsDark"] = value; 
			}
			public PELMETRALabelColorSet LinkLabels
			{ 
				get => (PELMETRALabelColorSet) this["LinkLabels"];
				set => this["LinkLabels"] = value; 
			}
			public PELMETRALabelStripLayoutSet LabelStrips
			{ 
				get => (PELMETRALabelStripLayoutSet) this["LabelStrips"];
				set => this["LabelStrips"] = value; 
			}
			public PELMETRALabelFlowLayoutSet LabelFlowPanels
			{ 
				get => (PELMETRALabelFlowLayoutSet) this["LabelFlowPanels"];
				set => this["LabelFlowPanels"] = value; 
			}

			/// <summary>
			/// The write order below differs from the order of these tests. That is harmless,
			/// because each child is looked up by its name.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "Labels")					{ this.Labels.ReadFromXmlNode(childNode); }
					if (childNode.Name == "LabelsDark")				{ this.LabelsDark.ReadFromXmlNode(childNode); }
					if (childNode.Name == "LinkLabels")				{ this.LinkLabels.ReadFromXmlNode(childNode); }
					if (childNode.Name == "LabelStrips")			{ this.LabelStrips.ReadFromXmlNode(childNode); }
					if (childNode.Name == "LabelFlowPanels")		{ this.LabelFlowPanels.ReadFromXmlNode(childNode); }
					if (childNode.Name == "CollapsibleGroups")		{ this.CollapsibleGroups.ReadFromXmlNode(childNode); }
	
					if (childNode.Name == "DropDownNothingSelectedColor")	{ this.DropDownNothingSelectedColor.ReadFromXmlNode(childNode); }	
					if (childNode.Name == "GradienPanelGradient")			{ this.GradienPanelGradient.ReadFromXmlNode(childNode); }	
					if (childNode.Name == "PreviewCaptionColor")			{ this.PreviewCaptionColor.ReadFromXmlNode(childNode); }	
					if (childNode.Name == "PreviewGridlineColor")			{ this.PreviewGridlineColor.ReadFromXmlNode(childNode); }	
					if (childNode.Name == "TextboxPromptColor")				{ this.TextboxPromptColor.ReadFromXmlNode(childNode); }	
				}
			}
			/// <summary>
			/// Writes the label sets first and the single pairs and the gradient after them; each
			/// element name equals the one ReadFromXmlNode tests for.
			/// </summary>
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.Labels				, "Labels"					, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.LabelsDark			, "LabelsDark"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.LinkLabels			, "LinkLabels"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.LabelStrips			, "LabelStrips"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.LabelFlowPanels		, "LabelFlowPanels"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.CollapsibleGroups		, "CollapsibleGroups"		, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.DropDownNothingSelectedColor, "DropDownNothingSelectedColor"		, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.GradienPanelGradient	, "GradienPanelGradient"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.PreviewCaptionColor	, "PreviewCaptionColor"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.PreviewGridlineColor	, "PreviewGridlineColor"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TextboxPromptColor	, "TextboxPromptColor"	, yNode, yDocument);
			}
		}

		#endregion

		#region PELMETRARibbonLayoutSet
		/// <summary>
		/// Ribbon layout: a font plus nested sets for the band, the file tab, the tab head, the tab
		/// bar, the tab groups and the two button kinds.
		/// </summary>
		[Serializable()]
		public class PELMETRARibbonLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				// Starts from PELMETRAFontInfo.Empty; the Font object is obtained through
				// FontOnDemandCached.
				this.FontInfo				= PELMETRAFontInfo.Empty;
				this.Band					= new PELMETRARibbonBandLayoutSet();
				this.FileTab				= new PELMETRARibbonFileTabLayoutSet();
				this.TabHead				= new PELMETRARibbonTabHeadLayoutSet();
				this.TabBar					= new PELMETRARibbonTabBarLayoutSet();
				this.TabGroup				= new PELMETRARibbonTabGroupLayoutSet();
				// Button and Dropdown share a type but get separate instances, so editing one
				// leaves the other unchanged.
				this.Button					= new PELMETRARibbonButtonLayoutSet();
				this.Dropdown				= new PELMETRARibbonButtonLayoutSet();
			}

			/// <summary>
			/// Asks the font cache of E2KGUIManager for a font on every access, using the current
			/// FontInfo. A FontInfo assigned later is therefore used on the next read of this
			/// property, with no reset needed.
			/// </summary>
			public Font FontOnDemandCached
			{ 
				get { return E2KGUIManager.FontCache.GetFont( this.FontInfo ); } 
			}

			public PELMETRARibbonLayoutSet()
			{
				this.InitializeProperties();
			}

			public PELMETRAFontInfo FontInfo
			{ 
				get => (PELMETRAFontInfo) this["FontInfo"];
				set => this["FontInfo"] = value;
			}
			
			public PELMETRARibbonBandLayoutSet Band
			{ 
				get => (PELMETRARibbonBandLayoutSet) this["Band"];
				set => this["Band"] = value;
			}
			public PELMETRARibbonFileTabLayoutSet FileTab
			{ 
				get => (PELMETRARibbonFileTabLayoutSet) this["FileTab"];
				set => this["FileTab"] = value;
			}
			public PELMETRARibbonTabHeadLayoutSet TabHead
			{ 
				get => (PELMETRARibbonTabHeadLayoutSet) this["TabHead"];
				set => this["TabHead"] = value;
			}
			public PELMETRARibbonTabBarLayoutSet TabBar
			{ 
				get => (PELMETRARibbonTabBarLayoutSet) this["TabBar"];
				set => this["TabBar"] = value;
			}
			public PELMETRARibbonTabGroupLayoutSet TabGroup
			{ 
				get => (PELMETRARibbonTabGroupLayoutSet) this["TabGroup"];
				set => this["TabGroup"] = value;
			}
			public PELMETRARibbonButtonLayoutSet Button
			{ 
				get => (PELMETRARibbonButtonLayoutSet) this["Button"]; 
				set => this["Button"] = value; 
			}
			public PELMETRARibbonButtonLayoutSet Dropdown
			{ 
				get => (PELMETRARibbonButtonLayoutSet) this["Dropdown"]; 
				set => this["Dropdown"] = value; 
			}
            
			/// <summary>
			/// Matching is by name, in document order, as in the root set; FontInfo is read first
			/// only if its element comes first.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "FontInfo")			{ this.FontInfo.ReadFromXmlNode(childNode); }

					if (childNode.Name == "Band")				{ this.Band.ReadFromXmlNode(childNode); }
					if (childNode.Name == "FileTab")			{ this.FileTab.ReadFromXmlNode(childNode); }
					
					if (childNode.Name == "TabBar")				{ this.TabBar.ReadFromXmlNode(childNode); }
					if (childNode.Name == "TabGroup")			{ this.TabGroup.ReadFromXmlNode(childNode); }
					if (childNode.Name == "TabHead")			{ this.TabHead.ReadFromXmlNode(childNode); }
					
					if (childNode.Name == "Button")				{ this.Button.ReadFromXmlNode(childNode); }
					if (childNode.Name == "Dropdown")			{ this.Dropdown.ReadFromXmlNode(childNode); }
				}
			}
			/// <summary>
			/// Writes FontInfo first, then the sub-sets. TabBar, TabGroup and TabHead go out in
			/// that order, which differs from their declaration order.
			/// </summary>
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.FontInfo			, "FontInfo"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.Band				, "Band"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.FileTab			, "FileTab"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabBar			, "TabBar"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabGroup			, "TabGroup"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabHead			, "TabHead"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.Button			, "Button"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.Dropdown			, "Dropdown"			, yNode, yDocument);
			}


			#region PELMETRARibbonBandLayoutSet
			/// <summary>
			/// Band settings are exactly those of the panel color set it extends; it declares no
			/// members of its own.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonBandLayoutSet : PELMETRAPanelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				public override void InitializeProperties()
				{
					base.InitializeProperties();
				}

				#region XML
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
					}
				}
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
				}
				#endregion
			}
			#endregion
            
			#region PELMETRARibbonTabHeadLayoutSet
			/// <summary>
			/// Tab head: panel colors plus one label color set named Labels.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonTabHeadLayoutSet : PELMETRAPanelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				/// <summary>
				/// Base first, so the inherited panel colors get their defaults before Labels is
				/// added.
				/// </summary>
				public override void InitializeProperties()
				{
					base.InitializeProperties();
					this.Labels				= new PELMETRALabelColorSet();
				}
			
				public PELMETRALabelColorSet Labels 
				{
					get => (PELMETRALabelColorSet) this["Labels"];
					set => this["Labels"] = value;
				}

				#region XML
				/// <summary>
				/// The base reads the panel colors; only a Labels child is handled here.
				/// </summary>
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
						if (childNode.Name == "Labels")		{ this.Labels.ReadFromXmlNode(childNode); }
					}
				}
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
					// This section writes through PELMETRAWriteToSubNode, while most sections here
					// use WriteToSubNode. Keep the helper unchanged when editing so the written
					// form stays the same.
					XmlHelper.PELMETRAWriteToSubNode(this.Labels		, "Labels"			, yNode, yDocument);
				}
				#endregion
			}
			#endregion
            
			#region PELMETRARibbonTabBarLayoutSet
			/// <summary>
			/// Tab bar settings are exactly those of the panel color set; it declares no members of
			/// its own.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonTabBarLayoutSet : PELMETRAPanelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				public override void InitializeProperties()
				{
					base.InitializeProperties();
				}

				#region XML
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
					}
				}
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
				}
				#endregion
			}
			#endregion
            
			#region PELMETRARibbonTabGroupLayoutSet
			/// <summary>
			/// Tab group: panel colors plus a Caption color pair that starts at
			/// PELMETRAColorPair.Empty.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonTabGroupLayoutSet : PELMETRAPanelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				public override void InitializeProperties()
				{
					base.InitializeProperties();
					this.Caption				= PELMETRAColorPair.Empty;
				}
			
				public PELMETRAColorPair Caption 
				{
					get => (PELMETRAColorPair) this["Caption"];
					set => this["Caption"] = value;
				}

				#region XML
				/// <summary>
				/// Besides the panel colors read by the base, only a Caption child is handled.
				/// </summary>
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
						if (childNode.Name == "Caption")		{ this.Caption.ReadFromXmlNode(childNode); }
					}
				}
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
					XmlHelper.WriteToSubNode(this.Caption		, "Caption"			, yNode, yDocument);
				}
				#endregion
			}
			#endregion
            
			#region PELMETRARibbonButtonLayoutSet
			/// <summary>
			/// Ribbon buttons use the label color set as it is, so they carry its state pairs and
			/// border color; reading and writing go straight to the base.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonButtonLayoutSet : PELMETRALabelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				public override void InitializeProperties()
				{
					base.InitializeProperties();
				}

				#region XML
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
				}
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
				}
				#endregion
			}
			#endregion
            
			#region PELMETRARibbonFileTabLayoutSet
			/// <summary>
			/// File tab: panel colors plus four nested sets, each created fresh in
			/// InitializeProperties after the base has set its defaults.
			/// </summary>
			[Serializable()]
			public class PELMETRARibbonFileTabLayoutSet : PELMETRAPanelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				public override void InitializeProperties()
				{
					base.InitializeProperties();
					this.FileLabel				= new PELMETRALabelColorSet();
					this.LabelBack				= new PELMETRALabelColorSet();
					this.MenuPanel				= new PELMETRAPanelColorSet();
					this.MenuLabels				= new PELMETRALabelColorSet();
				}
			
				public PELMETRALabelColorSet FileLabel 
				{
					get => (PELMETRALabelColorSet) this["FileLabel"];
					set => this["FileLabel"] = value;
				}
				[E2KGUILayoutSetCommentAttribute("Derzeit unbenutzt!")]public PELMETRALabelColorSet LabelBack 
				{
					get => (PELMETRALabelColorSet) this["LabelBack"];
					set => this["LabelBack"] = value;
				}
				public PELMETRAPanelColorSet MenuPanel 
				{
					get => (PELMETRAPanelColorSet) this["MenuPanel"];
					set => this["MenuPanel"] = value;
				}
				public PELMETRALabelColorSet MenuLabels 
				{
					get => (PELMETRALabelColorSet) this["MenuLabels"];
					set => this["MenuLabels"] = value;
				}

				#region XML
				/// <summary>
				/// Each of the four sub-sets reads its own element; a missing element leaves that
				/// sub-set at its defaults.
				/// </summary>
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
						if (childNode.Name == "FileLabel")	{ this.FileLabel.ReadFromXmlNode(childNode); }
						if (childNode.Name == "LabelBack")	{ this.LabelBack.ReadFromXmlNode(childNode); }
						if (childNode.Name == "MenuPanel")	{ this.MenuPanel.ReadFromXmlNode(childNode); }
						if (childNode.Name == "MenuLabels")	{ this.MenuLabels.ReadFromXmlNode(childNode); }
					}
				}
				/// <summary>
				/// As in the tab head, all four sub-sets are written through PELMETRAWriteToSubNode
				/// rather than WriteToSubNode. The element names must stay equal to those tested in
				/// ReadFromXmlNode.
				/// </summary>
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
					XmlHelper.PELMETRAWriteToSubNode(this.FileLabel	, "FileLabel"		, yNode, yDocument);					
					XmlHelper.PELMETRAWriteToSubNode(this.LabelBack	, "LabelBack"		, yNode, yDocument);
					XmlHelper.PELMETRAWriteToSubNode(this.MenuPanel	, "MenuPanel"		, yNode, yDocument);
					XmlHelper.PELMETRAWriteToSubNode(this.MenuLabels	, "MenuLabels"		, yNode, yDocument);
				}
				#endregion
			}
			#endregion
		}
		#endregion
	
		#region PELMETRAMenuLayoutSet
		/// <summary>
		/// Strip colors for menus, tool strips, tool strip panels and status strips. This class is
		/// also the base of PELMETRAMainFormLayoutSet, so changes here alter the main form slot's
		/// content and XML too.
		/// </summary>
		[Serializable()]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class PELMETRAMenuLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				// Three separate strip sets of one type; StatusStrips uses the label strip type
				// instead.
				this.MenuStrips						= new PELMETRAStripLayoutSet();
				this.ToolStrips						= new PELMETRAStripLayoutSet();
				this.ToolStripPanels				= new PELMETRAStripLayoutSet();
				this.StatusStrips					= new PELMETRALabelStripLayoutSet();
			}

			public PELMETRAMenuLayoutSet()
			{
				this.InitializeProperties();
			}

			public PELMETRAStripLayoutSet MenuStrips
			{ 
				get => (PELMETRAStripLayoutSet) this["MenuStrips"];
				set => this["MenuStrips"] = value; 
			}
			public PELMETRAStripLayoutSet ToolStrips
			{ 
				get => (PELMETRAStripLayoutSet) this["ToolStrips"];
				set => this["ToolStrips"] = value; 
			}
			public PELMETRAStripLayoutSet ToolStripPanels
			{ 
				get => (PELMETRAStripLayoutSet) this["ToolStripPanels"]; 
				set => this["ToolStripPanels"] = value; 
			}
			public PELMETRALabelStripLayoutSet StatusStrips
			{ 
				get => (PELMETRALabelStripLayoutSet) this["StatusStrips"]; 
				set => this["StatusStrips"] = value; 
			}

			/// <summary>
			/// Handles the four strip children after the base read; other names pass unnoticed.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "MenuStrips")			{ this.MenuStrips.ReadFromXmlNode(childNode); }
					if (childNode.Name == "ToolStrips")			{ this.ToolStrips.ReadFromXmlNode(childNode); }
					if (childNode.Name == "ToolStripPanels")	{ this.ToolStripPanels.ReadFromXmlNode(childNode); }
					if (childNode.Name == "StatusStrips")		{ this.StatusStrips.ReadFromXmlNode(childNode); }
				}
			}
			/// <summary>
			/// Element names match the keys and the read tests one to one.
			/// </summary>
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);

				XmlHelper.WriteToSubNode(this.MenuStrips			, "MenuStrips"		, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.ToolStrips			, "ToolStrips"		, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.ToolStripPanels		, "ToolStripPanels"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.StatusStrips			, "StatusStrips"	, yNode, yDocument);
			}
		}
		#endregion

		#region PELMETRAEditFormLayoutSet
		/// <summary>
		/// The four form kinds add nothing to PELMETRAFormLayoutSet. Distinct types let each slot
		/// of the root set be cast to its own type while sharing one layout shape.
		/// </summary>
		[Serializable()]
		public class PELMETRAEditFormLayoutSet : PELMETRAFormLayoutSet
		{ }
		#endregion

		#region PELMETRADialogFormLayoutSet
		[Serializable()]
		public class PELMETRADialogFormLayoutSet : PELMETRAFormLayoutSet
		{ }
		#endregion

		#region PELMETRAPopupFormLayoutSet
		[Serializable()]
		public class PELMETRAPopupFormLayoutSet : PELMETRAFormLayoutSet
		{ }
		#endregion
		#region PELMETRAToolWindowFormLayoutSet
		[Serializable()]
		public class PELMETRAToolWindowFormLayoutSet : PELMETRAFormLayoutSet
		{ }
		#endregion

		#region PELMETRAMainFormLayoutSet
		/// <summary>
		/// The main form layout has exactly the slots and XML of the menu layout, held as an
		/// instance separate from the root's Menus slot.
		/// </summary>
		[Serializable()]
		public class PELMETRAMainFormLayoutSet : PELMETRAMenuLayoutSet
		{ }
		#endregion

		#region PELMETRAWizardLayoutSet
		/// <summary>
		/// Wizard layout: two gradients for the header and the header separator, and a color pair
		/// for the footer.
		/// </summary>
		[Serializable()]
		public class PELMETRAWizardLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				this.HeaderPanel			= default(PELMETRAGradient);
				this.HeaderSeparator		= default(PELMETRAGradient);
				this.FooterPanel			= PELMETRAColorPair.Empty;
				
			}

			public PELMETRAWizardLayoutSet()
			{
				this.InitializeProperties();
			}

			public PELMETRAGradient HeaderPanel
			{ 
				get => (PELMETRAGradient) this["HeaderPanel"];
				set => this["HeaderPanel"] = value; 
			}
			public PELMETRAGradient HeaderSeparator
			{ 
				get => (PELMETRAGradient) this["HeaderSeparator"];
				set => this["HeaderSeparator"] = value; 
			}
			public PELMETRAColorPair FooterPanel
			{ 
				get => (PELMETRAColorPair) this["FooterPanel"];
				set => this["FooterPanel"] = value; 
			}
			
			/// <summary>
			/// Only HeaderPanel, HeaderSeparator and FooterPanel children are handled after the
			/// base read.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "HeaderPanel")		{ this.HeaderPanel.ReadFromXmlNode(childNode); }
					if (childNode.Name == "HeaderSeparator")	{ this.HeaderSeparator.ReadFromXmlNode(childNode); }
					if (childNode.Name == "FooterPanel")		{ this.FooterPanel.ReadFromXmlNode(childNode); }
				}
			}
			/// <summary>
			/// Writes the three slots in declaration order under their key names.
			/// </summary>
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.HeaderPanel				, "HeaderPanel"				, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.HeaderSeparator			, "HeaderSeparator"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.FooterPanel				, "FooterPanel"				, yNode, yDocument);
			}
		}
		#endregion
	
		#region PELMETRAListViewLayoutSet
		/// <summary>
		/// Item colors for list views by state: enabled, selected with focus, selected without
		/// focus, and mouse-over.
		/// </summary>
		[Serializable()]
		public class PELMETRAListViewLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				// Defaults follow the system palette: window colors for normal items, highlight
				// colors for a focused selection and the control color for an unfocused one.
				// MouseOver starts empty.
				this.Enabled						= new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Window);
				this.SelectedFocused				= new PELMETRAColorPair(SystemColors.HighlightText, SystemColors.Highlight);
				this.SelectedNoFocus				= new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Control);
				this.MouseOver						= PELMETRAColorPair.Empty;
			}

			public PELMETRAListViewLayoutSet()
			{
				this.InitializeProperties();
			}

			public PELMETRAColorPair Enabled
			{ 
				get => (PELMETRAColorPair) this["Enabled"];
				set => this["Enabled"] = value; 
			}
			public PELMETRAColorPair SelectedFocused
			{ 
				get => (PELMETRAColorPair) this["SelectedFocused"];
				set => this["SelectedFocused"] = value; 
			}
			public PELMETRAColorPair SelectedNoFocus
			{ 
				get => (PELMETRAColorPair) this["SelectedNoFocus"];
				set => this["SelectedNoFocus"] = value; 
			}
			public PELMETRAColorPair MouseOver
			{ 
				get => (PELMETRAColorPair) this["MouseOver"]; 
				set => this["MouseOver"] = value; 
			}

			/// <summary>
			/// Each of the four state pairs is read from the element of the same name.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "Enabled")			{ this.Enabled.ReadFromXmlNode(childNode); }
					if (childNode.Name == "SelectedFocused")	{ this.SelectedFocused.ReadFromXmlNode(childNode); }
					if (childNode.Name == "SelectedNoFocus")	{ this.SelectedNoFocus.ReadFromXmlNode(childNode); }
					if (childNode.Name == "MouseOver")			{ this.MouseOver.ReadFromXmlNode(childNode); }
				}
			}
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.Enabled				, "Enabled"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.SelectedFocused		, "SelectedFocused"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.SelectedNoFocus		, "SelectedNoFocus"	, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.MouseOver				, "MouseOver"		, yNode, yDocument);
			}
			
		}
		#endregion

		#region PELMETRATabbedMDILayoutSet
		/// <summary>
		/// Tabbed MDI layout: label colors for the tab labels and for their controls, and gradients
		/// for active and inactive tab groups.
		/// </summary>
		[Serializable()]
		public class PELMETRATabbedMDILayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				// The label sets start as new default instances; the two gradients start at their
				// type's default value.
				this.TabLabel                = new PELMETRALabelColorSet();
                this.TabLabelControls        = new PELMETRALabelColorSet();
                this.TabGroupActive          = default(PELMETRAGradient);
				this.TabGroupInActive        = default(PELMETRAGradient);
            }

			public PELMETRATabbedMDILayoutSet()
			{
				this.InitializeProperties();
			}

            public PELMETRALabelColorSet TabLabel
            {
                get => (PELMETRALabelColorSet)this["TabLabel"];
                set => this["TabLabel"] = value;
            }
            public PELMETRALabelColorSet TabLabelControls
            {
                get => (PELMETRALabelColorSet)this["TabLabelControls"];
                set => this["TabLabelControls"] = value;
            }
            public PELMETRAGradient TabGroupActive
            {
                get => (PELMETRAGradient)this["TabGroupActive"];
                set => this["TabGroupActive"] = value;
            }
            public PELMETRAGradient TabGroupInActive
			{ 
				get => (PELMETRAGradient) this["TabGroupInActive"];
				set => this["TabGroupInActive"] = value;
			}

			/// <summary>
			/// Handles the four children named after the slots, after the base read.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
                    if (childNode.Name == "TabLabel")              { this.TabLabel.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "TabLabelControls")      { this.TabLabelControls.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "TabGroupActive")        { this.TabGroupActive.ReadFromXmlNode(childNode); }
					if (childNode.Name == "TabGroupInActive")      { this.TabGroupInActive.ReadFromXmlNode(childNode); }
				}
			}
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabLabel				    , "TabLabel"			, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabLabelControls  	    , "TabLabelControls"    , yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabGroupActive		    , "TabGroupActive"		, yNode, yDocument);
				XmlHelper.WriteToSubNode(this.TabGroupInActive		    , "TabGroupInActive"	, yNode, yDocument);
			}
			
		}
        #endregion

        #region PELMETRANavigationBarLayoutSet
        /// <summary>
        /// Navigation bar layout: a small and a large font, panel colors for the bar and for the
        /// tab panel, and a label color set.
        /// </summary>
        [Serializable()]
        public class PELMETRANavigationBarLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
        {
            public void InitializeProperties()
            {
                // The default fonts use one face at sizes 9 and 12, both regular.
                this.SmallFont = new PELMETRAFontInfo("Calibri", 9, FontStyle.Regular);
                this.LargeFont = new PELMETRAFontInfo("Calibri", 12, FontStyle.Regular);
                this.Bar = new PELMETRAPanelColorSet();
                this.TabPanel = new PELMETRAPanelColorSet();
                this.Labels = new PELMETRALabelColorSet();
            }

            public PELMETRANavigationBarLayoutSet()
            {
                this.InitializeProperties();
            }
            
            public PELMETRAFontInfo SmallFont
            {
                get => (PELMETRAFontInfo)this["SmallFont"];
                set => this["SmallFont"] = value;
            }
            public PELMETRAFontInfo LargeFont
            {
                get => (PELMETRAFontInfo)this["LargeFont"];
                set => this["LargeFont"] = value;
            }
            public PELMETRAPanelColorSet Bar
            {
                get => (PELMETRAPanelColorSet)this["Bar"];
                set => this["Bar"] = value;
            }
            public PELMETRAPanelColorSet TabPanel
            {
                get => (PELMETRAPanelColorSet)this["TabPanel"];
                set => this["TabPanel"] = value;
            }
            public PELMETRALabelColorSet Labels
            {
                get => (PELMETRALabelColorSet)this["Labels"];
                set => this["Labels"] = value;
            }


            /// <summary>
            /// The fonts are read through their own ReadFromXmlNode, like the color sets.
            /// </summary>
            public override void ReadFromXmlNode(XmlNode yNode)
            {
                base.ReadFromXmlNode(yNode);
                foreach (XmlNode childNode in yNode.ChildNodes)
                {
                    if (childNode.Name == "Bar")                   { this.Bar.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "SmallFont")             { this.SmallFont.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "LargeFont")             { this.LargeFont.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "TabPanel")              { this.TabPanel.ReadFromXmlNode(childNode); }
                    if (childNode.Name == "Labels")				   { this.Labels.ReadFromXmlNode(childNode); }
                }
            }
            /// <summary>
            /// The element order here differs from the declaration order. The read side matches by
            /// name, so only the names must stay in step.
            /// </summary>
            public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                base.WriteToXmlNode(yNode, yDocument);
                XmlHelper.WriteToSubNode(this.Bar               , "Bar"                 , yNode, yDocument);
                XmlHelper.WriteToSubNode(this.SmallFont         , "SmallFont"           , yNode, yDocument);
                XmlHelper.WriteToSubNode(this.LargeFont         , "LargeFont"           , yNode, yDocument);
                XmlHelper.WriteToSubNode(this.TabPanel          , "TabPanel"            , yNode, yDocument);
                XmlHelper.WriteToSubNode(this.Labels			, "Labels"				, yNode, yDocument);
            }

        }
        #endregion

        #region PELMETRADesktopLayoutSet
        /// <summary>
        /// Desktop layout with one nested set for the desktop tiles.
        /// </summary>
        [Serializable()]
		public class PELMETRADesktopLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
		{
			public void InitializeProperties()
			{
				this.DesktopItem					= new PELMETRADesktopItemLayoutSet();
			}

			public PELMETRADesktopLayoutSet()
			{
				this.InitializeProperties();
			}
			
			public PELMETRADesktopItemLayoutSet DesktopItem
			{ 
				get => (PELMETRADesktopItemLayoutSet) this["DesktopItem"];
				set => this["DesktopItem"] = value; 
			}

			/// <summary>
			/// Only a DesktopItem child is handled after the base read.
			/// </summary>
			public override void ReadFromXmlNode(XmlNode yNode) 
			{
				base.ReadFromXmlNode(yNode);
				foreach (XmlNode childNode in yNode.ChildNodes)
				{
					if (childNode.Name == "DesktopItem")	{ this.DesktopItem.ReadFromXmlNode(childNode); }
				}
			}
			public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
			{
				base.WriteToXmlNode (yNode, yDocument);
				XmlHelper.WriteToSubNode(this.DesktopItem			, "DesktopItem"		, yNode, yDocument);
			}


			#region PELMETRADesktopItemLayoutSet
			/// <summary>
			/// Tile colors: the inherited label states and border, plus a selected-and-hovered pair
			/// and a label set for the hot spot. ApplyToDesktopItem pushes the colors onto a tile.
			/// </summary>
			[Serializable()]
			public class PELMETRADesktopItemLayoutSet : PELMETRALabelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
			{
				/// <summary>
				/// The base defaults its state pairs first; SelectedOver then starts empty, and
				/// LabelHotSpot starts as a new default set.
				/// </summary>
				public override void InitializeProperties()
				{
					base.InitializeProperties();
					this.SelectedOver					= PELMETRAColorPair.Empty;
					this.LabelHotSpot					= new PELMETRALabelColorSet();
				}
				/// <summary>
				/// Calls InitializeProperties explicitly, so the extra slots get their defaults.
				/// </summary>
				public PELMETRADesktopItemLayoutSet()
				{
					this.InitializeProperties();
				}
				/// <summary>
				/// Passes the normal, over, down and selected pairs and the border color to the
				/// base, then stores the extra selected-over pair itself.
				/// </summary>
				public PELMETRADesktopItemLayoutSet(PELMETRAColorPair yNormal, PELMETRAColorPair yOver, PELMETRAColorPair yDown, PELMETRAColorPair ySelected, PELMETRAColorPair ySelectedOver, Color yBorders) : base(yNormal, yOver, yDown, ySelected, yBorders)
				{
					this.SelectedOver					= ySelectedOver;
				}
            
				/// <summary>
				/// Copies six colors onto the tile, one property each: the four inherited state
				/// pairs, SelectedOver and the border. A null tile is ignored, and LabelHotSpot is
				/// not applied by this method.
				/// </summary>
				public void ApplyToDesktopItem(PELMETRADesktopTileItem yItem)
				{
					if (yItem != null)
					{
						yItem.NormalColor					= this.Normal;
						yItem.MouseOverColor				= this.MouseOver;
						yItem.MouseDownColor				= this.MouseDown;
						yItem.SelectedColor					= this.Selected;
						yItem.SelectedOverColor				= this.SelectedOver;
						yItem.BorderColor					= this.Borders;
					}
				}

				public PELMETRAColorPair SelectedOver
				{ 
					get => (PELMETRAColorPair) this["SelectedOver"];
					set => this["SelectedOver"] = value; 
				}
				public PELMETRALabelColorSet LabelHotSpot
				{ 
					get => (PELMETRALabelColorSet) this["LabelHotSpot"];
					set => this["LabelHotSpot"] = value; 
				}

				#region XML
				/// <summary>
				/// The base reads the inherited state pairs and border; this method adds the
				/// SelectedOver and LabelHotSpot children.
				/// </summary>
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
						if (childNode.Name == "SelectedOver")			{ this.SelectedOver.ReadFromXmlNode(childNode); }
						if (childNode.Name == "LabelHotSpot")			{ this.LabelHotSpot.ReadFromXmlNode(childNode); }
					}
				}
				/// <summary>
				/// Base content first, then the two extra slots, under the same names the read side
				/// tests.
				/// </summary>
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
					XmlHelper.WriteToSubNode(this.SelectedOver				, "SelectedOver"			, yNode, yDocument);
					XmlHelper.WriteToSubNode(this.LabelHotSpot				, "LabelHotSpot"			, yNode, yDocument);
				}
				#endregion
			}
			#endregion
		}
		#endregion

        #region PELMETRANotificationLayoutSet
        /// <summary>
        /// Notification layout with one nested set for notification list items; its structure
        /// mirrors the desktop layout.
        /// </summary>
        [Serializable()]
        public class PELMETRANotificationLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
        {
            public void InitializeProperties()
            {
                this.NotificationItem = new PELMETRANotificationItemLayoutSet();
            }

            public PELMETRANotificationLayoutSet()
            {
                this.InitializeProperties();
            }

            public PELMETRANotificationItemLayoutSet NotificationItem
            {
                get => (PELMETRANotificationItemLayoutSet)this["NotificationItem"];
                set => this["NotificationItem"] = value;
            }

            /// <summary>
            /// Only a NotificationItem child is handled after the base read.
            /// </summary>
            public override void ReadFromXmlNode(XmlNode yNode)
            {
                base.ReadFromXmlNode(yNode);
                foreach (XmlNode childNode in yNode.ChildNodes)
                {
                    if (childNode.Name == "NotificationItem") { this.NotificationItem.ReadFromXmlNode(childNode); }
                }
            }
            public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                base.WriteToXmlNode(yNode, yDocument);
                XmlHelper.WriteToSubNode(this.NotificationItem            , "NotificationItem"		, yNode, yDocument);
            }

            #region PELMETRANotificationItemLayoutSet
            /// <summary>
            /// Item colors for notification list entries, built the same way as the desktop tile
            /// set: the inherited label states and border, plus SelectedOver and LabelHotSpot.
            /// </summary>
            [Serializable()]
            public class PELMETRANotificationItemLayoutSet : PELMETRALabelColorSet, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
            {
                public override void InitializeProperties()
                {
                    base.InitializeProperties();
                    this.SelectedOver = PELMETRAColorPair.Empty;
                    this.LabelHotSpot = new PELMETRALabelColorSet();
                }
                /// <summary>
                /// Calls InitializeProperties explicitly, so SelectedOver and LabelHotSpot get
                /// their defaults.
                /// </summary>
                public PELMETRANotificationItemLayoutSet()
                {
                    this.InitializeProperties();
                }
                /// <summary>
                /// Hands the four state pairs and the border color to the base, then keeps the
                /// selected-over pair itself.
                /// </summary>
                public PELMETRANotificationItemLayoutSet(PELMETRAColorPair yNormal, PELMETRAColorPair yOver, PELMETRAColorPair yDown, PELMETRAColorPair ySelected, PELMETRAColorPair ySelectedOver, Color yBorders) : base(yNormal, yOver, yDown, ySelected, yBorders)
                {
                    this.SelectedOver = ySelectedOver;
                }

                /// <summary>
                /// Copies the four inherited state pairs, SelectedOver and the border onto the list
                /// item; a null item is ignored, and LabelHotSpot is not applied.
                /// </summary>
                public void ApplyToNotificationItem(PELMETRANotificationListItem yItem)
                {
                    if (yItem != null)
                    {
                        yItem.NormalColor					= this.Normal;
						yItem.MouseOverColor				= this.MouseOver;
						yItem.MouseDownColor				= this.MouseDown;
						yItem.SelectedColor					= this.Selected;
						yItem.SelectedOverColor				= this.SelectedOver;
						yItem.BorderColor					= this.Borders;
					}
				}

				public PELMETRAColorPair SelectedOver
				{ 
					get => (PELMETRAColorPair) this["SelectedOver"];
					set => this["SelectedOver"] = value; 
				}
				public PELMETRALabelColorSet LabelHotSpot
				{ 
					get => (PELMETRALabelColorSet) this["LabelHotSpot"];
					set => this["LabelHotSpot"] = value; 
				}

				#region XML
				/// <summary>
				/// After the base read, only the SelectedOver and LabelHotSpot children are handled
				/// here.
				/// </summary>
				public override void ReadFromXmlNode(XmlNode yNode) 
				{
					base.ReadFromXmlNode(yNode);
					foreach (XmlNode childNode in yNode.ChildNodes)
					{
						if (childNode.Name == "SelectedOver")			{ this.SelectedOver.ReadFromXmlNode(childNode); }
						if (childNode.Name == "LabelHotSpot")			{ this.LabelHotSpot.ReadFromXmlNode(childNode); }
					}
				}
				/// <summary>
				/// Writes the two extra slots after the base content, using the names the read side
				/// expects.
				/// </summary>
				public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) 
				{
					base.WriteToXmlNode (yNode, yDocument);
					XmlHelper.WriteToSubNode(this.SelectedOver				, "SelectedOver"			, yNode, yDocument);
					XmlHelper.WriteToSubNode(this.LabelHotSpot				, "LabelHotSpot"			, yNode, yDocument);
				}
				#endregion
			}
			#endregion
		}
		#endregion
	}
}
