/*
 * A button with a drop-down menu of flags. Setting ItemText or ClearFlagStyle rebuilds the menu.
 * The rebuild disposes the previous menu and runs only while CALNETECRunMode.Active is set.
 * EndInit rebuilds again after designer initialization. After each rebuild the item named "NOFLAG"
 * becomes the default. Choosing the item named "CLEARFLAG" makes "NOFLAG" the default instead of
 * that item. The ShouldSerialize and Reset pairs follow the Windows Forms designer naming
 * convention, so only values that differ from the virtual defaults are written into designer code.
 */
using System;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Flags
{
	public class PELMETRAFlagMenuButton : PELMETRAButtonWithMenu, ISupportInitialize
	{
        string _itemText = "";
		PELMETRAFlagMenuItem _menu;
		PELMETRAFlagMenuStyle _clearFlagStyle;
                
        /// <summary>
        /// Virtual, so a subclass can change the default text; ShouldSerializeItemText and
        /// ResetItemText compare against it.
        /// </summary>
        protected virtual String GetDefaultItemText()
        {
            return "";
        }

        protected virtual PELMETRAFlagMenuStyle GetDefaultClearFlagStyle()
        {
            return PELMETRAFlagMenuStyle.Clear;
        }

        protected override bool GetDefaultDropDownOnButtonClick()
        {
            return true;
        }

        protected override bool GetDefaultSetDefaultItemOnMenuClick()
        {
            return true;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAFlagMenuButton")]
        public string ItemText
        {
            get
            {
                return _itemText;
            }
            set
            {
                _itemText = value;
                EnsurePopupMenu();
            }
        }
		
		private bool ShouldSerializeItemText()
		{
            return (ItemText != GetDefaultItemText() );
		}

		private void ResetItemText()
        {
            ItemText = GetDefaultItemText();
		}

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAFlagMenuButton")]
        public PELMETRAFlagMenuStyle ClearFlagStyle
        {
            get
            {
                return _clearFlagStyle;
            }
            set
            {
                _clearFlagStyle = value;
                EnsurePopupMenu();
            }
        }
		
		private bool ShouldSerializeClearFlagStyle()
		{
            return !(ClearFlagStyle == GetDefaultClearFlagStyle() );
		}
		private void ResetClearFlagStyle()
        {
            ClearFlagStyle = GetDefaultClearFlagStyle();
		}

        /// <summary>
        /// Setting both properties here builds the menu twice when run mode is active; each build
        /// replaces the one before.
        /// </summary>
        public PELMETRAFlagMenuButton()
        {
            DropDownOnButtonClick = true;
            SetDefaultItemOnMenuClick = true;
            ClearFlagStyle = GetDefaultClearFlagStyle();
            ItemText = GetDefaultItemText();
        }
		
		/// <summary>
		/// Only builds the menu when CALNETECRunMode.Active is set, so at design time no menu is
		/// created.
		/// </summary>
		private void EnsurePopupMenu()
        {
            if (CALNETECRunMode.Active)
            {
                // The old menu is disposed before its replacement is created, so only one menu
                // exists after each rebuild.
                if (_menu != null)
                {
                    _menu.Dispose();
                }

                {
                    _menu = new PELMETRAFlagMenuItem(_itemText, _clearFlagStyle, false);
                    PELMETRASetDropDownMenu(_menu, false);
                    // Each rebuild resets the default item to "NOFLAG", whatever was chosen
                    // before.
                    PELMETRASetDefaultItemByName("NOFLAG");
                }
            }
		}

		public override void PELMETRASetDefaultItem(PELMETRAMenuItem yItem)
		{
            // Matching by item name; any other item goes to the base behaviour unchanged.
            if (yItem.Name == "CLEARFLAG")
			{
                PELMETRASetDefaultItemByName("NOFLAG");
			}
			else
			{
				base.PELMETRASetDefaultItem(yItem);
			}
		}

		#region ISupportInitialize Members

		/// <summary>
		/// Does nothing, so properties set during designer initialization still rebuild the menu
		/// each time; EndInit then builds it once more.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
        	EnsurePopupMenu();
        }

		#endregion
    }
}
