/*
 * Holds a message's text as an ordered list of blocks, keyed by a message id, plus a separate list
 * of parameter name/type infos. Each block is either literal text or a placeholder naming a
 * parameter. GetObjectData and the private deserialization constructor flatten both lists into
 * SerializationInfo as a count followed by numbered, prefixed entries, so both must use the same
 * key scheme. Lookup, rename and delete match parameter names case-insensitively after trimming
 * and update both lists, because a placeholder block and its info are paired only through that
 * name. Blocks and Parameters hand out array copies of the lists.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace CALNETEC.Globalization.Remoting.Messages
{
	/// <summary>
	/// A simple class holding a MessageBase's Text Contents in a serializable manner to transfer
	/// Message Texts across .NET Remoting channels.
	/// </summary>
	[Serializable]
	public class MessageBaseInfoHolder : ISerializable
	{
		#region Constructors

		public MessageBaseInfoHolder(string yMessageId)
		{
			_MessageId = yMessageId;
		}

		/// <summary>
		/// Deserialization constructor used by the formatter; it reads exactly the keys that
		/// GetObjectData writes.
		/// </summary>
		private MessageBaseInfoHolder(SerializationInfo info, StreamingContext context)
		{
			// MessageBlocks holen:
			_MessageBlocks.Clear();
			_ParameterInfos.Clear();

			// MID holen:
			_MessageId = info.GetString("MID");

			int anzahlMB;
			{
				// The count comes first so the loop knows how many numbered entries exist. For
				// example, AnzahlMB = 2 reads MB0IsP, MB0Inh, MB1IsP and MB1Inh.
				anzahlMB = info.GetInt32("AnzahlMB");
				for (int i = 0; i < anzahlMB; i++)
				{
					string i2s = i.ToString();
					MessageBaseMessageBlock mb = new MessageBaseMessageBlock();
					// The block appends its own suffixes ("IsP", "Inh") to the prefix "MB" plus
					// the index.
					mb.DeSerialize(info, "MB" + i2s);
					_MessageBlocks.Add(mb);
				}
			}

			// ParameterInfos holen:
			int anzahlPI;
			{
				// Same scheme for parameter infos: AnzahlPI = 1 reads PI0Nam and PI0Typ.
				anzahlPI = info.GetInt32("AnzahlPI");
				for (int i = 0; i < anzahlPI; i++)
				{
					string i2s = i.ToString();
					MessageBaseParameterInfo mpi = new MessageBaseParameterInfo();
					mpi.DeSerialize(info, "PI" + i2s);
					_ParameterInfos.Add(mpi);
				}
			}
		}

		/// <summary>
		/// Writes MID, then AnzahlMB and one prefixed group per block, then AnzahlPI and one group
		/// per parameter info, in list order, so the deserialization constructor rebuilds the same
		/// order.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// MID speichern:
			info.AddValue("MID", _MessageId);

			// MessageBlocks speichern:
			info.AddValue("AnzahlMB", _MessageBlocks.Count);
			for (int i = 0; i < _MessageBlocks.Count; i++)
			{
				string i2s = i.ToString();
				((MessageBaseMessageBlock)_MessageBlocks[i]).Serialize(info, "MB" + i2s);
			}

			// ParameterInfos speichern:
			info.AddValue("AnzahlPI", _ParameterInfos.Count);
			for (int i = 0; i < _ParameterInfos.Count; i++)
			{
				string i2s = i.ToString();
				((MessageBaseParameterInfo)_ParameterInfos[i]).Serialize(info, "PI" + i2s);
			}
		}
		#endregion

		#region [Public] MessageBaseParameterTypes
		/// <summary>
		/// Serialize stores these values as plain ints, so changing a number changes how already
		/// serialized data is read back.
		/// </summary>
		[Serializable]
		public enum MessageBaseParameterTypes
		{
			Undefined	= 0,
			String		= 1,
			Int32		= 2,
			DateTime	= 3,
			Double		= 4,
			MessageBase	= 5,
		}
		#endregion
		#region [Public] class MessageBaseParameterInfo
		[Serializable]
		public class MessageBaseParameterInfo
		{
			private string							_name = string.Empty;
			/// <summary>
			/// Starts as Undefined (0) when the parameterless constructor is used.
			/// </summary>
			private MessageBaseParameterTypes	_typ;

			public MessageBaseParameterInfo()
			{}
			public MessageBaseParameterInfo(string yName, 
				MessageBaseParameterTypes yType):this()
			{
				_name = yName;
				Typ = yType;
			}
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}
			public MessageBaseParameterTypes Typ
			{
				get
				{
					return _typ;
				}
				set
				{
					_typ = value;
				}
			}

			public void Serialize(SerializationInfo yInfo, string yNamePrefix)
			{
				yInfo.AddValue(yNamePrefix + "Nam", _name);
				// DeSerialize casts the int back without validation, so an unknown number becomes
				// an unnamed enum value instead of raising an error.
				yInfo.AddValue(yNamePrefix + "Typ", (int)_typ);
			}

			public void DeSerialize(SerializationInfo yInfo, string yNamePrefix)
			{
				_name = yInfo.GetString(yNamePrefix + "Nam");
				_typ = (MessageBaseParameterTypes)yInfo.GetInt32(yNamePrefix + "Typ");
			}
		}
		#endregion
		#region [Public] class MessageBaseMessageBlock
		[Serializable]
		public class MessageBaseMessageBlock
		{
			/// <summary>
			/// When true, Inhalt holds a parameter name rather than literal text; rename and delete
			/// match on this flag.
			/// </summary>
			private bool	_isParameter = false;	// ist nicht normaler Text sondern ein Parameter?
			private string	_inhalt = string.Empty;

			public MessageBaseMessageBlock()
			{}
			public MessageBaseMessageBlock(string yInhalt):this()
			{
				_inhalt = yInhalt;
			}
			public string Inhalt
			{
				get
				{
					return _inhalt;
				}
				set
				{
					_inhalt = value;
				}
			}
			public bool IsParameter
			{
				get
				{
					return _isParameter;
				}
				set
				{
					_isParameter = value;
				}
			}

			public void Serialize(SerializationInfo yInfo, string yNamePrefix)
			{
				yInfo.AddValue(yNamePrefix + "IsP", _isParameter);
				yInfo.AddValue(yNamePrefix + "Inh", _inhalt);
			}
			public void DeSerialize(SerializationInfo yInfo, string yNamePrefix)
			{
				_isParameter = yInfo.GetBoolean(yNamePrefix + "IsP");
				_inhalt = yInfo.GetString(yNamePrefix + "Inh");
			}
		}
		#endregion

		#region Members
		private string _MessageId = string.Empty;

		/// <summary>
		/// Untyped lists; the methods cast each element to MessageBaseMessageBlock or
		/// MessageBaseParameterInfo respectively.
		/// </summary>
		private ArrayList _MessageBlocks = new ArrayList();
		private ArrayList _ParameterInfos = new ArrayList();
		#endregion

		#region ReadOnly Properties
		#pragma warning disable 1591 // Fehlende XML-Kommentare.
		/// <summary>
		/// Returns a new array each call, so adding or removing items on it leaves the holder
		/// unchanged. The blocks themselves are the same objects, so setting their properties does
		/// change the holder.
		/// </summary>
		public MessageBaseMessageBlock[] Blocks
		{
			get 
			{ 
				MessageBaseMessageBlock[] depotMessageBlocks;
				if (_MessageBlocks.Count > 0)
				{
					depotMessageBlocks = new MessageBaseMessageBlock[_MessageBlocks.Count];
					_MessageBlocks.CopyTo(depotMessageBlocks);
				}
				else
				{
					depotMessageBlocks = new MessageBaseMessageBlock[0];
				}
				
				return depotMessageBlocks;
			}
		}
		public MessageBaseParameterInfo[] Parameters
		{
			get 
			{ 
				MessageBaseParameterInfo[] depotParameters;
				if (_ParameterInfos.Count > 0)
				{
					depotParameters = new MessageBaseParameterInfo[_ParameterInfos.Count];
					_ParameterInfos.CopyTo(depotParameters);
				}
				else
				{
					depotParameters = new MessageBaseParameterInfo[0];
				}
				
				return depotParameters;
			}
		}

		#pragma warning restore 1591
		#endregion

		#region Properties
		public string MessageId
		{
			get 
			{
				return _MessageId;
			}
			set
			{
				_MessageId = value;
			}
		}
		#endregion
		#region Methoden
		public void AddMessageBlock(MessageBaseMessageBlock yBlock)
		{
			_MessageBlocks.Add(yBlock);
		}
		public void AddMessageBlock(string yInhalt)
		{
			MessageBaseMessageBlock mbb = new MessageBaseMessageBlock(yInhalt);
			AddMessageBlock(mbb);
		}
		/// <summary>
		/// Replace-by-name: an existing match is removed first and the new info is then appended,
		/// so it moves to the end. For example, [A, B] plus an info named "a " gives [B, "a "].
		/// </summary>
		public void AddParameterInfo(MessageBaseParameterInfo yParameterInfo)
		{
			if (!ParameterExists(yParameterInfo.Name))
			{
				_ParameterInfos.Add(yParameterInfo);
			}
			else
			{
				// gibt's schon: vorher löschen:
				RemoveParameterInfo(yParameterInfo.Name);
				_ParameterInfos.Add(yParameterInfo);
			}
		}

		/// <summary>
		/// Removes only the first info whose name matches, ignoring case and surrounding spaces.
		/// The message blocks stay as they are.
		/// </summary>
		private bool RemoveParameterInfo(string yParameterName)
		{
			for (int i = 0; i < _ParameterInfos.Count; i++)
			{
				MessageBaseParameterInfo mbpi = (MessageBaseParameterInfo)_ParameterInfos[i];
				if (mbpi.Name.Trim().ToUpper().Equals(yParameterName.Trim().ToUpper()))
				{
					_ParameterInfos.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the matching info and turns the first matching placeholder block back into
		/// literal text. Returns true if either step matched.
		/// </summary>
		public bool DeleteParameter(string yParameterName)
		{
			// lösche die ParameterInfo:
			bool ret = RemoveParameterInfo(yParameterName);

			// mache den MessageBlock zum ganz normalen String (Blockinhalt) zurück:
			for (int i = 0; i < _MessageBlocks.Count; i++)
			{
				MessageBaseMessageBlock mbmb = (MessageBaseMessageBlock)_MessageBlocks[i];
				if (mbmb.Inhalt.Trim().ToUpper().Equals(yParameterName.Trim().ToUpper())
					&& mbmb.IsParameter)
				{
					// The block's text becomes the name as passed, not its earlier spelling:
					// DeleteParameter(" count ") on the placeholder "Count" leaves the literal
					// text " count ".
					mbmb.Inhalt = yParameterName;
					mbmb.IsParameter = false;
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Passing Undefined keeps the existing type.
		/// </summary>
		public bool RenameParameter(string yOldParaName, string yNewParaName)
		{
			return RenameParameter(yOldParaName, yNewParaName, 
				MessageBaseParameterTypes.Undefined);
		}
		/// <summary>
		/// Renames only the first matching info and the first matching placeholder block, and
		/// returns true if either one matched.
		/// </summary>
		public bool RenameParameter(string yOldParaName, string yNewParaName,
			MessageBaseParameterTypes yNewType)
		{
			bool ret = false;

			// die ParameterInfo umbenennen:
			for (int i = 0; i < _ParameterInfos.Count; i++)
			{
				MessageBaseParameterInfo mbpi = (MessageBaseParameterInfo)_ParameterInfos[i];
				if (mbpi.Name.Trim().ToUpper().Equals(yOldParaName.Trim().ToUpper()))
				{
					mbpi.Name = yNewParaName;	// neuer Name

					// Undefined means "keep the type", so a rename can never set a type back to
					// Undefined.
					if (!yNewType.Equals(MessageBaseParameterTypes.Undefined))
					{
						mbpi.Typ = yNewType;	// neuer Typ
					}

					ret = true;
					break;
				}
			}

			// der entsprchende unserialisierte MessageBlock-Yeintrag:
			for (int i = 0; i < _MessageBlocks.Count; i++)
			{
				MessageBaseMessageBlock mbmb = (MessageBaseMessageBlock)_MessageBlocks[i];
				// Literal blocks whose text equals the name are skipped because IsParameter must
				// be true.
				if (mbmb.Inhalt.Trim().ToUpper().Equals(yOldParaName.Trim().ToUpper())
					&& mbmb.IsParameter)
				{
					mbmb.Inhalt = yNewParaName;

					ret = true;
					break;
				}
			}

			return ret;
		}
		/// <summary>
		/// Scans every entry without stopping early; names match after Trim and ToUpper, so "
		/// total" and "TOTAL" count as the same name.
		/// </summary>
		public bool ParameterExists(string yParameterName)
		{
			bool ret = false;

			foreach (object o in _ParameterInfos)
			{
				MessageBaseParameterInfo mbpi = (MessageBaseParameterInfo)o;
				if (mbpi.Name.Trim().ToUpper().Equals(yParameterName.Trim().ToUpper()))
				{
					ret = true;
				}
			}

			return ret;
		}
		/// <summary>
		/// Adds only a placeholder block at the end; the matching info must be added separately
		/// through AddParameterInfo.
		/// </summary>
		public void AddParameterBlock(MessageBaseParameterInfo yParameterInfo)
		{
			MessageBaseMessageBlock mbb = new MessageBaseMessageBlock();
			mbb.Inhalt = yParameterInfo.Name;
			mbb.IsParameter = true;

			AddMessageBlock(mbb);
		}
		public void AddParameterBlock(string yParameterName)
		{
			MessageBaseMessageBlock mbb = new MessageBaseMessageBlock();
			mbb.Inhalt = yParameterName;
			mbb.IsParameter = true;

			AddMessageBlock(mbb);
		}
		public void ClearParameterInfos()
		{
			_ParameterInfos.Clear();
		}
		public void ClearMessageBlocks()
		{
			_MessageBlocks.Clear();
		}
		/// <summary>
		/// Empties both lists but keeps MessageId.
		/// </summary>
		public void Clear()
		{
			_ParameterInfos.Clear();
			_MessageBlocks.Clear();
		}
		#endregion
	}
}
