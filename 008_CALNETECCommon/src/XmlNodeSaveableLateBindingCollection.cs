using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// Klasse, die eine einfache Möglichkeit zur Speicherung von sehr heterogenen
    /// Daten in einem Xml-Dokument bereitstellt.
    /// <para>Nicht sofort bekannte Xml-Objekte werden beim Einlesen in die Collection in einer
    /// getrennten Hash-Tabelle gehalten und instanziert, wenn tatsächlich die entsprechende
    /// Xml-Eigenschaft abgefordert wird.</para>
    /// <para>Wenn der Wert mit dem Namen <i>localName</i> aus der Eigenschaft
    /// <see cref="XmlNodeSaveableLateBindingCollection.NodeLocalNames"/> eingelesen
    /// werden soll, benutzen Sie etwa folgenden Code:</para>
    /// <code>
    /// XmlNodeSaveableLateBindingCollection coll = ...;
    /// String localName = ...;
    /// 
    /// BGNameInfo bgName;
    ///   // auf jeden Fall solche Werte zulassen, die nicht gefunden wurden oder
    ///   // überhaupt nicht verwendet werden ...
    ///   
    /// bgName = coll.LoadInstance &lt; BGNameInfo > ( localName );
    /// </code>
    /// <para>Soll ein neuer Wert in eine Instanz von <see cref="XmlNodeSaveableLateBindingCollection"/>
    /// eingefügt oder ein bestehender überschrieben werden,
    /// benutzen Sie am besten folgenden Code:</para>
    /// <para><code>
    /// List &lt; BGBonusNrExInfo > bonNrExList = ... // <- hier die einzufügenden Infos einfügen
    /// XmlNodeSaveableLateBindingCollection coll;
    /// String localName;
    /// Int32 index = 0;
    /// 
    /// foreach ( BGBonusNrExInfo bonNrInfo in bonNrExList )
    /// {
    ///     localName = "BonusNr" + (index++).ToString();
    ///     coll.SaveInstance &lt; BGBonusNrExInfo > ( localName, bonNrInfo );
    /// }
    /// </code></para>
    /// </summary>
    [Serializable]
	public class XmlNodeSaveableLateBindingCollection : IXmlNodeSaveable
    {
        public XmlNodeSaveableLateBindingCollection ()
        {
        }

        /// <summary>
        /// Private Containerklasse zur Speicherung des Textstrings der Sub-Node, der den
        /// eigentlichen Inhalt repräsentiert.
        /// </summary>
        private HashtableEx<String, String> _htexSubNodeContentByNodeLocalName = new HashtableEx<String, String>();

        /// <summary>
        /// Private Containerklasse zur verzögerten Speicherung der bereits instanzierten
        /// Inhaltsklasse auf die sub-Node, die den eigentlichen Inhalt repräsentiert.
        /// </summary>
        private HashtableEx<String, IXmlNodeSaveable> _htexSaveableInstancesByNodeLocalName = 
            new HashtableEx<String, IXmlNodeSaveable>();

        /// <summary>
        /// Liste der verwendeten Local-Namen.
        /// </summary>
        private List<String> _listNodeLocalNames = new List<String> ();

        /// <summary>
        /// Anzahl der Einträge in der vorliegenden Instanz.
        /// </summary>
        public Int32 Count
        {
            get
            {
                // Counts names, including those that have neither stored content nor a loaded
                // instance.
                return _listNodeLocalNames.Count;
            }
        }

        /// <summary>
        /// Alle in der vorliegenden Instanz verwendeten Node-Namen.
        /// </summary>
        public String [] NodeLocalNames
        {
            get
            {
                // Names come in first-seen order, which is also the order WriteToXmlNode writes
                // in.
                return _listNodeLocalNames.ToArray ();
            }
        }

        /// <summary>
        /// Die bereits deserialisierten/geladenen Instanzen. Die Verwendung ist rein abfragend,
        /// Sie können hiermit beispielsweise vor dem Schreiben der Instanz in ein XML-Dokument
        /// abschätzen, wie effizient weitere Zugriffe auf die Instanzen sind.
        /// </summary>
        public IXmlNodeSaveable [] LoadedInstances
        {
            get
            {
                List<IXmlNodeSaveable> list = new List<IXmlNodeSaveable> ();

                foreach ( String nodeLocalName in _listNodeLocalNames )
                {
                    // Names without a loaded instance are skipped, so the result can be shorter
                    // than Count.
                    IXmlNodeSaveable savInstance = _htexSaveableInstancesByNodeLocalName [ nodeLocalName ];

                    if ( savInstance != null )
                    {
                        list.Add ( savInstance );
                    }
                }

                return list.ToArray ();
            }
        }

        /// <summary>
        /// Läd/Deserialisiert die angegebene Instanz
        /// aus dem Xml-Dokument und gibt sie zurück.
        /// Liegt bereits eine Instanz von T an <paramref name="yNodeLocalName"/> vor,
        /// wird nur diese zurückgegeben.
        /// </summary>
        /// <typeparam name="T">Der Typ, auf den der Inhalt konvertiert
        /// werden soll.</typeparam>
        /// <param name="yNodeLocalName">Der Name des Nodes, in
        /// dem der Inhalt gespeichert ist.</param>
        /// <returns>Einen deserialisierten neuen Inhalt von <typeparamref name="T"/>
        /// oder eine bereits bestehende Instanz von <typeparamref name="T"/>.</returns>
        public T LoadInstance<T> ( String yNodeLocalName )
            where T : class, IXmlNodeSaveable, new()
        {
            // An instance of another type cached under the same name gives null here and is
            // replaced below by a new T.
            T value = _htexSaveableInstancesByNodeLocalName[ yNodeLocalName, null] as T;

            // Sie fordern die Node an, für die Sie noch keine Instanz von T ausgelesen
            // bekommen haben?
            if ( value == null )
            {
                // Without stored content, the new T keeps its constructor defaults.
                value = new T ();

                // Probieren Sie, ob sie an dieser Stelle bereits den Inhalt des vorliegenden
                // Syb-node vorgefunden haben:
                String subNodeContent = _htexSubNodeContentByNodeLocalName[ yNodeLocalName, "" ];

                if ( ! StringHelpers.IsNullOrEmptyTrimmed ( subNodeContent ) )
                {
                    // Ja, Sie haben die Daten bereits, können also mit dem Auslesen beginnen:
                    XmlDocument tempDoc = new XmlDocument ();

                    // The stored inner XML goes under a fresh node with the same name, so
                    // ReadFromXmlNode sees the same children as in the source document. Attributes
                    // of the original node are not part of the stored content.
                    XmlNode tempNode = XmlHelper.CreateSubNode ( yNodeLocalName, tempDoc, tempDoc );

                    tempNode.InnerXml = subNodeContent;

                    value.ReadFromXmlNode ( tempNode );
                }

                if ( _listNodeLocalNames.Contains ( yNodeLocalName ) == false )
                    _listNodeLocalNames.Add ( yNodeLocalName );

                // From now on this instance is what gets written for the name, and the raw content
                // is no longer used.
                _htexSaveableInstancesByNodeLocalName [ yNodeLocalName ] = value;
            }

            return value;
        }

        /// <summary>
        /// Speichert die angegebene Instanz in der Instanz der vorliegenden Collection.
        /// </summary>
        /// <typeparam name="T">Der Typ, auf den der Inhalt konvertiert
        /// werden soll.</typeparam>
        /// 
        /// <param name="yNodeLocalName">Der Name des Nodes, in
        /// dem der Inhalt gespeichert ist.</param>
        /// <param name="yInstance">Ein neuer Inhalt von <typeparamref name="T"/>.</param>
        public void SaveInstance<T> ( String yNodeLocalName, T yInstance )
            where T : class, IXmlNodeSaveable, new()
        {
            // The given instance takes over from any earlier instance or raw content on the next
            // write. An existing name keeps its position in the list.
            if ( _listNodeLocalNames.Contains ( yNodeLocalName ) == false )
                _listNodeLocalNames.Add ( yNodeLocalName );

            _htexSaveableInstancesByNodeLocalName [ yNodeLocalName ] = yInstance;
        }
        #region IXmlNodeSaveable

        /// <summary>
        /// Methode, durch deren Aufruf die Inhalte der Sub-Knoten des angegebenen
        /// Xml-Knotens in die Instanz der <see cref="XmlNodeSaveableLateBindingCollection"/>-Klasse
        /// gelesen werden. Bereits geladene Instanzen werden dabei verworfen.
        /// </summary>
        /// 
        /// <param name="yNode"><c>XmlNode</c>-Objekt, die den Bezug zur letztendlichen
        /// Xml-Datei darstellt.</param>
		public void ReadFromXmlNode ( XmlNode yNode )
		{
            // All three stores are cleared first, so instances loaded or saved before are
            // discarded.
            _htexSubNodeContentByNodeLocalName.Clear ();
            _htexSaveableInstancesByNodeLocalName.Clear ();
            _listNodeLocalNames.Clear ();

            Hashtable addedAlready = new Hashtable ();

            foreach ( XmlNode subNode in yNode.ChildNodes )
            {
                // Every child node counts under its LocalName, including text or comment nodes.
                String nodeLocalName = subNode.LocalName;

                if ( ! StringHelpers.IsNullOrEmptyTrimmed ( nodeLocalName ) )
                {
                    // Only the inner XML is kept; attributes on the sub node itself are not
                    // stored. With duplicate names, the content of the last node wins.
                    _htexSubNodeContentByNodeLocalName [ nodeLocalName ] = subNode.InnerXml;
                }

                // A name is listed once, at the position of its first occurrence.
                if ( ! addedAlready.ContainsKey ( nodeLocalName ) )
                {
                    addedAlready [ nodeLocalName ] = null;

                    _listNodeLocalNames.Add ( nodeLocalName );
                }
            }
        }

        /// <summary>
        /// Methode, durch deren Aufruf die Inhalte der Instanz der prinzipiell simplen
        /// <see cref="XmlNodeSaveableLateBindingCollection"/> in den aktuellen
        /// Xml-Knoten im Xml-Dokument geschrieben werden.
        /// </summary>
        /// 
        /// <param name="yNode"><c>XmlNode</c>-Objekt, die den Bezug zur letztendlichen
        /// Xml-Datei darstellt.</param>
        /// <param name="yDocument">Das zur Node zugehörige
        /// <see cref="System.Xml.XmlDocument"/> der Xml-Datei, die
        /// die Sub-Nodes beinhalten soll.</param>
		public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
		{
            foreach ( String nodeLocalName in _listNodeLocalNames )
            {
                IXmlNodeSaveable instance = _htexSaveableInstancesByNodeLocalName[ nodeLocalName ];

                // A loaded instance always takes precedence over the raw content read earlier.
                if ( instance != null )
                {
                    // Bereits geladene Instanzen schreiben sich selbst:

                    XmlNode subNode = XmlHelper.CreateSubNode ( nodeLocalName, yNode, yDocument );
                    instance.WriteToXmlNode( subNode, yDocument );
                }
                else
                {
                    // Existierte schon eine Node, wird sie wieder zurückgeschrieben:

                    String subNodeContent = _htexSubNodeContentByNodeLocalName[ nodeLocalName, "" ];

                    // A name whose content is empty or only whitespace produces no node, so it is
                    // gone after the next read.
                    if ( ! StringHelpers.IsNullOrEmptyTrimmed ( subNodeContent ) )
                    {
                        XmlHelper.CreateSubNode ( nodeLocalName, yNode, yDocument ).InnerXml =
                            subNodeContent;
                    }
                }
            }
		}
        #endregion
    }
}
