/*
 * Classifies how a control is hosted by combining PELMETRADesignerMode flags and building a
 * matching text, adding one segment per check through E2XConcat with "." as separator. The control
 * adds a site flag and then either a parent flag or, for a designer overlay parent, a frame flag.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRADesignerHelper
    {
        public static PELMETRADesignerMode PELMETRAControlGetDesignerMode(Control c)
        {
            string info;

            // Overload for callers that need only the flags; the description text is discarded.
            return PELMETRAControlGetDesignerMode(c, out info);
        }

        public static PELMETRADesignerMode PELMETRAControlGetDesignerMode(Control c, out string yInfoString)
        {
            // The designer/runtime base flag comes only from CALNETECRunMode.Active; the control
            // itself only adds Site and Parent flags.
            PELMETRADesignerMode sdm = CALNETECRunMode.Active ? PELMETRADesignerMode.Runtime : PELMETRADesignerMode.Designer;
            if (sdm == PELMETRADesignerMode.Runtime)
            {
                yInfoString = "Runtime";
            }
            else
            {
                yInfoString = "Designer";
            }

            if (c.Site != null)
            {
                sdm |= PELMETRADesignerMode.HasSite;
                yInfoString = yInfoString.E2XConcat(@"Site[" + c.Site.Name + "]", ".");
            }
            else
            {
                // NoSite and NoParent are set explicitly, so each result carries one flag from the
                // site check and one from the parent check.
                sdm |= PELMETRADesignerMode.NoSite;
                yInfoString = yInfoString.E2XConcat(@"Site[null]", ".");
            }

            if (c.Parent == null)
            {
                sdm |= PELMETRADesignerMode.NoParent;
                yInfoString = yInfoString.E2XConcat(@"Parent<null>", ".");
            }
            else
            {
                // A parent whose type name contains the overlay marker sets DesignerFrame in place
                // of HasParent.
                if (c.Parent.GetType().FullName.Contains("DesignerFrame+OverlayControl"))
                {
                    sdm |= PELMETRADesignerMode.DesignerFrame;

                    // Okay seems like we are deriving here
                    if (sdm.HasFlag(PELMETRADesignerMode.Designer))
                    {
                        sdm |= PELMETRADesignerMode.Deriving;
                    }

                    yInfoString = yInfoString.E2XConcat(@"Parent<OverlayControl>", ".");
                }
                else
                {
                    sdm |= PELMETRADesignerMode.HasParent;
                    yInfoString = yInfoString.E2XConcat(@"Parent[" + c.Parent.Name + "]", ".");
                }
            }

            return sdm;
        }
    }

    /// <summary>
    /// Carries no state; it has only a parameterless constructor.
    /// </summary>
    public class PELMETRADesignerInfo
    {
        public PELMETRADesignerInfo()
        {
        }
    }
}
