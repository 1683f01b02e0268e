using System;
using System.ComponentModel;
using System.IO;
using CALNETEC.Common;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Base of every part of a HTML document: writes itself as header, inner text and footer, and
	/// knows its document, its parent and its level in the tree.
	/// </summary>
	[Serializable]
	public abstract class HTMLObject : IDisposable
	{
		#region Variables
		private HTMLDocument _document;
		private HTMLContainer _parentObject;
		private int _level;
		private IProgress _progress;
		[NonSerialized]
		private EventHandlerList _events;
		private static readonly object _eventKeyHandleProgress = new object();
		#endregion

		#region Rendering
		/// <summary>
		/// Writes the object: OnBeforeRender runs first, so that subclasses can fill their content
		/// or attributes just before the header is written.
		/// </summary>
		public void WriteHTMLContent(TextWriter yWriter)
		{
			OnBeforeRender();
			WriteHeaderContent(yWriter);
			WriteInnerText(yWriter);
			WriteFooterContent(yWriter);
		}

		protected virtual void OnBeforeRender()
		{
		}

		protected virtual void WriteHeaderContent(TextWriter yWriter)
		{
		}

		protected abstract void WriteInnerText(TextWriter yWriter);

		protected virtual void WriteFooterContent(TextWriter yWriter)
		{
		}

		/// <summary>
		/// Encodes a text the way the owning document does; without a document the plain HTML
		/// encoding is used.
		/// </summary>
		protected string EncodeDocumentText(string yText)
		{
			if (Document != null)
				return Document.EncodeText(yText);
			return HTMLDocument.EncodeHTMLText(yText);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Setting another document calls OnDocumentChanged, so that the parts of the object follow it.
		/// </summary>
		public virtual HTMLDocument Document
		{
			get { return _document; }
			set
			{
				if (_document != value)
				{
					_document = value;
					OnDocumentChanged(this, new HTMLObjectEventArgs());
				}
			}
		}

		public virtual HTMLContainer ParentObject
		{
			get { return _parentObject; }
			set { _parentObject = value; }
		}

		internal virtual int Level
		{
			get { return _level; }
			set { _level = value; }
		}

		protected virtual void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
		}
		#endregion

		#region Events and progress
		/// <summary>
		/// The list is created with the first handler, so EventsLinked tells whether anybody listens.
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				if (_events == null)
					_events = new EventHandlerList();
				return _events;
			}
		}

		protected bool EventsLinked
		{
			get { return _events != null; }
		}

		public event ProgressHandlerDelegate HandleProgress
		{
			add { Events.AddHandler(_eventKeyHandleProgress, value); }
			remove { Events.RemoveHandler(_eventKeyHandleProgress, value); }
		}

		protected IProgress Progress
		{
			get
			{
				if (_progress == null)
					_progress = new Progress();
				return _progress;
			}
		}

		protected virtual void OnHandleProgress(IProgress yProgress)
		{
			if (_events == null)
				return;
			ProgressHandlerDelegate handler1 = _events[_eventKeyHandleProgress] as ProgressHandlerDelegate;
			if (handler1 != null)
			{
				handler1(this, yProgress);
			}
		}
		#endregion

		public virtual void Dispose()
		{
			if (_events != null)
			{
				_events.Dispose();
				_events = null;
			}
		}
	}
}
