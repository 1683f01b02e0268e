/*
 * Event argument types for document tags. PELMETRADocumentTagGetDescriptorEventArgs carries a
 * hulled tag name, and it is marked handled once a handler supplies a non-null descriptor.
 * PELMETRADocumentTagDescriptorEventArgs wraps one descriptor as read-only.
 * PELMETRADocumentTagSelectedEventArgs is cancelable and carries the chosen descriptor together
 * with merge and refresh-and-focus flags. All three types are marked Serializable.
 */
using System;
using System.ComponentModel;
//
using CALNETEC;
//
namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagGetDescriptorEventArgs : HandledEventArgs
	{
		#region Fields (2) 

		/// <summary>
		/// Remains null until SetDescriptor receives a non-null descriptor.
		/// </summary>
		private PELMETRADocumentTagDescriptor _descriptor = null;
		private string _tagNameHulled = "";

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yTagNameNotHulled"></param>
		public PELMETRADocumentTagGetDescriptorEventArgs(string yTagNameNotHulled)
		{
			// The name is passed through HullTagName once, here. Only the hulled form is kept, so
			// handlers never see the name as it was passed in.
			_tagNameHulled = PELMETRADocumentTagDescriptor.HullTagName(yTagNameNotHulled);
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>
		/// 
		/// </summary>
		public string TagNameHulled
		{
			get
			{
				return _tagNameHulled;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagDescriptor Descriptor
		{
			get
			{
				return _descriptor;
			}

		}

		#endregion Properties 

		#region Methods (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yTagDescriptor"></param>
		public void SetDescriptor(PELMETRADocumentTagDescriptor yTagDescriptor)
		{
			// A null descriptor is ignored, so an earlier descriptor and the Handled flag stay as
			// they were. A later non-null call replaces the descriptor, and the raising code can
			// check Handled to see whether any handler answered.
			if (yTagDescriptor != null) 
			{
				_descriptor = yTagDescriptor;
				this.Handled = true;
			}
		}

		#endregion Methods 
	}

	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagDescriptorEventArgs : EventArgs
	{
		#region Fields (1) 

		private PELMETRADocumentTagDescriptor _descriptor = null;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yDescriptor"></param>
		public PELMETRADocumentTagDescriptorEventArgs(PELMETRADocumentTagDescriptor yDescriptor)
		{
			// Stored as given, so the descriptor may be null.
			_descriptor = yDescriptor;
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagDescriptor Descriptor
		{
			get
			{
				return _descriptor;
			}
		}

		#endregion Properties 
	}

	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagSelectedEventArgs : CancelEventArgs
	{
		#region Fields (3) 

		/// <summary>
		/// Both flags default to false and the descriptor to null; the parameterless constructor
		/// leaves them that way.
		/// </summary>
		private bool _refreshAndFocus = false;
		private bool _mergeTag = false;
		private PELMETRADocumentTagDescriptor _tagDescriptor = null;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagSelectedEventArgs()
		{
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yTagDescriptor"></param>
		/// <param name="yMergeTag"></param>
		/// <param name="yRefreshAndFocus"></param>
		public PELMETRADocumentTagSelectedEventArgs(PELMETRADocumentTagDescriptor yTagDescriptor, bool yMergeTag, bool yRefreshAndFocus)
			: base()
		{
			_tagDescriptor = yTagDescriptor;
			// Goes through the property setter, which only stores the value, so this has the same
			// effect as assigning the field directly.
			this.MergeTag = yMergeTag;
			_refreshAndFocus = yRefreshAndFocus;
		}

		#endregion Constructors 

		#region Properties (3) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagDescriptor TagDescriptor
		{
			get { return this._tagDescriptor; }
			set { this._tagDescriptor = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public bool MergeTag
		{
			get { return _mergeTag; }
			set { _mergeTag = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public bool RefreshAndFocus
		{
			get { return _refreshAndFocus; }
			set { this._refreshAndFocus = value; }
		}

		#endregion Properties 
	}
}
