using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
	/// <summary>
	/// Keeps the dialogs the user asked not to be shown again ("confirmed"), stored in the settings
	/// store under <see cref="PELMETRASettingsManagerUI.NAME_E2KDIALOG_CONFIRMATION"/>.
	/// </summary>
	public class PELMETRADialogConfirmationManager : IE2KSettingsStore
	{
		private PELMETRASettingsHolderObject _holder = null;
		private object _syncRoot = new object();

		/// <summary>
		/// Read from the settings store on first use and after <see cref="ClearSettingsCache"/>.
		/// </summary>
		public PELMETRADialogConfirmationSettings Settings
		{
			get
			{
				return EnsureHolder().GetSettingsAs<PELMETRADialogConfirmationSettings>();
			}
		}

		/// <summary>
		/// Sets or clears the confirmation and writes the settings back to the store.
		/// </summary>
		public void SetConfirmed(string yConfirmationName, bool yConfirmed)
		{
			PELMETRASettingsHolderObject holder = EnsureHolder();
			holder.GetSettingsAs<PELMETRADialogConfirmationSettings>().SetConfirmed(yConfirmationName, yConfirmed);
			holder.WriteToSettingsStore();
		}

		public void ClearSettingsCache()
		{
			lock (_syncRoot)
			{
				_holder = null;
			}
		}

		private PELMETRASettingsHolderObject EnsureHolder()
		{
			lock (_syncRoot)
			{
				if (_holder == null)
				{
					_holder = new PELMETRASettingsHolderObject(PELMETRASettingsManagerUI.NAME_E2KDIALOG_CONFIRMATION_HRI,
						E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType,
						PELMETRASettingsManagerUI.NAME_E2KDIALOG_CONFIRMATION,
						new PELMETRADialogConfirmationSettings());
					_holder.ReadFromSettingsStore();
				}
				return _holder;
			}
		}
	}

	/// <summary>
	/// The names of the confirmed dialogs.
	/// </summary>
	[Serializable]
	public class PELMETRADialogConfirmationSettings : IXmlNodeSaveable
	{
		private List<string> _confirmed = new List<string>();

		public bool IsConfirmed(string yConfirmationName)
		{
			lock (_confirmed)
			{
				return _confirmed.Contains(yConfirmationName);
			}
		}

		public void SetConfirmed(string yConfirmationName, bool yConfirmed)
		{
			lock (_confirmed)
			{
				if (yConfirmed && !_confirmed.Contains(yConfirmationName))
					_confirmed.Add(yConfirmationName);
				else if (!yConfirmed)
					_confirmed.Remove(yConfirmationName);
			}
		}

		public void ReadFromXmlNode(XmlNode yNode)
		{
			lock (_confirmed)
			{
				_confirmed.Clear();
				foreach (XmlNode yChild in yNode.ChildNodes)
				{
					if (yChild.Name == "Confirmed")
					{
						string name = XmlHelper.GetAttributeValue("Name", "", yChild);
						if (name != "" && !_confirmed.Contains(name))
							_confirmed.Add(name);
					}
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			lock (_confirmed)
			{
				foreach (string name in _confirmed)
				{
					XmlNode yChild = XmlHelper.CreateSubNode("Confirmed", yNode, yDocument);
					XmlHelper.SetAttributeValue("Name", name, yChild, yDocument);
				}
			}
		}
	}
}
