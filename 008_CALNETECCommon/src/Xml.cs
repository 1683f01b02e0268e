using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace CALNETEC.Common
{
	#region XmlPath

	/// <summary>
	/// A Class for an easy handling of XmlPaths in the CALNETEC Configurationfile
	/// </summary>
	[Serializable]
	public class XmlPath
	{
		#region Variablen

		/// <summary>
		///	The usual part of your path
		/// </summary>
		private string startingPath = "";
		/// <summary>
		///	The path you are searching for, without the starting path
		/// </summary>
		private string relativePath	= "";

		#endregion

		#region Properties

		/// <summary>
		/// Selects the PathSectionSeparator to use in the whole Program
		/// </summary>
		public static string PathSectionSeparator = "/";

		/// <summary>
		/// Always holds either an empty string or a string ending in PathSectionSeparator once
		/// assigned through the property.
		/// </summary>
		static private string usualStartingPath = "";

		static public string UsualStartingPath 
		{
			get
			{
				return usualStartingPath;
			}
			set
			{
				usualStartingPath = value;
				// Appends the separator if it is missing, so "Root" becomes "Root/" and "Root/"
				// stays unchanged. A null value throws on Length.
				if ((usualStartingPath.Length > 0) && (!usualStartingPath.Substring(usualStartingPath.Length-1).Equals(PathSectionSeparator))) 
				{
					usualStartingPath += PathSectionSeparator;
				}
			}
		}

		public string StartingPath
		{
			set
			{
				startingPath = value;
			}
			get
			{
				return startingPath;
			}
		}

		public string RelativePath
		{
			set
			{
				relativePath = value;
			}
			get
			{
				return relativePath;
			}
		}

		public string FullPath 
		{
			get 
			{
				return StartingPath + PathSectionSeparator + RelativePath;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an XmlPath which uses - if available - the default StartingPath
		/// The last Section containes a attribute
		/// Like this: Section_1/Section_2/Section_n/@Attribut
		/// </summary>
		/// <param name="yRelPfad">a string-value, which is a relative Path into the xmldoc</param>
		public XmlPath (string yRelPfad)
		{
			// The static starting path is copied at construction; later changes to
			// UsualStartingPath do not affect existing instances.
			this.StartingPath = UsualStartingPath;
			this.RelativePath = yRelPfad;
		}

		/// <summary>
		/// Creates an XmlPath which uses - if available and wished - the default StartingPath
		/// The last Section containes a attribute
		/// Like this: Section_1/Section_2/Section_n/@Attribut
		/// </summary>
		/// <param name="yPfad">a string-value, which is a relative or complete Path into the xmldoc</param>
		/// <param name="yPfadTyp">states if you want to use the default StartingPath</param>
		public XmlPath (string yPfad, XmlPathType yPfadTyp)
		{
			if (yPfadTyp == XmlPathType.Relative)
			{
				this.StartingPath = UsualStartingPath;
				this.RelativePath = yPfad;
			}
			else
			{
				// An absolute path gets no starting path, so FullPath begins with the separator.
				this.StartingPath = "";
				this.RelativePath = yPfad;
			}
		}
		
		/// <summary>
		/// Creates an XmlPath with your own StartingPath
		/// The last Section containes a attribute
		/// Like this: Section_1/Section_2/Section_n/@Attribut
		/// </summary>
		/// <param name="yPfad">a string-value, which is a relative Path into the xmldoc</param>
		/// <param name="yStartingPath">a string-value, replacing the StartingPath</param>
		public XmlPath (string yPfad, string yStartingPath)
		{
			this.StartingPath = yStartingPath;
			this.relativePath = yPfad;
		}
		
		/// <summary>
		/// Creates an XmlPath with the StartingPath of the given XmlPath
		/// </summary>
		/// <param name="yStartPfad">a XmlPath which provides the StartingPath</param>
		/// <param name="yRelPath">a string-value, which is a relative Path into the xmldoc</param>
		public XmlPath (XmlPath yStartPfad, string yRelPath)
		{
			// Nests paths: the parent's full path becomes this starting path, so FullPath grows
			// with one separator per level.
			this.startingPath = yStartPfad.FullPath;
			this.relativePath = yRelPath;
		}

		#endregion

		#region other Methods
		/// <summary>
		/// Returns an ArrayList of Strings given by this XmlPath - useful for Recursice searching or building XmlDocs.
		/// One String = one section
		/// </summary>
		/// <returns>An ArrayList of Strings</returns>
		public ArrayList GetSectionList()
		{
			// Splits on both backslash and slash, no matter what PathSectionSeparator is set to.
			ArrayList List = new ArrayList(FullPath.Split('\\', '/'));
			for (int i = 0; i < List.Count; ++i) 
			{
				if (((string)List[i]).Equals(""))
				{
					// Empty sections from leading, trailing or doubled separators are removed. The
					// index is stepped back so the element that moves into this slot is still
					// checked.
					List.RemoveAt(i);
					--i;
				}
			}
			return List;
		}

		#endregion
	}

	#endregion

	#region CALNETECXmlDoc

	/// <summary>
	/// Class for easier handling of CALNETEC XmlDocuments 
	/// </summary>
	[Serializable]
	public class XmlInfoDocument
	{
		#region Variables

		private string sDateiName = "";
		private string sKonfigurationsName = "";
		private XmlDocument xdDocument;

		#endregion

		#region Properties

		public string FileName
		{
			get
			{
				return sDateiName;
			}
			set
			{
				sDateiName = value;
				// Setting the name reloads at once. When the file fails the IsXmlInfoFile check,
				// the previous document stays loaded under the new name.
				Reload();
			}
		}

		public XmlDocument XdDocument
		{
			get
			{
				return xdDocument;
			}
		}

		public string KonfigurationsName
		{
			get
			{
				return sKonfigurationsName;
			}
			set
			{
				sKonfigurationsName = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Builds a new XmlInfoDocument without a File or SchemaFile
		/// </summary>
		public XmlInfoDocument()
		{
			xdDocument = new XmlDocument();
			// Every construction resets the shared global configuration name to its default, which
			// affects all other users of KonfigurationFiles.
			KonfigurationFiles.GlobalKonfigurationName = KonfigurationFiles.DefaultGlobalKonfigurationName;
			sKonfigurationsName = KonfigurationFiles.GlobalKonfigurationName;
		}

		/// <summary>
		/// Loads a new XmlInfoDocument with a file
		/// </summary>
		/// <param name="yDateiName">The name of the file to load</param>
		public XmlInfoDocument (string yDateiName) : this()
		{
			this.sDateiName = yDateiName;
			Reload();
		}

		#endregion

		#region Methods

		/// <summary>
		/// This method is for reloading the Document, even if the name
		/// stays the same
		/// </summary>
		public void Reload()
		{
			// Load errors are only logged. On a failed load the caller keeps whatever document was
			// there before, which may be empty.
			try
			{
				if (KonfigurationFiles.IsXmlInfoFile(sDateiName))
				{
					xdDocument.Load(sDateiName);
				}
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// This method is used to load an XmlInfo-Document from a string.
		/// Maybe from another computer through .NET-Remoting..
		/// </summary>
		/// <param name="yDocumentString">A XML-document in a string</param>
		public void LoadFromString(string yDocumentString)
		{
			try
			{
				// Malformed XML is only logged and never reaches the caller.
				xdDocument.LoadXml(yDocumentString);
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Deletes the loaded XmlDocument
		/// </summary>
		public void Clear()
		{
			xdDocument = new XmlDocument();
		}
		
		public void Save()
		{
			try 
			{
				// Save errors, such as an empty name or a locked file, are only logged; the caller
				// cannot tell that the save failed.
				xdDocument.Save(sDateiName);
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(e.Message);
			}
		}

		public void SaveAs(string yDateiName)
		{
			// The new name is kept even if the save fails.
			sDateiName = yDateiName;
			Save();
		}

		/// <summary>
		/// This method returns the actual XmlDocument as a XMLencoded string
		/// </summary>
		/// <returns>A XML-Encoded string containing the XmlDocument</returns>
		public string SaveToString() 
		{
			MemoryStream mmstream = new MemoryStream();
			// UTF-8 without a byte order mark keeps all characters intact in the result.
			XmlTextWriter uneLexiWri = new XmlTextWriter(mmstream, new System.Text.UTF8Encoding(false));
			xdDocument.WriteTo(uneLexiWri);
			// The buffer is read before Close. The writer is flushed first, so all output
			// reaches the string.
			uneLexiWri.Flush();
			string rsTmp = System.Text.Encoding.UTF8.GetString(mmstream.ToArray());
			uneLexiWri.Close();
			mmstream.Close();
			return rsTmp;
		}

		public void SetInfo(XmlPath yInfoPath, bool yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(XmlPath yInfoPath, double yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(XmlPath yInfoPath, int yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(XmlPath yInfoPath, string yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(string yInfoPath, double yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(string yInfoPath, int yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public void SetInfo(string yInfoPath, string yContent)
		{
			KonfigurationFiles.InsertXmlInfo(yInfoPath, KonfigurationsName, yContent, xdDocument);
		}

		public bool GetInfo(XmlPath yPath, bool yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yPath.FullPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public double GetInfo(XmlPath yPath, double yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yPath.FullPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public int GetInfo(XmlPath yPath, int yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yPath.FullPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public string GetInfo(XmlPath yPath, string yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yPath.FullPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public double GetInfo(string yInfoPath, double yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yInfoPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public int GetInfo(string yInfoPath, int yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yInfoPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public string GetInfo(string yInfoPath, string yDefaultContent)
		{
			return KonfigurationFiles.GetXmlInfo(yInfoPath, KonfigurationsName, yDefaultContent, xdDocument);
		}

		public XmlNode InfoDocumentNode
		{
			get
			{
				// Only a root element named "InfoDocument" is matched. If it is missing, it is
				// created and appended; if the document already has another root, AppendChild
				// throws.
				XmlNode xnOutput = xdDocument.SelectSingleNode("InfoDocument");
				if (xnOutput == null)
				{
					xnOutput = xdDocument.CreateElement("InfoDocument");
					xdDocument.AppendChild(xnOutput);
				}
				return xnOutput;
			}
		}
		#endregion
	}

	#endregion
}
