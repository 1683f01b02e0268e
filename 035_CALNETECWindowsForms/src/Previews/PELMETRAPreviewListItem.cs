/*
 * Describes an operation offered for a preview item: type name, caption, image key, tooltip, extra
 * named tags, separator placement, and availability and enabled flags. It also defines an event
 * argument type that carries such an operation and lets handlers set Handled.
 */
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Previews
{
	[System.Serializable()]
	public class PELMETRAPreviewOperationItem : PELMETRATaggedObject
	{
		/// <summary>
		/// Internal, so only code in this assembly creates operations. Field initializers run
		/// before this body, so the tag collection already exists when AddRange adds the extra
		/// tags.
		/// </summary>
		internal PELMETRAPreviewOperationItem(string yTypeName, string yCaption, string yImageKeyName, string yToolTipText, object yTag, params PELMETRANameObjectPair[] yAdditionalTags)
		{
			_caption = yCaption;
			_imageKeyName = yImageKeyName;
			_toolTipText = yToolTipText;

			_typeName = yTypeName;

			_additionalTags.AddRange(yAdditionalTags);

			Tag = yTag;
		}

		private string _typeName = "";
		private string _caption = "Öffnen";
		private string _imageKeyName = "";
		private string _toolTipText = "";

		/// <summary>
		/// AdditionalTags hands out this same collection, so callers change it directly rather than
		/// a copy.
		/// </summary>
		private PELMETRANameObjectPairCollection _additionalTags = new PELMETRANameObjectPairCollection();

		/// <summary>
		/// A new operation starts with no separator, and is both available and enabled.
		/// </summary>
		private PELMETRASeparator _separator = PELMETRASeparator.No;

		private bool _available = true;
		private bool _enabled = true;

		public string TypeName
		{
			get { return _typeName; }
			set { _typeName = value; }
		}
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}
		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		public PELMETRANameObjectPairCollection AdditionalTags
		{
			get { return _additionalTags; }
		}

		public void SetAdditionalTag(string yName, object yDefault)
		{
			_additionalTags.AddEntry(yName, yDefault);
		}

		public PELMETRASeparator Separator
		{
			get { return _separator; }
			set { _separator = value; }
		}

		public bool Available
		{
			get { return _available; }
			set { _available = value; }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
	}

	public class PELMETRAPreviewOperationItemEventArgs : HandledEventArgs
	{
		private PELMETRAPreviewOperationItem _operation;

		public PELMETRAPreviewOperationItemEventArgs(PELMETRAPreviewOperationItem yOperation)
		{
			_operation = yOperation;
		}
		public PELMETRAPreviewOperationItem Operation
		{
			get
			{
				return _operation;
			}
		}
	}
}
