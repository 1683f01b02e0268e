/*
 * Holds a folder tree and the currently selected folder, and saves or loads the tree as XML. The
 * root comes from the virtual OnPELMETRACreateRootNode at construction and is replaced by
 * ReadFromXmlNode. The current folder can be set by reference or by ID; the ID setter searches the
 * tree. Lookups by ID and ID listings go through PELMETRAFolderNode's static helpers, starting at
 * the root.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	[Serializable]
	public class PELMETRAFolderNodeStore: IXmlNodeSaveable
	{
		#region Declarations
		private PELMETRAFolderNode _rootNode;
		private PELMETRAFolderNode _currentFolder;
		#endregion

		#region OnPELMETRACreateRootNode
		/// <summary>
		/// Default root: a fixed ID, caption 'Alle', and no RootURL, so its URL is '.'; it is
		/// marked as system. Subclasses override this to change it. It is called from the base
		/// constructor, before any subclass constructor body runs.
		/// </summary>
		protected virtual PELMETRAFolderNode OnPELMETRACreateRootNode()
		{
			return PELMETRAFolderNode.PELMETRACreateRootNode(Guid.Empty, "Alle", "", PELMETRAImageNames.WINDOWS.FolderOpen7, true);
		}
		#endregion

		#region Constructor
		public PELMETRAFolderNodeStore()
		{
			_rootNode = this.OnPELMETRACreateRootNode();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Wurzelknoten der TreeView
		/// </summary>
		public PELMETRAFolderNode RootNode
		{
			get
			{
				return _rootNode;
			}
		}

		public PELMETRAFolderNode CurrentFolder
		{
			set
			{
				_currentFolder = value;
			}
			get
			{
				return _currentFolder;
			}
		}

		/// <summary>
		/// Setting searches the whole tree, and an ID that is not found leaves no current folder;
		/// getting returns Guid.Empty when none is set.
		/// </summary>
		public System.Guid CurrentFolderID
		{
			set
			{
				this._currentFolder = PELMETRAFolderNode.PELMETRAFindFolderByID(this.RootNode, value);
			}
			get
			{
				if (_currentFolder != null) {
					return _currentFolder.ID;
				}

				return System.Guid.Empty;
			}
		}

		/// <summary>
		/// Empty string when no folder is current; otherwise the folder's URL, computed on access.
		/// </summary>
		public string CurrentFolderURL
		{
			get
			{
				if (_currentFolder != null)
				{
					return _currentFolder.URL;
				}
				
				return "";
			}
		}
		#endregion


		/// <summary>
		/// RootNode muss enstprechend angelegt sein.
		/// </summary>
		public string PELMETRAGetFolderURLByID(Guid yFolderID) {
			return PELMETRAFolderNode.PELMETRAGetFolderURLByID(this.RootNode, yFolderID);
		}

		#region PELMETRAGetFolderIDsRecursive
		/// <summary>
		/// A null start means the whole tree from the root.
		/// </summary>
		public System.Guid[] PELMETRAGetFolderIDsRecursive(PELMETRAFolderNode yStart = null)
		{
			if (yStart == null)
				yStart = _rootNode;

			return PELMETRAFolderNode.PELMETRAGetFolderIDsRecursive(yStart);

		}
		#endregion

		#region ReadFromXMLString / WriteToXMLString
		/// <summary>
		/// Liest den Inhalt von XMLstr ein.
		/// </summary>
		public void ReadFromXMLString(string yXML) {
			XmlHelper.FillFromStringAsXmlDocument(this, yXML);
		}

		/// <summary>
		/// Liefert den Store als String(XML) zurück.
		/// </summary>
		public string WriteToXMLString() {
			return XmlHelper.WriteToStringAsXmlDocument(this);
		}

		#endregion

		#region ReadFromXmlNode/WriteToXmlNode
		/// <summary>
		/// Discards the existing root and starts from a default node, then reads only the first
		/// 'RootNode' child. If there is none, the root stays that default node with a new ID, an
		/// empty caption and the default image key.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode) {
			_rootNode = new PELMETRAFolderNode();

			foreach (XmlNode n in yNode.ChildNodes) {
				if (n.LocalName == "RootNode") {
					this._rootNode.ReadFromXmlNode(n);
					return;
				}
			}
		}

		/// <summary>
		/// Writes the tree under one 'RootNode' element, the shape ReadFromXmlNode expects; the
		/// current folder is not saved.
		/// </summary>
		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
			XmlNode r = XmlHelper.CreateSubNode("RootNode", yNode, yDocument);
			this._rootNode.WriteToXmlNode(r, yDocument);
		}
		#endregion
	}
}
