using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Value of one form element of the page in a PELMETRAWebBrowserControl, found by its ID.
	/// </summary>
	[Serializable]
	public class PELMETRABrowserFormParameter
	{
		private string _id = "";
		private string _name = "";
		private string _value = "";
		private PELMETRABrowserFormInputType _inputType = PELMETRABrowserFormInputType.None;

		public PELMETRABrowserFormParameter(string yID)
		{
			_id = yID;
		}

		public string ID
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public PELMETRABrowserFormInputType InputType
		{
			get { return _inputType; }
			set { _inputType = value; }
		}
	}
}
