/*
 * Builds CoreClientBatch objects from the "CoreClientBatch" children of an XML node and finds one
 * by name. This collection acts as the remoting lease sponsor of every batch it creates, so the
 * batches stay reachable while it is open. After Close is called, Renewal stops extending their
 * leases and they can expire.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.FileDelivery.Remoting;

namespace CALNETEC.CAClient.Remoting.Login.Batch
{
	/// <summary>
	/// laedt einen Batch und liefert aufbereitete Daten
	/// </summary>
	/// <remarks>sollte auch über die Remoting-Schichten laufen</remarks>
	public class CoreClientBatchCollection : MarshalByRefObject, System.Runtime.Remoting.Lifetime.ISponsor
	{
		private XmlNode _node;
		private bool _alive = true;
		private System.Collections.ArrayList _list = new System.Collections.ArrayList();

		public CoreClientBatchCollection(XmlNode yNode)
		{
			this._node = yNode;
			this.LoadFromNode(yNode);
		}

		/// <summary>
		/// The search is linear and ignores case. When names repeat, the first batch loaded wins,
		/// and null is returned when nothing matches.
		/// </summary>
		public CoreClientBatch this[string yName]
		{
			get
			{
				foreach (CoreClientBatch b in this._list)
				{
					if (string.Compare(b.CoreClientName, yName, true) == 0)
					{
						return b;
					}
				}
				return null;
			}
		}

        internal void Close()
        {
			this._alive = false;
		}

		private void LoadFromNode(XmlNode yNode)
		{
			// Clearing first means a reload never leaves earlier batches behind. A null node gives
			// an empty collection.
			this._list.Clear();
			if (yNode != null)
			{
				foreach (XmlNode node in yNode.ChildNodes)
				{
                    if (node.LocalName == "CoreClientBatch")
                    {
						// Each batch gets its lease from InitializeLifetimeService on the next
						// line and registers this object as its sponsor.
						CoreClientBatch b = new CoreClientBatch(node);
						(b.InitializeLifetimeService() as System.Runtime.Remoting.Lifetime.ILease).Register(this);
						this._list.Add(b);
                    }
                }
            }
        }

		#region ISponsor Members

		TimeSpan System.Runtime.Remoting.Lifetime.ISponsor.Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			TimeSpan ts = TimeSpan.Zero;
			// Each renewal asks for five more minutes. After Close it returns TimeSpan.Zero, so
			// the lease is not extended.
			if (this._alive)
			{
				ts = TimeSpan.FromMinutes(5);
			}
			return ts;
		}

		#endregion
	}
}
