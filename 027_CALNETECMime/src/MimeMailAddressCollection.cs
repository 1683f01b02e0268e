/*
 * Parses an address header into a list of MimeMailAddress entries and exposes that list for
 * enumeration, counting and clearing. ParseAddresses walks the text once while tracking quotes,
 * and hands each finished address text to CreateAddress. CreateAddress uses ParseAddress to split
 * the display name from the address, then tags the entry as a single address or a group member. A
 * group name before a colon becomes an entry of its own. Dispose only clears the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace CALNETEC.Mime
{
	/// <summary>
	/// Zusammenfassung für MimeMailAddressCollection.
	/// </summary>
	[Serializable]
	public class MimeMailAddressCollection : IDisposable, IEnumerable
	{
		private List<MimeMailAddress> _innerList = new List<MimeMailAddress>();
		public MimeMailAddressCollection()
		{
		}

		public List<MimeMailAddress> InnerList 
		{
			get{return _innerList;}
		}

		/// <summary>
		/// Outside quotes, ':' opens a group named by the text since the last address start, ','
		/// ends an address, and ';' ends both the address and the group. Quote characters only
		/// toggle state and are not copied into the address text. For "Team:a@x,b@y;c@z", this adds
		/// a group entry "Team" with index 0, then two members tagged with that group, then c@z as
		/// a single address.
		/// </summary>
		public void ParseAddresses(string yHeaderContent)
		{
			if (!yHeaderContent.Equals(String.Empty))
			{
				int adressStart = 0;
				int i = 0, j = 0;
				int curIndexGroup = -1;
				bool curInGroup = false;
				string curGroupName = String.Empty;
				bool inSimpleQuotes = false;
				bool inDoubleQuotes = false;
				bool inQuotes = (inSimpleQuotes | inDoubleQuotes);
				string tmpContent = yHeaderContent.Trim();
				StringBuilder sb = new StringBuilder();
				for (j = adressStart; j < tmpContent.Length; j++)
				{
					// The quote state is taken before the current character is examined, so it
					// reflects only characters already read.
					inQuotes = (inSimpleQuotes | inDoubleQuotes);
					if(tmpContent[j] == '\'') 
						inSimpleQuotes = !inSimpleQuotes;
					else if(tmpContent[j] == '"') 
						inDoubleQuotes = !inDoubleQuotes;
					else if(tmpContent[j] == ':' && !inQuotes)
					{					
						// Group indexes count up from 0 in order of appearance. An empty group
						// name still uses up an index but adds no entry.
						curIndexGroup++;
						MimeMailAddress curItem = new MimeMailAddress();
						curItem.DisplayName = tmpContent.Substring(adressStart, j - adressStart).Trim();
						adressStart += tmpContent.Substring(adressStart, j - adressStart).Length;
						curItem.Type = MimeMailAddressType.GroupDisplayName;
						curItem.GroupName = curItem.DisplayName;
						curItem.GroupIndex = curIndexGroup;
						curInGroup = true;
						curGroupName = curItem.GroupName;
						if(curItem.DisplayName.Length > 0)
							InnerList.Add(curItem);
						i = j + 1;
						GetNextDelimiterPosition(tmpContent, ';', i);
						sb.Length = 0;
					}
					else if(tmpContent[j] == ',' & !inQuotes)
					{					
						CreateAddress(curIndexGroup, curInGroup, curGroupName, sb);
						adressStart = j + 1;
						sb.Length = 0;
					}
					else if(tmpContent[j] == ';' & !inQuotes)
					{					
						CreateAddress(curIndexGroup, curInGroup, curGroupName, sb);
						adressStart = j + 1;
						sb.Length = 0;
						curInGroup = false;
					}
					else
						sb.Append(tmpContent[j]);
				}
				// Text left after the last delimiter becomes the final address.
				if(sb.Length > 0)
					CreateAddress(curIndexGroup, curInGroup, curGroupName, sb);
			}
		}

		/// <summary>
		/// Entries whose parsed address is empty are dropped, so consecutive delimiters add
		/// nothing.
		/// </summary>
		private void CreateAddress(int indexGroup, bool inGroup, string groupName, StringBuilder sb)
		{
			MimeMailAddress tmpAddress = ParseAddress(sb.ToString());
			if(inGroup)
			{
				tmpAddress.GroupIndex = indexGroup;
				tmpAddress.GroupName = groupName;
				tmpAddress.Type = MimeMailAddressType.GroupMember;
			}
			else
				tmpAddress.Type = MimeMailAddressType.SingleAddress;
			if(tmpAddress.Address.Length > 0)
				InnerList.Add(tmpAddress);
		}
		/// <summary>
		/// Text before the first unquoted '&lt;' becomes the display name, with quotes and spaces
		/// trimmed. The rest, with angle brackets trimmed, becomes the address, so "Ann
		/// &lt;ann@x&gt;" gives "Ann" and "ann@x". Without a '&lt;', the whole text, trimmed only
		/// of angle brackets, is the address.
		/// </summary>
		private MimeMailAddress ParseAddress(string yAdress)
		{
			MimeMailAddress retAddress = new MimeMailAddress();
			int i = GetNextDelimiterPosition(yAdress, '<', 0);
			if(i==-1)
				retAddress.Address = yAdress.Trim('<', '>');
			else
			{
				retAddress.DisplayName = yAdress.Substring(0, i).Trim('"', '\'', ' ');
				retAddress.Address = yAdress.Substring(i + 1).Trim('<', '>');
			}
			return retAddress;
		}
		/// <summary>
		/// Returns the index of the first delimiter at or after the offset that lies outside both
		/// single and double quotes, or -1 if there is none.
		/// </summary>
		private static int GetNextDelimiterPosition(string yAdress, char yDelimiter, int yOffset)
		{
			int retVal = -1;
			bool inDoubleQuotes = false;
			bool inSimpleQuotes = false;
			for(int i = yOffset; i<yAdress.Length; i++)
			{
				if(yAdress[i] == '"') 
					inDoubleQuotes = !inDoubleQuotes;
				else if(yAdress[i] == '\'') 
					inSimpleQuotes = !inSimpleQuotes;
				else if(yAdress[i] == yDelimiter && !inDoubleQuotes && !inSimpleQuotes)
				{					
					retVal = i;
					break;
				}
			}
			return retVal;
		}

		public IEnumerator GetEnumerator()
		{  
			return InnerList.GetEnumerator();
		}

		public void Clear()
		{
			InnerList.Clear();
		}

		public int Count
		{
			get{return InnerList.Count;}
		}
		public void Dispose()
		{
			Dispose(true);
		}
		/// <summary>
		/// Disposing only empties the list, and the collection stays usable afterwards.
		/// </summary>
		private void Dispose(bool yInDispose)
		{
			_innerList.Clear();
		}
	}
}
