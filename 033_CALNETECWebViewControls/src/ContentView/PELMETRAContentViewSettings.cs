/*
 * Stores the selected view mode and one settings object per mode, and saves both to XML.
 * ModeSettings hands out the entry for the current mode, creating and storing it on first use.
 * Switching CurrentViewMode later therefore returns a different object, while the earlier ones are
 * kept. WriteToXmlNode emits a ViewMode attribute plus one ViewModeSettings child per stored mode,
 * and ReadFromXmlNode reads the same shape back.
 */
using System;
using Xml = System.Xml;
using CALNETEC.Common;
using Io = System.IO;
using SysDiag = System.Diagnostics;

namespace CALNETEC.WebView.Controls.ContentView
{
	[Serializable]
	public class PELMETRAContentViewSettings : IXmlNodeSaveable
	{
		private PELMETRAContentViewMode _viewMode;
		/// <summary>
		/// Keyed by mode. Each stored value's own Mode matches its key, because both places that
		/// add entries take the key from that value or set both together.
		/// </summary>
		private HashtableEx<PELMETRAContentViewMode, PELMETRAContentViewModeSettings> _htexSettingsByMode = new HashtableEx<PELMETRAContentViewMode, PELMETRAContentViewModeSettings>();
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAContentViewSettings()
		{
		}
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAContentViewMode CurrentViewMode
		{
			get { return _viewMode; }
			set { _viewMode = value; }
		}
		////////////////////////////////////////////////////////////////////////////////
		public PELMETRAContentViewModeSettings ModeSettings
		{
			get
			{
				PELMETRAContentViewModeSettings yModeSettings = null;
				lock (_htexSettingsByMode.SyncRoot)
				{
					// A missing key is treated as null here, which triggers the lazy creation
					// below.
					yModeSettings = _htexSettingsByMode[_viewMode];
					if (yModeSettings == null)
					{
						yModeSettings = new PELMETRAContentViewModeSettings();
						yModeSettings.Mode = _viewMode;
						_htexSettingsByMode[_viewMode] = yModeSettings;
					}
				}
				return yModeSettings;
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public void Import(PELMETRAContentViewSettings yOther)
		{
			if (yOther != null)
			{
				XmlHelper.ImportDataByXML(yOther, this);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public bool IdentZu(PELMETRAContentViewSettings yOther)
		{
			// Compares only each side's current-mode settings, creating them through ModeSettings
			// if absent. A null argument throws.
			bool yIsIdentical = this.ModeSettings.IdentZu(yOther.ModeSettings);
			return yIsIdentical;
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual void ReadFromXmlNode(Xml::XmlNode yNode)
		{
			PELMETRAContentViewSettings DefaultOpts = new PELMETRAContentViewSettings();

			// The default comes from a fresh instance, whose mode is the enum's zero value.
			_viewMode = (PELMETRAContentViewMode)XmlHelper.GetAttributeValue("ViewMode", (int)DefaultOpts._viewMode, yNode);

			// The map is not cleared first, so existing entries survive unless the XML holds the
			// same mode. A mode repeated in the XML keeps its last occurrence.
			foreach (Xml::XmlNode yItemNode in yNode.ChildNodes)
			{
				if (yItemNode.LocalName == "ViewModeSettings")
				{
					PELMETRAContentViewModeSettings yModeSettings = new PELMETRAContentViewModeSettings();
					yModeSettings.ReadFromXmlNode(yItemNode);
					_htexSettingsByMode[yModeSettings.Mode] = yModeSettings;
				}
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual void WriteToXmlNode(Xml::XmlNode yNode, Xml::XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("ViewMode", (int)_viewMode, yNode, yDocument);

			foreach (PELMETRAContentViewModeSettings yModeSettings in _htexSettingsByMode.Values)
			{
				Xml::XmlNode yItemNode = XmlHelper.CreateSubNode("ViewModeSettings", yNode, yDocument);
				yModeSettings.WriteToXmlNode(yItemNode, yDocument);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}
