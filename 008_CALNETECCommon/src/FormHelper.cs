using System.Windows.Forms;

namespace CALNETEC.Common
{
    /// <summary>
    /// Erleichtert die Positionierung und Dimensionierung von Fenstern
    /// </summary>
    public class FormHelper
    {
        /// <summary>
        /// <para> Setzt die übergebene Größe und Position des Fensters bzw.
        /// minimales 50 * 20 Pixel muss auf dem angezeigten Bereich dargestellt werden,
        /// damit die übergebene Position verwendet wird. Ansonsten wird
        /// die Größe übernommen, aber die Position auf die
        /// linke obere Ecke des Monitors gesetzt, auf dem die Position teilweise sichtbar ist
        /// (sonst des Primärmonitors).</para>
        /// </summary>
        /// <param name="yForm">Gewünschtes Formular (z.B. this)</param>
        /// <param name="ySize">Gewünschte Größe</param>
        /// <param name="yLocation">Gewünschte Position</param>
        public static void SetSizeAndLocation(Form yForm, System.Drawing.Size ySize,
            System.Drawing.Point yLocation)
        {
            System.Drawing.Size size = ySize;
            System.Drawing.Point location = yLocation;

            // Bei allen Monitoren, auf denen 50*20 Pixel Platz ist, wird die Position übernommen

            System.Drawing.Rectangle rec50_20New =
               new System.Drawing.Rectangle(location, new System.Drawing.Size(50, 20));
            // A 50 by 20 pixel rectangle at the requested location stands in for the form. The
            // saved position is kept only if this whole rectangle fits inside the working area of
            // one monitor.
            bool newLocationIsDisplayed = false;
            Screen screenDisplayed = null;
            foreach (Screen scr in Screen.AllScreens)
            {
                System.Drawing.Rectangle rectangleIntersect = System.Drawing.Rectangle.Intersect(
                     scr.WorkingArea, rec50_20New);
                // Intersect returns Rectangle.Empty when the two areas do not overlap. Any
                // non-empty result means the probe is at least partly visible on this screen.
                if (rectangleIntersect != System.Drawing.Rectangle.Empty)
                {
                    // The first screen that shows any part of the probe is kept as a fallback. A
                    // later full match replaces it.
                    if (screenDisplayed == null)
                    {
                        // scr sichtbar
                        screenDisplayed = scr;
                    }
                    // The overlap has the full 50 by 20 size only if the probe lies entirely
                    // inside this working area. For example, a probe at x = 1900 on a 1920-wide
                    // screen overlaps by only 20 by 20, so it does not count.
                    if (rectangleIntersect.Size == rec50_20New.Size)
                    {
                        // Form voll sichtbar auf scr
                        newLocationIsDisplayed = true;
                        screenDisplayed = scr;
                    }
                }
            }

            // No screen fully contains the probe. The form then moves to the top-left corner of
            // the working area of the partly matching screen, or of the primary screen if no
            // screen matched.
            if (!newLocationIsDisplayed)
            {
                // Form nicht auf den screenDisplayed zugeordnet, z.B.
                //     Der Monitor, auf dem sich das Form befunden hat, ist abgesteckt worden.
                //     (auch bei einem Notebook nach dem Risuming, wenn kein Monitor mehr
                //     angesteckt ist, und somit der Monitor des Notebooks nicht mehr vorhanden ist).

                if (screenDisplayed == null)
                {
                    // primary Screen verwenden
                    screenDisplayed = Screen.PrimaryScreen;
                }

                // die linke obere Ecke des screenDisplayed ist der neue Form-Location-Point

                location = screenDisplayed.WorkingArea.Location;
            }

            // The requested size is always applied unchanged. Only the location falls back, so a
            // form larger than the screen can still extend past its edge.
            yForm.Size = size;
            yForm.Location = location;
        }

    }
}
