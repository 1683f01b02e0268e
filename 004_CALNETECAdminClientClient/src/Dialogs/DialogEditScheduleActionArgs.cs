/*
 * Edits the action arguments of a schedule entry. The user picks an action kind with a radio
 * button, and the dialog replaces the holder's Parameters with a new instance of the matching
 * ScheduleActionArgs type. It then hosts an editor control for that type on the Parameters tab.
 * SetGUIFromScheduleArgs and SetScheduleArgsFromGUI translate between the args type and the radio
 * buttons; the first runs inside a _uiEvents section, and the radio handlers act only while
 * _uiEvents.Enabled, so filling the GUI does not feed back into the args. ArgsHolder must be set
 * before the tab or radio handlers run, because they all read ArgsHolder.Parameters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.ConfigConsole;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Admin.DBWartung;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Shared;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DialogEditScheduleActionArgs : FormWithCALNETECIcon
	{
		// event keys
		public event GetUniqueNameDelegate Renaming
		{
			// Handlers are kept in the component's Events list under _eventKeyRenaming, and
			// OnRenaming looks them up with the same key.
			add { this.Events.AddHandler( this._eventKeyRenaming, value ); }
			remove { this.Events.RemoveHandler( this._eventKeyRenaming, value ); }
		}

		/// <summary>
		/// Set through ArgsHolder; its Parameters object is replaced whenever the chosen action
		/// kind changes type.
		/// </summary>
		private IScheduleActionArgsHolder _argsHolder;

		// the type safe control
		private IScheduleDialogsUIProvider _client = null;
		/// <summary>
		/// Editor for the current args type, hosted in panTypeSafe; it stays null until the
		/// Parameters tab is shown or the type tab is hidden.
		/// </summary>
		private ScheduleArgsTypeSafeControl _typeSafeControl = null;

		private bool _readOnly = false;


		#region UI

		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private CALNETEC.Windows.Forms.PELMETRATabControl tcSchedule;
		private System.Windows.Forms.TabPage tpAktionsTyp;
		private System.Windows.Forms.TabPage tpParameters;
		private System.Windows.Forms.ImageList ilSchedulePlans;
		#endregion

		
		private CultureInfo _currentCulture = CultureInfo.CurrentCulture;
		/// <summary>
		/// Only the identity of this object matters, as the lookup key in Events.
		/// </summary>
		private object _eventKeyRenaming = new object();
		private StatusStack _uiEvents = new StatusStack();
		private System.Windows.Forms.RadioButton radCoreAction;
		private System.Windows.Forms.RadioButton radFTWartung;
		private System.Windows.Forms.RadioButton radUserDefined;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Button btErweitert;
		private System.Windows.Forms.Panel panTypeSafe;
		private System.Windows.Forms.Label lbAssembly;
		private System.Windows.Forms.Label lbKlasse;
		private System.Windows.Forms.TextBox txtKlasse;
		private System.Windows.Forms.TextBox txtAssembly;
		private System.Windows.Forms.RadioButton radNothing;
		private System.Windows.Forms.LinkLabel llSearchClass;
		private CALNETEC.Windows.Forms.ReadOnlyController readOnlyController;
		private System.Windows.Forms.RadioButton radInstallCheck;
		/// <summary>
		/// When false, the action type tab is hidden, so the args type cannot be changed.
		/// </summary>
		private bool _allowEditAktionTyp = true;

		private System.Windows.Forms.RadioButton radAutoKickOut;
		private System.ComponentModel.IContainer components;

		public DialogEditScheduleActionArgs(IScheduleDialogsUIProvider yClient)
		{
			// The client supplies the session id and manager provider that the editor control and
			// the type picker need.
			this._client = yClient;

			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows-Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditScheduleActionArgs));
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.tcSchedule = new CALNETEC.Windows.Forms.PELMETRATabControl();
			this.tpAktionsTyp = new System.Windows.Forms.TabPage();
			this.llSearchClass = new System.Windows.Forms.LinkLabel();
			this.txtAssembly = new System.Windows.Forms.TextBox();
			this.lbAssembly = new System.Windows.Forms.Label();
			this.radCoreAction = new System.Windows.Forms.RadioButton();
			this.radInstallCheck = new System.Windows.Forms.RadioButton();
			this.radFTWartung = new System.Windows.Forms.RadioButton();
			this.radUserDefined = new System.Windows.Forms.RadioButton();
			this.lbKlasse = new System.Windows.Forms.Label();
			this.txtKlasse = new System.Windows.Forms.TextBox();
			this.radNothing = new System.Windows.Forms.RadioButton();
			this.tpParameters = new System.Windows.Forms.TabPage();
			this.panTypeSafe = new System.Windows.Forms.Panel();
			this.panButtons = new System.Windows.Forms.Panel();
			this.btErweitert = new System.Windows.Forms.Button();
			this.readOnlyController = new CALNETEC.Windows.Forms.ReadOnlyController(this.components);
			this.ilSchedulePlans = new System.Windows.Forms.ImageList(this.components);
			this.radAutoKickOut = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.tcSchedule)).BeginInit();
			this.tcSchedule.SuspendLayout();
			this.tpAktionsTyp.SuspendLayout();
			this.tpParameters.SuspendLayout();
			this.panButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(176, 297);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(256, 297);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Abbrechen";
			// 
			// tcSchedule
			// 
			this.tcSchedule.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tcSchedule.Controls.Add(this.tpAktionsTyp);
			this.tcSchedule.Controls.Add(this.tpParameters);
			this.tcSchedule.Location = new System.Drawing.Point(8, 8);
			this.tcSchedule.Name = "tcSchedule";
			this.tcSchedule.SelectedIndex = 0;
			this.tcSchedule.Size = new System.Drawing.Size(320, 281);
			this.tcSchedule.TabIndex = 2;
			this.tcSchedule.SelectedIndexChanged += new System.EventHandler(this.tcSchedule_SelectedIndexChanged);
			// 
			// tpAktionsTyp
			// 
			this.tpAktionsTyp.Controls.Add(this.llSearchClass);
			this.tpAktionsTyp.Controls.Add(this.txtAssembly);
			this.tpAktionsTyp.Controls.Add(this.lbAssembly);
			this.tpAktionsTyp.Controls.Add(this.radCoreAction);
			this.tpAktionsTyp.Controls.Add(this.radAutoKickOut);
			this.tpAktionsTyp.Controls.Add(this.radInstallCheck);
			this.tpAktionsTyp.Controls.Add(this.radFTWartung);
			this.tpAktionsTyp.Controls.Add(this.radUserDefined);
			this.tpAktionsTyp.Controls.Add(this.lbKlasse);
			this.tpAktionsTyp.Controls.Add(this.txtKlasse);
			this.tpAktionsTyp.Controls.Add(this.radNothing);
			this.tpAktionsTyp.Location = new System.Drawing.Point(4, 22);
			this.tpAktionsTyp.Name = "tpAktionsTyp";
			this.tpAktionsTyp.Size = new System.Drawing.Size(312, 255);
			this.tpAktionsTyp.TabIndex = 2;
			this.tpAktionsTyp.Text = "Aktionstyp";
			// 
			// llSearchClass
			// 
			this.llSearchClass.Location = new System.Drawing.Point(8, 222);
			this.llSearchClass.Name = "llSearchClass";
			this.llSearchClass.Size = new System.Drawing.Size(144, 23);
			this.llSearchClass.TabIndex = 3;
			this.llSearchClass.TabStop = true;
			this.llSearchClass.Text = "Eine Klasse suchen ...";
			this.llSearchClass.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSearchClass_LinkClicked);
			// 
			// txtAssembly
			// 
			this.txtAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAssembly.Location = new System.Drawing.Point(112, 139);
			this.txtAssembly.Name = "txtAssembly";
			this.txtAssembly.ReadOnly = true;
			this.readOnlyController.SetReadOnlyControllable(this.txtAssembly, true);
			this.txtAssembly.Size = new System.Drawing.Size(192, 21);
			this.txtAssembly.TabIndex = 2;
			// 
			// lbAssembly
			// 
			this.lbAssembly.Location = new System.Drawing.Point(40, 139);
			this.lbAssembly.Name = "lbAssembly";
			this.lbAssembly.Size = new System.Drawing.Size(56, 20);
			this.lbAssembly.TabIndex = 1;
			this.lbAssembly.Text = "Assembly:";
			this.lbAssembly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radCoreAction
			// 
			this.radCoreAction.AutoSize = true;
			this.radCoreAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radCoreAction.Location = new System.Drawing.Point(8, 3);
			this.radCoreAction.Name = "radCoreAction";
			this.radCoreAction.Size = new System.Drawing.Size(88, 18);
			this.radCoreAction.TabIndex = 0;
			this.radCoreAction.Text = "Core-Aktion";
			this.radCoreAction.CheckedChanged += new System.EventHandler(this.radCoreAction_CheckedChanged);
			// 
			// radInstallCheck
			// 
			this.radInstallCheck.AutoSize = true;
			this.radInstallCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radInstallCheck.Location = new System.Drawing.Point(8, 47);
			this.radInstallCheck.Name = "radInstallCheck";
			this.radInstallCheck.Size = new System.Drawing.Size(127, 18);
			this.radInstallCheck.TabIndex = 0;
			this.radInstallCheck.Text = "Installationsprüfung";
			this.radInstallCheck.CheckedChanged += new System.EventHandler(this.radInstallCheck_CheckedChanged);
			// 
			// radFTWartung
			// 
			this.radFTWartung.AutoSize = true;
			this.radFTWartung.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radFTWartung.Location = new System.Drawing.Point(8, 25);
			this.radFTWartung.Name = "radFTWartung";
			this.radFTWartung.Size = new System.Drawing.Size(107, 18);
			this.radFTWartung.TabIndex = 0;
			this.radFTWartung.Text = "Volltextwartung";
			this.radFTWartung.CheckedChanged += new System.EventHandler(this.radFTWartung_CheckedChanged);
			// 
			// radUserDefined
			// 
			this.radUserDefined.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radUserDefined.Location = new System.Drawing.Point(8, 108);
			this.radUserDefined.Name = "radUserDefined";
			this.radUserDefined.Size = new System.Drawing.Size(120, 24);
			this.radUserDefined.TabIndex = 0;
			this.radUserDefined.Text = "Benutzerdefiniert";
			this.radUserDefined.CheckedChanged += new System.EventHandler(this.radUserDefined_CheckedChanged);
			// 
			// lbKlasse
			// 
			this.lbKlasse.Location = new System.Drawing.Point(40, 163);
			this.lbKlasse.Name = "lbKlasse";
			this.lbKlasse.Size = new System.Drawing.Size(56, 20);
			this.lbKlasse.TabIndex = 1;
			this.lbKlasse.Text = "Klasse:";
			this.lbKlasse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtKlasse
			// 
			this.txtKlasse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtKlasse.Location = new System.Drawing.Point(112, 163);
			this.txtKlasse.Name = "txtKlasse";
			this.txtKlasse.ReadOnly = true;
			this.readOnlyController.SetReadOnlyControllable(this.txtKlasse, true);
			this.txtKlasse.Size = new System.Drawing.Size(192, 21);
			this.txtKlasse.TabIndex = 2;
			// 
			// radNothing
			// 
			this.radNothing.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radNothing.Location = new System.Drawing.Point(8, 190);
			this.radNothing.Name = "radNothing";
			this.radNothing.Size = new System.Drawing.Size(120, 24);
			this.radNothing.TabIndex = 0;
			this.radNothing.Text = "Keine Durchführung";
			this.radNothing.CheckedChanged += new System.EventHandler(this.radNothing_CheckedChanged);
			// 
			// tpParameters
			// 
			this.tpParameters.Controls.Add(this.panTypeSafe);
			this.tpParameters.Controls.Add(this.panButtons);
			this.tpParameters.Location = new System.Drawing.Point(4, 22);
			this.tpParameters.Name = "tpParameters";
			this.tpParameters.Size = new System.Drawing.Size(312, 255);
			this.tpParameters.TabIndex = 3;
			this.tpParameters.Text = "Parameter";
			// 
			// panTypeSafe
			// 
			this.panTypeSafe.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panTypeSafe.Location = new System.Drawing.Point(0, 0);
			this.panTypeSafe.Name = "panTypeSafe";
			this.panTypeSafe.Size = new System.Drawing.Size(312, 215);
			this.panTypeSafe.TabIndex = 1;
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btErweitert);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.Location = new System.Drawing.Point(0, 215);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(312, 40);
			this.panButtons.TabIndex = 0;
			// 
			// btErweitert
			// 
			this.btErweitert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btErweitert.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btErweitert.Location = new System.Drawing.Point(232, 8);
			this.btErweitert.Name = "btErweitert";
			this.btErweitert.Size = new System.Drawing.Size(75, 23);
			this.btErweitert.TabIndex = 0;
			this.btErweitert.Text = "Erweitert...";
			this.btErweitert.Click += new System.EventHandler(this.btErweitert_Click);
			// 
			// ilSchedulePlans
			// 
			this.ilSchedulePlans.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSchedulePlans.ImageStream")));
			this.ilSchedulePlans.TransparentColor = System.Drawing.Color.Transparent;
			this.ilSchedulePlans.Images.SetKeyName(0, "");
			// 
			// radAutoKickOut
			// 
			this.radAutoKickOut.AutoSize = true;
			this.radAutoKickOut.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radAutoKickOut.Location = new System.Drawing.Point(8, 69);
			this.radAutoKickOut.Name = "radAutoKickOut";
			this.radAutoKickOut.Size = new System.Drawing.Size(115, 18);
			this.radAutoKickOut.TabIndex = 0;
			this.radAutoKickOut.Text = "KickOut aller User";
			this.radAutoKickOut.CheckedChanged += new System.EventHandler(this.radAutoKickOut_CheckedChanged);
			// 
			// DialogEditScheduleActionArgs
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(336, 333);
			this.Controls.Add(this.tcSchedule);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(344, 367);
			this.Name = "DialogEditScheduleActionArgs";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Durchführungsparameter bearbeiten";
			((System.ComponentModel.ISupportInitialize)(this.tcSchedule)).EndInit();
			this.tcSchedule.ResumeLayout(false);
			this.tpAktionsTyp.ResumeLayout(false);
			this.tpAktionsTyp.PerformLayout();
			this.tpParameters.ResumeLayout(false);
			this.panButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public IScheduleActionArgsHolder ArgsHolder
		{
			get
			{
				return this._argsHolder;
			}
			set
			{
				this._argsHolder = value;

				// The GUI is refreshed right away, so a null holder or holder with null Parameters
				// makes this setter throw.
				this.SetGUIFromScheduleArgs();
			}
		}

		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(false),
		Category("Behavior")
		]
		public bool ReadOnly
		{
			get
			{
				return this._readOnly;
			}
			set
			{
				// XAbleControls reruns only on a real change.
				if (this._readOnly!=value)
				{
					this._readOnly = value;
					this.XAbleControls();
				}
			}
		}

		[
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(true),
		Category("Behavior")
		]
		public bool AllowEditAktionTyp
		{
			get
			{
				return this._allowEditAktionTyp;
			}
			set
			{
				if (this._allowEditAktionTyp!=value)
				{
					this._allowEditAktionTyp = value;
					this.XAbleControls();
				}
			}
		}

		void SetGUIFromScheduleArgs()
		{
			using (this._uiEvents.PushPopSection())
			{

				ScheduleActionArgs args = this.ArgsHolder.Parameters;
				// The comparisons are exact, so a subclass of one of these types is shown as
				// user-defined.
				if (args.GetType()==typeof(CALNETEC.Environment.Data.CACore.CoreModuleInstallationCheckActionArgs))
				{
					this.radInstallCheck.Checked = true;
				}
				else if (args.GetType()==typeof(CALNETEC.Environment.Data.CACore.CoreModuleActionArgs))
				{
					this.radCoreAction.Checked = true;
				}
				else if (args.GetType()==typeof(CALNETEC.Environment.Data.Admin.DBWartung.DBWartungScheduleActionArgs))
				{
					this.radFTWartung.Checked = true;
				}
				else if (args.GetType()==typeof(CALNETEC.Environment.Data.Session.KickOutAllUsersScheduleActionArgs))
				{
					this.radAutoKickOut.Checked = true;
				}
				else if (args.GetType()==typeof(CALNETEC.Environment.Data.Admin.Scheduling20.NothingToDoActionArgs))
				{
					this.radNothing.Checked = true;
				}
				else
				{
					this.radUserDefined.Checked = true;
				}
				// Runs after the radio is set, so the class boxes become editable only for the
				// user-defined kind.
				this.XAbleClassTextBoxen();

				Type t = args.GetType();
				// The boxes show the current type for every kind, built-in ones included, where
				// they stay read-only.
				this.txtAssembly.Text = t.Assembly.GetName().Name;
				this.txtKlasse.Text = t.FullName;
			}
		}

		void XAbleClassTextBoxen()
		{
			// In read-only mode the readOnlyController governs these boxes as well.
			bool theAble = this.radUserDefined.Checked;
			this.txtAssembly.ReadOnly = !theAble;
			this.txtKlasse.ReadOnly = !theAble;
		}

		void SetScheduleArgsFromGUI()
		{
			// Fallback when no radio matches or a user-defined class cannot be used.
			Type thencType = typeof(CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs);
			if (this.radCoreAction.Checked)
			{
				thencType = typeof(CALNETEC.Environment.Data.CACore.CoreModuleActionArgs);
			}
			else if (this.radFTWartung.Checked)
			{
				thencType = typeof(CALNETEC.Environment.Data.Admin.DBWartung.DBWartungScheduleActionArgs);
			}
			else if (this.radInstallCheck.Checked)
			{
				thencType = typeof(CALNETEC.Environment.Data.CACore.CoreModuleInstallationCheckActionArgs);
			}
			else if (this.radAutoKickOut.Checked)
			{
				thencType = typeof(CALNETEC.Environment.Data.Session.KickOutAllUsersScheduleActionArgs);
			}
			else if (this.radNothing.Checked)
			{
				thencType = typeof(CALNETEC.Environment.Data.Admin.Scheduling20.NothingToDoActionArgs);
			}
			else
			{
				// Class "A.B" and assembly "Lib" give "A.B, Lib"; two empty boxes give ", ", which
				// skips the lookup and keeps the base type.
				string fullClassname = this.txtKlasse.Text.Trim() + ", " + this.txtAssembly.Text.Trim();
				if (fullClassname!=", ")
				{
					// No exception on failure and case-insensitive; an unknown name yields null.
					thencType = Type.GetType( fullClassname, false, true );
				}
				// A type that does not derive from ScheduleActionArgs falls back to the base type,
				// as does a failed lookup.
				if (thencType==null || !typeof(CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs).IsAssignableFrom( thencType ))
				{
					thencType = typeof(CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionArgs);
				}
			}
			// Parameters are replaced only when the type differs, so reselecting the same kind
			// keeps its values; a new instance starts from that type's defaults and old values are
			// lost.
			if (this.ArgsHolder.Parameters.GetType()!=thencType)
			{
				// A user-defined type that does not derive from ScheduleActionArgs has already been
				// replaced by the base ScheduleActionArgs above, so the cast does not yield null.
				this.ArgsHolder.Parameters = Activator.CreateInstance( thencType ) as ScheduleActionArgs;
				this.SetGUIFromScheduleArgs();
			}
		}

		private void CheckTypeSafeControl()
		{
			bool reCreate = false;
			Type typeSafeControlType = null;
			if (this.ArgsHolder.Parameters.UseTypeSafeControl)
			{
				// The control type comes from names the args object supplies; if they do not
				// resolve, no editor is shown.
				typeSafeControlType = Type.GetType( this.ArgsHolder.Parameters.TypeSafeControlFullClassName + ", " + this.ArgsHolder.Parameters.TypeSafeControlAssemblyName, false, true );
				if (typeSafeControlType!=null)
				{
					// The existing control is kept when it is already of the wanted type.
					if (this._typeSafeControl==null || this._typeSafeControl.GetType()!=typeSafeControlType)
					{
						reCreate = true;
					}
				}
			}
			if (reCreate)
			{
				if (this._typeSafeControl!=null)
				{
					// The old control is taken out of the panel before it is disposed.
					if (this.panTypeSafe.Controls.Contains( this._typeSafeControl ))
					{
						this.panTypeSafe.Controls.Remove( this._typeSafeControl );
					}
					this._typeSafeControl.Dispose();
				}
				this._typeSafeControl = Activator.CreateInstance( typeSafeControlType ) as ScheduleArgsTypeSafeControl;
				this.panTypeSafe.Controls.Add( this._typeSafeControl );
				// Connect runs before Parameters is assigned, so the control has its session and
				// managers when it reads the args.
				this._typeSafeControl.Connect( this._client.ClientSessionId, this._client.AdminManagersProviderProvider );
				this._typeSafeControl.Parameters = this.ArgsHolder.Parameters;
				this._typeSafeControl.Dock = DockStyle.Fill;
				this._typeSafeControl.Show();
				this._typeSafeControl.BringToFront();
				this._typeSafeControl.Refresh();
			}
			else
			{
				// Reached when the args want no editor or its type did not resolve; any old
				// control is dropped.
				if (typeSafeControlType==null)
				{
					if (this._typeSafeControl!=null)
					{
						if (this.panTypeSafe.Controls.Contains( this._typeSafeControl ))
						{
							this.panTypeSafe.Controls.Remove( this._typeSafeControl );
						}
						this._typeSafeControl.Dispose();
						this._typeSafeControl = null;
					}
				}
				else if (this._typeSafeControl!=null)
				{
					// Validate runs first so a pending edit in the control is committed to the old
					// Parameters before the new object is assigned.
					this._typeSafeControl.Validate();
					this._typeSafeControl.Connect( this._client.ClientSessionId, this._client.AdminManagersProviderProvider );
					this._typeSafeControl.Parameters = this.ArgsHolder.Parameters;
					this._typeSafeControl.Refresh();
				}
			}
		}



		void XAbleControls()
		{
			this.readOnlyController.GlobalReadOnly = this._readOnly;
			this.btOK.Enabled = !this._readOnly;
			// In read-only mode the cancel button only closes the dialog.
			this.btCancel.Text = (this._readOnly) ? "Schliessen" : "Abbrechen";
			this.radCoreAction.Enabled = !this._readOnly;
			this.radFTWartung.Enabled = !this._readOnly;
			this.radUserDefined.Enabled = !this._readOnly;
			this.radInstallCheck.Enabled = !this._readOnly;
			this.radAutoKickOut.Enabled = !this._readOnly;
			this.btErweitert.Enabled = !this._readOnly;
			this.radNothing.Enabled = !this._readOnly;
			this.llSearchClass.Enabled = !this._readOnly;

			// The tab's visibility is touched only when it differs from the wanted state.
			if (this.tcSchedule.GetTabPageVisible(this.tpAktionsTyp)!=this._allowEditAktionTyp)
			{
				this.tcSchedule.SetTabPageVisible( this.tpAktionsTyp, this._allowEditAktionTyp );
				if (!this._allowEditAktionTyp)
				{
					// With the type tab hidden, the Parameters tab can be shown without a
					// SelectedIndexChanged, so the editor is built here.
					this.EnsureTypeSafeControl();
				}
			}
		}

		void EnsureTypeSafeControl()
		{
			// Order matters: the args type is settled first, then the editor is matched to it.
			this.SetScheduleArgsFromGUI();
			this.CheckTypeSafeControl();
		}


		/// <summary>
		/// Without a handler the proposed name is returned unchanged; yExceptID is passed to the
		/// handler as is.
		/// </summary>
		protected virtual string OnRenaming( string yNewName, Guid yExceptID )
		{
			string newName = yNewName;
			GetUniqueNameDelegate handler = this.Events[ this._eventKeyRenaming ] as GetUniqueNameDelegate;
			if (handler!=null) newName = handler(newName, yExceptID);
			return newName;
		}

		/// <summary>
		/// Each radio change fires CheckedChanged on both the cleared and the newly checked button;
		/// the second SetScheduleArgsFromGUI call finds the type unchanged and does nothing.
		/// </summary>
		private void radUserDefined_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void radCoreAction_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void radFTWartung_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void radNothing_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void radInstallCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void radAutoKickOut_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this.SetScheduleArgsFromGUI();
				this.XAbleClassTextBoxen();
			}
		}

		private void tcSchedule_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The editor is built lazily, each time the Parameters tab is selected.
			if (this.tcSchedule.SelectedTab==this.tpParameters)
			{
				this.EnsureTypeSafeControl();
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Validation runs before the OK DialogResult closes the form.
			this.Validate();
		}

		private void btErweitert_Click(object sender, System.EventArgs e)
		{
			bool resultOK = false;

			ScheduleActionArgs parameters = this.ArgsHolder.Parameters;
			// The advanced dialog edits this same object; BeginEdit lets a cancel roll its changes
			// back.
			parameters.BeginEdit();
			try
			{

				using (DialogEditAdvancedScheduleParameters dialog = new DialogEditAdvancedScheduleParameters())
				{
					dialog.Parameters = parameters;
					if (dialog.ShowDialog(this)==DialogResult.OK)
					{
						resultOK = true;
					}
				}

			}
			finally
			{
				// In the finally block, CancelEdit also runs if the dialog throws.
				if (resultOK)
				{
					parameters.EndEdit();
				}
				else
				{
					parameters.CancelEdit();
				}
			}
		}

		private void llSearchClass_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			using(DlgSelectType dlg = new DlgSelectType (this._client))
			{
				// The picker starts at the current assembly and class.
				dlg.SetSelectedType(this.txtAssembly.Text, this.txtKlasse.Text);
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					Type type = dlg.SelectedType;
					string txtAssembly = "";
					string txtClass = "";
					// A null selection clears both boxes, which makes SetScheduleArgsFromGUI fall
					// back to the base type.
					if (type != null)
					{
						txtAssembly = type.Assembly.GetName().Name;
						txtClass = type.FullName;
					}
					this.txtAssembly.Text = txtAssembly;
					this.txtKlasse.Text = txtClass;

					// ensure that the radio button is selected
					this.radUserDefined.Checked = true;
					// Checking radUserDefined fires its handler only if it was not already
					// checked; this call makes the new class take effect either way.
					this.SetScheduleArgsFromGUI();
				}
			}
		}
	}
}
