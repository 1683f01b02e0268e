/*
 * Holds the attribute nodes of one markup node as a list and adds lookup by name. Lookup ignores
 * case and surrounding blanks because each attribute's Name is its lower-cased tag name. The
 * string indexer both reads and creates: asking for a missing name appends a new attribute bound
 * to the parent node and its document. SetAttributeValue relies on this to add or overwrite in one
 * step. Disposing disposes every attribute, empties the list and drops the parent reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Common;

namespace CALNETEC.Common.MarkupLanguage
{
	[System.Serializable]
	public class MLAttributeCollection : List<MLAttribute>, IDisposable
	{
		private	MLNode	_parent;

		private MLAttributeCollection()
		{
		}

		public MLAttributeCollection(MLNode yParent)
			:	this()
		{
			_parent	= yParent;
		}

	    ~MLAttributeCollection()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			foreach (MLAttribute att in this)
			{
				att.Dispose();
			}
			Clear();
			_parent	= null;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Never returns null. For example, this[" Class "] finds an existing "class" attribute;
		/// otherwise it adds one with no value, which OuterML renders as the bare name.
		/// </summary>
		public MLAttribute this[string yAttributeName]
		{
			get
			{
				MLAttribute fond = GetFirstByName(yAttributeName);
				if (fond == null)
				{
					fond = new MLAttribute(_parent, _parent.Document);
					// Stored trimmed so that later lookups by name find it; Name lower-cases it.
					fond.TagName = yAttributeName.Trim();
					Add(fond);
				}
				return fond;
			}
		}

		/// <summary>
		/// Returns yDefault only when no attribute has the name; an attribute that is present with
		/// a null value yields null.
		/// </summary>
		public string GetFirstValueByName(string yAttributeName, string yDefault)
		{
			MLAttribute fond = GetFirstByName(yAttributeName);
			if (fond != null)
			{
				return fond.Value;
			}
			return yDefault;
		}

		public MLAttribute GetFirstByName(string yAttributeName)
		{
			// The search term is lower-cased and trimmed, so " ID " matches an attribute stored as
			// "Id"; a null name throws here.
			string suchName = yAttributeName.ToLowerInvariant().Trim();
			return this.FirstOrDefault(a => a.Name == suchName);
		}

		public List<MLAttribute> GetAllByName(string yAttributeName)
		{
			string suchName = yAttributeName.ToLowerInvariant().Trim();
			List<MLAttribute> list = FindAll(a => a.Name == suchName);
			return list;
		}

		/// <summary>
		/// Removes every attribute whose name equals the lower-cased argument. The index steps back
		/// after each RemoveAt so that the element shifted into slot i is checked too.
		/// </summary>
		public void RemoveAttributes(string yAttributeName)
		{
			string attName = yAttributeName.ToLowerInvariant();
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == attName)
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		public void SetAttributeValue(string yAttributeName, string yValue)
		{
			this[yAttributeName].Value = yValue;
		}
	}
}
