/*
 * Describes one parameter of a stored procedure, namely the procedure name, the parameter name,
 * the type name and whether it is an output parameter, and can copy itself onto another database
 * info.
 */
namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Stellt Informationen einen Parameter einer Stored Procedure bereit.
	/// </summary>
	public class SQLSPParaInfo : SQLDatabaseObject
	{
		#region Member
		private string _spName=string.Empty;
		private string _paraName=string.Empty;
		private string _typName=string.Empty;
		private bool _isOutPara=false;
		#endregion Member

		#region Lese-/Schreibeigenschaften
		public string SpName
		{
			get{ return _spName;}
			set{ _spName=value;}
		}

		public string ParaName
		{
			get{ return _paraName;}
			set{ _paraName=value;}
		}

		public string TypName
		{
			get{ return _typName;}
			set{ _typName=value;}
		}

		public bool IsOutPara
		{
			get{return _isOutPara;}
			set{_isOutPara=value;}
		}
		#endregion Lese-/Schreibeigenschaften

		/// <summary>
		/// Every field starts empty or false; callers fill them through the properties.
		/// </summary>
		public SQLSPParaInfo(SQLDatabaseInfo yDBInfo) : base(yDBInfo)
		{
		}

		#region Klonen
		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLSPParaInfo yNeu=new SQLSPParaInfo(yNewDatabaseInfo);
			CloneIntern(yNeu);
			return yNeu;
		}

		/// <summary>
		/// The base copies its own state first; then the four parameter fields are copied onto the
		/// new instance.
		/// </summary>
		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern (yNewObject);
			SQLSPParaInfo yTmp=(SQLSPParaInfo)yNewObject;
			yTmp._isOutPara=_isOutPara;
			yTmp._paraName=string.Copy(_paraName);
			yTmp._spName=string.Copy(_spName);
			yTmp._typName=string.Copy(_typName);
		}
		#endregion
	}
}
