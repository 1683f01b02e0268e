/*
 * Window whose PELMETRAColorListControl fills the form; in run mode it also gets the colors icon.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Colors
{
    public partial class PELMETRAFormKnownColorsList
        : CALNETEC.Windows.Forms.Dialogs.PELMETRADialogWithCloseBox
    {
        public PELMETRAFormKnownColorsList()
        {
            this.InitializeComponent();

            if (Common.CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.Colors);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The list is filled once the form is first shown, not in the constructor.
            lstColors.PELMETRARefreshList("OnShown");
        }
    }
}
