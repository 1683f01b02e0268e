/*
 * Holds the data for one item of a flow layout: type, name, text, tooltip, an image or image key,
 * a state image key, enabled and selected flags, and a tag. A second class wraps one item as event
 * arguments. The shorter constructors chain to the fuller ones, which call the parameterless
 * constructor and then assign each value. Dispose releases the held image and clears the tag, and
 * the finalizer also calls it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;





namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
	[Serializable]
	public class PELMETRAFlowLayoutItem: IDisposable
	{

		/// <summary>
		/// Chained constructors pass an empty tooltip and image key, enabled true and selected
		/// false.
		/// </summary>
		public PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp yItemTyp, string yName, string yText): this(yItemTyp, yName, yText, "", "", true ,false)
		{
		}



		public PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp yItemTyp, string yName, string yText, string yToolTipText) : this(yItemTyp, yName, yText, yToolTipText, "", true, false)
		{
		}




		public PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp yItemTyp, string yName, string yText, string yToolTipText, string yImageKeyName, bool yEnabled, bool ySelected): this()
		{

			ItemTyp = yItemTyp;
			Name = yName; 						
			Text = yText;
			ToolTipText = yToolTipText;
			ImageKeyName = yImageKeyName;

			Enabled = yEnabled;
			Selected = ySelected;
		}
		
		
		public PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp yItemTyp, string yName, string yText, string yToolTipText, Image yImage, bool yEnabled, bool ySelected): this()
		{

			ItemTyp = yItemTyp;
			Name = yName; 						
			Text = yText;
			ToolTipText = yToolTipText;
			Image = yImage;

			Enabled = yEnabled;
			Selected = ySelected;

		}		
		

		
		
		/// <summary>
		/// Because of NonSerialized, ItemTyp comes back as the enum's default after
		/// deserialization. Tag is excluded the same way, while TagDescriptor is kept.
		/// </summary>
		[NonSerialized]
		private PELMETRAFlowLayoutItemTyp _itemTyp;
		
		private string _name = "";
		private string _text = "";
		private string _toolTipText = "";
		private Image _image = null;
		private string _imageKeyName = "";
		private string _stateImageKeyName = "";


		private bool _enabled = true;
		/// <summary>
		/// The parameterless constructor leaves Selected true, but every chained constructor sets
		/// it explicitly.
		/// </summary>
		private bool _selected = true;


		[NonSerialized]
		private object _tag = null;
		
		private string _tagDescriptor = "";


		public PELMETRAFlowLayoutItem()
		{
			// empty constructor sakes as Arraylist member
		}
		
		/// <summary>
		/// Runs Dispose when the item is collected, so the image is released even if the caller
		/// never disposed the item.
		/// </summary>
		~PELMETRAFlowLayoutItem()
		{
			Dispose();
		}

		
		/// <summary>
		/// Disposes the image this item holds, so an image shared elsewhere becomes unusable. A
		/// second call does nothing because the field is set to null.
		/// </summary>
		public void Dispose()
		{

			if (_image != null)
				_image.Dispose();
			_image = null;

			_tag = null;

		}

	
		
		
		public PELMETRAFlowLayoutItemTyp ItemTyp
		{
			get { return _itemTyp; }
			set { _itemTyp = value; }
		}


		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}


		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}


		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}


		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}


		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}


		/// <summary>
		/// Assigning a new image does not dispose the previous one.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}


		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}


		
		public string StateImageKeyName
		{
			get { return _stateImageKeyName; }
			set { _stateImageKeyName = value; }
		}




		
		/// <summary>
		/// Not serializable
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		
		/// <summary>
		/// Serializable
		/// </summary>
		public string TagDescriptor
		{
			get { return _tagDescriptor; }
			set { _tagDescriptor = value; }
		}


	}


	
	[Serializable]
	public class PELMETRAFlowLayoutItemEventArgs: EventArgs
	{
		
		public PELMETRAFlowLayoutItemEventArgs(PELMETRAFlowLayoutItem yItem)
		{
			_item = yItem;
		}

		private PELMETRAFlowLayoutItem _item = null;
		
		public PELMETRAFlowLayoutItem Item
		{
			get { return _item; }
			set { _item = value; }
		}

	}
		


}
