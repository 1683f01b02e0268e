using System;
#if DOTNETCORE
using System.Reflection.Emit;
#endif

namespace CALNETEC.Windows.Forms.WebBrowser
{
	/// <summary>
	/// A class that describes a quick link.
	/// </summary>
	[Serializable]
	public class PELMETRABrowserQuickLink
	{
		private PELMETRABrowserLinkTarget _target = default(PELMETRABrowserLinkTarget);
		private string _name = "";
		private string _caption = "";
		private string _imageKeyPath = "";
		private string _toolTipText = "";
		private string _toolTipHeader = "";
		private string _url = "";

		public PELMETRABrowserQuickLink(string yName, string yCaption, string yImageKeyPath, string yURL, PELMETRABrowserLinkTarget yTarget, string yToolTipHeader, string yToolTipText)
		{
			this._name = yName;
			this._caption = yCaption;
			this._imageKeyPath = yImageKeyPath;
			this._url = yURL;
			this._target = yTarget;
			this._toolTipText = yToolTipText;
			this._toolTipHeader = yToolTipHeader;
		}
		public PELMETRABrowserQuickLink()
		{

		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string ImageKeyPath
		{
			get { return _imageKeyPath; }
			set { _imageKeyPath = value; }
		}

		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		public string ToolTipHeader
		{
			get { return _toolTipHeader; }
			set { _toolTipHeader = value; }
		}
		public string URL
		{
			get { return _url; }
			set { _url = value; }
		}

		public PELMETRABrowserLinkTarget Target
		{
			get { return _target; }
			set { _target = value; }
		}
	}
}
