/*
 * Holds the bottom navigation bar's settings and moves them to and from XML. The bar-wide settings
 * are a hover delay and several layout flags, and each panel has its own properties object in a
 * list. The bar-wide values are stored as attributes, and each panel is stored as a "Panel" child
 * node. ReadFromXmlNode and WriteToXmlNode handle the same seven attributes. ImportFrom copies
 * another instance and gives it its own copies of the panel objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Navigation;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Navigation
{
	/// <summary>
	/// Klasse <c>PELMETRABottomNavigationPanelSettings</c> speichert die Einstellungen der unteren Navigationsleiste.
	/// </summary>
	[Serializable]
	public class PELMETRABottomNavigationPanelSettings : IXmlNodeSaveable
	{
		/// <summary>
		/// The starting value of 1000 also serves as the fallback in ReadFromXmlNode, because that
		/// method takes its defaults from a newly constructed instance.
		/// </summary>
		private int _hoverDelay = 1000;

		private bool _hoverParentActive;

		private bool _useSmallImages;

		private bool _expanderLeft;

		private bool _expanderSparse;

		private bool _useRightClick;

		private bool _useRightToLeft;

		/// <summary>
		/// The Panels property returns this same list, so changes a caller makes through Panels
		/// change this object.
		/// </summary>
		private List<PELMETRABottomNavigationPanelProperties> _panels = new List<PELMETRABottomNavigationPanelProperties>();

		public static PELMETRASettingsHolderObject GetSettingsHolderObject(string yParentFormName, string yName)
		{
			// The settings key joins the parent form name with "bottomNavigation". For "MainForm"
			// the key is "MainForm.bottomNavigation".
			return new PELMETRASettingsHolderObject("Untere Navigationsleiste", E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, $"{yParentFormName}.{"bottomNavigation"}", new PELMETRABottomNavigationPanelSettings());
		}

		/// <summary>
		///  Gibt die Einstellungen zur einem Panel mit dem gegebenen Namen zurück.
		/// </summary>
		/// <param name="yName">Name</param>
		/// <returns>Einstellungen</returns>
		public PELMETRABottomNavigationPanelProperties GetProperties(string yName)
		{
			// This is a linear search using ordinal, case-sensitive string equality. The first
			// panel with a matching name is returned, so any later panels with the same name are
			// never found.
			foreach (PELMETRABottomNavigationPanelProperties panel in _panels)
			{
				if (panel.Name == yName)
				{
					return panel;
				}
			}
			// Returns null when no panel has the name; Contains gives the same answer as a bool.
			return null;
		}

		/// <summary>
		///  Prüft, ob ein Panel mit dem gegebenen Namen darin enthalten ist.
		/// </summary>
		/// <param name="yName">Name</param>
		/// <returns>Flag, ob die Einstellungen enthalten sind</returns>
		public bool Contains(string yName)
		{
			foreach (PELMETRABottomNavigationPanelProperties panel in _panels)
			{
				if (panel.Name == yName)
				{
					return true;
				}
			}
			return false;
		}

		public int HoverDelay
		{
			get
			{
				return _hoverDelay;
			}
			set
			{
				_hoverDelay = value;
			}
		}

		public bool HoverParentActive
		{
			get
			{
				return _hoverParentActive;
			}
			set
			{
				_hoverParentActive = value;
			}
		}

		public bool UseSmallImages
		{
			get
			{
				return _useSmallImages;
			}
			set
			{
				_useSmallImages = value;
			}
		}

		public bool ExpanderLeft
		{
			get
			{
				return _expanderLeft;
			}
			set
			{
				_expanderLeft = value;
			}
		}

		public bool UseRightToLeft
		{
			get
			{
				return _useRightToLeft;
			}
			set
			{
				_useRightToLeft = value;
			}
		}

		public bool ExpanderSparse
		{
			get
			{
				return _expanderSparse;
			}
			set
			{
				_expanderSparse = value;
			}
		}

		public bool UseRightClick
		{
			get
			{
				return _useRightClick;
			}
			set
			{
				_useRightClick = value;
			}
		}

		public List<PELMETRABottomNavigationPanelProperties> Panels => _panels;

		/// <summary>
		///  Übernimmt die Werte eines anderen Objektes.
		/// </summary>
		/// <param name="yOther">anderes Objekt</param>
		public void ImportFrom(PELMETRABottomNavigationPanelSettings yOther)
		{
			_hoverDelay = yOther.HoverDelay;
			_useSmallImages = yOther.UseSmallImages;
			_hoverParentActive = yOther._hoverParentActive;
			_expanderLeft = yOther._expanderLeft;
			_expanderSparse = yOther._expanderSparse;
			_useRightClick = yOther._useRightClick;
			_useRightToLeft = yOther._useRightToLeft;
			// The list is cleared first so the result matches yOther's panels instead of being
			// appended to them. Each panel is copied with the copy constructor, so later edits on
			// one instance do not reach the other.
			_panels.Clear();
			foreach (PELMETRABottomNavigationPanelProperties panel in yOther.Panels)
			{
				_panels.Add(new PELMETRABottomNavigationPanelProperties(panel));
			}
		}

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// This fresh instance provides the default value passed for every attribute.
			PELMETRABottomNavigationPanelSettings b = new PELMETRABottomNavigationPanelSettings();
			_hoverDelay = XmlHelper.GetAttributeValue("HoverDelay", b._hoverDelay, yNode);
			_hoverParentActive = XmlHelper.GetAttributeValue("HoverParentActive", b._hoverParentActive, yNode);
			_useSmallImages = XmlHelper.GetAttributeValue("UseSmallImages", b._useSmallImages, yNode);
			_expanderLeft = XmlHelper.GetAttributeValue("ExpanderLeft", b._expanderLeft, yNode);
			_useRightToLeft = XmlHelper.GetAttributeValue("UseRightToLeft", b._useRightToLeft, yNode);
			_expanderSparse = XmlHelper.GetAttributeValue("ExpanderSparse", b._expanderSparse, yNode);
			_useRightClick = XmlHelper.GetAttributeValue("UseRightClick", b._useRightClick, yNode);
			// Every child node becomes a panel, whatever its element name. Panels are appended to
			// the existing list, which is not cleared here.
			foreach (XmlNode childNode in yNode.ChildNodes)
			{
				PELMETRABottomNavigationPanelProperties panel = new PELMETRABottomNavigationPanelProperties();
				panel.ReadFromXmlNode(childNode);
				_panels.Add(panel);
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("HoverDelay", _hoverDelay, yNode, yDocument);
			XmlHelper.SetAttributeValue("HoverParentActive", _hoverParentActive, yNode, yDocument);
			XmlHelper.SetAttributeValue("UseSmallImages", _useSmallImages, yNode, yDocument);
			XmlHelper.SetAttributeValue("ExpanderLeft", _expanderLeft, yNode, yDocument);
			XmlHelper.SetAttributeValue("UseRightToLeft", _useRightToLeft, yNode, yDocument);
			XmlHelper.SetAttributeValue("ExpanderSparse", _expanderSparse, yNode, yDocument);
			XmlHelper.SetAttributeValue("UseRightClick", _useRightClick, yNode, yDocument);
			foreach (PELMETRABottomNavigationPanelProperties panel in _panels)
			{
				// Each panel is written to its own "Panel" child node, which ReadFromXmlNode reads
				// back in the same order. The panel writer saves the name and flags but not the
				// caption or image key, so those two values are at their defaults after a save and
				// reload.
				XmlNode yNode2 = XmlHelper.CreateSubNode("Panel", yNode, yDocument);
				panel.WriteToXmlNode(yNode2, yDocument);
			}
		}
	}
}
