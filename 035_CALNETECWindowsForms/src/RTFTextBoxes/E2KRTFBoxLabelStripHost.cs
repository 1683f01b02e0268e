/*
 * Hosts the rich text box label strips and keeps them bound to one shared box. SetRTFBox stores
 * the box and passes it to every E2KRTFBoxLabelStripBase strip already present, and
 * OnAfterPELMETRALabelStripAdded hands it to strips added later, so the box and the strips can
 * arrive in either order. Typed properties find the known strips by their control names.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public class E2KRTFBoxLabelStripHost : PELMETRALabelStripHost
    {

        private PELMETRARichTextBoxExtended _rtfBox;

        /// <summary>
        /// The name must match the strip's Name, such as LS_FONTS_PLAIN, which
        /// E2KRTFBoxFontSelectionLabelStrip sets for itself.
        /// </summary>
        public T GetLabelStripByName<T>(string yName) where T : E2KRTFBoxLabelStripBase
        {
            return this.E2XGetControlByName<T>(yName);
        }

        [System.ComponentModel.Browsable(false)]
        public E2KRTFBoxFormatLabelStrip FORMAT
        {
            get
            {
                return GetLabelStripByName<E2KRTFBoxFormatLabelStrip>("LS_FORMAT");
            }
        }

        [System.ComponentModel.Browsable(false)]
        public E2KRTFBoxTextMarkerLabelStrip MARKER
        {
            get
            {
                return GetLabelStripByName<E2KRTFBoxTextMarkerLabelStrip>("LS_MARKER");
            }
        }

        [System.ComponentModel.Browsable(false)]
        public E2KRTFBoxFontSelectionLabelStrip FONTS_PLAIN
        {
            get
            {
                return GetLabelStripByName<E2KRTFBoxFontSelectionLabelStrip>("LS_FONTS_PLAIN");
            }
        }

        [System.ComponentModel.Browsable(false)]
        public E2KRTFBoxFontSelectionRTFLabelStrip FONTS_RTF
        {
            get
            {
                return GetLabelStripByName<E2KRTFBoxFontSelectionRTFLabelStrip>("LS_FONTS_RTF");
            }
        }

        public void SetRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            // The net effect is to store yRTFBox, null included; a null box is passed on so that
            // every strip detaches.
            if (_rtfBox != null)
            {
                _rtfBox = null;
            }

            if (yRTFBox != null)
            {
                _rtfBox = yRTFBox;
            }

            foreach (E2KRTFBoxLabelStripBase ls in this.E2XGetControlsArray<E2KRTFBoxLabelStripBase>())
            {
                ls.PELMETRASetRTFBox(_rtfBox);
            }
        }

        protected override PELMETRALabelStrip OnPELMETRACreateLabelStripStandard()
        {
            // The standard strip is an E2KRTFBoxLabelStrip named STANDARD, created without a box.
            return new E2KRTFBoxLabelStrip("STANDARD", null);
        }

        protected override void OnAfterPELMETRALabelStripAdded(PELMETRALabelStrip yStrip)
        {
            base.OnAfterPELMETRALabelStripAdded(yStrip);
            // Strips not derived from E2KRTFBoxLabelStripBase are added without a box.
            E2KRTFBoxLabelStripBase cs = yStrip as E2KRTFBoxLabelStripBase;
            if (cs != null)
            {
                cs.PELMETRASetRTFBox(_rtfBox);
            }
        }

        public E2KRTFBoxLabelStripHost()
        {
        }

    }
}
