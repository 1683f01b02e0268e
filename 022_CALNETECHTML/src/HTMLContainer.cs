using System;
using System.IO;

namespace CALNETEC.HTML
{
	/// <summary>
	/// A HTML object holding child objects, which are written in list order as its inner text.
	/// Children added to the list take over level, parent and document of the container.
	/// </summary>
	[Serializable]
	public class HTMLContainer : HTMLObject, ICollectionChangedHandler
	{
		#region Variables
		private HTMLObjectCollection _objects;
		private HTMLFont _font;
		#endregion

		#region Constructors
		public HTMLContainer()
		{
			_objects = new HTMLObjectCollection(this);
		}
		#endregion

		#region Properties
		public HTMLObjectCollection Objects
		{
			get { return _objects; }
		}

		/// <summary>
		/// The font set on this object only; unset values come from the parents (see EffectiveFont).
		/// </summary>
		public HTMLFont Font
		{
			get
			{
				if (_font == null)
					_font = new HTMLFont();
				return _font;
			}
			set { _font = value; }
		}

		/// <summary>
		/// The font of the parent with all inherited values, or null without a parent.
		/// </summary>
		public HTMLFont ParentEffectiveFont
		{
			get
			{
				if (ParentObject == null)
					return null;
				return ParentObject.EffectiveFont;
			}
		}

		/// <summary>
		/// The font that applies here: the values set on this object, the rest from the parents.
		/// </summary>
		public HTMLFont EffectiveFont
		{
			get
			{
				HTMLFont lParentFont = ParentEffectiveFont;
				if (lParentFont == null)
					return Font;
				return Font.InheritFrom(lParentFont);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Appends the object and returns it, so that callers can go on setting it up.
		/// </summary>
		public T AddObject<T>(T yObject) where T : HTMLObject
		{
			_objects.Add(yObject);
			return yObject;
		}
		#endregion

		#region Protected methods
		protected override void WriteInnerText(TextWriter yWriter)
		{
			foreach (HTMLObject lObject in _objects)
			{
				lObject.WriteHTMLContent(yWriter);
			}
		}

		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			base.OnDocumentChanged(sender, e);
			// _objects is still null while a base constructor runs.
			if (_objects != null)
			{
				foreach (HTMLObject lObject in _objects)
				{
					lObject.Document = this.Document;
				}
			}
		}
		#endregion

		#region ICollectionChangedHandler Members
		public void HandleObjectAdded(int yIndex, HTMLObject yObject)
		{
			yObject.Level = this.Level + 1;
			yObject.ParentObject = this;
			yObject.Document = this.Document;
		}

		public void HandleObjectRemoved(HTMLObject yObject)
		{
			if (yObject.ParentObject == this)
				yObject.ParentObject = null;
		}

		public void HandleObjectReplaced(int yIndex, HTMLObject yOldObject, HTMLObject yNewObject)
		{
			HandleObjectRemoved(yOldObject);
			HandleObjectAdded(yIndex, yNewObject);
		}

		/// <summary>
		/// Each child was already let go through HandleObjectRemoved before the list was emptied.
		/// </summary>
		public void HandleListCleared()
		{
		}
		#endregion
	}
}
