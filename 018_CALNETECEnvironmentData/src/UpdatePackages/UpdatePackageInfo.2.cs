/*
 * Carries summary data about an update package, filled by UpdatePackage.GetUpdatePackageInfo, plus
 * a list of version partitions. Adding to or removing from that list never changes the array in
 * place: a new array is built and assigned, so an array obtained earlier from VersionPartitions
 * keeps its old contents.
 */
namespace CALNETEC.Environment.Data.UpdatePackages
{	
	using System;

	/// <summary>
	/// Zusammenfassung für UpdatePackageInfo.
	/// </summary>
	public class UpdatePackageInfo
	{
		public UpdatePackageInfo()
		{
		}

		public Version UpdatePackageVersion{get{return _updatePackageVersion;} set{ _updatePackageVersion = value;}}
		public Guid ApplicationID{get{return _applicationID;} set{ _applicationID = value;}}
		public string PackageName{get{return _packageName;} set{ _packageName = value;}}
		public string Beschreibung{get{return _beschreibung;} set{ _beschreibung = value;}}
		public int AnzahlCoreConfigFiles{get{return _anzahlCoreConfigFiles;} set{ _anzahlCoreConfigFiles = value;}}
		public int AnzahlUniversalConfigFiles{get{return _anzahlUniversalConfigFiles;} set{ _anzahlUniversalConfigFiles = value;}}
		public int AnzahlUpdatePoolFiles{get{return _anzahlUpdatePoolFiles;} set{ _anzahlUpdatePoolFiles = value;}}
		public int AnzahlFixDataPackageFiles{get{return _anzahlFixDataPackageFiles;} set{ _anzahlFixDataPackageFiles = value;}}
		public UDPVersionPartition[] VersionPartitions{get{return _versionPartitions;} set{ _versionPartitions = value;}}
		/// <summary>
		/// Grows the array by one. Existing entries keep their references, but the new entry is a
		/// copy made by Kopiere, so later changes to the argument do not reach the list. The
		/// argument's Version must not be null, because Kopiere copies it through ToString.
		/// </summary>
		public void AddVersionPartition(UDPVersionPartition yVersionPartition)
		{
			try
			{
				UDPVersionPartition[] current = this._versionPartitions;
				UDPVersionPartition[] newpart = new UDPVersionPartition[current.Length + 1];
				current.CopyTo(newpart,0);
				UDPVersionPartition.Kopiere(yVersionPartition,out newpart[current.Length]);
				this._versionPartitions = newpart;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Matches on Name and IsStandard only, ignoring Version. Each removal shrinks the array
		/// and shifts later entries down, so i is stepped back to test the entry that now sits at
		/// that position.
		/// </summary>
		public void RemoveVersionPartitionDerivated(UDPVersionPartition yVersionPartition)
		{
			for (int i=0;i<_versionPartitions.Length;i++)
			{
				if (_versionPartitions[i].IsDerivatedFrom(yVersionPartition))
				{
					RemoveVersionPartition(_versionPartitions[i]);
					i--;
				}
			}
		}
		public void RemoveVersionPartition(UDPVersionPartition yVersionPartition)
		{
			try
			{
				UDPVersionPartition[] current = this._versionPartitions;
				int index = -1;
				// Searching from the end means that among several equal entries the last one is
				// removed.
				for(int i = current.Length - 1; i>=0; i--)
				{
					if (UDPVersionPartition.IstGleich(yVersionPartition,current[i]))
					{
						index = i;
						break;
					}
				}
				if (index < 0)
				{
					// With no match, the array is left unchanged.
					return;
				}
				UDPVersionPartition[] newpart = new UDPVersionPartition[current.Length - 1];
				for(int i = 0; i < newpart.Length; i++)
				{
					// Entries from the removed index onward are taken one slot later; with four
					// entries and index 1, the new array holds copies of entries 0, 2 and 3.
					UDPVersionPartition.Kopiere(current[i < index ? i : i + 1],out newpart[i]);
				}
				this._versionPartitions = newpart;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Removes every entry with a matching name; with none, the entries are kept as copies.
		/// </summary>
		public void RemoveVersionPartition(String yUDPVersionPartitionName)
		{
			try
			{
				UDPVersionPartition[] current = this._versionPartitions;
				int count = 0;
				for(int i = 0; i < current.Length; i++)
				{
					if (yUDPVersionPartitionName == current[i].Name)
					{
						count++;
					}
				}
				UDPVersionPartition[] newpart = new UDPVersionPartition[current.Length - count];
				int deladd = 0;
				for(int i = 0; i < current.Length; i++)
				{
					if (yUDPVersionPartitionName == current[i].Name)
					{
						deladd++;
					}
					else
					{
						// i - deladd moves each kept entry down by the number removed before it;
						// for names A, B, A, C with A removed, B lands at 0 and C at 1.
						UDPVersionPartition.Kopiere(current[i],out newpart[i-deladd]);
					}
				}
				this._versionPartitions = newpart;
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// Returns the first stored instance itself, not a copy, so changes to it affect the list;
		/// returns null when no name matches.
		/// </summary>
		public UDPVersionPartition GetVersionPartitionByName(string yUDPVersionPartitionName)
		{
			try
			{
				UDPVersionPartition[] current = this._versionPartitions;
				UDPVersionPartition erg = null;
				for(int i = 0; i < current.Length; i++)
				{
					if (yUDPVersionPartitionName == current[i].Name)
					{
						erg = current[i];
						break;
					}
				}
				return erg;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		private Version _updatePackageVersion;
		private Guid _applicationID = Guid.Empty;
		private string _packageName;
		private string _beschreibung;
		private int _anzahlCoreConfigFiles;
		private int _anzahlUniversalConfigFiles;
		private int _anzahlUpdatePoolFiles;
		private int _anzahlFixDataPackageFiles;
		/// <summary>
		/// Starts empty so that adding, removing and lookup work before VersionPartitions is
		/// assigned.
		/// </summary>
		private UDPVersionPartition[] _versionPartitions = new UDPVersionPartition[0];
	
	}
}
