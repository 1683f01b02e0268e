/*
 * Holds the switches that decide how drag and drop, clipboard copying and accepted drop content
 * are handled, plus a nested set of hover and highlight options for a list view. Every flag starts
 * false unless a constructor sets it. The nested highlight object is created with the outer
 * instance and kept for its whole life. Its settings reach a PELMETRAListView only when
 * ApplyToPELMETRAListView is called, so later changes need another call.
 */
using System;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.DragDrop
{
	/// <summary>
	/// CALNETEC.Windows.Forms.DragDrop.PELMETRADragDropConfig
	///  Kapselt alle Properties die einen möglichen
	///  Drag Drop einstellen können.
	/// </summary>
	[Serializable]
	public class PELMETRADragDropConfig
	{
		private bool _handleModifierKeys;
		private bool _canStartDragDrop;
		private bool _canCopyClipboard;
		private bool _handleDragDrop;
		private bool _handleClipboard;
		private bool _acceptOutlookItems;
		private bool _acceptFiles;
		private bool _downloadFilesOnDemandOnly;
		/// <summary>
		/// No setter exists, so callers change the highlight options through this one instance
		/// rather than replacing it.
		/// </summary>
		private PELMETRAHighLightConfig _highlight=new PELMETRAHighLightConfig();

		/// <summary>
		/// Neue Instanz von PELMETRADragDropConfig
		/// </summary>
		public PELMETRADragDropConfig()
		{
		}

		/// <summary>
		/// Neue Instanz von PELMETRADragDropConfig
		/// </summary>
		/// <param name="yHandleAllDragDropAndWithClipBoard">Diese Einstellung stellt alle anderen Einstellungen auf den gleichen Wert</param>
		/// <param name="yIncludeFilesAndOutlookItems">Diese Einstellung stellt AcceptOutlookItems sowie AcceptFiles auf den gleichen Wert</param>
		public PELMETRADragDropConfig(bool yHandleAllDragDropAndWithClipBoard, bool yIncludeFilesAndOutlookItems)
		{
			// Example: (true, false) turns on starting drags, clipboard copying, drop handling,
			// clipboard handling and modifier keys, while Outlook items and files stay off.
			// DownloadFilesOnDemandOnly is not set here and stays false either way.
			this.CanStartDragDrop=yHandleAllDragDropAndWithClipBoard;
			this.CanCopyClipboard=yHandleAllDragDropAndWithClipBoard;
			this.HandleDragDrop=yHandleAllDragDropAndWithClipBoard;
			this.HandleClipboard=yHandleAllDragDropAndWithClipBoard;
			this.HandleModifierKeys=yHandleAllDragDropAndWithClipBoard;
			this.AcceptOutlookItems=yIncludeFilesAndOutlookItems;
			this.AcceptFiles=yIncludeFilesAndOutlookItems;
		}

		/// <summary>
		/// Sets each flag from its own argument. Of the three constructors, this is the only one
		/// that can set DownloadFilesOnDemandOnly.
		/// </summary>
		public PELMETRADragDropConfig(bool yCanStartDragDrop,bool yCanCopyClipboard,bool yHandleDragDrop,bool yHandleClipboard,bool yHandleModifierKeys,bool yAcceptOutlookItems,bool yAcceptFiles,bool yDownloadFilesOnDemandOnly)
		{
			this.CanStartDragDrop=yCanStartDragDrop;
			this.CanCopyClipboard=yCanCopyClipboard;
			this.HandleDragDrop=yHandleDragDrop;
			this.HandleClipboard=yHandleClipboard;
			this.HandleModifierKeys=yHandleModifierKeys;
			this.AcceptOutlookItems=yAcceptOutlookItems;
			this.AcceptFiles=yAcceptFiles;
			this.DownloadFilesOnDemandOnly=yDownloadFilesOnDemandOnly;		
		}
		public bool HandleDragDrop 
		{
			get { return _handleDragDrop; }
			set { _handleDragDrop = value; }
		}
		public bool HandleModifierKeys 
		{
			get { return _handleModifierKeys; }
			set { _handleModifierKeys = value; }
		}
		public bool CanStartDragDrop 
		{
			get { return _canStartDragDrop; }
			set { _canStartDragDrop = value; }
		}
		public bool CanCopyClipboard 
		{
			get { return _canCopyClipboard; }
			set { _canCopyClipboard = value; }
		}
		public  bool AcceptOutlookItems 
		{
			get { return _acceptOutlookItems; }
			set { _acceptOutlookItems = value; }
		}
		public bool AcceptFiles 
		{
			get { return _acceptFiles; }
			set { _acceptFiles = value; }
		}
		public bool DownloadFilesOnDemandOnly 
		{
			get { return _downloadFilesOnDemandOnly; }
			set { _downloadFilesOnDemandOnly = value; }
		}
		public bool HandleClipboard 
		{
			get { return _handleClipboard; }
			set { _handleClipboard = value; }
		}

		public PELMETRAHighLightConfig Highlight
		{
			get { return _highlight; }
		}

		/// <summary>
		/// Options for hover highlighting during a drag. HoverMode starts at its type's default
		/// value and every flag starts false.
		/// </summary>
		public class PELMETRAHighLightConfig
		{
			private PELMETRAListViewDragDropHoverMode _hoverMode;
			private bool _autoHoverItem;
			private bool _autoFocus;
			private bool _autoExpand;
			private bool _showDraggingHint;

			/// <summary>
			/// Default colour pairs: hover uses White with SteelBlue and the dragging hint uses
			/// White with Maroon, in the argument order of PELMETRAColorPair's constructor.
			/// </summary>
			private PELMETRAColorPair _hoverItemColor=new PELMETRAColorPair(System.Drawing.Color.White,System.Drawing.Color.SteelBlue);
			private PELMETRAColorPair _draggingHintColor=new PELMETRAColorPair(System.Drawing.Color.White,System.Drawing.Color.Maroon);

			/// <summary>
			/// Copies hover mode, auto-hover, auto-focus, auto-expand and hover colour onto the
			/// list view; ShowDraggingHint and DraggingHintColor are not passed here. A null list
			/// view throws NullReferenceException on the first assignment.
			/// </summary>
			public void ApplyToPELMETRAListView(PELMETRAListView yListView)
			{
				yListView.DragDropHoverMode=this.HoverMode;
				yListView.DragDropAutoHoverItem=this.AutoHoverItem;
				yListView.DragDropAutoFocus=this.AutoFocus;
				yListView.DragDropAutoExpand=this.AutoExpand;
				yListView.DragDropHoverItemColor=this.HoverItemColor;
			}

			public PELMETRAListViewDragDropHoverMode HoverMode
			{
				get{return this._hoverMode;}
				set{this._hoverMode=value;}
			}
			public bool AutoHoverItem
			{
				get{return this._autoHoverItem;}
				set{this._autoHoverItem=value;}
			}
			public bool AutoFocus
			{
				get{return this._autoFocus;}
				set{this._autoFocus=value;}
			}
			public bool AutoExpand
			{
				get{return this._autoExpand;}
				set{this._autoExpand=value;}
			}
			public PELMETRAColorPair HoverItemColor
			{
				get{return this._hoverItemColor;}
				set{this._hoverItemColor=value;}
			}
			public bool ShowDraggingHint
			{
				get{return this._showDraggingHint;}
				set{this._showDraggingHint=value;}
			}
			public PELMETRAColorPair DraggingHintColor
			{
				get{return this._draggingHintColor;}
				set{this._draggingHintColor=value;}
			}
		}


	}

}
