/*
 * Keeps an ordered list of fonts that also serves as an RTF font table, where each font's position
 * is its table number. A hashtable maps each name to the first font inserted under it. The
 * CollectionBase completion hooks update that map on every insert, remove, set and clear, so name
 * lookups follow the list. EnsureFontEntry finds or places a font by name, and the XML methods
 * store the list as numbered children of a FontTable node.
 */
namespace CALNETEC.Common.Document
{

	using System;
	using System.IO;
	using System.Xml;
	using System.Collections;

	[Serializable]
	public sealed class PELMETRADocFontCollection : CollectionBase, IXmlNodeSaveable
	{
		/// <summary>
		/// Keys are the names fonts had when inserted; renaming a font later through its Name
		/// setter does not change its key.
		/// </summary>
		private Hashtable _htFontsByName = new Hashtable();

		public PELMETRADocFontCollection()
		{
		}

		public PELMETRADocFont this[int index]
		{ // Position
			get
			{
				return List[index] as PELMETRADocFont;
			}
			set
			{
				List[index] = value;
			}
		} // Position

		/// <summary>
		///	The first font with the given name.
		/// </summary>
		public PELMETRADocFont this[string yFontName]
		{ // Fonts
			get
			{
				return _htFontsByName[yFontName] as PELMETRADocFont;
			}
		} // Fonts

		public int IndexOf(string yFontName)
		{
			PELMETRADocFont font = _htFontsByName[yFontName] as PELMETRADocFont;
			if (font != null)
			{
				return List.IndexOf(font);
			}
			return -1;
		}

		public void Add(PELMETRADocFont yFont)
		{
			this.List.Add(yFont);
		}

		public void Insert(int index, PELMETRADocFont yFont)
		{
			this.List.Insert(index, yFont);
		}

		public void AddRange(PELMETRADocFont[] yFontTable)
		{
			foreach (PELMETRADocFont entry in yFontTable)
			{
				this.Add(entry);
			}
		}

		/// <summary>
		/// Does nothing unless some font with this name is indexed; OnRemoveComplete then updates
		/// the hashtable.
		/// </summary>
		public void Remove(PELMETRADocFont yFont)
		{
			if (this._htFontsByName.ContainsKey(yFont.Name))
			{
				this.List.Remove(yFont);
			}
		}

		#region Fonttable

		internal void WriteRTFText(TextWriter yWriter)
		{
			// For Arial then Courier this writes {\fonttbl{\f0\fnil\fcharset0
			// Arial;}{\f1\fnil\fcharset0 Courier;}}, with list positions as the \f numbers.
			yWriter.Write("{\\fonttbl");
			int index = 0;
			foreach (PELMETRADocFont entry in List)
			{
				WriteFontRTFText(index++, entry, yWriter);
			}
			yWriter.Write('}');
		}

		private void WriteFontRTFText(int yIndex, PELMETRADocFont yPELMETRADocFont
									 , TextWriter yWriter)
		{
			yWriter.Write("{\\f" + yIndex.ToString());
			yWriter.Write("\\fnil");
			yWriter.Write("\\fcharset0");
			yWriter.Write(' ');
			yWriter.Write(yPELMETRADocFont.Name);
			yWriter.Write(';');
			yWriter.Write('}');
		}

		#endregion // Fonttable

		/// <summary>
		/// Returns the table index for the font's name, or -1 for a null or unnamed font. With a
		/// negative yIndex an existing entry is reused; otherwise a new entry holding only the name
		/// and styles is appended.
		/// </summary>
		public int EnsureFontEntry(PELMETRADocFont yFont, int yIndex)
		{
			if (yFont == null)
			{
				return -1;
			}

			if (!yFont.IsNameSpecified)
			{
				return -1;
			}

			int index = IndexOf(yFont.Name);
			if (index < 0 || (yIndex >= 0 && yIndex != index))
			{
				PELMETRADocFont newFont = new PELMETRADocFont(yFont.Name, yFont.NativeFontStyle);

				if (yIndex >= 0)
				{
					// The list is padded with unnamed Empty fonts up to yIndex. A named font
					// displaced from that slot moves to the first unnamed slot, or to the end. For
					// example, [Arial, Times] with Courier at 0 becomes [Courier, Times, Arial]
					// and 0 is returned.
					while (this.List.Count <= yIndex)
					{
						this.List.Add(PELMETRADocFont.Empty);
					}
					PELMETRADocFont oldFont = this[yIndex];
					this.List[yIndex] = newFont;
					if (oldFont.Name != "")
					{
						bool oldFontMoved = false;
						for (int i = 0; i < this.List.Count; i++)
						{
							if (this[i].Name == "")
							{
								this.List[i] = oldFont;
								oldFontMoved = true;
								break;
							}
						}
						if (!oldFontMoved)
						{
							this.List.Add(oldFont);
						}
					}
					// If the name was already listed at another position, that earlier position is
					// what is returned.
					if (index < 0)
					{
						index = yIndex;
					}
				}
				else
				{
					this.Add(newFont);
					index = this.List.Count - 1;
				}
			}
			return index;
		}


		#region IXmlNodeSaveable members -----------------------------------------------------------

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// Clearing first replaces the fonts instead of appending. Children F1 to FCount are
			// read in order, and a missing child is skipped, which moves later fonts down one
			// position.
			this.Clear();
			XmlNode fontTableNode = XmlHelper.GetSubNode("FontTable", yNode);

			int count = XmlHelper.GetAttributeValue("Count", 0, fontTableNode);

			for (int i = 1; i <= count; i++)
			{
				XmlNode node = XmlHelper.GetSubNode(String.Format("F{0}", i), "", fontTableNode);
				if (node != null)
				{
					PELMETRADocFont font = new PELMETRADocFont(node);
					this.List.Add(font);
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlNode fontTableNode = XmlHelper.EnsureSubNode("FontTable", yNode, yDocument);
			XmlHelper.SetAttributeValue("Count", this.List.Count, fontTableNode, yDocument);

			int counter = 1;
			foreach (PELMETRADocFont font in List)
			{
				XmlNode fontNode = XmlHelper.EnsureSubNode(String.Format("F{0}", counter++), fontTableNode, yDocument);
				font.WriteToXmlNode(fontNode, yDocument);
			}
		}

		#endregion // IXmlNodeSaveable's members ---------------------------------------------------



		#region CollectionBase overrides for keeping track of fonts by name --------------------------

		private void HandleAdd(object yFont)
		{
			PELMETRADocFont font = yFont as PELMETRADocFont;
			if (font != null)
			{
				if (!this._htFontsByName.ContainsKey(font.Name))
				{ // Don't override the first occurence of a font with this name
					_htFontsByName[font.Name] = yFont;
				}
			}
		}

		private void HandleRemove(object yFont)
		{
			PELMETRADocFont font = yFont as PELMETRADocFont;
			if (font != null)
			{
				object fontByName = _htFontsByName[font.Name];
				if (fontByName != null && fontByName == font)
				{ // Don't remove the occurence overrode by another with the same name
					_htFontsByName.Remove(font.Name);
				}
			}
		}
		
		/// <summary>
		/// CollectionBase.Clear raises no per-item remove notifications, so the name map is emptied
		/// here.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this._htFontsByName.Clear();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			this.HandleAdd(value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.HandleRemove(value);
		}

		/// <summary>
		/// The old font is unindexed before the new one is indexed, so a replacement carrying the
		/// same name takes over that key.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			this.HandleRemove(oldValue);
			this.HandleAdd(newValue);
		}

		#endregion // CollectionBase overrides for keeping track of fonts by name -------------------------



	} // End of class
}
