/*
 * A registry of document tag contexts keyed by Guid, with dialog calls routed to the context
 * registered under a given ID. Lookups through the indexer give null for an unknown ID, and both
 * dialog helpers then return a neutral result without showing anything. Removing a context also
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagManager
	{
		#region Fields (1) 

		private HashtableEx<Guid, PELMETRADocumentTagContext> _htxDokumentTagContextByContextID = new HashtableEx<Guid, PELMETRADocumentTagContext>();

		#endregion Fields 

		#region Properties (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <value></value>
		public PELMETRADocumentTagContext this[Guid yContextID]
		{
			// Reads with null as the second indexer argument. The methods below treat a null
			// result as an unknown ID.
			get { return _htxDokumentTagContextByContextID[yContextID, null]; }
		}
		#endregion Properties 

		#region Public Methods (4) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yContextID"></param>
		/// <param name="yContext"></param>
		public void AddDokumentTagContext(Guid yContextID, PELMETRADocumentTagContext yContext)
		{
			// Assigns under the ID; an earlier context stored under the same ID is not disposed
			// here.
			_htxDokumentTagContextByContextID[yContextID] = yContext;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yContextID"></param>
		public void RemoveDokumentTagContext(Guid yContextID)
		{
			PELMETRADocumentTagContext context = _htxDokumentTagContextByContextID[yContextID];
			if (context != null)
			{
				// The entry is removed before the context is disposed. Callers must not keep using
				// a context they fetched before removing it.
				_htxDokumentTagContextByContextID.Remove(yContextID);
				context.Dispose();
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yParent"></param>
		/// <param name="yContextID"></param>
		/// <param name="yTagNameHulled"></param>
		/// <returns></returns>
		public DialogResult PELMETRAShowDialogDocumentTagEditByName(IWin32Window yParent, Guid yContextID, string yTagNameHulled)
		{
			// Stays None when no context is registered for the ID, so the caller can tell that no
			// dialog was shown.
			DialogResult res = DialogResult.None;
			PELMETRADocumentTagContext context = this[yContextID];
			if (context != null)
			{
				res = context.PELMETRAShowDialogDocumentTagEditByName(yParent, yTagNameHulled);
			}
			return res;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yParent"></param>
		/// <param name="yContextID"></param>
		/// <returns></returns>
		public PELMETRADocumentTagDescriptor PELMETRAShowDialogSelectDocumentTag(IWin32Window yParent, Guid yContextID)
		{
			// Null both when the ID is unknown and when the context's dialog returns no
			// descriptor.
			PELMETRADocumentTagDescriptor retVal = null;
			PELMETRADocumentTagContext context = this[yContextID];
			if (context != null)
			{
				retVal = context.PELMETRAShowDialogSelectDocumentTag(yParent);
			}
			return retVal;
		}
		#endregion Public Methods 
	}
}
