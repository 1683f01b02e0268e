using System;
using System.Windows.Forms;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// <see cref="Padding"/>-Wert, der als Knoten in einem Xml-Dokument gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlPaddingNodeSaveable : IXmlNodeSaveable
    {
        #region Methoden

        /// <summary>
        /// Liest sämtliche Informationen aus dem akteullen Knoten in eine neue
        /// Instanz der <see cref="PELMETRAXmlPaddingNodeSaveable"/>-Klasse, holt den
        /// Padding-Wert heraus und gibt ihn zurück.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode x = ...</para>
        /// <para>Padding padding = PELMETRAXmlPaddingNodeSaveable.ReadFromSubNode ( x );</para>
        ///
        /// <remarks>Hier geben wir <b>bewußt</b> nicht <see cref="PELMETRAXmlPaddingNodeSaveable"/>
        /// zurück, sondern den Wert der vorliegenden Abstands-Instanz, weil wir
        /// diese nur aus Gründen der Gestlatung innerhalb der Methode instanziieren
        /// und dem Aufrufer keinen Grund geben möchten, zu denken, er erhielte
        /// eine Referenz auf einen internen Wert der globalen Anwendungsinstanz.</remarks>
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die Informationen gelesen
        /// werden sollen.</param>
        ///
        /// <returns>Der gelesene Abstand.
        ///
        /// <para><b>Achtung</b>: Als Rückgabewert erhalten Sie in diesem Fall
        /// <i>nicht</i> eine Instanz von <see cref="PELMETRAXmlPaddingNodeSaveable"/>,
        /// sondern den darin gespeicherten <see cref="Padding"/>-Wert!</para></returns>
        public static Padding ReadFromSubNode ( XmlNode yNode )
        {
            // Reads the attributes of yNode itself, not of a child node.
            PELMETRAXmlPaddingNodeSaveable x = new PELMETRAXmlPaddingNodeSaveable ();

            x.ReadFromXmlNode ( yNode );

            // Und geben Sie nun den Enhalt zurück:
            return x.Padding;
        }

        /// <summary>
        /// Erzeugt für den in <paramref name="yPadding"/> gespeicherten
        /// <see cref="Padding"/>-Wert einen neuen Knoten mit dem Namen
        /// <paramref name="ySubNodeName"/>, weist ihm sämtliche Daten
        /// zu und fügt ihn dem aktuell in der Eigenschaft <paramref name="yNode"/>
        /// gespeicherten Knoten als neuen Sub-Knoten hinzu.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode node = ...</para>
        /// <para>Padding padding = ...</para>
        /// <para>PELMETRAXmlPaddingNodeSaveable.WriteToSubNode (
        /// padding, "Innenabstand", node, node.OwnerDocument );</para>
        /// </summary>
        ///
        /// <param name="yPadding">Konkreter Wert, der in dem Xml-Knoten
        /// geschrieben werden soll.</param>
        /// <param name="ySubNodeName">Name des neuen Xml-Sub-Knotens.</param>
        /// <param name="yNode">Knoten, an den der neue Knoten <paramref name="ySubNodeName"/>
        /// angehängt werden soll.</param>
        /// <param name="yDocument">Zum aktuellen Knoten gehöriges Xml-Dokument. Kann durch <c>null</c>
        /// ersetzt werden. Der Wert wird dann innerhalb der Methode aus der
        /// Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public static void WriteToSubNode ( Padding yPadding, String ySubNodeName, XmlNode yNode,
            XmlDocument yDocument )
        {
            // The wrapper instance exists only for this call.
            XmlHelper.WriteToSubNode ( new PELMETRAXmlPaddingNodeSaveable ( yPadding ), ySubNodeName,
                yNode, yDocument );
        }

        #endregion

        #region Konstruktions -und Initialisierungsarbeiten

        /// <summary>
        /// <see cref="Padding"/>, der in dieser Instanz gespeichert ist. Standardwert ist
        /// <see cref="Padding.Empty"/>.
        /// </summary>
        private Padding _padding = Padding.Empty;

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public PELMETRAXmlPaddingNodeSaveable() {}

        /// <summary>
        /// Konstruktor, der einen <see cref="Padding"/>-Wert in der vorliegenden
        /// Instanz ablegt.
        /// </summary>
        ///
        /// <param name="yPadding"><see cref="Padding">Abstands</see>-Wert.</param>
        public PELMETRAXmlPaddingNodeSaveable ( Padding yPadding )
        {
            _padding = yPadding;
        }

        /// <summary>
        /// Konstruktor, der den gegebenen Xml-Knoten ausliest.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, der die eigentlichen Daten enthält.</param>
        public PELMETRAXmlPaddingNodeSaveable ( XmlNode yNode )
        {
            ReadFromXmlNode ( yNode );
        }
        #endregion

        #region IXmlNodeSaveable-Member

        /// <summary>
        /// Liest den Abstand aus dem eingegebenen Xml-Knoten aus.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die
        /// Abstandswerte ausgelesen werden.</param>
        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // A default Padding has all four sides 0, and each missing attribute falls back to
            // that. Every side is overwritten, not kept, so a node with only Left="12" gives (12,
            // 0, 0, 0) even if this instance held other values before. Setting the sides one by
            // one works because _padding is a field, so the struct is changed in place.
            Padding empty = new Padding (  );

            // Jedes Attribut kann einzeln gelesen werden - z.B.
            //   <Padding Left="12" />
            // oder auch alle auf einmal
            //   <Padding Left="0" Top="2" Right="8" Bottom="5" />

            _padding.Left = XmlHelper.GetAttributeValue ( "Left", empty.Left, yNode );
            _padding.Top = XmlHelper.GetAttributeValue ( "Top", empty.Top, yNode );
            _padding.Right = XmlHelper.GetAttributeValue ( "Right", empty.Right, yNode );
            _padding.Bottom = XmlHelper.GetAttributeValue ( "Bottom", empty.Bottom, yNode );
        }

        /// <summary>
        /// Schreibt die Eigenschaft <see cref="Padding"/> in den vorliegenden Xml-Knoten.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, in den der Wert geschrieben wird.</param>
        /// <param name="yDocument">Zum
        /// zugehörige Xml-Dokument. Kann durch <c>null</c> ersetzt werden. Der Wert wird dann innerhalb
        /// der Methode aus der Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            // Speichern Sie die Informationen im Xml-Dokument ab.
            XmlHelper.SetAttributeValue ( "Left", _padding.Left, yNode, yDocument );
            // All four sides are always written, even when 0, so reading the node back restores
            // every side instead of relying on the fallback.
            XmlHelper.SetAttributeValue ( "Top", _padding.Top, yNode, yDocument );
            XmlHelper.SetAttributeValue ( "Right", _padding.Right, yNode, yDocument );
            XmlHelper.SetAttributeValue ( "Bottom", _padding.Bottom, yNode, yDocument );
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Abstand, der in der vorliegenden Instanz ggf. geladen wurde.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return _padding;
            }
        }
        #endregion
    }
}
