/*
 * Builds the status bar for a document editor. It holds a message label that stretches, caps-lock,
 * num-lock and insert indicators, line, column and text-width labels, and a zoom split button. The
 * constructor adds each label under a name. The typed properties read the labels back from
 * Controls by those same names, so a name used in the constructor and in its property must match.
 * The zoom button is placed relative to the text-width label, so that label has to exist before
 * the button is added.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.StatusStrips;

namespace CALNETEC.Windows.Forms.Documents
{
    public class PELMETRADocumentEditStatusStrip : PELMETRAStatusStrip
    {

        /// <summary>
        /// Keys for the line, column and text-width labels that this class adds. The text and lock
        /// names used beside them are not declared in this class.
        /// </summary>
        public const string NAME_LINE = "LINE";
        public const string NAME_COLUMN = "COLUMN";
        public const string NAME_TEXTWIDTH = "TEXTWIDTH";

        /// <summary>
        /// Each property returns null if no control with that name exists or if it is not a
        /// PELMETRAStatusStripLabel.
        /// </summary>
        public PELMETRAStatusStripLabel tsslText
        {
            get { return Controls[NAME_TEXT] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslCapsLock
        {
            get { return Controls[NAME_CAPSLOCK] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslNumLock
        {
            get { return Controls[NAME_NUMLOCK] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslInsert
        {
            get { return Controls[NAME_INSLOCK] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslLine
        {
            get { return Controls[NAME_LINE] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslColumn
        {
            get { return Controls[NAME_COLUMN] as PELMETRAStatusStripLabel; }
        }

        public PELMETRAStatusStripLabel tsslTextWidth
        {
            get { return Controls[NAME_TEXTWIDTH] as PELMETRAStatusStripLabel; }
        }

        /// <summary>
        /// Unlike the labels, which are found by name on each access, the zoom button is kept in a
        /// field that the constructor sets. It is null before that.
        /// </summary>
        public PELMETRAZoomStatusStripSplitButton tssbZoom;

        
        
        public PELMETRADocumentEditStatusStrip()
        {
            
            // This is the only item added with Spring alignment and no border. Every item after it
            // is right-aligned with a left border.
            this.AddLabel(NAME_TEXT, "",0,"","Klicken sie Hier um die Nachricht zu löschen", "", PELMETRAStatusStripAlignment.Spring, PELMETRABorderStyle.None);

            this.AddSystemLabel(PELMETRAStatusStripLabelType.CapsLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

            this.AddSystemLabel(PELMETRAStatusStripLabelType.NumLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

            this.AddSystemLabel(PELMETRAStatusStripLabelType.InsLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

            this.AddLabel(NAME_LINE,"Z(0)",0,"","","aktuelle Zeile",PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

            this.AddLabel(NAME_COLUMN,"S(0)",0,"","","aktuelle Spalte", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);

            this.AddLabel(NAME_TEXTWIDTH, "0.0 cm", 0, "", "", "verfügbare Textbreite in Zentimetern", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            
            tssbZoom = new PELMETRAZoomStatusStripSplitButton();
            tssbZoom.Dock = DockStyle.Right;
            // tsslTextWidth is looked up by name here, so this line depends on the label added
            // just above it. If that label were missing or renamed, the anchor passed in would be
            // null.
            this.AddControlAfter(tssbZoom, tsslTextWidth);
            PELMETRASetToolTip(tssbZoom,"Klicken Sie hier, um die Ansicht auf Normalgröße(100%)\r\n zu stellen oder wählen Sie aus dem Menu!", "Zoomfaktor");

        }


    }
}
