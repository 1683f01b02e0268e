/*
 * Declares what a preview tab head exposes: name, text, image key, availability, selection state
 * and the control it previews.
 */
using CALNETEC.Common;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Previews {
    public interface IE2KPreviewMultiTabHead {

        string Name { get; }

        string Text { get; set; }

        string ImageKeyName { get; set; }

        bool Available { get; set; }

        bool Selected { get; }

        Control PreviewControl { get; }

    }// IE2KPreviewMultiTabHead
}
