/*
 * Drives printing through the Graphics-based drawing it inherits, without changes.
 */
using System.Drawing;

namespace CALNETEC.Common.Document
{
    public class PELMETRADocumentPrintGraphics : PELMETRADocumentGraphicsBasedGraphics
    {
        public PELMETRADocumentPrintGraphics(Graphics yGraphics) : base (yGraphics)
        {
        }
    }
}
