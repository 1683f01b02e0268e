/*
 * Holds term instances in an IDTaintedList and tracks a dirty flag that each Add and Remove sets.
 * Nothing in this class clears the flag; callers reset it through IsDirty. The class offers lookup
 * by Guid, copies and orderings of the list, the roles in use, role-change candidates, and XML
 * persistence that writes each instance as one child element.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
	[Serializable]
	public class PELMETRATermInstanceCollection : IXmlNodeSaveable
	{
		/// <summary>
		/// Adds the role of each instance whose role resolves in the current store. Whether
		/// repeated roles collapse depends on IDTaintedList.Add.
		/// </summary>
		public IEnumerable<PELMETRARoleDefinition> GetUsedRoleDefinitions()
		{
			IDTaintedList<PELMETRARoleDefinition> roles = new IDTaintedList<PELMETRARoleDefinition>();
			foreach (PELMETRATermInstance instance in this.GetList())
			{
				if (instance.Role != null)
				{
					roles.Add(instance.Role);
				}
			}
			return roles.ToArray();
		}

		/// <summary>
		/// Builds one role-change candidate per instance whose role resolves. Instances without a
		/// resolvable role are skipped.
		/// </summary>
		public IEnumerable<PELMETRARoleChange> GetPossibleRoleChanges()
		{
			IDTaintedList<PELMETRARoleChange> roleChanges = new IDTaintedList<PELMETRARoleChange>();
			foreach (PELMETRATermInstance instance in this.GetList())
			{
				if (instance.Role != null)
				{
					roleChanges.Add(new PELMETRARoleChange(instance));
				}
			}
			return roleChanges.ToArray();
		}

		/// <summary>
		/// Exposes the live list; changes made through it do not set IsDirty.
		/// </summary>
		public IDTaintedList<PELMETRATermInstance> InternalList
		{
			get
			{
				return this._liste;
			}
		}

		/// <summary>
		/// Returns a copy, unlike the two orderings below, which are deferred over the live list.
		/// </summary>
		public IEnumerable<PELMETRATermInstance> GetList()
		{
			return this._liste.ToList<PELMETRATermInstance>();
		}

		public IEnumerable<PELMETRATermInstance> GetSortedList()
		{
			return this._liste.OrderBy((PELMETRATermInstance instance) => instance.Index);
		}

		public IEnumerable<PELMETRATermInstance> GetReverseList()
		{
			return this._liste.OrderBy((PELMETRATermInstance instance) => -instance.Index);
		}

		public PELMETRATermInstance this[Guid yInstanceID]
		{
			get
			{
				return this.LookupByID(yInstanceID);
			}
		}

		public PELMETRATermInstance LookupByID(Guid yInstanceID)
		{
			return this._liste[yInstanceID];
		}

		public void Add(PELMETRATermInstance yTermInstance)
		{
			this._liste.Add(yTermInstance);
			this._isDirty = true;
		}

		public void Remove(PELMETRATermInstance yTermInstance)
		{
			this._liste.Remove(yTermInstance);
			this._isDirty = true;
		}

		public void Remove(Guid yInstanceID)
		{
			this._liste.RemoveByID(yInstanceID);
			this._isDirty = true;
		}

		public bool IsDirty
		{
			get
			{
				return this._isDirty;
			}
			set
			{
				this._isDirty = value;
			}
		}

		/// <summary>
		/// Appends one instance per child node to whatever the list already holds, and leaves
		/// IsDirty unchanged.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			foreach (XmlNode childNode in yNode.ChildNodes)
			{
				PELMETRATermInstance item = new PELMETRATermInstance();
				item.ReadFromXmlNode(childNode);
				this._liste.Add(item);
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			foreach (PELMETRATermInstance item in this._liste)
			{
				// The child element is named after the occurrence text, encoded so that it forms a
				// valid XML name.
				XmlNode childNode = XmlHelper.CreateSubNode(XmlConvert.EncodeLocalName(item.Text), yNode, yDocument);
				item.WriteToXmlNode(childNode, yDocument);
			}
		}

		private bool _isDirty;

		private IDTaintedList<PELMETRATermInstance> _liste = new IDTaintedList<PELMETRATermInstance>();
	}
}
