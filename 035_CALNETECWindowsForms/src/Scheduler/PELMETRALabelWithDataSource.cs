using System;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	/// Read-only label that shows one entry of a list data source: the entry whose tag was set
	/// with SetSelectedTag is shown with its name and image; without a matching entry the label
	/// shows NothingSelectedText and no image.
	/// </summary>
	public class PELMETRALabelWithDataSource : PELMETRALabel
	{
		private PELMETRAListDataSource _dataSource = new PELMETRAListDataSource();
		private string _nothingSelectedText = "";

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue("")]
		[Category("PELMETRALabelWithDataSource")]
		public string NothingSelectedText
		{
			get { return _nothingSelectedText; }
			set { _nothingSelectedText = value; }
		}

		/// <summary>
		/// Rows of {name, description, tag, image key name}; replaces the former entries.
		/// </summary>
		public void PELMETRASetListDataSource(Array yArray)
		{
			_dataSource = new PELMETRAListDataSource(yArray);
		}

		/// <summary>
		/// Shows the entry with this tag (compared with Equals).
		/// </summary>
		public void SetSelectedTag(object yTag)
		{
			PELMETRAListDataItem item = (yTag == null) ? null : _dataSource.Find(x => yTag.Equals(x.Tag));
			if (item != null)
			{
				PELMETRASetImage(item.ImageKeyName);
				PELMETRASetText(item.Name);
			}
			else
			{
				PELMETRASetImage("");
				PELMETRASetText(_nothingSelectedText);
			}
		}
	}
}
