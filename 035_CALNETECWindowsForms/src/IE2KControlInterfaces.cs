using System.Drawing;
using CALNETEC.Windows.Forms.DragDrop;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// A control that wants a bold font when Bold is set (served by PELMETRAControlHelpers).
    /// </summary>
    public interface IE2KBoldFontConsumer
    {
        bool Bold { get; }

        Font Font { get; set; }
    }

    /// <summary>
    /// A control that owns a PELMETRADragDropHandler.
    /// </summary>
    public interface IE2KDragDropHandler
    {
        PELMETRADragDropHandler PELMETRADragDropHandler { get; }
    }

    /// <summary>
    /// An object that carries a tag.
    /// </summary>
    public interface IE2KTaggedObject
    {
        object Tag { get; }
    }

    /// <summary>
    /// A control that reports changes of its data through PELMETRAEventOccurred.
    /// </summary>
    public interface IE2KEventNotifier
    {
        event PELMETRANotificationEventHandler PELMETRAEventOccurred;
    }
}
