/*
 * Hosts a single tree view for one document tag section and exposes both the section and the tree
 * view. The section is fixed at construction. The tree view is built by the designer code run from
 * the private constructor.
 */
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TreeViews;


namespace CALNETEC.Windows.Forms.Controls.DocumentTags
{
	public partial class PELMETRADocumentTagSectionControl : PELMETRADataControl
	{
		#region private
		PELMETRADocumentTagSection _section;
		#endregion
		#region public Properties
		/// <summary>
		/// Hidden from the property grid and from designer serialization, since the value exists
		/// only at runtime.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRADocumentTagSection Section
		{
			get { return _section; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATreeView NODES
		{
			get { return tvwNodes; }
		}
		#endregion
		#region ctor
		/// <summary>
		/// Chains to the private constructor first, so the tree view exists before the section is
		/// stored.
		/// </summary>
		public PELMETRADocumentTagSectionControl(PELMETRADocumentTagSection ySection) : this()
		{
			_section = ySection;
		}
		private PELMETRADocumentTagSectionControl()
			: base()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}		
		#endregion
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
	}
}
