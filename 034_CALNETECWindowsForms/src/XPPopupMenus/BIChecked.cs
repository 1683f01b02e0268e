using System;

namespace CALNETEC.Windows.Forms.XPPopupMenus
{
    /// <summary>
    /// Named No and Yes values for flags, with No as the default 0.
    /// </summary>
    [Serializable]
    public enum BIChecked
    {
        No = 0,
        Yes = 1
    }

    [Serializable]
    public enum BIEnabled
    {
        No = 0,
        Yes = 1
    }

    [Serializable]
    public enum BISeparator
    {
        No = 0,
        Yes = 1
    }

    [Serializable]
    public enum BIVisible
    {
        No = 0,
        Yes = 1
    }

    /// <summary>
    /// Undefiniert is 0, so an unset operation matches no menu event; the asynchronous click is its
    /// own value 3.
    /// </summary>
    [Serializable]
    public enum XPPopupMenuOperationTyp
    {
        Undefiniert    = 0,
        BeforePopupMenu = 1,
        BarItemClicked = 2,
        BarItemClickedAsynchron = 3,
        ParentBarItemBeforePopup = 4,
        ParentBarItemClicked = 5,
        ParentBarItemPopupClosed = 6
    }

    public delegate void XPPopupMenuOperationHandler(object sender, XPPopupMenuOperationArgs e);

    /// <summary>
    /// Receives the operations of an XPPopupMenu: before popup, item clicks and the like.
    /// </summary>
    public interface IXPPopupMenuHandler
    {
        event XPPopupMenuOperationHandler HandleMenuOperation;
    }

    /// <summary>
    /// The ID of a bar item, as a value of its own type.
    /// </summary>
    public struct BarItemID
    {
        public string barItemID;
    }
}
