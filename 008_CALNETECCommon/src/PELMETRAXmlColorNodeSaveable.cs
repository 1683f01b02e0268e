using System;
using System.Drawing;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// <see cref="Color">Farb</see>-Wert, der als Knoten in einem Xml-Dokument gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlColorNodeSaveable : IXmlNodeSaveable
    {
        #region Methoden

        /// <summary>
        /// Liest sämtliche Informationen aus dem akteullen Knoten in eine neue
        /// Instanz der <see cref="PELMETRAXmlColorNodeSaveable"/>-Klasse, holt den
        /// Farb-Wert heraus und gibt ihn zurück.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode x = ...</para>
        /// <para>Color color = PELMETRAXmlColorNodeSaveable.ReadFromSubNode ( x );</para>
        ///
        /// <remarks>Hier geben wir <b>bewußt</b> nicht <see cref="PELMETRAXmlColorNodeSaveable"/>
        /// zurück, sondern den Wert der vorliegenden Farb-Instanz, weil wir
        /// diese nur aus Gründen der Gestlatung innerhalb der Methode instanziieren
        /// und dem Aufrufer keinen Grund geben möchten, zu denken, er erhielte
        /// eine Referenz auf einen internen Wert der globalen Anwendungsinstanz.</remarks>
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die Informationen gelesen
        /// werden sollen.</param>
        ///
        /// <returns>Die gelesene Farbe.
        ///
        /// <para><b>Achtung</b>: Als Rückgabewert erhalten Sie in diesem Fall
        /// <i>nicht</i> eine Instanz von <see cref="PELMETRAXmlColorNodeSaveable"/>,
        /// sondern den darin gespeicherten <see cref="Color"/>-Wert!</para></returns>
        public static Color ReadFromSubNode ( XmlNode yNode )
        {
            // Reads the attributes of yNode itself, not of a child node.
            PELMETRAXmlColorNodeSaveable x = new PELMETRAXmlColorNodeSaveable ();

            x.ReadFromXmlNode ( yNode );

            // Und geben Sie nun den Enhalt zurück:
            return x.Color;
        }

        /// <summary>
        /// Erzeugt für das in <paramref name="yColor"/> gespeicherte
        /// <see cref="Color"/>-Objekt einen neuen Knoten mit dem Namen
        /// <paramref name="ySubNodeName"/>, weist ihm sämtliche Daten
        /// zu und fügt ihn dem aktuell in der Eigenschaft <paramref name="yNode"/>
        /// gespeicherten Knoten als neuen Sub-Knoten hinzu.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode node = ...</para>
        /// <para>Color color = ...</para>
        /// <para>PELMETRAXmlColorNodeSaveable.WriteToSubNode (
        /// color, "Hintergrundfarbe", node, node.OwnerDocument );</para>
        /// </summary>
        ///
        /// <param name="yColor"><see cref="Color">Farb</see>-Wert, dessen <see cref="Color"/>-Wert in den
        /// Xml-Knoten geschrieben werden soll.</param>
        /// <param name="ySubNodeName">Name des neuen Xml-Sub-Knotens.</param>
        /// <param name="yNode">Knoten, an den der neue Knoten <paramref name="ySubNodeName"/>
        /// angehängt werden soll.</param>
        /// <param name="yDocument">Zum aktuellen Knoten gehöriges Xml-Dokument. Kann durch <c>null</c>
        /// ersetzt werden. Der Wert wird dann innerhalb der Methode aus der
        /// Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public static void WriteToSubNode ( Color yColor, String ySubNodeName, XmlNode yNode,
            XmlDocument yDocument )
        {
            // The wrapper instance exists only for this call.
            XmlHelper.WriteToSubNode ( new PELMETRAXmlColorNodeSaveable ( yColor ), ySubNodeName,
                yNode, yDocument );
        }

        #endregion

        #region Konstruktions -und Initialisierungsarbeiten

        /// <summary>
        /// <see cref="Color"/>-Wert, der in dieser Instanz gespeichert ist. Standardwert ist
        /// <see cref="Color.Empty"/>.
        /// </summary>
        private Color _color = Color.Empty;

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public PELMETRAXmlColorNodeSaveable() {}

        /// <summary>
        /// Konstruktor, der einen <see cref="Color"/>-Wert in der vorliegenden
        /// Instanz ablegt.
        /// </summary>
        ///
        /// <param name="yColor"><see cref="Color">Farb</see>-Wert.</param>
        public PELMETRAXmlColorNodeSaveable ( Color yColor )
        {
            _color = yColor;
        }

        /// <summary>
        /// Konstruktor, der den gegebenen Xml-Knoten ausliest.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, der die eigentlichen Daten enthält.</param>
        public PELMETRAXmlColorNodeSaveable ( XmlNode yNode )
        {
            ReadFromXmlNode ( yNode );
        }
        #endregion

        #region IXmlNodeSaveable-Member

        /// <summary>
        /// Liest die Farbe aus dem eingegebenen Xml-Knoten aus.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die
        /// Farbe ausgelesen wird.</param>
        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // Wenn das Attribut "Name" mit einem Wert vorgefunden wird, ist
            // der Name der Farbe bekannt.
            // Anderenfalls liegen die ARGB-Anteile der Farbe einzeln vor, und
            // wir erzeugen die Farbe aus diesen Werten.

            String namedColor = XmlHelper.GetAttributeValue ( "Name", "", yNode );
            // A non-empty Name attribute takes precedence; any A, R, G or B attributes on the same
            // node are then ignored.
            if (namedColor != "")
            {
                // A colour stored by name round-trips by name rather than by ARGB value.
                _color = Color.FromName ( namedColor );
            }
            else
            {
                // A missing component falls back to the current colour. For a fresh instance that
                // is Color.Empty with all components 0, so a node with only R="255" reads as
                // ARGB(0, 255, 0, 0), which is fully transparent.
                Byte alpha = XmlHelper.GetAttributeValue ( "A", _color.A, yNode );
                Byte red = XmlHelper.GetAttributeValue ( "R", _color.R, yNode );
                Byte green = XmlHelper.GetAttributeValue ( "G", _color.G, yNode );
                Byte blue = XmlHelper.GetAttributeValue ( "B", _color.B, yNode );

                _color = Color.FromArgb ( alpha, red, green, blue );
            }
        }

        /// <summary>
        /// Schreibt die eigenschaft <see cref="Color"/> in den vorliegenden Xml-Knoten.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, in die der Wert geschrieben wird.</param>
        /// <param name="yDocument">Zum
        /// zugehörige Xml-Dokument. Kann durch <c>null</c> ersetzt werden. Der Wert wird dann innerhalb
        /// der Methode aus der Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            // Sie kennen den zugrunde liegenden Farb-Namen?
            if (_color.IsNamedColor == true)
            {
                // Speichern Sie die Informationen im Xml-Dokument ab:
                XmlHelper.SetAttributeValue ( "Name", _color.Name, yNode, yDocument );
            }
            else
            {
                // Speichern Sie die Informationen im Xml-Dokument ab:
                XmlHelper.SetAttributeValue ( "A", _color.A, yNode, yDocument );
                // This branch covers every colour that is not named, e.g. one made by
                // Color.FromArgb, and also Color.Empty, which is written as four zeros. Writing
                // all four components means a later read does not fall back for any of them.
                XmlHelper.SetAttributeValue ( "R", _color.R, yNode, yDocument );
                XmlHelper.SetAttributeValue ( "G", _color.G, yNode, yDocument );
                XmlHelper.SetAttributeValue ( "B", _color.B, yNode, yDocument );
            }
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Farbe, die in der vorliegenden Instanz ggf. geladen wurde.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
        }
        #endregion
    }
}
