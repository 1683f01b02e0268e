using System;
using System.Xml;
using CALNETEC;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Navigation;

namespace CALNETEC.Windows.Forms.Navigation
{
	/// <summary>
	/// Klasse <c>PELMETRABottomNavigationPanelProperties</c> speichert die Eigenschaften eines Panels.
	/// </summary>
	[Serializable]
	public class PELMETRABottomNavigationPanelProperties : IXmlNodeSaveable
	{
		/// <summary>
		/// Strings start as empty rather than null, so a panel built with the default constructor
		/// still has a usable Name for comparisons.
		/// </summary>
		private string _name = "";

		private string _caption = "";

		private string _imageKeyName = "";

		/// <summary>
		/// Caption and hover form default to shown; the other flags default to off.
		/// </summary>
		private bool _showCaption = true;

		private bool _showInOverflow;

		private bool _showHoverForm = true;

		private bool _autoOpenOnStartup;

		private bool _autoFocus;

		public PELMETRABottomNavigationPanelProperties()
		{
		}

		/// <summary>
		///  Stellt ein Objekt anhand des angegebenen Panels her.
		/// </summary>
		/// <param name="yPanel">Panel</param>
		internal PELMETRABottomNavigationPanelProperties(PELMETRABottomNavigationPanel yPanel)
		{
			// Takes a snapshot of the live panel's display options; later changes to the panel are
			// not reflected here.
			_name = yPanel.Name;
			_caption = yPanel.Caption;
			_imageKeyName = yPanel.ImageKeyPath;
			_showCaption = yPanel.ShowCaption;
			_showInOverflow = yPanel.ShowInOverflow;
			_showHoverForm = yPanel.ShowHoverForm;
			_autoOpenOnStartup = yPanel.AutoOpenOnStartup;
			_autoFocus = yPanel.AutoFocus;
		}

		/// <summary>
		///  Stellt ein Objekt anhand des angegebenen anderen Objektes her.
		/// </summary>
		/// <param name="yOther">anderes Objekt</param>
		internal PELMETRABottomNavigationPanelProperties(PELMETRABottomNavigationPanelProperties yOther)
		{
			_name = yOther.Name;
			_caption = yOther.Caption;
			_imageKeyName = yOther.ImageKeyName;
			_showCaption = yOther.ShowCaption;
			_showInOverflow = yOther.ShowInOverflow;
			_showHoverForm = yOther.ShowHoverForm;
			_autoOpenOnStartup = yOther.AutoOpenOnStartup;
			_autoFocus = yOther.AutoFocus;
		}

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// A fresh instance supplies the defaults used for any attribute missing from the node.
			PELMETRABottomNavigationPanelProperties b = new PELMETRABottomNavigationPanelProperties();
			// Only Name and the flags are read and written; Caption and ImageKeyName are kept in
			// memory but not restored from XML.
			_name = XmlHelper.GetAttributeValue("Name", b._name, yNode);
			_showCaption = XmlHelper.GetAttributeValue("ShowCaption", b._showCaption, yNode);
			_showInOverflow = XmlHelper.GetAttributeValue("ShowInOverflow", b._showInOverflow, yNode);
			_autoOpenOnStartup = XmlHelper.GetAttributeValue("AutoOpenOnStartup", b._autoOpenOnStartup, yNode);
			_showHoverForm = XmlHelper.GetAttributeValue("ShowHoverForm", b._showHoverForm, yNode);
			_autoFocus = XmlHelper.GetAttributeValue("AutoFocus", b._autoFocus, yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// Attribute names must stay in step with ReadFromXmlNode for values to round-trip.
			XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
			XmlHelper.SetAttributeValue("ShowCaption", _showCaption, yNode, yDocument);
			XmlHelper.SetAttributeValue("ShowInOverflow", _showInOverflow, yNode, yDocument);
			XmlHelper.SetAttributeValue("AutoOpenOnStartup", _autoOpenOnStartup, yNode, yDocument);
			XmlHelper.SetAttributeValue("ShowHoverForm", _showHoverForm, yNode, yDocument);
			XmlHelper.SetAttributeValue("AutoFocus", _autoFocus, yNode, yDocument);
		}

		/// <summary>
		///  Name des Panels.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		///  Bildname des Panels.
		/// </summary>
		public string ImageKeyName
		{
			get
			{
				return _imageKeyName;
			}
			set
			{
				_imageKeyName = value;
			}
		}

		/// <summary>
		///  Überschrift des Panels.
		/// </summary>
		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
			}
		}

		/// <summary>
		///  Flag, ob die Überschrift angezeigt werden soll.
		/// </summary>
		public bool ShowCaption
		{
			get
			{
				return _showCaption;
			}
			set
			{
				_showCaption = value;
			}
		}

		/// <summary>
		///  Flag, ob das Panel im Überlauf-Popup angezeigt werden soll.
		/// </summary>
		public bool ShowInOverflow
		{
			get
			{
				return _showInOverflow;
			}
			set
			{
				_showInOverflow = value;
			}
		}

		/// <summary>
		///  Flag, ob das Panel autom. beim Start angezeigt werden soll.
		/// </summary>
		public bool AutoOpenOnStartup
		{
			get
			{
				return _autoOpenOnStartup;
			}
			set
			{
				_autoOpenOnStartup = value;
			}
		}

		/// <summary>
		///  Flag, ob das Panel ein Hover-Formular hat.
		/// </summary>
		public bool ShowHoverForm
		{
			get
			{
				return _showHoverForm;
			}
			set
			{
				_showHoverForm = value;
			}
		}

		/// <summary>
		///  Flag, ob das Panel autom. mit dem Focus versehen werden soll.
		/// </summary>
		public bool AutoFocus
		{
			get
			{
				return _autoFocus;
			}
			set
			{
				_autoFocus = value;
			}
		}
	}
}
