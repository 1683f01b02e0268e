/*
 * Holds the storage settings of one Repository: root path, database alias, store type, path
 * separators, culture and week-numbering rules. Setters act only on a real change and then mark
 * the parent's XML content dirty. ReadFromXmlNode assigns the fields directly, so loading marks
 * nothing dirty. GetRelativeItemPath turns a date and an item ID into a year-and-week folder plus
 * a file name, and joins them with the manipulation for the current Type.
 */
using System;
using System.Xml;
using System.Globalization;
namespace CALNETEC.Common.SQL.Repositories
{
	[Serializable]
	public class RepositorySettings:IXmlNodeSaveable
	{
		/// <summary>
		/// Set by the internal constructor and dereferenced by OnPropertyChanged on every real
		/// change.
		/// </summary>
		private Repository _parent;
		/// <summary>
		/// Built on the first read of Culture and then kept. Neither the LangCulture setter nor
		/// ReadFromXmlNode clears it, so a later culture change doesn't reach Culture once it has
		/// been read.
		/// </summary>
		private CultureInfo _culture;
		private CalendarWeekRule _weekRule=CalendarWeekRule.FirstDay;
		/// <summary>Kann nach GetManipulation auf absoluten Hauptpfad gesetzt sein.</summary>
		private string _rootPath="";
		private string _repositoryDataBaseAlias="";
		private RepositoryType _type=RepositoryType.FileSystemRepository;
		private string _pathSeparator="\\";
		private string _pathExtensionSeparator=".";
		private string _langCulture="de-AT";
		private DayOfWeek _firstDayOfWeek=DayOfWeek.Monday;
		internal RepositorySettings(Repository yParent)
		{
			_parent=yParent;
		}
		/// <summary>Kann nach GetManipulation auf absoluten Hauptpfad gesetzt sein.</summary>
		public string RootPath
		{
			get { return _rootPath; }
			set 
			{
				// Assigning the current value again does nothing and doesn't mark the parent
				// dirty; the other setters follow the same pattern.
				if (_rootPath!=value)
				{
					_rootPath = value;
					OnPropertyChanged("RootPath");
				}
			}
		}
		public string RepositoryDataBaseAlias
		{
			get { return _repositoryDataBaseAlias; }
			set 
			{
				if (_repositoryDataBaseAlias!=value)
				{
					_repositoryDataBaseAlias = value;
					OnPropertyChanged("RepositoryDataBaseAlias");
				}
			}
		}
		public string LangCulture
		{
			get { return _langCulture; }
			set 
			{
				if (_langCulture!=value)
				{
					_langCulture = value;
					OnPropertyChanged("LangCulture");
				}
			}
		}
		public CalendarWeekRule WeekRule
		{
			get { return _weekRule; }
			set 
			{
				if (_weekRule!=value)
				{
					_weekRule = value;
					OnPropertyChanged("WeekRule");
				}
			}
		}
		public DayOfWeek FirstDayOfWeek
		{
			get { return _firstDayOfWeek; }
			set { if (_firstDayOfWeek!=value) { _firstDayOfWeek = value; OnPropertyChanged("FirstDayOfWeek"); } }
		}
		public string PathSeparator
		{
			get { return _pathSeparator; }
			set 
			{
				if (_pathSeparator != value)
				{
					_pathSeparator = value;
					OnPropertyChanged("PathSeparator");
				}
			}
		}
		public string PathExtensionSeparator
		{
			get { return _pathExtensionSeparator; }
			set 
			{
				if ( _pathExtensionSeparator!=value)
				{
					_pathExtensionSeparator = value;
					OnPropertyChanged("PathExtensionSeparator");
				}
			}
		}

		public RepositoryType Type
		{
			get { return _type; }
			set
			{
					if (_type!=value) { _type = value; OnPropertyChanged("Type"); }
			}
		}
		public CultureInfo Culture
		{
			get
			{
				if (_culture==null)
				{
					try
					{
            // An unknown or malformed name makes the constructor throw. The catch logs it and
            // falls back to de-AT, which is then cached like a successful result.
            _culture=new CultureInfo(_langCulture);
					}
					catch(Exception ex)
					{
						DebugLog.WriteLine("Fehler bei der Ermittlung der Kultur:\r\n{0}",new Exceptions.ExceptionInfo(ex));
						_culture=new CultureInfo("de-AT");
					}
				}
				return _culture; 
			}
		}
		public RepositoryManipulationBase GetManipulation()
		{
			return Repository.GetManipulation(this.Type,this);
		}


		protected virtual void OnPropertyChanged(string yPropertyName)
		{
			_parent.SetXMLContentDirty();
		}

		#region IXmlNodeSaveable Member
		public void ReadFromXmlNode(XmlNode yNode)
		{
			//Alle speichern, da wir OnPropertyChanged verwenden und das unnötig häufig stattfindet.
      _langCulture = XmlHelper.GetAttributeValue("LanguageCulture", "de-AT",yNode);
      // Missing attributes fall back to the same defaults as the field initializers. RootPath and
      // the alias instead keep their current values when their child elements are absent.
      _type = XmlHelper.GetAttributeValue("Type", RepositoryType.FileSystemRepository, yNode);
	    _weekRule = XmlHelper.GetAttributeValue("WeekRule", CalendarWeekRule.FirstDay, yNode);
      _firstDayOfWeek = XmlHelper.GetAttributeValue("FirstDayOfWeek", DayOfWeek.Monday, yNode);
      _pathSeparator = XmlHelper.GetAttributeValue("PathSeparator", "\\", yNode);
      _pathExtensionSeparator = XmlHelper.GetAttributeValue("PathExtensionSeparator", ".", yNode);
      // Elements are matched by LocalName, so a namespace prefix is ignored; if an element appears
      // twice, the last one wins.
      foreach(XmlNode n in yNode.ChildNodes)
      {
        if(n.LocalName == "RootPath")
        {
          _rootPath = XmlHelper.GetNodeContent(n, "");
        }
        else if(n.LocalName == "RepositoryDataBaseAlias")
        {
          _repositoryDataBaseAlias = XmlHelper.GetNodeContent(n, "");
        }
      }
		}
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
      // The attribute is named LanguageCulture, not LangCulture, and must match the name
      // ReadFromXmlNode looks for.
      XmlHelper.SetAttributeValue("LanguageCulture", _langCulture, yNode, yDocument);
      XmlHelper.SetAttributeValue("Type", _type, yNode, yDocument);
      XmlHelper.SetAttributeValue("WeekRule", _weekRule, yNode, yDocument);
      XmlHelper.SetAttributeValue("FirstDayOfWeek", _firstDayOfWeek, yNode, yDocument);
      XmlHelper.SetAttributeValue("PathSeparator", _pathSeparator, yNode, yDocument);
      XmlHelper.SetAttributeValue("PathExtensionSeparator", _pathExtensionSeparator, yNode, yDocument);
      XmlHelper.SetSubNodeContent("RootPath", _rootPath, yNode, yDocument);
      XmlHelper.SetSubNodeContent("RepositoryDataBaseAlias", _repositoryDataBaseAlias, yNode, yDocument);
		}

		#endregion
		public string GetRelativeItemPath(DateTime yRelevantesDatum, Guid yItemID, string yExtension)
		{
			//Muss im SQL passen
			DateTime dt=yRelevantesDatum;
			// MinValue, MaxValue and the SQL minimum are treated as "no date", so the year and the
			// week are taken from the current time instead.
			if (yRelevantesDatum==DateTime.MinValue || yRelevantesDatum==DateTime.MaxValue || yRelevantesDatum==DataHelpers.SqlValidMinValue)
			{
				dt=DateTime.Now;
			}
			// With the default FirstDay rule, week 1 runs from the first day of the year up to the
			// day before the first FirstDayOfWeek. For example, if the year starts on a Thursday
			// and the first day of the week is Monday, Thursday to Sunday are week 1 and the next
			// Monday begins week 2.
			int iWeek=this.Culture.Calendar.GetWeekOfYear(dt,_weekRule,_firstDayOfWeek);
			string strExt=yExtension;
			// An empty extension becomes just "." and a null one throws here.
			if (strExt.StartsWith(".")==false) strExt="."+strExt;
			// The week number isn't zero-padded, so week 7 gives a folder like yyyyW7 and week 12
			// gives yyyyW12. The file name is the GUID in hyphenated "D" form plus the extension.
			return GetManipulation().PathCombine(string.Format("{0:yyyy}W{1}",dt,iWeek),yItemID.ToString("D")+strExt);
		}
	}
}
