/*
 * Backs a date-range drop-down's popup, which shows either a list of preset range items or a month
 * calendar in the same space. `_contents` records which of the two is shown and starts as Range,
 * so the list appears first. `ShowContents` applies it, and is reached by hovering a side label,
 * by Ctrl+Down/Ctrl+Up, and on each visibility change. A choice goes back to the source drop-down
 * through `SetSelectedDate` or `SetAnnotatedListItem`, followed by `NotifyChangeOnDropDownClose`
 * and `OnHandlePELMETRADropDownSelectionChanged`. Which list event commits a choice is decided by
 * the source's `SelectionType`. These handlers act only while `_uiEvents.Enabled`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns
{
	public partial class PELMETRADateRangeDropDownPopupForm : PELMETRADropDownPopupFormBase
	{
		#region Implemented Interfaces
		//////////////////////////////////
		// Implemented interfaces
		//////////////////////////////////        
		#endregion

		#region Events
		//////////////////////////////////
		// Events
		//////////////////////////////////        
		#endregion

		#region (Properties)ManyToOne
		//////////////////////////////////
		// (Properties)ManyToOne
		//////////////////////////////////        
		#endregion

		#region Properties
		//////////////////////////////////
		// Properties
		//////////////////////////////////        
		#endregion

		#region Overrides

		public override int OnGetDropDownLocationLeftIndent()
		{
            // If the side panel is docked left, the popup is shifted left by the panel width less
            // one, so a 22-pixel panel gives -21. The designer docks it right, so this normally
            // returns 1.
            if( panelRight != null )
            {
                if( panelRight.Dock == DockStyle.Left )
                {
                    return -panelRight.Width + 1;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
		}

		#endregion

		//////////////////////////////////
		// Shortcuts / Stabilisers
		//////////////////////////////////        

        private IE2KDateRangeDropDown SourceDropDown
        {
            get
            {
                // This is null when the source drop-down does not implement IE2KDateRangeDropDown.
                // The list handlers test for that before use.
                return this._sourceDropDown as IE2KDateRangeDropDown;
            }
        }

		#region Fields
		//////////////////////////////////
		// Fields
		//////////////////////////////////        

        private Contents _contents;
        /// <summary>
        /// This is set at every mouse-up on the calendar, so it holds the previous mouse-up time.
        /// Starting at MinValue keeps the first click from ever counting as a double-click.
        /// </summary>
        private DateTime _lastMouseDown = DateTime.MinValue;
        /// <summary>
        /// DateSelected sets this to true and DateChanged sets it to false. ctlCalendar_MouseUp
        /// closes on a quick second click only while it is true.
        /// </summary>
        private bool _selectedByUser;

		#endregion

		#region Fields (NamingConvention)
		#endregion

		#region Constructors, Destructor
		//////////////////////////////////
		// AutoConstructor
		//////////////////////////////////        
		//////////////////////////////////
		// DownCreatorConstructors (leiten sich selbst ab)
		//////////////////////////////////        
		//////////////////////////////////
		// ManyToOneConstructors
		//////////////////////////////////        
		//////////////////////////////////
		// AutoConstructorsNonPublic
		//////////////////////////////////        
		//////////////////////////////////
		// Constructors
		//////////////////////////////////        

        protected PELMETRADateRangeDropDownPopupForm()
        {
        }
        public PELMETRADateRangeDropDownPopupForm( IE2KDropDownBase ySourceDropDown ) : base( ySourceDropDown )
        {
			{
                // Images and list items are loaded only when CALNETECRunMode is active.
                this.InitializeComponent();
                // im Designer definierte Graphiken conditional ersetzen
                if( CALNETEC.Common.CALNETECRunMode.Active )
                {
					#region Images
                    this.lblRange   .Image = ImageListStatifier.GetEnsuredImage( CALNETEC.Windows.Forms.Images.PELMETRAImageNames.CALENDAR.DateRange );
                    this.lblCalendar.Image = ImageListStatifier.GetEnsuredImage( CALNETEC.Windows.Forms.Images.PELMETRAImageNames.CALENDAR.Calendar );
					#endregion
                    // The list is filled inside a pushed `_uiEvents` section, the same stack the
                    // handlers' Enabled checks test.
                    using( this._uiEvents.PushPopSection() )
                    {
                        foreach( AnnotatedListItem myAnot in this.SourceDropDown.DataSource )
                        {
                            this.lvwRange.Items.Add( myAnot );
                            // Every item's Tag must be a DateTime, or the cast throws. If several
                            // Tags equal the selected date, the last one stays selected.
                            if( this.SourceDropDown.GetSelectedDate() == ( DateTime )myAnot.Tag )
                            {
                                this.lvwRange.SelectedItem = myAnot;
                            }
                        }
                    }
                }
			}
        }

		//////////////////////////////////
		// DownCreatorCode
		//////////////////////////////////        
		//////////////////////////////////
		// ManyToOneConstructors
		//////////////////////////////////        
		//////////////////////////////////
		// AutoConstructorsNonPublic
		//////////////////////////////////        
		//////////////////////////////////
		// Constructors
		//////////////////////////////////        
		//////////////////////////////////
		// StaticConstructor
		//////////////////////////////////        
		//////////////////////////////////
		// Destructor
		//////////////////////////////////        
		#endregion

		#region Methods

		//////////////////////////////////
		// Methods on Override's
		//////////////////////////////////        
        
        protected override void OnKeyDown( KeyEventArgs e )
        {
            base.OnKeyDown( e );
            // SuppressKeyPress and Handled keep Ctrl+Down from reaching any other control. Ctrl+Up
            // below works the same way.
            if( e.KeyData == ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Down ) )
            {
                e.SuppressKeyPress = true;
                e.Handled          = true;
                this._contents = Contents.Calendar;
                this.ShowContents();
            }
            else if( e.KeyData == ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Up ) )
            {
                e.SuppressKeyPress = true;
                e.Handled          = true;
                this._contents = Contents.Range;
                this.ShowContents();
            }
            else if( e.KeyData == Keys.Enter )
            {
                // With SelectedIndexChange, every index change has already been committed, so
                // Enter commits only under Click or DoubleClick. In calendar mode Enter just
                // closes, because the date events have already pushed the date.
                if( this._contents == Contents.Range )
                {
                    if( this.SourceDropDown.SelectionType != PELMETRADateRangeSelectionType.SelectedIndexChange )
                    {
                        this.SetAnnotatedListItem();
                    }
                }
                this.CloseDropDown();
            }
        }

        /// <summary>
        /// Each show or hide restores the last chosen pane and moves focus to it.
        /// </summary>
        protected override void OnVisibleChanged( EventArgs e )
        {
            base.OnVisibleChanged( e );
            this.ShowContents();
        }

		#endregion

		#region EventHandler

        /// <summary>
        /// The main panel takes the calendar's size, and the form adds the side panel's width. For
        /// example, a 231-wide calendar plus the 22-wide panel gives 253, the designer's client
        /// width.
        /// </summary>
        private void ctlCalendar_SizeChanged( object sender, EventArgs e )
        {
            if( this.ctlCalendar != null && this.panelMain != null )
            {
                this.panelMain.Size = this.ctlCalendar.Size;
            }
            if( this.ctlCalendar != null && this.panelRight != null )
            {
                this.Size = this.ctlCalendar.Size + new Size( this.panelRight.Width, 0 );
            }
        }

        /// <summary>
        /// Hovering either label switches panes. Any other sender keeps `_contents` unchanged but
        /// still re-shows it.
        /// </summary>
        private void chTabs_MouseHover( object sender, EventArgs e )
        {
            if( sender == this.lblRange )
            {
                this._contents = Contents.Range;
            }
            else if( sender == this.lblCalendar )
            {
                this._contents = Contents.Calendar;
            }
            this.ShowContents();
        }
        private void ShowContents()
        {
            // Exactly one of the two controls is visible. It also takes focus, so arrow keys and
            // Enter go to it.
            if( this._contents == Contents.Range )
            {
                this.lvwRange   .Visible = true;
                this.ctlCalendar.Visible = false;
                this.lvwRange.Focus();
            }
            else if( this._contents == Contents.Calendar )
            {
                this.lvwRange   .Visible = false;
                this.ctlCalendar.Visible = true;
                this.ctlCalendar.Focus();
            }
        }

        private void lvwRange_MouseMove( object sender, MouseEventArgs e )
        {
            // The item under the cursor becomes selected. Over empty space IndexFromPoint returns
            // ListBox.NoMatches (-1), which clears the selection. Under SelectedIndexChange, every
            // move commits through lvwRange_SelectedIndexChanged.
            this.lvwRange.SelectedIndex = this.lvwRange.IndexFromPoint( e.Location );
        }

        private void ctlCalendar_DateChanged( object sender, DateRangeEventArgs e )
        {
            if( this._uiEvents.Enabled )
            {
                // Only the range start is pushed, and the end is ignored. MonthCalendar raises
                // DateChanged for any change of selection, including navigation.
                this.SourceDropDown.SetSelectedDate( e.Start );
                this.SourceDropDown.NotifyChangeOnDropDownClose();
                this._sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                this._selectedByUser = false;
            }
        }
        private void ctlCalendar_DateSelected( object sender, DateRangeEventArgs e )
        {
            if( this._uiEvents.Enabled )
            {
                // DateSelected is raised when the user picks a date. It pushes the same value as
                // DateChanged but marks the pick as the user's, for the double-click close.
                this.SourceDropDown.SetSelectedDate( e.Start );
                this.SourceDropDown.NotifyChangeOnDropDownClose();
                this._sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                this._selectedByUser = true;
            }
        }
        private void ctlCalendar_MouseUp( object sender, MouseEventArgs e )
        {
            if( this._selectedByUser )
            {
                // DateTime.Subtract( DateTime yValue )
                // Returns a TimeSpan that is the time interval between
                // this instance and the specified instance.
                if( DateTime.Now.Subtract( this._lastMouseDown ).TotalMilliseconds < SystemInformation.DoubleClickTime )
                {
                    this.CloseDropDown();
                }
            }
            // This is updated on every mouse-up, whether or not the popup closed.
            this._lastMouseDown = DateTime.Now;
        }

        private void lblRange_Click( object sender, EventArgs e )
        {
        }

        private void lblCalendar_Click( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// SelectionType picks exactly one committing event. SelectedIndexChange commits here on
        /// each change without closing, while Click and DoubleClick, below, commit and then close.
        /// </summary>
        private void lvwRange_SelectedIndexChanged( object sender, EventArgs e )
        {
            if( this.SourceDropDown != null && this.SourceDropDown.SelectionType == PELMETRADateRangeSelectionType.SelectedIndexChange )
            {
                this.SetAnnotatedListItem();
            }
        }
        private void lvwRange_Click( object sender, EventArgs e )
        {
            if( this.SourceDropDown != null && this.SourceDropDown.SelectionType == PELMETRADateRangeSelectionType.Click )
            {
                this.SetAnnotatedListItem();
                this.CloseDropDown();
            }
        }
        private void lvwRange_DoubleClick( object sender, EventArgs e )
        {
            if( this.SourceDropDown != null && this.SourceDropDown.SelectionType == PELMETRADateRangeSelectionType.DoubleClick )
            {
                this.SetAnnotatedListItem();
                this.CloseDropDown();
            }
        }
        /// <summary>
        /// Nothing happens unless events are enabled and an AnnotatedListItem is selected. An empty
        /// selection, or an item of another type, is ignored.
        /// </summary>
        private void SetAnnotatedListItem()
        {
            if( this._uiEvents.Enabled )
            {
                AnnotatedListItem mySelectedAnot = this.lvwRange.SelectedItem as AnnotatedListItem;
                if( mySelectedAnot != null )
                {
                    this.SourceDropDown.SetAnnotatedListItem( mySelectedAnot );
                    this.SourceDropDown.NotifyChangeOnDropDownClose();
                    this._sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                }
            }
        }

		//////////////////////////////////
		// Internals
		//////////////////////////////////        

		//////////////////////////////////
		// Miscellaneous
		//////////////////////////////////        

		#endregion

	    private enum Contents
	    {
			/// <summary>
			/// Range is 0, the default of `_contents`.
			/// </summary>
			Range = 0,
            Calendar = 1
	    }
	}
}
