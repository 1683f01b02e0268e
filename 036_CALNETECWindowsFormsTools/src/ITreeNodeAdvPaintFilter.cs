/*
 * Internal node-painting hooks, where the before-paint and background hooks return bool results to
 * their callers.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	internal interface ITreeNodeAdvPaintFilter
	{
		bool OnBeforeNodePaint(TreeNodeAdvPaintEventArgs e);
		bool OnNodeBackgroundPaint(TreeNodeAdvPaintBackgroundEventArgs e);
		void OnAfterNodePaint(TreeNodeAdvPaintEventArgs e);
	}
}
