/*
 * Shows a single-selection month calendar under a date drop-down and writes every date change back
 * to it. The constructor widens the form to the drop-down and opens on its selected day, or on
 * today when none is set. DateChanged and DateSelected both call SetSelectedDate with
 * SelectedValueChange and tell the drop-down its selection changed. Only DateSelected marks the
 * pick as the user's, and MouseUp closes the popup when such a pick gets a second click within the
 * double-click time. SizeChanged centres the calendar and uses a bordered layout on Windows XP and
 * Server 2003.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns {
    /// <summary>
    /// Calendar popup for PELMETRADateDropDown. It opens on the selected date, or on today if none is
    /// set.
    /// </summary>
    public class PELMETRADateDropDownPopupForm : PELMETRADropDownPopupFormBase {
        /// <summary>
        /// Width is only ever raised, to the drop-down's width minus one pixel, and never lowered.
        /// </summary>
        public PELMETRADateDropDownPopupForm(PELMETRADateDropDown ySourceDropDown) : base(ySourceDropDown) {
            InitializeComponent();
            if (Width < SourceDropDown.Width - 1) {
                Width = SourceDropDown.Width - 1;
            }
            if (SourceDropDown.GetSelectedDate() == DateTime.MinValue) {
                this.ctlCalendar.SelectionStart = DateTime.Today;
            } else {
                this.ctlCalendar.SelectionStart = SourceDropDown.GetSelectedDate();
            }
        }
        
        private PELMETRADateDropDown SourceDropDown {
            get { return _sourceDropDown as PELMETRADateDropDown; }
        }
        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both calendar handlers do nothing while _uiEvents is disabled. This one clears
        /// _selectedByUser, so a date change that does not come from DateSelected cannot close the
        /// popup on the next MouseUp.
        /// </summary>
        private void ctlCalendar_DateChanged(object sender, DateRangeEventArgs e) {
            if (_uiEvents.Enabled) {
                SourceDropDown.SetSelectedDate(e.Start, PELMETRANotificationEventType.SelectedValueChange);
                _sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                _selectedByUser = false;
            }
        }

        /// <summary>
        /// Marks the pick as the user's; ctlCalendar_MouseUp uses this flag to detect a double
        /// click on a day.
        /// </summary>
        private void ctlCalendar_DateSelected(object sender, DateRangeEventArgs e) {
            if (_uiEvents.Enabled) {
                SourceDropDown.SetSelectedDate(e.Start, PELMETRANotificationEventType.SelectedValueChange);
                _sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                _selectedByUser = true;
            }
        }

        /// <summary>
        /// A calendar narrower than the panel is centred: with a panel of 199 and a calendar of
        /// 179, Left is 10, or 9 on XP/2003 to allow for the one-pixel border. A wider calendar
        /// makes the form grow to its width. Height always follows the calendar, plus 2 for the
        /// border on XP/2003.
        /// </summary>
        private void ctlCalendar_SizeChanged(object sender, EventArgs e) {
            if (ctlCalendar != null) {
                if (IsWindowsXP() || IsWindowsServer2003()) {
                    // Borders in WindowsXP and 2003 doesn't look good, thus long way...
                    panelBase.BorderStyle = BorderStyle.FixedSingle;
                    if (ctlCalendar.Width < panelBase.Width) {
                        ctlCalendar.Left = (panelBase.Width - ctlCalendar.Width) / 2 - 1;
                    } else {
                        Width = ctlCalendar.Width;
                        ctlCalendar.Left = -1;
                    }
                    Height = ctlCalendar.Height + 2;
                    ctlCalendar.Top = 1;
                } else {
                    if (ctlCalendar.Width < panelBase.Width) {
                        ctlCalendar.Left = (panelBase.Width - ctlCalendar.Width) / 2;
                    } else {
                        Width = ctlCalendar.Width;
                    }
                    Height = ctlCalendar.Height;
                }
            }
        }

        private bool IsWindowsXP() {
            return GetVersionString().StartsWith("Windows XP");
        }

        private bool IsWindowsServer2003() {
            return GetVersionString().StartsWith("Windows Server 2003");
        }
        /// <summary>
        /// Maps platform and version numbers to a name, uses a fixed fallback text for any other
        /// version, including NT 6.1 and later, and then appends the service pack, revision and
        /// runtime version string. IsWindowsXP and IsWindowsServer2003 test only the prefix.
        /// </summary>
        public string GetVersionString() {
            OperatingSystem osInfo = System.Environment.OSVersion;

            String os = String.Empty;

            if (osInfo.Platform == PlatformID.Win32Windows) {
                if (osInfo.Version.Minor == 10) {
                    os = "Windows 98";
                }

                if (osInfo.Version.Minor == 90) {
                    os = "Windows Me";
                }
            }

            if (osInfo.Platform == PlatformID.Win32NT) {
                //NT 4.0 Platform pid
                if (osInfo.Version.Major == 4) {
                    os = "Windows NT 4.0";
                }

                if (osInfo.Version.Major == 5) {
                    switch (osInfo.Version.Minor) {
                        //NT 5.0 Platform pid
                        case 0:
                            os = "Windows 2000";
                            break;
                        //NT 5.1 Platform pid
                        case 1:
                            os = "Windows XP";
                            break;
                        //NT 5.2 Platform pid
                        case 2:
                            os = "Windows Server 2003";
                            break;
                    }
                }

                if (osInfo.Version.Major == 6 && osInfo.Version.Minor == 0) {
                    os = "Vista/Win2008";
                }
            }

            if (os == "") {
                os = "Unbekannte Windows-Version";
            }

            os = os + " " + osInfo.ServicePack + ", Revision " + osInfo.Version.Revision.ToString() + ", " + osInfo.VersionString;

            return os;
        }

        /// <summary>
        /// _lastMouseDown actually holds the time of the previous mouse-up. A first click only
        /// records the time; a second click on a day within SystemInformation.DoubleClickTime,
        /// after DateSelected set the flag, closes the popup.
        /// </summary>
        private void ctlCalendar_MouseUp(object sender, MouseEventArgs e) {
            if (_selectedByUser) {
                if (DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds < SystemInformation.DoubleClickTime) {
                    CloseDropDown();
                }
            }
            _lastMouseDown = DateTime.Now;
        }
        /// <summary>
        /// Starting at MinValue makes the first comparison always exceed the double-click time.
        /// </summary>
        private DateTime _lastMouseDown = DateTime.MinValue;
        private bool _selectedByUser;
        private System.Windows.Forms.MonthCalendar ctlCalendar;
        private System.Windows.Forms.Panel panelBase;
        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.ctlCalendar = new System.Windows.Forms.MonthCalendar();
            this.panelBase = new System.Windows.Forms.Panel();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlCalendar
            this.ctlCalendar.Location = new System.Drawing.Point(0, 0);
            this.ctlCalendar.MaxSelectionCount = 1;
            this.ctlCalendar.Name = "ctlCalendar";
            this.ctlCalendar.ShowWeekNumbers = true;
            this.ctlCalendar.TabIndex = 0;
            this.ctlCalendar.DateSelected += new DateRangeEventHandler (this.ctlCalendar_DateSelected);
            this.ctlCalendar.MouseUp += new MouseEventHandler (this.ctlCalendar_MouseUp);
            this.ctlCalendar.SizeChanged += new EventHandler (this.ctlCalendar_SizeChanged);
            this.ctlCalendar.DateChanged += new DateRangeEventHandler (this.ctlCalendar_DateChanged);
            // 
            // panelBase
            // 
            this.panelBase.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelBase.Controls.Add(this.ctlCalendar);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(199, 162);
            this.panelBase.TabIndex = 1;
            // 
            // PELMETRADateDropDownPopupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(199, 162);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRADateDropDownPopupForm";
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
