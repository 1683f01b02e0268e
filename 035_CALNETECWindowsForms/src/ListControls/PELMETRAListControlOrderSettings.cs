/*
 * Holds one sort setting, a column name plus a SortOrder, and persists it as the SortColumn and
 * SortOrder XML attributes, with the order stored as its integer value. An empty column or
 * SortOrder.None counts as no sort.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListControls
{
	[Serializable]
	public class PELMETRAListControlOrderSettings : IXmlNodeSaveable
	{
		#region Variables

		private string _sortColumn = "";
		private System.Windows.Forms.SortOrder _sortOrder;
		#endregion

		#region CTOR

		public PELMETRAListControlOrderSettings()
		{
		}
		#endregion

		#region Setter / Getter

		/// <summary>
		/// Fills only the missing parts: a saved column "Name" with order None plus
		/// EnsureDefaultSort("Date", Descending) gives "Name" Descending.
		/// </summary>
		public void EnsureDefaultSort(string ySortColumn, System.Windows.Forms.SortOrder ySortOrder)
		{
			if (_sortColumn.IsEmpty())
			{
				_sortColumn	= ySortColumn;
			}

			if (_sortOrder == System.Windows.Forms.SortOrder.None)
			{
				_sortOrder = ySortOrder;
			}

		}

		/// <summary>
		/// True when either part is unset, so a column without a direction counts as empty.
		/// </summary>
		public bool IsSortEmpty()
		{
			return _sortColumn == "" || _sortOrder == System.Windows.Forms.SortOrder.None;
		}

		public void SetSort(string ySortColumn, System.Windows.Forms.SortOrder ySortOrder)
		{
			_sortColumn	= ySortColumn;
			_sortOrder	= ySortOrder;
		}

		public void ClearSort()
		{
			_sortColumn	= "";
			_sortOrder	= System.Windows.Forms.SortOrder.None;
		}
		#endregion

		#region Implementation of IXmlNodeSaveable

		/// <summary>
		/// Absent attributes fall back to a fresh instance's values: an empty column and
		/// SortOrder.None, the enum's zero value.
		/// </summary>
		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			var defaults = new PELMETRAListControlOrderSettings();

			_sortColumn = XmlHelper.GetAttributeValue("SortColumn", defaults._sortColumn, yNode);
			_sortOrder =  (System.Windows.Forms.SortOrder)XmlHelper.GetAttributeValue("SortOrder", (int)defaults._sortOrder, yNode);
		}

		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("SortColumn", _sortColumn, yNode, yDocument);
			XmlHelper.SetAttributeValue("SortOrder", (int)_sortOrder, yNode, yDocument);
		}
		#endregion

		#region Variablenzugriff

		public string SortColumn
		{
			get { return _sortColumn; }
			set { _sortColumn = value; }
		}

		public System.Windows.Forms.SortOrder SortOrder
		{
			get { return _sortOrder; }
			set	{ _sortOrder = value; }
		}
		#endregion
	}
}
