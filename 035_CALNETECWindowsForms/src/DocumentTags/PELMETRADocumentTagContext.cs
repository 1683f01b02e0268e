/*
 * Abstract source of document tags for one context ID. Subclasses supply the section list, the
 * descriptor list, a merger and tag-removal handling, and this class caches, indexes and resolves
 * them. Lookups reload both lists whenever IsDirty is set, then find descriptors by plain tag
 * name. PELMETRAGetTagDescriptorMerged turns a tag name into a content descriptor by asking the
 * merger for its content and, on request, merging nested tags. Dialog requests open the selection
 * dialog or go to the edit-by-name event, and a static helper uses the merge path to replace a
 * typed tag in a text box.
 */
#region USING

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.UserDefinedVariables;

#endregion USING

namespace CALNETEC.Windows.Forms.DocumentTags
{
	[Serializable]
	public abstract class PELMETRADocumentTagContext :
		IIDTaintedObject, IDisposable
	{
		#region Private variables
		private Guid _ID = Guid.Empty;
		internal List<PELMETRADocumentTagSection> _tagSectionList = new List<PELMETRADocumentTagSection>();
		internal List<PELMETRADocumentTagDescriptor> _tagDescriptorList = new List<PELMETRADocumentTagDescriptor>();
		/// <summary>
		/// Index from plain tag name (without « and ») to descriptor, rebuilt on every setup; when
		/// names repeat, the descriptor listed last wins.
		/// </summary>
		HashtableEx<string, PELMETRADocumentTagDescriptor> _htxDescriptorsByTagNamePlain = new HashtableEx<string, PELMETRADocumentTagDescriptor>();
		E2KUDVDefinitionCollection _udvVariable = new E2KUDVDefinitionCollection();
		private object _eventKeyShowDialogDocumentTagEditByName = new object();
		/// <summary>
		/// Holds the handlers for the edit-by-name event under a private key object; Dispose sets
		/// it to null, after which adding, removing, checking or raising handlers throws
		/// NullReferenceException.
		/// </summary>
		private EventHandlerList _events = new EventHandlerList();
		#endregion
		#region Event...
		public event PELMETRADocumentTagsEditTagEventHandler ShowDialogDocumentTagEditByName
		{
			add { Events.AddHandler(_eventKeyShowDialogDocumentTagEditByName, value); }
			remove { Events.RemoveHandler(_eventKeyShowDialogDocumentTagEditByName, value); }
		}
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		protected bool IsHookedShowDialogDocumentTagEditByName()
		{
			return Events[_eventKeyShowDialogDocumentTagEditByName] != null;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="ySender"></param>
		/// <param name="yArgs"></param>
		private void RaiseShowDialogDocumentTagEditByName(object ySender,
			PELMETRADocumentTagsEditTagEventArgs yArgs)
		{
			PELMETRADocumentTagsEditTagEventHandler eventMethod
				= Events[_eventKeyShowDialogDocumentTagEditByName]
					as PELMETRADocumentTagsEditTagEventHandler;
			if (eventMethod != null)
				eventMethod(ySender, yArgs);
		}
		/// <summary>
		/// .
		/// </summary>
		private EventHandlerList Events
		{
			get
			{
				return _events;
			}
		}
		#endregion

		#region static startic
		/// <summary>
		/// .
		/// </summary>
		public static void PELMETRATransformDocumentTagToContents(
			Windows.Forms.DocumentTags.TextBoxes.IE2KTextBoxDocumentTagAware yTextBox,
			PELMETRATextBoxTextTransformationEventArgs yArgs)
		{
			// Acts only when the whole input is one hulled tag such as "«Name»"; any other text
			// leaves TextOut untouched.
			if (PELMETRADocumentTagDescriptor.IsValidTag(yArgs.TextIn))
			{
				PELMETRADocumentTagContext tagContext = null;
				// The context is first looked up in E2KGUIManager.DocumentTags by the text box's
				// context ID; if that gives none, the text box is asked to supply one through its
				// request event.
				if (tagContext == null && yTextBox.TagContextID != Guid.Empty)
					tagContext = E2KGUIManager.DocumentTags[yTextBox.TagContextID];
				if (tagContext == null)
				{
					Windows.Forms.DocumentTags.TextBoxes.
						PELMETRADocumentTagContextEventArgs eventArgs =
						new Windows.Forms.DocumentTags.TextBoxes.
						PELMETRADocumentTagContextEventArgs
							(yTextBox.TagContextID);
					yTextBox.PELMETRARaiseRequestForDocumentTagContext(eventArgs);
					tagContext = eventArgs.TagContext;
				}
				if (tagContext != null)
				{
					PELMETRADocumentTagContentDescriptor tagContent =
						tagContext.PELMETRAGetTagDescriptorMerged
							(yArgs.TextIn, true);
					// An unknown tag leaves TextOut as it was; a found tag whose content is null
					// sets it to an empty string, and document content yields the document's
					// ToString result.
					if (tagContent != null)
						yArgs.TextOut = tagContent.GetContentAsPlainText();
				}
			}
		}
		#endregion
		/// <summary>
		/// Variablen für die Koppelung mit dem UserDefinedVariablen Service
		/// </summary>
		public E2KUDVDefinitionCollection UDVVariable
		{
			get
			{
				return _udvVariable;
			}
			set
			{
				_udvVariable = value;
			}
		}
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagSection[] TagSectionList 
		{ 
			// Returns a copy, so changing the array does not touch the cached list; the list is
			// not reloaded here even when IsDirty is set.
			get { return _tagSectionList.ToArray(); } 
		}
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagDescriptor[] TagDescriptorList 
		{ 
			get { return _tagDescriptorList.ToArray(); } 
		}
		/// <summary>
		/// Die eindeutige ID des Context.
		/// </summary>
		public Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		/// <summary>
		/// If IsDirty is true the tags and the selection tree need reload
		/// </summary>
		private bool _isDirty = true;

		/// <summary>
		/// Initialize with a unique id, which is need for multiple contexts per object      
		/// </summary>
		/// <param name="yTagContextID"></param>
		public PELMETRADocumentTagContext(Guid yTagContextID)
		{
			_ID = yTagContextID;
		}

		public void Dispose()
		{
			if (_events != null)
				_events.Dispose();
			_events = null;
		}

		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		public DialogResult PELMETRAShowDialogDocumentTagEditByName
			(IWin32Window yParent, string yTagNameHulled)
		{
			return OnPELMETRAShowDialogDocumentTagEditByName(yParent, yTagNameHulled);
		}

		/// <summary>
		/// .
		/// </summary>
		/// <param name="yParent"></param>
		/// <param name="yTagNameHulled"></param>
		/// <returns></returns>
		protected virtual DialogResult OnPELMETRAShowDialogDocumentTagEditByName
			(IWin32Window yParent, string yTagNameHulled)
		{
			// Without a subscriber the result is DialogResult.None; with one, it is whatever the
			// handler stored in args.Result, which also starts as None.
			if (IsHookedShowDialogDocumentTagEditByName())
			{
				PELMETRADocumentTagsEditTagEventArgs args =
					new PELMETRADocumentTagsEditTagEventArgs
						(yParent, yTagNameHulled);
				RaiseShowDialogDocumentTagEditByName(this, args);
				return args.Result;
			}
			return DialogResult.None;
		}

		public PELMETRADocumentTagDescriptor PELMETRAShowDialogSelectDocumentTag
			(IWin32Window yParent)
		{
			return OnPELMETRAShowDialogSelectDocumentTag(yParent);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yParent"></param>
		/// <returns></returns>
		protected virtual PELMETRADocumentTagDescriptor OnPELMETRAShowDialogSelectDocumentTag
			(IWin32Window yParent)
		{
			PELMETRADocumentTagDescriptor result = null;
			using (PELMETRADialogSelectDocumentTag dlg = new PELMETRADialogSelectDocumentTag(this))
			{
				// Only an OK result returns the stored descriptor; any other result returns null,
				// and the dialog is disposed either way.
				if (dlg.ShowDialog(yParent) == DialogResult.OK)
				{
					result = dlg.SelectedTagDescriptor;
				}
			}
			return result;
		}
		/// <summary>
		/// .
		/// </summary>
		public void PELMETRASetupTagSectionsAndDescriptors()
		{
			// The old lists are cleared, then replaced by the lists the subclass hooks return, and
			// the name index is rebuilt from the new descriptor list.
			_tagSectionList.Clear();
			_tagSectionList = this.OnPELMETRAGetTagSectionList();
			_tagDescriptorList.Clear();
			_tagDescriptorList = this.OnPELMETRAGetTagDescriptorList();

			_htxDescriptorsByTagNamePlain.Clear();
			foreach (PELMETRADocumentTagDescriptor descCur in _tagDescriptorList)
				_htxDescriptorsByTagNamePlain[descCur.TagName] = descCur;

			// Only the local flag is reset; IsDirty stays true while the UDV collection reports
			// itself dirty, so each lookup reloads again until that changes.
			_isDirty = false;
		}
		/// <summary>
		/// .
		/// </summary>
		public void PELMETRAEnsureDocMerger()
		{
			// Calls the merger hook with no current descriptor and discards the merger it returns.
			this.OnPELMETRAGetDocMerger(null);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yCurrent"></param>
		/// <returns></returns>
		internal PELMETRADocMerger PELMETRAGetDocMerger(PELMETRADocumentTagDescriptor yCurrent)
		{
			return OnPELMETRAGetDocMerger(yCurrent);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagName"></param>
		/// <param name="yRecursive"></param>
		/// <param name="yListener"></param>
		public PELMETRADocumentTagContentDescriptor PELMETRAGetTagDescriptorMerged
			(string yTagName, bool yRecursive, CheckErrorListener yListener = null)
		{
			PELMETRADocumentTagContentDescriptor result = null;
			// A private listener is used when none is given, and its errors go to the debug log at
			// the end; errors on a caller's listener are left for the caller to report.
			CheckErrorListener listener = yListener != null ? yListener : new CheckErrorListener();
			// Plain and hulled names both work, e.g. "Name" and "«Name»" find the same descriptor.
			PELMETRADocumentTagDescriptor docTagDescriptor = PELMETRAGetTagDescriptor(yTagName, null);
			if (docTagDescriptor == null)
				listener.AddError(string.Format("Variable: {0} konnte nicht gefunden werden!",
						 yTagName));
			else
			{
				result = new PELMETRADocumentTagContentDescriptor(docTagDescriptor);
				PELMETRADocMerger merger = PELMETRAGetDocMerger(docTagDescriptor);
				if (merger != null)
				{
					// Unresolvable tags are set to DontHandle on this merger, and the setting is
					// not restored afterwards.
					merger.NotFoundTags = HandleNotFoundTagsPolicy.DontHandle;
					object content = merger.GetTagContent(docTagDescriptor.TagNameHulled);
					result.SetContentAndType(content);
					// NoContent means the merger returned null; the error is recorded, but the
					// descriptor is still returned.
					if (result.ContentType == PELMETRADocumentTagContentType.NoContent)
						listener.AddError(string.Format("Variable: {0} konnte nicht umgewandelt werden!",
							result.TagNameHulled));
					else if (result.ContainsTags && yRecursive)
					{
						// Nested tags are merged only when recursion was requested; paragraph and
						// text-run content is returned as the merger gave it.
						PELMETRADocumentTagContentType tagContentType = result.ContentType;
						switch (tagContentType)
						{
							case PELMETRADocumentTagContentType.PELMETRADocDocument:
								{
									// Merges in place on the document the merger returned, so
									// ContentType and the Content reference stay the same.
									PELMETRADocument doc = result.GetContentAsDocument();
									doc.MergeTagsRecursive(merger);
								}
								break;
							case PELMETRADocumentTagContentType.RTFText:
								{
									// Strings are rebuilt as a temporary document so
									// MergeTagsRecursive can process them, then written back as
									// text of the same type with SetContent, which leaves
									// ContainsTags true.
									PELMETRADocument doc = new PELMETRADocument();
									doc.ImportFromRTFText((string)content,
										PELMETRADocumentTagDescriptor.TAG_START_CHAR,
										PELMETRADocumentTagDescriptor.TAG_END_CHAR);
									doc.MergeTagsRecursive(merger);
									result.SetContent(PELMETRADocumentTagContentType.RTFText, doc.ToRTFText());
								}
								break;
							case PELMETRADocumentTagContentType.PlainText:
								{
									PELMETRADocument doc = new PELMETRADocument();
									doc.ImportFromPlainText((string)content);
									doc.MergeTagsRecursive(merger);
									result.SetContent(PELMETRADocumentTagContentType.PlainText, doc.ToPlainText());
								}
								break;
						}
					}
				}
			}

			if (listener.CountErrors > 0 && yListener == null)
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRADokumentTags",
					listener.ToString());
			}
			return result;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagName"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public PELMETRADocumentTagDescriptor PELMETRAGetTagDescriptor
			(string yTagName, CheckErrorListener yListener = null)
		{
			string tag = yTagName;
			// Hulled input such as "«Name»" is stripped to "Name"; text with extra markers, e.g.
			// "«A«B»", fails IsValidTag and is looked up unchanged.
			if (PELMETRADocumentTagDescriptor.IsValidTag(tag))
				tag = PELMETRADocumentTagDescriptor.StripToName(tag);

			// Lazy reload: the first lookup, and any lookup after SetDirty or while the UDV
			// collection is dirty, calls the subclass list hooks again.
			if (IsDirty)
				PELMETRASetupTagSectionsAndDescriptors();

			PELMETRADocumentTagDescriptor tagDescriptor = _htxDescriptorsByTagNamePlain[tag];
			// The error names the caller's original text, not the stripped name.
			if (tagDescriptor == null && yListener != null)
				yListener.AddError(string.Format("Variable: {0} konnte nicht gefunden werden!",
						yTagName));

			return tagDescriptor;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagNamesPlain"></param>
		public void PELMETRAHandleRemoveTag(params string[] yTagNamesPlain)
		{
			OnPELMETRAHandleRemoveTag(yTagNamesPlain);
		}
		/// <summary>
		/// If IsDirty is true the tags and the selection tree need reload
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty || _udvVariable.IsDirty; }
		}
		/// <summary>
		/// If IsDirty is true the tags and the selection tree need reload
		/// </summary>
		public void SetDirty()
		{
			_isDirty = true;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yCurrent"></param>
		/// <returns></returns>
		protected abstract PELMETRADocMerger OnPELMETRAGetDocMerger(PELMETRADocumentTagDescriptor yCurrent);
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		protected abstract List<PELMETRADocumentTagSection> OnPELMETRAGetTagSectionList();
		/// <summary>
		/// .
		/// </summary>
		/// <returns></returns>
		protected abstract List<PELMETRADocumentTagDescriptor> OnPELMETRAGetTagDescriptorList();
		protected abstract void OnPELMETRAHandleRemoveTag(params string[] yTagNamesPlain);
	}
}
