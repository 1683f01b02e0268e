/*
 * Represents a hierarchical node name as a linked chain: each instance holds its own Name and a
 * parent InfoNodePath, and the text form is built on demand by joining the parents' texts with a
 * backslash. A leading double backslash marks a full path. Assigning NodePath parses the text back
 * into a new parent chain, and the constructors, CombinePath and XML reading all go through that
 * setter. The built text is cached and cleared when Name, IsFullPath or the parent changes.
 */
using System;
using System.Collections;
using System.Xml;
using CALNETEC.Common;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodePath : System.Object, IXmlNodeSaveable
	{
		#region "Constructor"

		/// <summary>
		/// As written here in escaped literals, the separator is one backslash and the root marker
		/// two.
		/// </summary>
		private static string separationString = "\\";
		private static string rootString = "\\\\";

		public bool IsFullPath {
			get { return isFullPath; }
			set {
				isFullPath = value;
				ResetNodePath();
			}
		}

		#region "Public"

		private static int contentChunkSize = 1000;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                ResetNodePath();
            }
        }

		/// <summary>
		/// An empty cache means the text is not built yet. Example: Name C, parent text \\A\B and
		/// IsFullPath set give \\A\B\C; the marker is added only if the parent did not already
		/// supply it.
		/// </summary>
		public string NodePath {
			get {
				if (_nodePath == string.Empty) {
					string lhelp = Name;
					if (ParentNodePath != null) {
						lhelp = ParentNodePath.NodePath + SeparationString + lhelp;
					}
					if (IsFullPath && (!lhelp.StartsWith(RootString))) {
						lhelp = RootString + lhelp;
					}
					_nodePath = lhelp;
				}
				return _nodePath;
			}
			set {
				string lhelp = value;
				// The root marker only turns IsFullPath on; text without it leaves an earlier true
				// value in place.
				if (lhelp.StartsWith(RootString)) {
					IsFullPath = true;
					if (lhelp.Length > RootString.Length) {
						lhelp = lhelp.Remove(0, RootString.Length);
					} else {
						lhelp = string.Empty;
					}
				}
				// Trailing and then leading separators are stripped, so A\B\ and \A\B parse to the
				// same names.
				while (lhelp.EndsWith(SeparationString)) {
					if (lhelp.Length > SeparationString.Length) {
						lhelp = lhelp.Substring(0, lhelp.Length - SeparationString.Length);
					} else {
						lhelp = string.Empty;
					}
				}
				while (lhelp.StartsWith(SeparationString)) {
					if (lhelp.Length > SeparationString.Length) {
						lhelp = lhelp.Substring(SeparationString.Length);
					} else {
						lhelp = string.Empty;
					}
				}
				parentNodePath = null;
				// Splits at the last separator: the tail becomes Name, and the head is parsed
				// recursively into a new parent, with the root marker put back for full paths.
				// Example: \\A\B\C gives Name C and a parent from \\A\B, which in turn gives B and
				// \\A. Text without a separator becomes Name alone, with no parent.
				int lpos = lhelp.LastIndexOf(SeparationString);
				if (lpos > 0) {
					Name = lhelp.Substring(lpos + 1);
					string lsParentPath = lhelp.Substring(0, lpos);
					string lpathToLoad = lsParentPath;
					if (IsFullPath) {
						lpathToLoad = RootString + lsParentPath;
					}
					if (parentNodePath == null) {
						parentNodePath = new InfoNodePath(lpathToLoad);
					} else {
						parentNodePath.NodePath = lpathToLoad;
					}
				} else {
					Name = lhelp;
				}
				ResetNodePath();
			}
		}

		/// <summary>
		/// Gets the Parent Path of this Node. Null if none Parent is available
		/// </summary>
		public InfoNodePath ParentNodePath {
			get { return parentNodePath; }
		}

		/// <summary>
		/// Gets the names array of the Path
		/// </summary>
		public string[] Names {
			// Walks up the chain inserting at the front, so names run root-first: \\A\B\C gives
			// [A, B, C].
			get {
				System.Collections.ArrayList lhelp = new System.Collections.ArrayList();
				InfoNodePath lAktPath = this;
				while (lAktPath != null) {
					lhelp.Insert(0, lAktPath.Name);
					lAktPath = lAktPath.ParentNodePath;
				}
				string[] retWert = new string[0];
				if (lhelp.Count > 0) {
					retWert = new string[lhelp.Count];
					lhelp.CopyTo(retWert);
				}
				return retWert;
			}
		}

		/// <summary>
		/// One shared instance is created on first use. Name and IsFullPath can be set, so a change
		/// to it affects every caller.
		/// </summary>
		public static InfoNodePath RootPath {
			get {
				// Only instanciate the rootPath Property if it is used.
				if (_rootPath == null) {
					_rootPath = new InfoNodePath(InfoNodePath.RootString);
				}
				return _rootPath;
			}
		}

		#endregion //Public

		public static int ContentChunkSize {
			get { return contentChunkSize; }
			set { contentChunkSize = value; }
		}

		private InfoNodePath parentNodePath;

        private string name = string.Empty;
		private string _nodePath = string.Empty;
		private bool isFullPath;

		public InfoNodePath()
		{
		}

		public InfoNodePath(string yPath) : this()
		{
			NodePath = (yPath);
		}

		public InfoNodePath(InfoNodePath yParentPath, string yNodeName)
		{
			NodePath = (CombinePath(yParentPath, new InfoNodePath(yNodeName)).NodePath);
		}

		/// <summary>
		/// Gets the Path whose path names are beginning with the yPath
		/// </summary>
		/// <param name="yPath">the path relative to this node gained</param>
		/// <returns>the path whose path names are beginning with the yPath, InfoNodePath.RootPath for others</returns>
		public InfoNodePath GetPathRelativeTo(InfoNodePath yPath)
		{
			// Leading names equal to yPath's at the same position, trimmed and compared
			// case-insensitively, are dropped up to the first difference; everything after it is
			// kept. Example: \\A\B\C relative to \\a\b gives C, with no root marker. If the first
			// name already differs, this instance itself is returned.
			InfoNodePath retPath = null;
			string[] lPathNames = this.Names;
			string[] lCompareNames = yPath.Names;
			int lPathLength = lPathNames.Length;
			System.Collections.ArrayList lhelp = new System.Collections.ArrayList();
			for (int i = 0; i < lPathLength; i++) {
				if (lhelp.Count == 0) {
					if (lCompareNames.Length > i) {
						if (!lPathNames[i].Trim().ToUpper().Equals(lCompareNames[i].Trim().ToUpper())) {
							lhelp.Add(lPathNames[i]);
						}
					} else {
						lhelp.Add(lPathNames[i]);
					}
				} else {
					lhelp.Add(lPathNames[i]);
				}
			}
			if (lhelp.Count == lPathNames.Length) {
				retPath = this;
			} else {
				string lsConst = string.Empty;
				for (int i = 0; i < lhelp.Count; i++) {
					if (!lsConst.Equals(string.Empty)) {
						lsConst += InfoNodePath.SeparationString;
					}
					lsConst += lhelp[i]?.ToString();
				}
				retPath = new InfoNodePath(lsConst);
			}
			return retPath;
		}

		internal void SetParentNode(InfoNodePath yNewParent)
		{
			parentNodePath = yNewParent;
			ResetNodePath();
		}

		/// <summary>
		/// Equal by reference or by identical NodePath text. The text comparison is case-sensitive
		/// and includes the root marker, so \\A and A differ; GetHashCode uses the same text.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool retWert = base.Equals(obj);
			if (obj is InfoNodePath) {
				InfoNodePath lhelp = (InfoNodePath)obj;
				if (this.NodePath == lhelp.NodePath) {
					retWert = true;
				}
			}
			return retWert;
		}

		public override int GetHashCode()
		{
			return this.NodePath.GetHashCode();
		}

		public static string SeparationString {
			get { return InfoNodePath.separationString; }
		}

		public static string RootString {
			get { return InfoNodePath.rootString; }
		}

		public static InfoNodePath CombinePath(InfoNodePath yPath1, InfoNodePath yPath2)
		{
			// Joins the two texts with a separator and reparses them, so \\A and B give \\A\B.
			// Without a second path the first is copied, and with neither the shared RootPath is
			// returned.
			if (yPath2 != null) {
				return CombinePath(yPath1, (yPath2.NodePath));
			} else {
				if (yPath1 != null) {
					return new InfoNodePath(yPath1.NodePath);
				} else {
					return InfoNodePath.RootPath;
				}
			}
		}

		public static InfoNodePath CombinePath(InfoNodePath yPath1, string yPath2)
		{
			return new InfoNodePath(yPath1.NodePath + SeparationString + yPath2);
		}

		public static InfoNodePath operator +(InfoNodePath p1, InfoNodePath p2)
		{
			return CombinePath(p1, p2);
		}

		public static InfoNodePath operator +(InfoNodePath p1, string p2)
		{
			return CombinePath(p1, p2);
		}

		private void ResetNodePath()
		{
			_nodePath = string.Empty;
		}
		#endregion //Constructor

		#region IXmlNodeSaveable Members

		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			ResetNodePath();
            NodePath = XmlHelper.GetAttributeValue("NodePath", "", yNode);
		}

		public void WriteToXmlNode(System.Xml.XmlNode yNode, XmlDocument yDocument)
		{
            XmlHelper.SetAttributeValue("NodePath", NodePath, yNode, yDocument);
		}
		#endregion //IXmlNodeSaveable Members

		#region "Private Known Static"

		private static InfoNodePath _rootPath = null;
		#endregion //Private Known Static
	}
}
