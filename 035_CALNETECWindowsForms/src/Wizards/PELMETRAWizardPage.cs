/*
 * Holds the per-page state of a wizard: a panel with a title, a description, an availability flag
 * and the enabled and visible flags of the Back, Next, Finish and Cancel buttons. Each setter
 * stores its value and, when the page sits on a form implementing IE2KWizardForm, pushes it to
 * that form at once. The form is found again through FindForm on every access, so a page not yet
 * on such a form only stores the value. PELMETRAWizardPageEventArgs is the cancellable event data
 * naming a page, the page moved from or to, and the direction.
 */
using CALNETEC.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Wizards
{
    public class PELMETRAWizardPageEventArgs : CancelEventArgs
    {
        private PELMETRAWizardPage _page;
        private PELMETRAWizardPage _fromOrToPage;
        private PELMETRAWizardDirection _direction;

        public PELMETRAWizardPageEventArgs(PELMETRAWizardPage yPage)
            : this(yPage, null, PELMETRAWizardDirection.Unknow)
        { }

        public PELMETRAWizardPageEventArgs(PELMETRAWizardPage yPage, PELMETRAWizardPage yFromOrToPage, PELMETRAWizardDirection yDirection)
        {
            _page = yPage;
            _fromOrToPage = yFromOrToPage;
            _direction = yDirection;
        }

        public PELMETRAWizardPage Page
        {
            get
            {
                return this._page;
            }
        }

        public PELMETRAWizardPage FromOrToPage
        {
            get
            {
                return this._fromOrToPage;
            }
        }

        public PELMETRAWizardDirection Direction
        {
            get
            {
                return this._direction;
            }
        }
    }

    public sealed class PELMETRAWizardPage : Panel
    {
        private string _title = "";
        private string _description = "";

        private bool _available = true;

        /// <summary>
        /// Every button flag starts true, so a new page reports all four buttons as shown and
        /// enabled until told otherwise.
        /// </summary>
        private bool _backEnabled = true;
        private bool _backVisible = true;
        private bool _nextEnabled = true;
        private bool _nextVisible = true;
        private bool _finishEnabled = true;
        private bool _finishVisible = true;
        private bool _cancelEnabled = true;
        private bool _cancelVisible = true;
        private int _countSelected;

        /// <summary>
        /// Looked up on each use. It is null when the page is not on a form or when its form does
        /// not implement IE2KWizardForm.
        /// </summary>
        private IE2KWizardForm ParentForm
        {
            get
            {
                return this.FindForm() as IE2KWizardForm;
            }
        }

        private Control[] ControlsArray
        {
            get
            {
                // A copy is needed because disposing a child control removes it from
                // this.Controls, which would change the collection during a foreach over it.
                List<Control> list = new List<Control>();
                foreach (Control c in this.Controls)
                {
                    list.Add(c);
                }
                return list.ToArray();
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                foreach (Control c in this.ControlsArray)
                {
                    if (c != null)
                        c.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with the page name and ends the loop, leaving later children
                // undisposed by it; base.Dispose still runs afterwards.
                DebugLogE.WriteLine("Fehler beim Disposen der PELMETRAWizardPage:{0}\r\n{1}", this.Name, new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
            base.Dispose(disposing);
        }

        public int PageIndex
        {
            get
            {
                // Returns -1 when the page is not on a wizard form; otherwise the index comes from
                // that form.
                if (this.ParentForm != null)
                    return this.ParentForm.GetPageIndex(this);
                return -1;
            }
        }

        public bool Available
        {
            get
            {
                return this._available;
            }
            set
            {
                // Only stored; unlike the other setters, nothing is sent to the form.
                this._available = value;
            }
        }

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                // Pushed to the form whether or not this page is the one being shown; this code
                // does not check.
                if (this.ParentForm != null)
                    this.ParentForm.SetTitleText(value);
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetTitelDescription(value);
            }
        }

        public bool BackAvailable
        {
            get
            {
                // Available means visible and enabled together: a Back button that is visible but
                // disabled gives false.
                return this.BackVisible && this.BackEnabled;
            }
        }

        public bool BackEnabled
        {
            get
            {
                return this._backEnabled;
            }
            set
            {
                this._backEnabled = value;
                // With no wizard form, the value is kept here only. Nothing in this class sends it
                // to a form later when the page is added.
                if (this.ParentForm != null)
                    this.ParentForm.SetBackEnabled(value);
            }
        }

        public bool BackVisible
        {
            get
            {
                return this._backVisible;
            }
            set
            {
                this._backVisible = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetBackVisible(value);
            }
        }

        public bool NextAvailable
        {
            get
            {
                return this.NextVisible && this.NextEnabled;
            }
        }

        public bool NextEnabled
        {
            get
            {
                return this._nextEnabled;
            }
            set
            {
                this._nextEnabled = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetNextEnabled(value);
            }
        }

        public bool NextVisible
        {
            get
            {
                return this._nextVisible;
            }
            set
            {
                this._nextVisible = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetNextVisible(value);
            }
        }

        public bool FinishAvailable
        {
            get
            {
                return this.FinishVisible && this.FinishEnabled;
            }
        }

        public bool FinishEnabled
        {
            get
            {
                return this._finishEnabled;
            }
            set
            {
                this._finishEnabled = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetFinishEnabled(value);
            }
        }

        public bool FinishVisible
        {
            get
            {
                return this._finishVisible;
            }
            set
            {
                this._finishVisible = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetFinishVisible(value);
            }
        }

        public bool CancelAvailable
        {
            get
            {
                return this.CancelVisible && this.CancelEnabled;
            }
        }

        public bool CancelEnabled
        {
            get
            {
                return this._cancelEnabled;
            }
            set
            {
                this._cancelEnabled = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetCancelEnabled(value);
            }
        }

        public bool CancelVisible
        {
            get
            {
                return this._cancelVisible;
            }
            set
            {
                this._cancelVisible = value;
                if (this.ParentForm != null)
                    this.ParentForm.SetCancelVisible(value);
            }
        }

        public int CountSelected
        {
            get { return this._countSelected; }
            // Plain stored counter; this class neither reads nor changes it.
            set { this._countSelected = value; }
        }
    }
}
