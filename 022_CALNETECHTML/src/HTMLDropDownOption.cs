/*
 * An option element whose displayed text is held in a separate HTMLText child, not in a value
 * attribute. That text is written ahead of any other inner content and follows the option into
 * whatever document it joins. Selected maps onto the selected attribute in the same way the
 * drop-down's flags map onto theirs.
 */
using System;

namespace CALNETEC.HTML
{
	[Serializable]
	public class HTMLDropDownOption : HTMLTag
	{
		private HTMLText _valueText = new HTMLText();

		public HTMLDropDownOption()
		{
		}

		public HTMLDropDownOption(string yText) : this()
		{
			// The text given here is what the drop-down's Items getter later returns as Value.
			_valueText.Value = yText;
		}

		public bool Selected
		{
			get
			{ return Attributes.Exists("selected"); }
			set
			{
				if (value) Attributes.Ensure("selected").Value = "selected";
				else Attributes.Remove("selected");
			}
		}

		/// <summary>
		/// The option's own text comes first, then any content the base tag holds.
		/// </summary>
		protected override void WriteInnerText(System.IO.TextWriter yWriter)
		{
			//innerText wird auch geschrieben
			if (_valueText != null) _valueText.WriteHTMLContent(yWriter);
			base.WriteInnerText (yWriter);
		}

		/// <summary>
		/// The text object does not belong to Objects, so it is moved along by hand each time the
		/// option's document changes.
		/// </summary>
		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			//immer neu eintragen
			_valueText.Document = this.Document;
			base.OnDocumentChanged (sender, e);
		}

		
		public string Value
		{
			get { return _valueText.Value; }
			set { _valueText.Value = value; }
		}

		/// <summary>
		/// A non-empty text counts as content even when there are no child objects, so the option
		/// is not written as an empty tag.
		/// </summary>
		protected override bool TagHasContent()
		{
			return base.TagHasContent() || _valueText.Value != "";
		}
	}
}
