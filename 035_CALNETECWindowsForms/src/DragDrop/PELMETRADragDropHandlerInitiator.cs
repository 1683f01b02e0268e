/*
 * Passes a post-drop request to download files on demand back to the handler that created it,
 * together with the sender captured at construction.
 */
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DragDrop
{
	internal class PELMETRADragDropHandlerInitiator : MarshalByRefWithLifetimeManagement, IE2KDragDropHandlerInitiator
	{
		private PELMETRADragDropHandler _parentHandler;
		private object _sender=null;

		public PELMETRADragDropHandlerInitiator(PELMETRADragDropHandler yParent,object ySender)
		{
			this._parentHandler=yParent;
			this._sender=ySender;
		}
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose (yInDispose);
			// Clearing both references after base disposal makes any later initiate call do
			// nothing instead of reaching the handler.
			this._parentHandler=null;
			this._sender=null;
		}

		#region IE2KDragDropHandlerInitiator Members

		public void InitiatePELMETRADragDropDownloadFilesOnDemandAfterDrop()
		{
			if (this._parentHandler!=null)
			{
				this._parentHandler.OnDragDropInitiateDownloadFilesOnDemand(this._sender);
			}
		}

		#endregion
	}
}
