using System;
using System.Drawing;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// <see cref="Rectangle"/>-Wert, der als Knoten in einem Xml-Dokument gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlRectangleNodeSaveable : IXmlNodeSaveable
    {
        #region Methoden

        /// <summary>
        /// Liest sämtliche Informationen aus dem akteullen Knoten in eine neue
        /// Instanz der <see cref="PELMETRAXmlRectangleNodeSaveable"/>-Klasse, holt den
        /// Rectangle-Wert heraus und gibt ihn zurück.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode x = ...</para>
        /// <para>Rectangle rectangle = PELMETRAXmlRectangleNodeSaveable.ReadFromSubNode ( x );</para>
        ///
        /// <remarks>Hier geben wir <b>bewußt</b> nicht <see cref="PELMETRAXmlRectangleNodeSaveable"/>
        /// zurück, sondern den Wert der vorliegenden Rechteck-Instanz, weil wir
        /// diese nur aus Gründen der Gestlatung innerhalb der Methode instanziieren
        /// und dem Aufrufer keinen Grund geben möchten, zu denken, er erhielte
        /// eine Referenz auf einen internen Wert der globalen Anwendungsinstanz.</remarks>
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die Informationen gelesen
        /// werden sollen.</param>
        ///
        /// <returns>Das gelesene Rechteck.
        ///
        /// <para><b>Achtung</b>: Als Rückgabewert erhalten Sie in diesem Fall
        /// <i>nicht</i> eine Instanz von <see cref="PELMETRAXmlRectangleNodeSaveable"/>,
        /// sondern den darin gespeicherten <see cref="Rectangle"/>-Wert!</para></returns>
        public static Rectangle ReadFromSubNode ( XmlNode yNode )
        {
            // Reads the attributes of yNode itself, not of a child node.
            PELMETRAXmlRectangleNodeSaveable x = new PELMETRAXmlRectangleNodeSaveable ();

            x.ReadFromXmlNode ( yNode );

            // Und geben Sie nun den Enhalt zurück:
            return x.Rectangle;
        }

        /// <summary>
        /// Erzeugt für das in <paramref name="yRectangle"/>
        /// gespeicherte <see cref="Rectangle"/>-Objekt
        /// einen neuen Knoten mit dem Namen
        /// <paramref name="ySubNodeName"/>, weist ihm sämtliche Daten
        /// zu und fügt ihn dem aktuell in der Eigenschaft <paramref name="yNode"/>
        /// gespeicherten Knoten als neuen Sub-Knoten hinzu.
        ///
        /// Aufruf z.B. so:
        /// <para>XmlNode node = ...</para>
        /// <para>Rectangle rectangle = ...</para>
        /// <para>PELMETRAXmlRectangleNodeSaveable.WriteToSubNode (
        /// rectangle, "Fensterposition", node, node.OwnerDocument );</para>
        /// </summary>
        ///
        /// <param name="yRectangle"><see cref="Rectangle"/>-Wert, der in den
        /// Xml-Knoten geschrieben werden soll.</param>
        /// <param name="ySubNodeName">Name des neuen Xml-Sub-Knotens.</param>
        /// <param name="yNode">Knoten, an den der neue Knoten <paramref name="ySubNodeName"/>
        /// angehängt werden soll.</param>
        /// <param name="yDocument">Zum aktuellen Knoten gehöriges Xml-Dokument. Kann durch <c>null</c>
        /// ersetzt werden. Der Wert wird dann innerhalb der Methode aus der
        /// Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public static void WriteToSubNode ( Rectangle yRectangle, String ySubNodeName, XmlNode yNode,
            XmlDocument yDocument )
        {
            // The wrapper instance exists only for this call.
            XmlHelper.WriteToSubNode ( new PELMETRAXmlRectangleNodeSaveable ( yRectangle ), ySubNodeName,
                yNode, yDocument );
        }

        #endregion

        #region Konstruktions -und Initialisierungsarbeiten

        /// <summary>
        /// <see cref="Rectangle"/>-Wert, der in dieser Instanz gespeichert ist. Standardwert ist
        /// <see cref="Rectangle.Empty"/>.
        /// </summary>
        private Rectangle _rectangle = Rectangle.Empty;

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public PELMETRAXmlRectangleNodeSaveable() {}

        /// <summary>
        /// Konstruktor, der einen <see cref="Rectangle"/>-Wert in der vorliegenden
        /// Instanz ablegt.
        /// </summary>
        ///
        /// <param name="yRectangle"><see cref="Rectangle">Rechteck</see>-Wert.</param>
        public PELMETRAXmlRectangleNodeSaveable ( Rectangle yRectangle )
        {
            _rectangle = yRectangle;
        }

        /// <summary>
        /// Konstruktor, der den gegebenen Xml-Knoten ausliest.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, der die eigentlichen Daten enthält.</param>
        public PELMETRAXmlRectangleNodeSaveable ( XmlNode yNode )
        {
            ReadFromXmlNode ( yNode );
        }
        #endregion

        #region IXmlNodeSaveable-Member

        /// <summary>
        /// Liest das Rechteck aus dem eingegebenen Xml-Knoten aus.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, aus dem die
        /// Rechteckwerte ausgelesen werden.</param>
        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // A default Rectangle is all zeros, and each missing attribute falls back to that. The
            // whole rectangle is replaced, so a node with X="1" Width="12" gives X 1, Y 0, Width
            // 12, Height 0. Values are taken as they are; a negative width or height is accepted.
            Rectangle empty = new Rectangle (  );

            // Jedes Attribut kann einzeln gelesen werden - z.B.
            //   <Rectangle X="1" Width="12" />
            // oder auch alle auf einmal
            //   <Rectangle X="0" Y="2" Width="8" Height="5" />

            _rectangle = new Rectangle (
                XmlHelper.GetAttributeValue ( "X", empty.X, yNode ),
                XmlHelper.GetAttributeValue ( "Y", empty.Y, yNode ),
                XmlHelper.GetAttributeValue ( "Width", empty.Width, yNode ),
                XmlHelper.GetAttributeValue ( "Height", empty.Height, yNode ) );
        }

        /// <summary>
        /// Schreibt die Eigenschaft <see cref="Rectangle"/> in den vorliegenden Xml-Knoten.
        /// </summary>
        ///
        /// <param name="yNode">Xml-Knoten, in die der Wert geschrieben wird.</param>
        /// <param name="yDocument">Zum
        /// zugehörige Xml-Dokument. Kann durch <c>null</c> ersetzt werden. Der Wert wird dann innerhalb
        /// der Methode aus der Eigenschaft <paramref name="yNode"/> beschafft.</param>
        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            // Speichern Sie die Informationen im Xml-Dokument ab:
            XmlHelper.SetAttributeValue ( "X", _rectangle.X, yNode, yDocument );
            // Only location and size are stored; Right and Bottom follow from them.
            XmlHelper.SetAttributeValue ( "Y", _rectangle.Y, yNode, yDocument );
            XmlHelper.SetAttributeValue ( "Width", _rectangle.Width, yNode, yDocument );
            XmlHelper.SetAttributeValue ( "Height", _rectangle.Height, yNode, yDocument );
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Rechteck, das in der vorliegenden Instanz ggf. geladen wurde.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return _rectangle;
            }
        }
        #endregion
    }
}
