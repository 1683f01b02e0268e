/*
 * Implements a page-by-page wizard. WizardControl makes visible only the selected page from
 * WizardPages. Back and Next follow that page's PreviousPage and NextPage links through
 * SelectPage, which raises the cancellable BeforePageSelect and then AfterPageSelect. A
 * WizardControlPage raises StateChanged when a property that affects the buttons, title or
 * description changes, and the wizard refreshes only when the sender is the page being shown.
 * Finish and Cancel just raise events. EndInit re-applies the selected page after initialization.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Die Ereignistypen des Assistenten.
	/// </summary>
	public static class Wizard
	{
		public delegate void WizardPageBeforeSelectEventHandler(object sender, WizardBeforePageSelectEventArgs e);
		public delegate void WizardPageSelectEventHandler(object sender, WizardPageSelectEventArgs e);
	}

	/// <summary>
	/// Vor dem Wechsel: Page ist die Zielseite, Cancel verhindert den Wechsel.
	/// </summary>
	public class WizardBeforePageSelectEventArgs : CancelEventArgs
	{
		/// <summary>
		/// This is the target page; handlers read SelectedPage to get the page being left.
		/// </summary>
		private WizardControlPage _page;

		public WizardBeforePageSelectEventArgs(WizardControlPage yPage)
		{
			_page = yPage;
		}

		public WizardControlPage Page
		{
			get { return _page; }
		}
	}

	/// <summary>
	/// Nach dem Wechsel: Page ist die nun gezeigte Seite.
	/// </summary>
	public class WizardPageSelectEventArgs : EventArgs
	{
		private WizardControlPage _page;

		public WizardPageSelectEventArgs(WizardControlPage yPage)
		{
			_page = yPage;
		}

		public WizardControlPage Page
		{
			get { return _page; }
		}
	}

	/// <summary>
	/// Das Layout der Schaltflächen; hält nur das Steuerelement, das es anordnet.
	/// </summary>
	public class GridBagLayout : ISupportInitialize
	{
		private Control _containerControl;

		public Control ContainerControl
		{
			get { return _containerControl; }
			set { _containerControl = value; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// Der Bereich, in dem die Seiten des Assistenten liegen.
	/// </summary>
	public class WizardContainer : Panel
	{
	}

	/// <summary>
	/// Eine Seite des Assistenten; NextPage und PreviousPage bestimmen den Weg.
	/// </summary>
	public class WizardControlPage : GradientPanel
	{
		/// <summary>
		/// Buttons are enabled by default, but UpdateButtons still disables Back or Next when the
		/// matching link is null.
		/// </summary>
		private bool _backEnabled = true;
		private bool _nextEnabled = true;
		private bool _finishEnabled = true;
		private bool _cancelOverFinish;
		private bool _fullPage;
		private bool _helpVisible = true;
		private string _title = string.Empty;
		private string _description = string.Empty;
		private string _layoutName = string.Empty;
		private WizardControlPage _nextPage;
		private WizardControlPage _previousPage;

		/// <summary>
		/// Ein geänderter Schaltflächen-Zustand, den der Assistent übernimmt.
		/// </summary>
		internal event EventHandler StateChanged;

		/// <summary>
		/// Adding the page to the container ties its disposal to the container's.
		/// </summary>
		public WizardControlPage(IContainer yContainer)
		{
			if (yContainer != null)
			{
				yContainer.Add(this);
			}
		}

		private void OnStateChanged()
		{
			if (StateChanged != null)
			{
				StateChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Each of these setters raises StateChanged, even when the value does not change.
		/// </summary>
		public bool BackEnabled { get { return _backEnabled; } set { _backEnabled = value; OnStateChanged(); } }
		public bool NextEnabled { get { return _nextEnabled; } set { _nextEnabled = value; OnStateChanged(); } }
		public bool FinishEnabled { get { return _finishEnabled; } set { _finishEnabled = value; OnStateChanged(); } }
		/// <summary>
		/// Unlike its neighbours, this setter does not raise StateChanged, and neither do FullPage
		/// or LayoutName, so setting them triggers no refresh.
		/// </summary>
		public bool CancelOverFinish { get { return _cancelOverFinish; } set { _cancelOverFinish = value; } }
		public bool FullPage { get { return _fullPage; } set { _fullPage = value; } }
		public bool HelpVisible { get { return _helpVisible; } set { _helpVisible = value; OnStateChanged(); } }
		public string Title { get { return _title; } set { _title = value; OnStateChanged(); } }
		public string Description { get { return _description; } set { _description = value; OnStateChanged(); } }
		public string LayoutName { get { return _layoutName; } set { _layoutName = value; } }
		public WizardControlPage NextPage { get { return _nextPage; } set { _nextPage = value; OnStateChanged(); } }
		public WizardControlPage PreviousPage { get { return _previousPage; } set { _previousPage = value; OnStateChanged(); } }
	}

	/// <summary>
	/// Der Assistent: zeigt je eine Seite aus WizardPages, wechselt mit Zurück/Weiter über
	/// PreviousPage/NextPage und meldet Fertigstellen und Abbrechen.
	/// </summary>
	public class WizardControl : UserControl, ISupportInitialize
	{
		private Button _backButton = new Button();
		private Button _nextButton = new Button();
		private Button _cancelButton = new Button();
		private Button _finishButton = new Button();
		private Button _helpButton = new Button();
		private GridBagLayout _gridBagLayout = new GridBagLayout();
		private Control _banner;
		private Control _bannerPanel;
		private Label _title;
		private Label _description;
		private WizardContainer _wizardPageContainer;
		private WizardControlPage[] _wizardPages = new WizardControlPage[0];
		private WizardControlPage _selectedPage;

		public event Wizard.WizardPageBeforeSelectEventHandler BeforePageSelect;
		public event Wizard.WizardPageSelectEventHandler AfterPageSelect;
		public event EventHandler Finish;
		public event EventHandler Cancel;

		public WizardControl()
		{
			// With no selected page, or a null link, SelectPage receives null and nothing happens.
			_backButton.Click += delegate { SelectPage(_selectedPage == null ? null : _selectedPage.PreviousPage); };
			_nextButton.Click += delegate { SelectPage(_selectedPage == null ? null : _selectedPage.NextPage); };
			// Finish and Cancel neither change the page nor close anything; that is left to the
			// event handlers.
			_finishButton.Click += delegate { if (Finish != null) Finish(this, EventArgs.Empty); };
			_cancelButton.Click += delegate { if (Cancel != null) Cancel(this, EventArgs.Empty); };
		}

		public Button BackButton { get { return _backButton; } }
		public Button NextButton { get { return _nextButton; } }
		public Button CancelButton { get { return _cancelButton; } }
		public Button FinishButton { get { return _finishButton; } }
		public Button HelpButton { get { return _helpButton; } }
		public GridBagLayout GridBagLayout { get { return _gridBagLayout; } }
		public Control Banner { get { return _banner; } set { _banner = value; } }
		public Control BannerPanel { get { return _bannerPanel; } set { _bannerPanel = value; } }
		public Label Title { get { return _title; } set { _title = value; } }
		public Label Description { get { return _description; } set { _description = value; } }
		public WizardContainer WizardPageContainer { get { return _wizardPageContainer; } set { _wizardPageContainer = value; } }

		public WizardControlPage[] WizardPages
		{
			get { return _wizardPages; }
			set
			{
				// Old pages are unsubscribed first so that replaced pages stop updating the
				// buttons. The new array must not be null, because the foreach loops dereference
				// it.
				foreach (WizardControlPage page in _wizardPages)
				{
					page.StateChanged -= Page_StateChanged;
				}
				// _selectedPage is kept as it is when the array is replaced.
				_wizardPages = value;
				foreach (WizardControlPage page in _wizardPages)
				{
					page.StateChanged += Page_StateChanged;
				}
				ShowSelectedPage();
			}
		}

		/// <summary>
		/// Setzt die Seite ohne Ereignisse (für den Designer-Code).
		/// </summary>
		public WizardControlPage SelectedWizardPage
		{
			get { return _selectedPage; }
			// Selecting through this property raises neither BeforePageSelect nor AfterPageSelect
			// and cannot be cancelled.
			set { _selectedPage = value; ShowSelectedPage(); }
		}

		/// <summary>
		/// Die gezeigte Seite; während BeforePageSelect noch die, die verlassen wird.
		/// </summary>
		public WizardControlPage SelectedPage
		{
			get { return _selectedPage; }
		}

		private void SelectPage(WizardControlPage yPage)
		{
			if (yPage == null)
			{
				return;
			}
			// Cancel starts out false; a handler that sets it to true keeps the current page.
			WizardBeforePageSelectEventArgs before = new WizardBeforePageSelectEventArgs(yPage);
			if (BeforePageSelect != null)
			{
				BeforePageSelect(this, before);
			}
			if (!before.Cancel)
			{
				// _selectedPage is updated before AfterPageSelect is raised, so handlers see the
				// new page in SelectedPage.
				_selectedPage = yPage;
				ShowSelectedPage();
				if (AfterPageSelect != null)
				{
					AfterPageSelect(this, new WizardPageSelectEventArgs(yPage));
				}
			}
		}

		private void Page_StateChanged(object sender, EventArgs e)
		{
			// State changes on hidden pages do not affect the buttons; they take effect once that
			// page is shown.
			if (sender == _selectedPage)
			{
				UpdateButtons();
			}
		}

		private void ShowSelectedPage()
		{
			foreach (WizardControlPage page in _wizardPages)
			{
				// When _selectedPage is null, every page is hidden.
				page.Visible = page == _selectedPage;
			}
			if (_selectedPage != null)
			{
				// The page fills its parent and is brought in front of its siblings.
				_selectedPage.Dock = DockStyle.Fill;
				_selectedPage.BringToFront();
			}
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			// With no page selected, the buttons and labels keep their previous state.
			if (_selectedPage == null)
			{
				return;
			}
			// For example, BackEnabled is true but PreviousPage is null, so Back is disabled.
			_backButton.Enabled = _selectedPage.BackEnabled && _selectedPage.PreviousPage != null;
			_nextButton.Enabled = _selectedPage.NextEnabled && _selectedPage.NextPage != null;
			// Finish depends only on FinishEnabled and not on the links, so it can be enabled on
			// any page.
			_finishButton.Enabled = _selectedPage.FinishEnabled;
			// The Title and Description labels are optional and are updated only when they have
			// been assigned.
			if (_title != null)
			{
				_title.Text = _selectedPage.Title;
			}
			if (_description != null)
			{
				_description.Text = _selectedPage.Description;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			// BeginInit does nothing; EndInit applies whatever page and pages were set during
			// initialization.
			ShowSelectedPage();
		}
	}
}
