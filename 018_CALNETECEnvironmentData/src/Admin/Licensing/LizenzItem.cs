using System;

using CALNETEC.Common.Infos;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Ein Eintrag des Lizenzkatalogs (siehe LizenzItems): ein lizenzierbares Modul mit ID,
	/// übergeordnetem Eintrag, Typ, Modultyp und zugehöriger Anwendung.
	/// </summary>
	[Serializable]
	public class LizenzItem
	{
		// Member
		private Guid				_id;
		private Guid				_parentID;
		private LizenzTyp			_lizenzTyp;
		private ModulTyp			_modulTyp;
		private string				_name;
		private string				_description;
		private ApplicationInfo		_appInfo;
		private SecurityObjectClass	_securityObjectClass;
		private LizenzObsoletTyp	_obsoletTyp = LizenzObsoletTyp.Undefiniert;

		// Konstruktoren
		public LizenzItem(Guid yID, Guid yParentID, LizenzTyp yLizenzTyp, ModulTyp yModulTyp, string yName, string yDescription, ApplicationInfo yAppInfo)
		{
			_id				= yID;
			_parentID		= yParentID;
			_lizenzTyp		= yLizenzTyp;
			_modulTyp		= yModulTyp;
			_name			= yName;
			_description	= yDescription;
			_appInfo		= yAppInfo;
		}

		public LizenzItem(Guid yID, Guid yParentID, LizenzTyp yLizenzTyp, ModulTyp yModulTyp, string yName, string yDescription, ApplicationInfo yAppInfo, SecurityObjectClass ySecurityObjectClass)
			: this(yID, yParentID, yLizenzTyp, yModulTyp, yName, yDescription, yAppInfo)
		{
			_securityObjectClass = ySecurityObjectClass;
		}

		public LizenzItem(Guid yID, Guid yParentID, LizenzTyp yLizenzTyp, ModulTyp yModulTyp, string yName, string yDescription, ApplicationInfo yAppInfo, LizenzObsoletTyp yObsoletTyp)
			: this(yID, yParentID, yLizenzTyp, yModulTyp, yName, yDescription, yAppInfo)
		{
			_obsoletTyp = yObsoletTyp;
		}

		// Eigenschaften
		public Guid ID
		{
			get { return _id; }
		}

		/// <summary>
		/// ID des übergeordneten Eintrags, Guid.Empty bei Einträgen der obersten Ebene.
		/// </summary>
		public Guid ParentID
		{
			get { return _parentID; }
		}

		/// <summary>
		/// Der übergeordnete Eintrag aus dem Katalog; null ohne ParentID oder wenn sie unbekannt ist.
		/// </summary>
		public LizenzItem Parent
		{
			get
			{
				if (_parentID == Guid.Empty)
				{
					return null;
				}
				return LizenzItems.FindByID(_parentID);
			}
		}

		public LizenzTyp LizenzTyp
		{
			get { return _lizenzTyp; }
		}

		public ModulTyp ModulTyp
		{
			get { return _modulTyp; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string Description
		{
			get { return _description; }
		}

		public ApplicationInfo AppInfo
		{
			get { return _appInfo; }
		}

		/// <summary>
		/// true, wenn der Eintrag als ungültig markiert ist; er kann dann nicht gesperrt (benutzt) werden.
		/// </summary>
		public bool IsUngueltig
		{
			get { return (_obsoletTyp & LizenzObsoletTyp.Ungueltig) == LizenzObsoletTyp.Ungueltig; }
		}
	}
}
