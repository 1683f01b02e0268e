/*
 * Captures the layout of the floating docking windows as a three-level tree (form, container,
 * control) and converts it to XML and back. Capturing goes through the constructors that take a
 * live form, container or control. Restoring goes through the Apply methods, which build new
 * containers and ask the docking manager for new controls by class name. Each level writes its own
 * attributes onto its node and then one child element per list item; reading treats every child
 * element as an item of the next level down. The holder binds the root object to the settings
 * store under the UserWorkstation scope.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Windows.Forms.ToolWindows;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    /// <summary>
    /// Hält alle Einstellungen zum DockingManager
    /// </summary>
    [Serializable()]
    public class PELMETRADockingManagerSettingsHolder : PELMETRASettingsHolderObject
    {
        #region SettingsHolder-Implementierung
        /// <summary>
        /// Returns the holder's settings object through GetSettingsAs. A new, empty
        /// PELMETRADockingManagerSettings is passed to the base constructor as its starting value.
        /// </summary>
        public PELMETRADockingManagerSettings Settings
        {
            get
            {
                return GetSettingsAs<PELMETRADockingManagerSettings>();
            }
        }

        public PELMETRADockingManagerSettingsHolder()
            : base("Dockingfenster", PELMETRAInfoScopeType.UserWorkstation, "PELMETRADockingManagerSettings", new PELMETRADockingManagerSettings())
        {

        }
        #endregion
    }

    [Serializable()]
    public class PELMETRADockingManagerSettings : IXmlNodeSaveable
    {
        /// <summary>
        /// ReadFromXmlNode appends to this list without clearing it. The docking manager clears and
        /// refills the list before every save.
        /// </summary>
        private List<PELMETRADockingHostFormSettings> _dockingForms = new List<PELMETRADockingHostFormSettings>();
        public List<PELMETRADockingHostFormSettings> DockingForms
        {
            get
            {
                return _dockingForms;
            }
        }

        #region IXmlNodeSaveable-Implementierung
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Every child element is read as one form, whatever its element name. Reading twice
            // into the same instance therefore duplicates the entries.
            foreach (XmlNode node in yNode)
            {
                PELMETRADockingHostFormSettings hostformSettings = new PELMETRADockingHostFormSettings();

                hostformSettings.ReadFromXmlNode(node);

                _dockingForms.Add(hostformSettings);
            }
        }
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (PELMETRADockingHostFormSettings hostFormSettings in _dockingForms)
            {
                // Each form gets its own DockingForm child under yNode; this is the counterpart of
                // the loop in ReadFromXmlNode.
                XmlNode node = XmlHelper.CreateSubNode("DockingForm", yNode, yDocument);
                hostFormSettings.WriteToXmlNode(node, yDocument);
            }
        }
        #endregion
    }

    [Serializable()]
    public class PELMETRADockingHostFormSettings : IXmlNodeSaveable
    {
        /// <summary>
        /// Point.Empty and Size.Empty are the defaults here, and ReadFromXmlNode also uses them as
        /// fallbacks.
        /// </summary>
        private Point _location = Point.Empty;
        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        private Size _size = Size.Empty;
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        private FormWindowState _windowState;
        public FormWindowState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

        private bool _topMost;
        public bool TopMost
        {
            get { return _topMost; }
            set { _topMost = value; }
        }

        private List<PELMETRADockingHostContainerSettings> _containers = new List<PELMETRADockingHostContainerSettings>();
        public List<PELMETRADockingHostContainerSettings> Containers
        {
            get
            {
                return _containers;
            }
        }

        private bool _isFixedToTop;
        /// <summary>
        /// IsFixedToTop
        /// </summary>
        public bool IsFixedToTop
        {
            get
            {
                return _isFixedToTop;
            }
            set
            {
                _isFixedToTop = value;
            }
        }

        /// <summary>
        /// Geometry is taken from LocationStateNormal and SizeStateNormal rather than from Location
        /// and Size. Then one container entry is captured for each container the form currently
        /// holds.
        /// </summary>
        public PELMETRADockingHostFormSettings(PELMETRADockingHostForm yHostForm)
        {
            _location = yHostForm.LocationStateNormal;
            this.Size = yHostForm.SizeStateNormal;
            _windowState = yHostForm.WindowState;
            _topMost = yHostForm.TopMost;
            _isFixedToTop = yHostForm.IsFixedToTop;

            foreach (PELMETRADockingHostContainer container in yHostForm.Containers)
            {
                _containers.Add(new PELMETRADockingHostContainerSettings(container));
            }
        }

        public void ApplyDockingHostFormSettings(PELMETRADockingHostForm yHostForm)
        {
            yHostForm.Location = _location;
            yHostForm.Size = _size;
            yHostForm.WindowState = _windowState;
            yHostForm.TopMost = _topMost;

            // Each saved container becomes a new PELMETRADockingHostContainer, which is filled
            // from its settings and then added with PELMETRAAddContainerControlPlain.
            foreach (PELMETRADockingHostContainerSettings containerSettings in Containers)
            {
                PELMETRADockingHostContainer container = new PELMETRADockingHostContainer();

                containerSettings.ApplyDockingHostContainerSettings(container);

                yHostForm.PELMETRAAddContainerControlPlain(container);
            }

            // IsFixedToTop is applied last, only after all containers have been added to the form.
            yHostForm.IsFixedToTop = _isFixedToTop;
        }

        #region IXmlNodeSaveable-Implementierung
        public PELMETRADockingHostFormSettings() { }
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // A newly constructed instance supplies the default for each attribute, so a missing
            // attribute falls back to the field initial values. For example, Location becomes
            // Point.Empty and TopMost becomes false.
            PELMETRADockingHostFormSettings fallbackSettings = new PELMETRADockingHostFormSettings();
            _location = PELMETRAXmlHelper.GetPoint("Location", fallbackSettings._location, yNode);
            _size = PELMETRAXmlHelper.GetSize("Size", fallbackSettings._size, yNode);
            _windowState = PELMETRAXmlHelper.GetEnum<FormWindowState>("WindowState", fallbackSettings._windowState, yNode);
            _topMost = XmlHelper.GetAttributeValue("TopMost", fallbackSettings._topMost, yNode);
            _isFixedToTop = XmlHelper.GetAttributeValue("IsFixedToTop", fallbackSettings._isFixedToTop, yNode);

            // Child elements are read as containers whatever their name, and they are appended to
            // any containers already in the list.
            foreach (XmlNode node in yNode)
            {
                PELMETRADockingHostContainerSettings containerSettings = new PELMETRADockingHostContainerSettings();

                containerSettings.ReadFromXmlNode(node);

                _containers.Add(containerSettings);
            }
        }
        /// <summary>
        /// Attributes go onto yNode itself, which the caller creates, followed by one Container
        /// child per container.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            PELMETRAXmlHelper.SetPoint("Location", _location, yNode, yDocument);
            PELMETRAXmlHelper.SetSize("Size", _size, yNode, yDocument);
            PELMETRAXmlHelper.SetEnum<FormWindowState>("WindowState", _windowState, yNode, yDocument);
            XmlHelper.SetAttributeValue("TopMost", _topMost, yNode, yDocument);
            XmlHelper.SetAttributeValue("IsFixedToTop", _isFixedToTop, yNode, yDocument);

            foreach (PELMETRADockingHostContainerSettings containerSettings in _containers)
            {
                XmlNode node = XmlHelper.CreateSubNode("Container", yNode, yDocument);
                containerSettings.WriteToXmlNode(node, yDocument);
            }
        }
        #endregion

    }

    /// <summary>
    /// Holds one container's dock style, its width and height, and the class names of the tool
    /// windows inside it.
    /// </summary>
    [Serializable()]
    public class PELMETRADockingHostContainerSettings : IXmlNodeSaveable
    {
        private DockStyle _dockStyle;
        public DockStyle DockStyle
        {
            get { return _dockStyle; }
            set { _dockStyle = value; }
        }

        private int _width;
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        private int _height;
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        private List<PELMETRADockingControlSettings> _contentControls = new List<PELMETRADockingControlSettings>();
        public List<PELMETRADockingControlSettings> ContentControls
        {
            get
            {
                return _contentControls;
            }
        }

        /// <summary>
        /// Width and Height are both stored, whatever the DockStyle is.
        /// </summary>
        public PELMETRADockingHostContainerSettings(PELMETRADockingHostContainer yContainer)
        {
            _dockStyle = yContainer.Dock;
            _width = yContainer.Width;
            _height = yContainer.Height;

            foreach (PELMETRAToolWindowBaseControl ctl in yContainer.ContentControls)
            {
                _contentControls.Add(new PELMETRADockingControlSettings(ctl));
            }
        }

        public void ApplyDockingHostContainerSettings(PELMETRADockingHostContainer yContainer)
        {
            yContainer.Dock = _dockStyle;
            yContainer.Width = _width;
            yContainer.Height = _height;

            // Each saved class name is turned into a new control through the docking manager.
            // Names for which no control comes back are skipped without notice, so the container
            // is restored with fewer controls.
            foreach (PELMETRADockingControlSettings controlSettings in ContentControls)
            {
                PELMETRAToolWindowBaseControl ctl = E2KGUIManager.Docking.PELMETRAGetDockingControlByClassName(controlSettings.ClassName);
                if (ctl != null)
                {
                    yContainer.PELMETRAAddContentControl(ctl);
                }
            }
        }

        #region IXmlNodeSaveable-Implementierung
        public PELMETRADockingHostContainerSettings() { }
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // A missing DockStyle attribute falls back to the enum's default value, and missing
            // Width and Height fall back to 0, all taken from a new instance.
            PELMETRADockingHostContainerSettings fallbackSettings = new PELMETRADockingHostContainerSettings();
            _dockStyle = PELMETRAXmlHelper.GetEnum<DockStyle>("DockStyle", fallbackSettings._dockStyle, yNode);
            _width = XmlHelper.GetAttributeValue("Width", fallbackSettings._width, yNode);
            _height = XmlHelper.GetAttributeValue("Height", fallbackSettings._height, yNode);

            foreach (XmlNode node in yNode)
            {
                PELMETRADockingControlSettings controlSettings = new PELMETRADockingControlSettings();

                controlSettings.ReadFromXmlNode(node);

                _contentControls.Add(controlSettings);
            }
        }
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            PELMETRAXmlHelper.SetEnum<DockStyle>("DockStyle", _dockStyle, yNode, yDocument);
            XmlHelper.SetAttributeValue("Width", _width, yNode, yDocument);
            XmlHelper.SetAttributeValue("Height", _height, yNode, yDocument);

            foreach (PELMETRADockingControlSettings controlSettings in _contentControls)
            {
                // Each control is written as its own Control child element, which holds only the
                // ClassName attribute.
                XmlNode node = XmlHelper.CreateSubNode("Control", yNode, yDocument);
                controlSettings.WriteToXmlNode(node, yDocument);
            }
        }
        #endregion

    }

    /// <summary>
    /// Only the class name of a tool window is kept. Restoring creates a new control from that name
    /// and does not reuse an instance.
    /// </summary>
    [Serializable()]
    public class PELMETRADockingControlSettings : IXmlNodeSaveable
    {
        private string _className = "";

        /// <summary>
        /// Klasse des zu ladenden Controls [immutable]
        /// </summary>
        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        /// <summary>
        /// Copies ClassName from the live control; the control itself is not referenced afterwards.
        /// </summary>
        public PELMETRADockingControlSettings(PELMETRAToolWindowBaseControl yControl)
        {
            _className = yControl.ClassName;
        }

        #region IXmlNodeSaveable-Implementierung
        public PELMETRADockingControlSettings() { }
        public void ReadFromXmlNode(XmlNode yNode)
        {
            PELMETRADockingControlSettings fallbackSettings = new PELMETRADockingControlSettings();
            // A missing ClassName attribute falls back to the field's initial value, taken from a
            // new instance.
            _className = XmlHelper.GetAttributeValue("ClassName", fallbackSettings._className, yNode);
        }
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("ClassName", _className, yNode, yDocument);
        }
        #endregion

    }
}
