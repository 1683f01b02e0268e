/*
 * Data contract that holds the four parts of a version number as separate integers, so they are
 * serialized as plain members rather than as a System.Version.
 */
using System;
using System.Runtime.Serialization;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSVersion

	/// <summary>
	/// Hält Versionsinformationen.
	/// </summary>
	[Serializable]
	[DataContract(Name="WSVersion", Namespace="http://www.vendor.example/WebServices/Login")]
	[CALNETEC.Common.WCF.WsdlDescription("Stellt Versionsinformationen dar.")]
	public class WSVersion
	{
		private int _major = 0;
		private int _minor = 0;
		private int _build = 0;
		private int _revision = 0;

		#region Constructors

		/// <summary>
		/// Copies the four components from the System.Version. Parts the Version lacks are -1 there
		/// and are copied as -1. Example: new Version(1, 2) gives a Build and Revision of -1.
		/// </summary>
		public WSVersion(System.Version yVersion)
			: this(yVersion.Major, yVersion.Minor, yVersion.Build, yVersion.Revision)
		{}

		public WSVersion(int yMajor, int yMinor, int yBuild, int yRevision)
		{
			this._major = yMajor;
			this._minor = yMinor;
			this._build = yBuild;
			this._revision = yRevision;
		}

		#endregion

		#region public Properties

		[CALNETEC.Common.WCF.WsdlDescription("Erster Teil der Version."), DataMember(Name="Major")]
		public int Major 
		{
			get { return _major; }
			set { _major=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Zweiter Teil der Version."), DataMember(Name="Minor")]
		public int Minor 
		{
			get { return _minor; }
			set { _minor=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Dritter Teil der Version."), DataMember(Name="Build")]
		public int Build 
		{
			get { return _build; }
			set { _build=value; }
		}

		[CALNETEC.Common.WCF.WsdlDescription("Vierter Teil der Version."), DataMember(Name="Revision")]
		public int Revision 
		{
			get { return _revision; }
			set { _revision=value; }
		}

		#endregion
	}

	#endregion
}
