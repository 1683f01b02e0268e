/*
 * Data contract describing one mandant by ID, display name and designation, built either from
 * separate values or from a MandantenInfo.
 */
using System;
using System.Runtime.Serialization;
using CALNETEC.Common.Infos;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSMandantInfo

	/// <summary>
	/// Informationen über einen Mandanten
	/// </summary>
	[Serializable]
	[DataContract(Name="WSMandantInfo", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt Informationen über Mandanten bereit.")]
	public class WSMandantInfo
	{
		/// <summary>
		/// Both constructors end in the three-argument one, which assigns all three fields, so
		/// these initializers are overwritten on construction.
		/// </summary>
		private Guid _id = Guid.Empty;
		private string _name = "";
		private string _bezeichnung = "";

		#region Constructors

		/// <summary>
		/// Copies ID, Name and Bezeichnung from the MandantenInfo. A null yMI throws
		/// NullReferenceException before the other constructor runs.
		/// </summary>
		public WSMandantInfo(MandantenInfo yMI)
			: this(yMI.ID, yMI.Name, yMI.Bezeichnung)
		{
		}

		public WSMandantInfo(Guid yID, string yName, string yBezeichnung)
		{
			this._id = yID;
			this._name = yName;
			this._bezeichnung = yBezeichnung;
		}

		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Die ID des Mandanten (ein Guid)."), DataMember(Name="ID")]
		public Guid ID 
		{
			get { return _id; }
			set { _id=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Der Anzeige-Name des Mandanten."), DataMember(Name="Name")]
		public string Name 
		{
			get { return _name; }
			set { _name=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Die Bezeichnung des Mandanten."), DataMember(Name="Bezeichnung")]
		public string Bezeichnung 
		{
			get { return _bezeichnung; }
			set { _bezeichnung=value; }
		}

		#endregion
	}

	#endregion
}
