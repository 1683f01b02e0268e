/*
 * Stores a list of data holders as one DataHolder child node per item, and leaves each item's
 * contents to that item's own XML methods.
 */
#pragma warning disable IDE1006 // Benennungsstile

using System;
using System.Collections.Generic;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListControls
{
	[Serializable]
	public class PELMETRAListDataHolderCollection<T> : List<T>, IXmlNodeSaveable where T : IE2KListDataHolder
	{
		#region Implementation of IXmlNodeSaveable
		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			foreach (System.Xml.XmlNode node in yNode)
			{
				if (node.LocalName == "DataHolder")
				{
					// Each node creates a new T through its public parameterless constructor;
					// items read here are appended to whatever the list already holds.
					T row = Activator.CreateInstance<T>();
					row.ReadFromXmlNode(node);
					Add(row);
				}
			}
		}
		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			foreach (T row in this)
			{
				System.Xml.XmlNode currentNode = XmlHelper.CreateSubNode("DataHolder", yNode, yDocument);
				row.WriteToXmlNode(currentNode, yDocument);
			}
		}
		#endregion
	}

#pragma warning restore IDE1006 // Benennungsstile
}
