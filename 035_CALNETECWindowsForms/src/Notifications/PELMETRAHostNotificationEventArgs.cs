/*
 * Carries the text, tooltip text, image key path and an optional tag of a host notification. The
 * constructor sets all four and every property stays writable afterwards, so a null passed in
 * comes back as null despite the empty-string initializers.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Notifications
{
	[Serializable()]
	public class PELMETRAHostNotificationEventArgs
	{
		private object _tag;
		private string _imageKeyPath = "";

		private string _text = "";
		private string _toolTipText = "";

		public PELMETRAHostNotificationEventArgs(string yText, string yToolTipText, string yImageKeyPath, object yTag = null) 
		{
			_text = yText;
			_toolTipText = yToolTipText;

			_imageKeyPath = yImageKeyPath;

			_tag = yTag;
		}

		public string ImageKeyPath
		{
			get { return _imageKeyPath; }
			set { _imageKeyPath = value; }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
	}
}
