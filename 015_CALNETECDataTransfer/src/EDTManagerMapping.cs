/*
 * Holds column renamings and a new table name for an export, and saves and loads them as XML
 * attributes. Keys are upper-cased original column names, so lookups ignore case. A lookup falls
 * back to the original name when no mapping exists. The list of mapped names is cached until the
 * mappings change.
 */
using System;
using System.Collections;
using System.Xml;

using CALNETEC.Common;

namespace CALNETEC.DataTransfer
{
	[Serializable]
	public class EDTManagerMapping : IXmlNodeSaveable
	{
		/// <summary>
		/// Ignores case on lookup: with ID mapped to KEY, this["id"] returns KEY. An unmapped name
		/// such as Name comes back unchanged and is not upper-cased.
		/// </summary>
		public string this[string yOriginalColumnName]
		{
			get
			{
				string result = yOriginalColumnName;

				object obj = _htMappings[yOriginalColumnName.ToUpper()];
				if (obj is string)
				{
					result = (string)obj;
				}
				
				return result;
			}
			set
			{
				// Drops the cached name list so that MappedColumnNames rebuilds it on the next
				// read.
				_mappedColumnNames = null;
				_htMappings[yOriginalColumnName.ToUpper()] = value;
			}
		}

		public string NewTableName
		{
			get
			{
				return _newTableName;
			}
			set
			{
				_newTableName = value;
			}
		}

		/// <summary>
		/// Returns the upper-cased original names in Hashtable order, which is unspecified. The
		/// list is empty when nothing is mapped and is cached until the indexer's setter runs or
		/// mappings are read from XML.
		/// </summary>
		public string[] MappedColumnNames
		{
			get
			{
				if (_mappedColumnNames == null)
				{
					_mappedColumnNames = new string[0];
					if (_htMappings.Count > 0)
					{
						ArrayList arrayList = new ArrayList();
						foreach (DictionaryEntry dictionaryEntry in _htMappings)
						{
							string text = dictionaryEntry.Key as string;
							if (text != null)
							{
								arrayList.Add(text);
							}
						}

						if (arrayList.Count > 0)
						{
							_mappedColumnNames = new string[arrayList.Count];
							arrayList.CopyTo(_mappedColumnNames);
						}
					}
				}
				return _mappedColumnNames;
			}
		}

		/// <summary>
		/// Replaces all mappings rather than merging them. Only child nodes named ColumnMapping are
		/// read, and the cached name list is reset.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			_newTableName = XmlHelper.GetAttributeValue("NewTableName", "", yNode);
			_htMappings.Clear();
			_mappedColumnNames = null;
			XmlNode subNode = XmlHelper.GetSubNode("ColumnMappings", yNode);
			if (subNode != null)
			{
				foreach (XmlNode mappingNode in subNode.ChildNodes)
				{
					if (mappingNode.Name == "ColumnMapping")
					{
						string originalColumnName = XmlHelper.GetAttributeValue("OriginalColumnName", "", mappingNode);
						string mappedColumnName = XmlHelper.GetAttributeValue("MappedColumnName", "", mappingNode);
						_htMappings[originalColumnName.ToUpper()] = mappedColumnName;
					}
				}
			}
		}

		/// <summary>
		/// Adds one ColumnMapping node per entry, using the upper-cased original name. Entries
		/// whose mapped name is not a string, including null, are skipped.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.EnsureAttribute("NewTableName", yNode, yDocument).Value = _newTableName;
			XmlNode mappingsNode = XmlHelper.EnsureSubNode("ColumnMappings", yNode, yDocument);
			foreach (DictionaryEntry dictionaryEntry in _htMappings)
			{
				if (dictionaryEntry.Key is string && dictionaryEntry.Value is string)
				{
					string originalColumnName = (string)dictionaryEntry.Key;
					string mappedColumnName = (string)dictionaryEntry.Value;
					XmlNode mappingNode = XmlHelper.CreateSubNode("ColumnMapping", mappingsNode, yDocument);
					XmlHelper.EnsureAttribute("OriginalColumnName", mappingNode, yDocument).Value = originalColumnName;
					XmlHelper.EnsureAttribute("MappedColumnName", mappingNode, yDocument).Value = mappedColumnName;
				}
			}
		}

		private Hashtable _htMappings = new Hashtable();

		private string _newTableName = string.Empty;

		private string[] _mappedColumnNames;
	}
}
