using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CALNETEC.Common
{
    /// <summary>
    /// Extension helpers for null checks, list replacement, string joining, cross-thread control
    /// access and image-to-icon conversion.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Führt yAction mit yObj aus, wenn yObj nicht null ist.
        /// </summary>
        public static void DoWith<T>(this T yObj, Action<T> yAction)
        {
            // For value types yObj is never null, so the action always runs.
            if (yObj != null)
                yAction(yObj);
        }

        /// <summary>
        /// True, wenn yObj null ist.
        /// </summary>
        public static bool IsNull<T>(this T yObj)
        {
            return yObj == null;
        }

        /// <summary>
        /// Replaces the whole content of ySource with yValues and keeps the same list instance.
        /// </summary>
        public static void SetRange<T > ( this List<T > ySource,
            IEnumerable<T > yValues )
        {
            // Because the list is cleared first, passing ySource itself as yValues leaves the list
            // empty.
            ySource.Clear ();
            ySource.AddRange ( yValues );
        }

        /// <summary>
        /// Hängt die Zeichenkette <paramref name="yAppend"/> als Suffix an die
        /// vorliegende Zeichenkette an. Wenn der Wert der
        /// vorliegenden Zeichenkette <c>""</c> ist, ist der Wert der
        /// zerugebenden Zeichenkette <paramref name="yAppend"/>.<para/>
        /// Um beispielsweise aus mehreren Zeichenkettenbestandteilen, die
        /// in einem Array vorliegen, eine Gesamt-Zeichenkette zu erstellen, die
        /// die einzelnen Bestandteile durch ein Komma <c>, </c> getennt enthält,
        /// können Sie folgenden Code benutzen:
        /// <code>
        /// String [] stringParts = new String [] { "Eine", "schöne", "lange", "Zeichenkette" };
        /// String gesamt = "";
        ///
        /// foreach ( String part in stringParts )
        /// {
        ///     gesamt = gesamt.Append ( part, ", " );
        /// }
        ///
        /// // Das Ergebnis ist eine Zeichenkette, die lautet:
        /// //	  "Eine, schöne, lange, Zeichenkette"
        /// // in der Eigenschaft gesamt.
        /// </code>
        /// </summary>
        /// <param name="ySource">Ridezeichenkette, die als Präfix dient.</param>
        /// <param name="yAppend">Zeichenkette, die an <paramref name="ySource"/>
        /// als Suffix angehängt wird. </param>
        /// <param name="ySeparator">Optional. Trennstring, der vor <paramref name="yAppend"/>
        /// eingefügt wird. Ist dieser <c>null</c> oder <c>""</c>,
        /// wird er ausgelassen - der <paramref name="yAppend"/> wird
        /// also direkt an <paramref name="ySource"/> angehängt.
        ///
        /// Am häufigsten wird man hier ein Sonderzeichen als Trennsymbol
        /// angeben; möchte man dies jedoch auf die leichte und einfache
        /// Art "verstecken", bietet sich an, den Aufruf der Methode
        /// in einer Überladung der <c>ToString</c>-Methode von Klassen
        /// zu packen:
        /// <code>
        /// // Name und Vorname werden durch ein Zeichen getrennt / "versteckt" (hier: "_").
        /// // Das Zeichen wird zugleich in der entsprechoenden Split-Methode wieder voneinander
        /// // getrennt, wodurch der Mangel an der für den Anwender so etwas störenden Sonderzeichen
        /// // wieder behoben wird.
        ///
        /// namespace Beispiel
        /// {
        ///     public class Kunde
        ///     {
        ///        :
        ///
        ///        public override string ToString()
        ///        {
        ///            String gesamt = "";
        ///
        ///            gesamt = gesamt.Append ( "Nachname", "_" ).Append ( "Vorname", "_" );
        ///
        ///            return gesamt;
        ///        }
        ///     }
        /// }
        /// </code>
        /// </param>
        /// <returns>Die um Suffix <paramref name="yAppend"/> erweiterte
        /// Zeichenkette.</returns>
        public static String Append ( this String ySource, string yAppend, string ySeparator = "" )
        {
            // The separator goes in only when both parts are non-empty. "".Append("A", ", ") gives
            // "A", "A".Append("B", ", ") gives "A, B", and "A".Append("", ", ") gives "A". A null
            // ySource is not equal to "", so it gets the separator: null.Append("B", ", ") gives
            // ", B".
            return ySource +
                ((ySource == "" || yAppend == "") ?
                "" : ySeparator) + yAppend;
        }

        #region Wenn ein Control mit Threads bearbeitet wird, kann es passieren, dass es zu lock-Situationen kommt
        /// <summary>
        /// Diese Extension holt sich das eigene lokal zugeordnete Control (bsp. eine TextBox)
        /// mit überprüft ob der Thread korrekt ist bevor das Control beschrieben wird.
        /// Die Aktion "a" wird dann im Mainrthread invoked.
        /// </summary>
        /// <param name="c">Kontrolle welche gecheckt werden soll.</param>
        /// <param name="a">Action welche in der jeweilig richtigen Kontrolle ausgeführt wird.</param>
        public static void InvokeIfRequired(this Control c, Action a)
        {
            // A null control counts as being on the right thread, so the action runs directly on
            // the calling thread.
            if (c != null && c.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the delegate. An exception thrown
                // there is rethrown to the caller.
                c.Invoke((MethodInvoker)delegate
                 {
                     a();
                 });

            }
            else
            {
                a();
            }
        }

        public static T InvokeIfRequired<T>(this Control c, Func<T> f)
        {
            // Invoke is synchronous, so the captured returnWert is already set when it is
            // returned.
            T returnWert = default(T);
            if (c != null && c.InvokeRequired)
            {
                c.Invoke((MethodInvoker)delegate
                {
                    returnWert = f();
                });
            }
            else
            {
                returnWert = f();
            }

            return returnWert;
        }

        /// <summary>
        /// Stellt als Extension für ein <see cref="Control"/> den viel verwendeten Griff <see cref="Control.InvokeRequired"/>
        /// bereit, so dass man die Abfrage innerhalb des aufrufenden Control auf diese kporrekte einfache Weise
        /// vom Glaubensakt zum schlichten
        /// <code>
        /// this.InvokeOnlyIfRequired(() => ...);
        /// </code>
        /// reduzieren kann.
        /// </summary>
        public static bool InvokeOnlyIfRequired(this System.Windows.Forms.Control yControl, Action yAction)
        {
            // Returns true only when the action was marshalled and run here. False means the
            // action did not run at all and the caller must run it itself, e.g. "if
            // (this.InvokeOnlyIfRequired(() => Update())) return;".
            if (yControl != null)
            {
                if (yControl.InvokeRequired == true)
                {
                    yControl.Invoke((MethodInvoker)delegate
                     {
                         yAction();
                     });

                    return true;
                }
            }

            return false;
        }

        public static bool InvokeOnlyIfRequired<TResult>(this System.Windows.Forms.Control yControl,
            out TResult yOutput,
            Func<TResult> yFunc)
        {
            // yOutput stays default whenever false is returned.
            yOutput = default(TResult);

            if (yControl != null)
            {
                if (yControl.InvokeRequired == true)
                {
                    // An out parameter cannot be captured by an anonymous method, hence the local
                    // copy that is handed over afterwards.
                    TResult result = default(TResult);

                    yControl.Invoke((MethodInvoker)delegate
                    {
                        result = yFunc();
                    });

                    yOutput = result;

                    return true;
                }
            }

            return false;
        }

        public static T PELMETRAInvoke<T>(this System.Windows.Forms.Control yControl,
            Func<T> yFunc)
        {
            T returnWert = default(T);

            // Unlike InvokeIfRequired, this always goes through Invoke, even on the UI thread. A
            // null control returns default(T) without calling yFunc.
            if (yControl != null)
            {
                MethodInvoker invoker = new MethodInvoker(() => { returnWert = yFunc(); });
                yControl.Invoke(invoker);
            }

            return returnWert;
        }
        #endregion

        #region Klassen-Extensions

        public static void PELMETRADisposeIfNotNull(this IDisposable yInstance)
        {
            // An extension method can be called on a null reference, so a null instance reaches
            // this check instead of throwing.
            if (yInstance != null)
            {
                yInstance.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Liefert ein Array mit yItem als einzigem Element; ist yItem null und yNullGivesEmptyArray gesetzt, ein leeres Array.
        /// </summary>
        public static T[] PELMETRAToOneArray<T>(this T yItem, bool yNullGivesEmptyArray = true)
        {
            // With yNullGivesEmptyArray set to false, a null item yields an array holding one null
            // element.
            if (yItem == null && yNullGivesEmptyArray)
                return new T[0];
            return new T[] { yItem };
        }

        #region Enumerationen-Extensions
        public static bool PELMETRAIsAnyOf<T>(this T yProbe, params T[] yPossibles)
            where T : struct
        {
            // An empty candidate list gives false. Each comparison boxes the struct values.
            return yPossibles.Any(t => t.Equals(yProbe));
        }
        #endregion

        #region BeginInvoke-Extensions
        public static bool PELMETRABeginInvokeIfHandleCreated(this Control yControl,
            Action yAction)
        {
            if (yControl != null)
            {
                // BeginInvoke needs a window handle. Without one, nothing is queued and false is
                // returned.
                if (yControl.IsHandleCreated == true)
                {
                    // Returns at once; the action runs later on the UI thread, so its effects are
                    // not yet visible when this method returns.
                    yControl.BeginInvoke ( (MethodInvoker)delegate()
                     {
                         yAction();
                     } );

                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Builds an ICO file in memory that holds the image as a single PNG-encoded entry.
        /// </summary>
        public static Icon PELMETRAConvertToIcon(this Image yImage)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var iconWriter = new BinaryWriter(memoryStream))
                {
                    // Icon directory header: reserved 0, type 1 for an icon, one image.
                    iconWriter.Write((short)0);
                    iconWriter.Write((short)1);
                    iconWriter.Write((short)1);
                    var width = yImage.Width;
                    // The directory entry stores width and height in one byte each, where 0 stands
                    // for 256. Any size of 256 or more is written as 0.
                    if (width >= 256) width = 0;
                    iconWriter.Write((byte)width);
                    var height = yImage.Height;
                    if (height >= 256) height = 0;
                    iconWriter.Write((byte)height);
                    // Colour count, reserved byte, colour planes and bits per pixel stay 0; the
                    // PNG data carries that information itself.
                    iconWriter.Write((byte)0);
                    iconWriter.Write((byte)0);
                    iconWriter.Write((short)0);
                    iconWriter.Write((short)0);
                    // The image data size is only known after the PNG is written, so its position
                    // is remembered for patching.
                    long infoHeaderSizeAdr = memoryStream.Position;
                    iconWriter.Write((Int32)0);
                    // Image data starts after the 6-byte header and the 16-byte entry: position 18
                    // after the size placeholder, plus the 4-byte offset field, gives 22.
                    int imageOffset = (int)memoryStream.Position + 4;
                    iconWriter.Write(imageOffset);
                    yImage.Save(memoryStream, ImageFormat.Png);
                    // The placeholder is patched with the real PNG length, then the stream is
                    // rewound so Icon reads from the start.
                    int imageSize = (int)memoryStream.Position - imageOffset;
                    memoryStream.Seek(infoHeaderSizeAdr, SeekOrigin.Begin);
                    iconWriter.Write(imageSize);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    return new Icon(memoryStream);
                }
            }
        }
    }
}
