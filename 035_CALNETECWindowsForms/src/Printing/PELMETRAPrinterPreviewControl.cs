/*
 * Fills the details preview with every WMI property of the selected printer, one row per property
 * with its value and .NET type name. Unsigned 16- and 32-bit values are shown through
 * ToBinaryString, and null values appear only when ShowNullValues is set. The field old keeps the
 * property collection of the printer shown last. With ShowDifferences set, each property whose
 * value differs from that printer's is drawn in red.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Printing
{
    public class PELMETRAPrinterPreviewControl : PELMETRAPreviewTiledListControl
    {
        private bool _showNullValues = false;
        private bool _showDifferences = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRAPrinterPreviewControl))]
        public bool ShowNullValues
        {
            get => _showNullValues;
            set => _showNullValues = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRAPrinterPreviewControl))]
        public bool ShowDifferences
        {
            get => _showDifferences;
            set => _showDifferences = value;
        }

        /// <summary>
        /// Null until the first printer is shown; after that it holds the previous printer's
        /// collection, which is the comparison base for ShowDifferences.
        /// </summary>
        private PELMETRANameObjectPairCollection old = null;

        public PELMETRAPrinterPreviewControl(): base()
        {
            CaptionIconWidth = 120;
            ItemAlignment = ListViewAlignment.Top;
            AutoSizeColumns = 4;
        }

        protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
        {
            // Senden der Items
            PELMETRAClearPreview();
            if (yItem is PELMETRAPrinterListViewItem)
            {
                PELMETRAPrinterInfo pi = yItem.GetTagAs<PELMETRAPrinterInfo>();
                DateTime start = DateTime.Now;

                PELMETRANameObjectPairCollection wmi = pi.WMI_PrinterSettingsCollection;
                // On the first preview the printer is compared with itself, so nothing is red.
                if (old is null)
                {
                    old = wmi;
                }

                try
                {
                    // The recorded time covers only fetching the collection reference; it is taken
                    // before any rows are added.
                    AddTime(pi.PrinterName, DateTime.Now.Subtract(start), true);

                    foreach (PELMETRANameObjectPair nop in wmi.GetElements()) // ist vorsortiert
                    {
                        Color col = Color.Black;
                        // Looks up the property of the same name in the previous collection and
                        // compares the two values.
                        if (_showDifferences && (nop.ValueEquals(old[nop.Name].Value) == false))
                        {
                            col = Color.Red;
                        }

                        // ushort and uint values are rendered through ToBinaryString instead of
                        // ToString.
                        if (nop.Value is ushort)
                        {
                            AddItem(nop.Name, nop.ToBinaryString(), "", nop.Value.GetType().ToString()).ForeColor = col;
                        }
                        else if (nop.Value is uint)
                        {
                            AddItem(nop.Name, nop.ToBinaryString(), "", nop.Value.GetType().ToString()).ForeColor = col;
                        }
                        else if (nop.Value is not null)
                        {
                            AddItem(nop.Name, nop.Value.ToString(), "", nop.Value.GetType().ToString()).ForeColor = col;
                        }
                        else
                        {
                            if (_showNullValues)
                            {
                                AddItem(nop.Name, "<NULL>", "", "").ForeColor = col;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // gibt es nicht bei allen Druckern
                }

                // Updated after the rows, also when the loop threw, so the next preview compares
                // against this printer.
                old = wmi;
                return true;
            }

            // Items of other types are left to the base preview.
            return base.OnPELMETRAShowPreview(yItem, yContext);
        }
    }
}
