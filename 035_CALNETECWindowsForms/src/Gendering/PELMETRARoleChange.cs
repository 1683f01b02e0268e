/*
 * Records a pending change of one role's sex and number: ChangeTo holds the target values, Current
 * the present ones, and the role itself is looked up by ID in the current data store's roles
 * dictionary each time Role or RoleColor is read.
 */
using System;
using CALNETEC.Common;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Gendering
{
	[Serializable()]
	public class PELMETRARoleChange : IIDTaintedObject
	{
		Guid IIDTaintedObject.ID { get { return _roleID; } }



    Guid _roleID = Guid.Empty;

		[Serializable()]
		public class RoleInstance
		{
			private PELMETRATermSex _sex;
			private PELMETRATermNumber _number;
			private String _text = "";
			public String Text
			{
				get { return _text; }
				set { _text = value; }
			}
			public PELMETRATermSex Sex
			{
				get { return _sex; }
				set { _sex = value; }
			}
			public PELMETRATermNumber Number
			{
				get { return _number; }
				set { _number = value; }
			}
      public RoleInstance() { }
    }

    public PELMETRARoleChange(Guid yRoleID, PELMETRATermSex ySex, PELMETRATermNumber yNumber)
		{
			// The field initializers of _current and _changeTo run before this body, so ChangeTo
			// is already set here; Current keeps its defaults.
			_roleID = yRoleID;
			_changeTo.Sex = ySex;
			_changeTo.Number = yNumber;
		}

		public PELMETRARoleChange(PELMETRATermInstance yInstance) : this(yInstance.RoleID, yInstance.Sex, yInstance.Number) { }

    public PELMETRARoleDefinition Role
		{
			get { return PELMETRAGenderingEngine.DataStores.Current.RolesDictionary.LookupByID(_roleID); }
    }

		public Color RoleColor
		{
			get
			{
				// Red marks a change whose role ID is not found in the current data store.
				if (this.Role != null)
					return this.Role.Color;
				return Color.Red;
			}
		}

		RoleInstance _current = new RoleInstance();
    RoleInstance _changeTo = new RoleInstance();
		public RoleInstance Current { get { return _current; } }
		public RoleInstance ChangeTo { get { return _changeTo; } }


		public bool MatchesRole(PELMETRATermInstance yInstance)
		{
			return this._roleID == yInstance.RoleID;
		}

		/// <summary>
		/// True only for the same role when the target sex or number differs from the instance's.
		/// </summary>
		public bool MatchesInstanceRoleAndIsDifferent(PELMETRATermInstance yInstance)
		{
			return this._roleID == yInstance.RoleID && (this.ChangeTo.Sex != yInstance.Sex || this.ChangeTo.Number != yInstance.Number);
		}
	}
}
