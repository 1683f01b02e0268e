namespace CALNETEC.Windows.Forms.Uralttechnologie
{
	/// <summary>
	/// Summary description for ThreadableFormInvokeHandler.
	/// </summary>
	public delegate void ThreadableFormInvokeHandler(object sender, ThreadableFormInvokeArgs args);
}
