using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Eine Zeile der Tabelle SecurityAssignment: die einer SecurityIdentity auf ein Item
	/// (oder, mit der ClassID als ItemID, auf eine ganze Klasse) gewährten und verweigerten Rechte.
	/// EffectiveRights ist der in der Spalte Rights gehaltene Cache-Wert und wird unverändert
	/// durchgereicht.
	/// </summary>
	[Serializable]
	public class SecurityAssignment : System.ComponentModel.IEditableObject
	{
		private Guid _id=Guid.Empty;
		private Guid _identityID=Guid.Empty;
		private Guid _itemID=Guid.Empty;
		private Guid _classID=Guid.Empty;
		private long _effectiveRights=0;
		private RightsType _grantedRights=RightsType.Nothing;
		private RightsType _deniedRights=RightsType.Nothing;
		private object _tag=null;

		protected SecurityAssignment()
		{
		}

		/// <summary>
		/// Neue Zuweisung mit neuer ID und ohne Rechte
		/// </summary>
		public static SecurityAssignment NewAssignment()
		{
			SecurityAssignment retVal=new SecurityAssignment();
			retVal._id=Guid.NewGuid();
			return retVal;
		}

		public static SecurityAssignment FromData(Guid yID, Guid yIdentityID, Guid yItemID, Guid yClassID, long yEffectiveRights, long yGrantedRights, long yDeniedRights)
		{
			SecurityAssignment retVal=new SecurityAssignment();
			retVal._id=yID;
			retVal._identityID=yIdentityID;
			retVal._itemID=yItemID;
			retVal._classID=yClassID;
			retVal._effectiveRights=yEffectiveRights;
			retVal._grantedRights=(RightsType)yGrantedRights;
			retVal._deniedRights=(RightsType)yDeniedRights;
			return retVal;
		}

		public Guid ID
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Frei belegbare Zusatzinformation, die mit der Zuweisung übertragen wird (z.B. das aufgelöste Item)
		/// </summary>
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag=value;
			}
		}

		public Guid IdentityID
		{
			get
			{
				return _identityID;
			}
			set
			{
				_identityID=value;
			}
		}

		public Guid ItemID
		{
			get
			{
				return _itemID;
			}
			set
			{
				_itemID=value;
			}
		}

		public Guid ClassID
		{
			get
			{
				return _classID;
			}
			set
			{
				_classID=value;
			}
		}

		public long EffectiveRights
		{
			get
			{
				return _effectiveRights;
			}
		}

		public RightsType GrantedRights
		{
			get
			{
				return _grantedRights;
			}
			set
			{
				_grantedRights=value;
			}
		}

		public RightsType DeniedRights
		{
			get
			{
				return _deniedRights;
			}
			set
			{
				_deniedRights=value;
			}
		}

		public SecurityNodeAcessRights GetAccessRights()
		{
			return SecurityNodeAcessRights.FromRights(_grantedRights, _deniedRights);
		}

		/// <summary>
		/// Übernimmt die wirksamen Werte: gewährt ohne die verweigerten Bits, und die verweigerten.
		/// </summary>
		public void SetAccessRights(SecurityNodeAcessRights yAccessRights)
		{
			_grantedRights=yAccessRights.GrantedAccessRights;
			_deniedRights=yAccessRights.DeniedAccessRights;
		}

		/// <summary>
		/// Prüft nur die gewährten Bits; eine Verweigerung zeigt IsDenied getrennt an.
		/// </summary>
		public bool IsGranted(RightsType yType)
		{
			return RightsProbe.Contains(_grantedRights, yType);
		}

		public bool IsDenied(RightsType yType)
		{
			return RightsProbe.Contains(_deniedRights, yType);
		}

		public void SetGranted(RightsType yType)
		{
			_grantedRights|=yType;
		}

		public void ResetGranted(RightsType yType)
		{
			_grantedRights&=~yType;
		}

		public void SetDenied(RightsType yType)
		{
			_deniedRights|=yType;
		}

		public void ResetDenied(RightsType yType)
		{
			_deniedRights&=~yType;
		}

		#region IEditableObject Member
		/// <summary>
		/// Der Stand bei BeginEdit; solange er gehalten wird, ist die Zuweisung im Editiermodus.
		/// </summary>
		private SecurityAssignment _oldState=null;

		public bool InEditMode
		{
			get
			{
				return _oldState!=null;
			}
		}

		public void BeginEdit()
		{
			if (!this.InEditMode)
			{
				_oldState=(SecurityAssignment)this.MemberwiseClone();
			}
		}

		public void EndEdit()
		{
			_oldState=null;
		}

		public void CancelEdit()
		{
			if (this.InEditMode)
			{
				_identityID=_oldState._identityID;
				_itemID=_oldState._itemID;
				_classID=_oldState._classID;
				_grantedRights=_oldState._grantedRights;
				_deniedRights=_oldState._deniedRights;
				_oldState=null;
			}
		}
		#endregion
	}
}
