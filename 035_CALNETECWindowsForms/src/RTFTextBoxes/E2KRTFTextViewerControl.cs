/*
 * Read-only text viewer built on the editor base control: the designer part sets the rich text box
 * to read-only and lays out the strip host, box and status bar. The viewer interface methods pass
 * plain text, RTF text or a file straight to the rich text box. The label strip and status strip
 * are hidden by default. Setup adds a font selection strip and a text marker strip, both bound to
 * the same box.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.StatusStrips;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public partial class E2KRTFTextViewerControl : E2KRTFTextEditorControlBase, IE2KRTFTextViewerControl, IE2KControlBase
    {
        void IE2KRTFTextViewerControl.PELMETRAClearText() => PELMETRAClearText();
        void IE2KRTFTextViewerControl.PELMETRASetPlainText(string yPlainText) => RTFBOX.PELMETRASetPlainText(yPlainText, false);
        void IE2KRTFTextViewerControl.PELMETRASetRTFText(string yRTFText) => RTFBOX.PELMETRASetRTFText(yRTFText, false);
        void IE2KRTFTextViewerControl.PELMETRASetTextFile(string yFileName, System.Text.Encoding yEncoding) => RTFBOX.PELMETRASetFile(yFileName, yEncoding);

        protected override bool GetDefaultLabelStripVisible() => false;
        protected override bool GetDefaultStatusStripVisible() => false;

        /// <summary>
        /// The null-conditional call does nothing when no plain font strip is present.
        /// </summary>
        public void PELMETRASetAvailableFontNames(params string[] yFontNames) => LABELSTRIPS.FONTS_PLAIN?.PELMETRASetAvailableFontNames(yFontNames);
        public void PELMETRASetCurrentFont(string yFontName, int yFontSize)
        {
            LABELSTRIPS.FONTS_PLAIN?.SetCurrentFont(yFontName, yFontSize);
        }

        protected override void OnPELMETRASetupLabelStrips()
        {
            // The base setup runs first, then both strips are docked left and bound to the same
            // box.
            base.OnPELMETRASetupLabelStrips();
            lshHost.PELMETRAAddLabelStripTyped(new E2KRTFBoxFontSelectionLabelStrip(RTFBOX), DockStyle.Left);
            lshHost.PELMETRAAddLabelStripTyped(new E2KRTFBoxTextMarkerLabelStrip(RTFBOX), DockStyle.Left);
        }

        protected override void OnPELMETRALabelClicked(PELMETRALabelStripHostEventArgs e)
        {
            base.OnPELMETRALabelClicked(e);
        }

        public E2KRTFTextViewerControl() : base()
        {
            InitializeComponent();
        }

        
    }
}
