namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IMouseLeaveHandler.
	/// </summary>
	internal interface IMouseLeaveHandler
	{
		void OnMouseLeave();
		/// <summary>
		/// Called when the handler is no longer connected, so it stops expecting OnMouseLeave.
		/// </summary>
		void HandlerDisconnected();
	}
}
