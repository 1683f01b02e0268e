/*
 * Event data through which a handler supplies a document merger, marking the event handled when it
 * does.
 */
#region using

using System;
using System.ComponentModel;

using CALNETEC.Common.Document;

#endregion using

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// .
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagsGetMergerEventArgs : HandledEventArgs
	{
		private PELMETRADocMerger _merger;
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagsGetMergerEventArgs() { }
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocMerger Merger { get { return _merger; } }
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yMerger"></param>
		public void SetMerger(PELMETRADocMerger yMerger)
		{
			// A null merger is ignored and leaves Handled unchanged; a later non-null call
			// replaces the earlier merger.
			if (yMerger != null)
			{
				_merger = yMerger;
				Handled = true;
			}
		}
	}
}
