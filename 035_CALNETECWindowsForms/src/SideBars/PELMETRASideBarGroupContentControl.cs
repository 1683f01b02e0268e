using CALNETEC.Common;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.ToolWindows;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.SideBars
{
	[Serializable()]
	public class PELMETRASideBarGroupEventArgs : EventArgs
	{
		private PELMETRASideBarGroupPanel _groupPanel;
		/// <summary>
		/// Gets or sets the group panel.
		/// </summary>
		/// <value>The group panel.</value>
		public PELMETRASideBarGroupPanel GroupPanel
		{
			get
			{
				return _groupPanel;
			}
			set
			{
				_groupPanel = value;
			}
		}
		private string _className = "";
		/// <summary>
		/// Gets the name of the class.
		/// </summary>
		/// <value>The name of the class.</value>
		public string ClassName
		{
			get
			{
				return _className;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PELMETRASideBarGroupEventArgs"/> class.
		/// </summary>
		/// <param name="yClassName">Name of the y class.</param>
		public PELMETRASideBarGroupEventArgs(string yClassName)
		{
			_className = yClassName;
		}
	}

	/// <summary>
	/// A <see cref="PELMETRASideBarGroupContentBaseControl" /> that has a settings handler for handling
	/// the state settings.
	/// </summary>
	/// 
	public class PELMETRASideBarGroupContentControl : PELMETRASideBarGroupContentBaseControl
	{
		/// <summary>
		/// Each content control owns its own holder; PELMETRASettings is null until
		/// SetInfoNodeScopeAndPath runs in the constructor at run time.
		/// </summary>
		private PELMETRASideBarGroupControlInfoHolder _holder = new PELMETRASideBarGroupControlInfoHolder();
		#region Non-Inherited Properties

		/// <summary>
		/// Gets the settings handler.
		/// </summary>
		/// <value>The settings handler.</value>
		[Browsable(false)]
		public PELMETRASettingsHolder PELMETRASettings
		{
			get
			{
				return _holder.PELMETRASettings;
			}
		}
		#endregion
		#region Non-Inherited Methods

		/// <summary>
		/// Called when [PELMETRA register objects before restore settings].
		/// </summary>
		protected virtual void OnPELMETRARegisterObjectsBeforeRestoreSettings()
		{
		}


		/// <summary>
		/// Called when [PELMETRA after restore settings].
		/// </summary>
		protected virtual void OnPELMETRAAfterRestoreSettings()
		{
		}
		/// <summary>
		/// Saving happens only after one restore, so defaults never overwrite stored settings that
		/// were not loaded. yForceDirty writes even when nothing changed.
		/// </summary>
		protected void PELMETRASaveConfigAndSettings(bool yForceDirty)
		{										
			if (_holder.PELMETRASettings.IsSettingsRestoredOnce)
			{
				if (_holder.PELMETRASettings.GetDirty() || yForceDirty)
				{
					_holder.WriteToSettingsStore();
					E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "GroupContentControl[{0}] PELMETRASaveConfigAndSettings() DIRTY! (written)", Name);
				}
				else
				{
					E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "GroupContentControl[{0}] PELMETRASaveConfigAndSettings() NOT DIRTY! (Skipped)", Name);
				}
			}
			else
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "GroupContentControl[{0}] PELMETRASaveConfigAndSettings() OHNE IsSettingsRestoredOnce!(Skipped)", Name);
			}
		}
		/// <summary>
		/// Override to give a key path; the default empty path makes reading and writing skip the
		/// store.
		/// </summary>
		protected virtual void OnPELMETRASetInfoNodeScopeAndPath(out PELMETRAInfoScopeType yScopeTyp, out string yObjectKeyPath)
		{
			yScopeTyp = PELMETRAInfoScopeType.UserPrivate;
			yObjectKeyPath = "";
		}
		#endregion
		/// <summary>
		/// Initializes a new instance of the <see cref="PELMETRASideBarGroupContentControl"/> class.
		/// </summary>
		public PELMETRASideBarGroupContentControl()
			: base()
		{
			// These virtual calls run from the base constructor, before derived constructors and
			// field initializers, so overrides must not rely on derived state. The order is scope,
			// registration, read, then the after-restore hook.
			if (CALNETECRunMode.Active)
			{
				PELMETRAInfoScopeType yScopeTyp;
				string yObjectKeyPath;
				OnPELMETRASetInfoNodeScopeAndPath(out yScopeTyp, out yObjectKeyPath);
				_holder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
				OnPELMETRARegisterObjectsBeforeRestoreSettings();
				_holder.ReadFromSettingsStore();
				OnPELMETRAAfterRestoreSettings();
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// Settings are saved when the window handle is destroyed, not on Dispose.
			if (CALNETECRunMode.Active)
			{
				PELMETRASaveConfigAndSettings(false);          
			}
		}
	}
}
