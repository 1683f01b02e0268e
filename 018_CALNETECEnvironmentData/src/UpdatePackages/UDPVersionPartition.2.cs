namespace CALNETEC.Environment.Data.UpdatePackages
{	
	using System;
	
	/// <summary>
	/// Beschreibung eines Versionsteils.
	/// </summary>
	public class UDPVersionPartition
	{
		public UDPVersionPartition()
		{
		}

		/// <summary>
		/// Name des teils.
		/// </summary>
		public string Name{get{return _name;} set{_name = value;}}
		/// <summary>
		/// Version des Teils.
		/// </summary>
		public Version Version{get{return _version;} set{_version = value;}}
		/// <summary>
		/// true, wenn es sich um einen Versionsteil der Standard-Komponente handelt.
		/// </summary>
		public bool IsStandard{get{return _isStandard;} set{_isStandard = value;}}
		/// <summary>
		/// stellt fest, ob ein Partition von einer anderen abstammt
		/// </summary>
		public bool IsDerivatedFrom(UDPVersionPartition yUdpVersionPartition)
		{
			// Version is not compared; this is the same test as IstVergleichbar.
			if (yUdpVersionPartition.Name == Name &&
				yUdpVersionPartition.IsStandard == IsStandard)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Kopiert einen VersionspartitionParameter
		/// <param name="yIn">Eingabe.</param>
		/// <param name="yOut">Ausgabe.</param>
		/// </summary>
		public static void Kopiere(UDPVersionPartition yIn, out UDPVersionPartition yOut)
		{
			yOut = new UDPVersionPartition();
			yOut.Name = yIn.Name;
			// Copies the Version through its string, so the copy never shares the Version object.
			yOut.Version = new Version(yIn.Version.ToString());
			yOut.IsStandard = yIn.IsStandard;
		}
		/// <summary>
		/// Stellt fest, ob die Teilsystemversion inhaltlich vergleichbar ist.
		/// (D.h: IsStandard und Name sind erforderlich).
		/// </summary>
		public static bool IstVergleichbar(UDPVersionPartition yIn1,UDPVersionPartition yIn2)
		{

			return yIn1.Name == yIn2.Name &&
				yIn1.IsStandard == yIn2.IsStandard;
		}
		/// <summary>
		/// Stellt fest, ob die Teilsystemversion inhaltlich gleich ist.
		/// (D.h: IsStandard und Name sind erforderlich).
		/// </summary>
		public static bool IstGleich(UDPVersionPartition yIn1,UDPVersionPartition yIn2)
		{
			return IstVergleichbar(yIn1,yIn2) &&
				yIn1.Version.ToString() == yIn2.Version.ToString();
		}
		/// <summary>
		/// Stellt fest, ob die Teilsystemversion inhaltlich miteinander übereinstimmt.
		/// (D.h.: IsStandard und Name sind erforderlich).
		/// </summary>
		public static bool IstStimmigZueinander(UDPVersionPartition yReferenzVersionPartition,UDPVersionPartition yIn2)
		{
			return IstVergleichbar(yReferenzVersionPartition,yIn2) &&
				yReferenzVersionPartition.Version.CompareTo(yIn2.Version) >= 0;
		}
		/// <summary>
		/// Stellt fest, ob die Teilsystemversion inhaltlich so aktuell ist, dass yReferenzVersionPartition darauf aufbauen kann.
		/// (D.h: IsStandard und Name sind erforderlich).
		/// </summary>
		public static bool IstAlsRelaseFür(UDPVersionPartition yReferenzVersionPartition,UDPVersionPartition yIn2)
		{
			// Only checks that the parts are comparable; the version itself plays no part.
			return IstVergleichbar(yReferenzVersionPartition,yIn2);
		}
		/// <summary>
		/// Stellt fest , ob die Version inhaltlich nicht allzusehr von yReferenzVersionPartition abweicht
		/// </summary>
		public static bool IstAlsKompatibelFür(UDPVersionPartition yReferenzVersionPartition,UDPVersionPartition yIn2)
		{
			// Compatible means comparable with the same major number, for example 3.2 and 3.9, but
			// not 3.9 and 4.0.
			return IstVergleichbar(yReferenzVersionPartition,yIn2) && yReferenzVersionPartition.Version.Major == yIn2.Version.Major;
		}

		private string _name;
		private Version _version;
		/// <summary>
		/// A new partition counts as standard until it is set otherwise.
		/// </summary>
		private bool _isStandard = true;
	}
}
