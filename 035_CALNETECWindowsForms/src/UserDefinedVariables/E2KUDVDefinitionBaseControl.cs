/*
 * A base user control for the type-specific definition editors, split into a caption panel docked
 * left and a contents panel filling the rest, which derived controls populate. It holds no
 * definition of its own. Every access to _definition asks the parent form, cast to
 * PELMETRADialogEditUDVDefinition, for its current definition. In run mode it also creates the UDV
 * edit context menu and passes itself as host, so the menu can reach the definition through
 * CurrentDefinition.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVDefinitionBaseControl : PELMETRADataControl, IE2KUDVDefinitionBaseControl
    {
        #region IE2KUDVDefinitionBaseControl Member

        /// <summary>
        /// The null check lets a width be stored while no caption panel exists; otherwise the panel
        /// follows at once, so 150 makes the left column 150 pixels wide. The initial 114 is not
        /// pushed to the panel, whose designer width is 120, until this setter runs.
        /// </summary>
        public int CaptionWidth
        {
            get { return _captionWidth; }
            set
            {
                _captionWidth = value;
                if (panelCaption != null)
                {
                    panelCaption.Width = value;
                }
            }
        }
        private int _captionWidth = 114;



        #endregion
        #region Die Komponente 

        protected PELMETRAPanel panelCaption;
        protected PELMETRAPanel panelContents;

        #endregion
        #region protected  _definition
        /// <summary>
        /// Resolves the definition through the parent form on every access. It is
        /// null-dereferencing until the control sits on a PELMETRADialogEditUDVDefinition, so it
        /// must not be used during construction or in the designer.
        /// </summary>
        protected internal E2KUDVDefinitionBase _definition
        {
            get
            {
                return (this.ParentForm as PELMETRADialogEditUDVDefinition).CurrentDefinition;
            }
        }
        /// <summary>
        /// Exposes the same parent-form lookup through IE2KUDVDefinitionBaseControl, which is how
        /// the context menu reaches the definition, so the same placement requirement applies.
        /// </summary>
        public E2KUDVDefinitionBase CurrentDefinition
        {
            get { return _definition; }
        }
        #endregion
        #region Ctor - Dtor

        public E2KUDVDefinitionBaseControl()
        {
            InitializeComponent();
            // The menu is built only in run mode and is registered with the base's component
            // container; otherwise ctxUDVEditText stays null.
            if (CALNETECRunMode.Active)
            {
                ctxUDVEditText = new PELMETRAContextMenuUDVEditText(this, base._components);
            }
        }
        protected PELMETRAContextMenuUDVEditText ctxUDVEditText;


        #endregion




        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCaption = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.panelContents = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelCaption.Location = new System.Drawing.Point(0, 0);
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.Size = new System.Drawing.Size(120, 116);
            this.panelCaption.TabIndex = 0;
            // 
            // panelContents
            // 
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(120, 0);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(243, 116);
            this.panelContents.TabIndex = 1;
            // 
            // E2KUDVDefinitionBaseControl
            // 
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelCaption);
            this.Name = "E2KUDVDefinitionBaseControl";
            this.Size = new System.Drawing.Size(363, 116);
            this.ResumeLayout(false);

        }
        #endregion



    }
}
