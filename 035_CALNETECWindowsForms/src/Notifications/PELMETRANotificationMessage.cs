/*
 * Serializable notification record. It holds a new ID and timestamp from creation, a message type
 * name, the ID of the item concerned, caption, text, images, a main operation label, tooltip data,
 * a priority, a free tag, a context table and a list of extra operations. The priority drives
 * three virtual display hooks, an image key, a color pair and a bold flag, which derived types can
 * override. Extra operations are plain records created through PELMETRAAddAddionalOperation and
 * kept in call order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using System.Media;


namespace CALNETEC.Windows.Forms.Notifications
{
	[Serializable]
	public class PELMETRANotificationMessage:IIDTaintedObject
	{
		/// <summary>
		/// Each instance gets its own new Guid, and there is no setter.
		/// </summary>
		private Guid _id=Guid.NewGuid();
		public Guid ID
		{
			get{return _id;}
		}

		/// <summary>
		/// Stays Guid.Empty unless a constructor or the setter supplies an item ID.
		/// </summary>
		private Guid _itemID=Guid.Empty;
		public Guid ItemID
		{
			get{return _itemID;}
			set{_itemID=value;}
		}

		private string _messageTypeName="";
		public string MessageTypeName
		{
			get{return _messageTypeName;}
			set{_messageTypeName=value;}
		}

		/// <summary>
		/// Local creation time by default; it can be changed later.
		/// </summary>
		private DateTime _dateTime=DateTime.Now;
		public DateTime DateTime
		{
			get{return _dateTime;}
			set{_dateTime=value;}
		}

		private string _caption="";
		public string Caption
		{
			get{return _caption;}
			set{_caption=value;}
		}

		private string _text="";
		public string Text
		{
			get{return _text;}
			set{_text=value;}
		}

		private string _imageKeyPath="";
		public string ImageKeyPath
		{
			get{return _imageKeyPath;}
			set{_imageKeyPath=value;}
		}

		private bool _allowAutoConfirm=true;
		public bool AllowAutoConfirm
		{
			get{return _allowAutoConfirm;}
			set{_allowAutoConfirm=value;}
		}

		/// <summary>
		/// The short constructor keeps this default label. The long constructor always overwrites
		/// it with its argument, which defaults to empty, and the operation image below is handled
		/// the same way.
		/// </summary>
		private string _operationText="Öffnen";
		public string OperationText
		{
			get{return _operationText;}
			set{_operationText=value;}
		}

		private string _operationImagKeyPath=PELMETRAImageNames.NOTIFICATIONS.Apply;
		public string OperationImagKeyPath
		{
			get{return _operationImagKeyPath;}
			set{_operationImagKeyPath=value;}
		}

		private object _tag=null;
		public object Tag
		{
			get{return _tag;}
			set	{_tag=value;}
		}

		private bool _selected=false;
		public bool Selected
		{
			get{return _selected;}
			set{_selected=value;}
		}

		private string _toolTipText="";
		public string ToolTipText
		{
			get{return _toolTipText;}
			set{_toolTipText=value;}
		}

		private string _toolTipHeader="";
		public string ToolTipHeader
		{
			get{return _toolTipHeader;}
			set{_toolTipHeader=value;}
		}

		/// <summary>
		/// Returns default(T) instead of throwing when the tag is null or of another type. Example:
		/// a string tag read as int gives 0.
		/// </summary>
		public T GetTagAs<T>()
		{
			T result=default(T);
			if(_tag is T)
			{
				result=(T)_tag;
			}
			return result;
		}


		//constructors
		public PELMETRANotificationMessage(string yMessageTypeName,Guid yItemID,string yCaption,string yText)
		{
			// The short constructor leaves image, tooltips and priority at their field defaults;
			// priority stays at the enum's default value.
			_messageTypeName=yMessageTypeName;
			_itemID=yItemID;
			_caption=yCaption;
			_text=yText;
		}


		public PELMETRANotificationMessage(string yMessageTypeName,Guid yItemID,string yCaption,string yText,string yImageKeyPath,string yOperationText="",string yOperationImageKeyPath="",bool yAllowAutoConfirm=true,PELMETRANotificationPriority yPriority=PELMETRANotificationPriority.Standard,string yToolTipHeader="",string yToolTipText="")
		{
			_messageTypeName=yMessageTypeName;
			_itemID=yItemID;
			_caption=yCaption;
			_text=yText;
			_imageKeyPath=yImageKeyPath;
			_operationText=yOperationText;
			_operationImagKeyPath=yOperationImageKeyPath;
			_allowAutoConfirm=yAllowAutoConfirm;
			_priority=yPriority;
			_toolTipHeader=yToolTipHeader;
			_toolTipText=yToolTipText;
		}

		/// <summary>
		/// Created per message and exposed read-only; callers fill the returned table.
		/// </summary>
		private CALNETEC.Common.PELMETRAHashTableContext _htxContext=new PELMETRAHashTableContext();
		public PELMETRAHashTableContext HTXContext
		{
			get
			{
				return _htxContext;
			}
		}

		#region priority stuff
		private PELMETRANotificationPriority _priority;
		public PELMETRANotificationPriority Priority
		{
			get{return _priority;}
			set{_priority=value;}
		}
		#endregion

		#region override by derivation
		/// <summary>
		/// Only High priority gets an image; every other priority returns an empty key.
		/// </summary>
		protected internal virtual string GetPriorityImageKeyPath()
		{
			if(Priority==PELMETRANotificationPriority.High)
			{
				return CALNETEC.Windows.Forms.Images.PELMETRAImageNames.STATES.PriorityHigh;
			}
			else
			{
				return "";
			}		
		}

		protected internal virtual PELMETRAColorPair GetPriorityColor()
		{
			// High priority pairs Black with MistyRose; every other priority gets
			// PELMETRAColorPair.Transparent.
			if(Priority==PELMETRANotificationPriority.High)
			{
				return new PELMETRAColorPair(System.Drawing.Color.Black,System.Drawing.Color.MistyRose);
			}
			else
			{
				return PELMETRAColorPair.Transparent;
			}
		}

		protected internal virtual bool GetPriorityBold()
		{
			if(Priority==PELMETRANotificationPriority.High)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		private List<PELMETRANotificationMessageAdditionalOperation> _additionalOperations=new List<PELMETRANotificationMessageAdditionalOperation>();

		/// <summary>
		/// Appends in call order and returns the new entry, so callers can adjust it further.
		/// </summary>
		public PELMETRANotificationMessageAdditionalOperation PELMETRAAddAddionalOperation(string yOperationKeyName, string yText, string yOperationImagKeyPath="",string yToolTipText="",bool ySeparator=false,bool ySuppressConfirm=false)
		{
			var result=new PELMETRANotificationMessageAdditionalOperation(yOperationKeyName,yText,yOperationImagKeyPath, yToolTipText, ySeparator, ySuppressConfirm);
			_additionalOperations.Add(result);
			return result;
		}
		
		/// <summary>
		/// The live list, so callers can also add or remove entries directly.
		/// </summary>
		public List<PELMETRANotificationMessageAdditionalOperation> AdditionalOperations
		{
			get{return _additionalOperations;}
		}

	}

	/// <summary>
	/// Extra operation on a notification: key name, label, image, tooltip, a separator flag and a
	/// flag to suppress confirmation.
	/// </summary>
	[Serializable]
	public class PELMETRANotificationMessageAdditionalOperation
	{
		private string _operationKeyName="";
		public string OperationKeyName
		{
			get{return _operationKeyName;}
			set{_operationKeyName=value;}
		}

		private string _operationImagKeyPath="";
		public string OperationImagKeyPath
		{
			get{return _operationImagKeyPath;}
			set{_operationImagKeyPath=value;}
		}

		private string _text="";
		public string Text
		{
			get{return _text;}
			set{_text=value;}
		}

		private string _toolTipText="";
		public string ToolTipText
		{
			get{return _toolTipText;}
			set{_toolTipText=value;}
		}

		private bool _separator=false;
		public bool Separator
		{
			get{return _separator;}
			set{_separator=value;}
		}

		private bool _suppressConfirm=false;
		public bool SuppressConfirm
		{
			get{return _suppressConfirm;}
			set	{_suppressConfirm=value;}
		}

		public PELMETRANotificationMessageAdditionalOperation(string yOperationKeyName,string yText,string yOperationImagKeyPath="",string yToolTipText="",bool ySeparator=false,bool ySuppressConfirm=false)
		{
			_operationKeyName=yOperationKeyName;
			_text=yText;
			_operationImagKeyPath=yOperationImagKeyPath;
			_toolTipText=yToolTipText;
			_separator=ySeparator;
			_suppressConfirm=ySuppressConfirm;
		}

		/// <summary>
		/// Leaves every field at its initializer value.
		/// </summary>
		public PELMETRANotificationMessageAdditionalOperation()
		{

		}

	}
}
