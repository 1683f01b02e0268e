using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting.Login.Batch
{
	/// <summary>
	/// aktueller Batch fuer einen CoreClient
	/// muss also auch über die Remoting-Schichten funktionieren
	/// </summary>
	/// <remarks>
	/// kann aber auf einer anderen Ebene nachträglich von dieser Klasse erben, um mehr Funktionalität 
	/// hinzuzufügen (KlassenTyp muss übergeben werden)
	/// </remarks>
	public class CoreClientBatch : MarshalByRefObject
	{
		/// <summary>
		/// Wraps one CoreClientBatch element. MarshalByRefObject makes remote callers work on this
		/// instance through a proxy.
		/// </summary>
		private XmlNode _node;
		private XmlNode[] _dataNodes;
		public CoreClientBatch( XmlNode yNode )
		{
			this._node = yNode;
        }


		public string CoreClientName
		{
			get
			{
				// Empty when the attribute is missing.
				return XmlHelper.GetAttributeValue( "CoreClientName", "", this._node );
			}
		}


		/// <summary>
		/// Nodetype ==BatchData
		/// </summary>
		public XmlNode[] DataNodes
		{
			get
			{
				// Built on first access and cached. XML changed afterwards is not reflected. Only
				// direct children are taken, matched by LocalName, so namespace prefixes are
				// ignored.
				if ( this._dataNodes == null )
				{
					System.Collections.ArrayList l = new System.Collections.ArrayList();
					foreach ( XmlNode node in this._node.ChildNodes )
					{
						if ( node.LocalName == "BatchData" )
						{
							l.Add( node );
						}
					}
					this._dataNodes = l.ToArray( typeof( XmlNode ) ) as XmlNode[];
				}
				return this._dataNodes;
			}
		}
	}
}
