/*
 * Holds the backup schedule and retention options and stores them as attributes on one XML node.
 * ReadFromXmlNode and WriteToXmlNode use the same attribute names, so a node written by one reads
 * back to the same values through the other. The XmlNode constructor is simply a read. Each
 * GetAttributeValue call in the read gets a default, and those defaults match the field
 * initializers for every field except the DBCC check flag.
 */
using System;
using System.Xml;

namespace CALNETEC.Environment.Data.Backup
{
	
	[Serializable]
	public class BackupSettings : CALNETEC.Common.IXmlNodeSaveable
	{
		/// <summary>
		/// Every weekday starts enabled, matching the true defaults ReadFromXmlNode passes for the
		/// seven day attributes.
		/// </summary>
		private bool		_backupOnMonday =true;
		private bool		_backupOnTuesday=true;
		private bool		_backupOnWednesday=true;
		private bool		_backupOnThursday=true;
		private bool		_backupOnFriday=true;
		private bool		_backupOnSaturday=true;
		private bool		_backupOnSunday=true;		
		
		private bool		_holdWeekBackup=true;
		private bool		_holdMonthBackup=true;
		
		private bool		_ensureBackupTime=true;
		/// <summary>
		/// Paired with _ensureBackupTime; 24 is also the default given when reading the
		/// EnsureBackupHours attribute.
		/// </summary>
		private int			_ensureBackupHours=24;
		
		/// <summary>
		/// Defaults to 21 hours, the same value as the string default "21:00:00" used when reading.
		/// </summary>
		private TimeSpan	_plannedBackupTime=TimeSpan.FromHours(21);

		private bool		_simpleNumberBackup=false;
		/// <summary>
		/// Stored under the attribute name SimpleNumberBackupCount, not SimpleNumberCount, in both
		/// read and write.
		/// </summary>
		private int			_simpleNumberCount=3;

		private bool		_overrideBackupTimeout=false;
		private int			_backupTimeOutStunden=2;
		/// <summary>
		/// No initializer, so an object built with the parameterless constructor starts with false,
		/// while ReadFromXmlNode passes true as this flag's default. The two creation paths can
		/// therefore start from different values.
		/// </summary>
		private bool        _dbccCheckDBBeforeBackup;
		private bool        _backupErrorIsCritical;

		
		public BackupSettings()
		{
		}	


		/// <summary>
		/// Delegates entirely to ReadFromXmlNode, so the field initializers are replaced by the
		/// read results.
		/// </summary>
		public BackupSettings(XmlNode yNode) {
			ReadFromXmlNode(yNode);
		}

		public bool BackupOnMonday {
			get {
				return _backupOnMonday;
			}
			set {
				_backupOnMonday=value;
			}
		}

		public bool BackupOnTuesday {
			get {
				return _backupOnTuesday;
			}
			set {
				_backupOnTuesday=value;
			}
		}

		public bool BackupOnWednesday {
			get {
				return _backupOnWednesday;
			}
			set {
				_backupOnWednesday=value;
			}
		}

		public bool BackupOnThursday {
			get {
				return _backupOnThursday;
			}
			set {
				_backupOnThursday=value;
			}
		}

		public bool BackupOnFriday {
			get {
				return _backupOnFriday;
			}
			set {
				_backupOnFriday=value;
			}
		}

		public bool BackupOnSaturday {
			get {
				return _backupOnSaturday;
			}
			set {
				_backupOnSaturday=value;
			}
		}

		public bool BackupOnSunday {
			get {
				return _backupOnSunday;
			}
			set {
				_backupOnSunday=value;
			}
		}

		public bool HoldWeekBackup {
			get {
				return _holdWeekBackup;
			}
			set {
				_holdWeekBackup=value;
			}
		}

		public bool HoldMonthBackup {
			get {
				return _holdMonthBackup;
			}
			set {
				_holdMonthBackup=value;
			}
		}

		public bool EnsureBackupTime {
			get {
				return _ensureBackupTime;
			}
			set {
				_ensureBackupTime=value;
			}
		}

		public int EnsureBackupHours {
			get {
				return _ensureBackupHours;
			}
			set {
				_ensureBackupHours=value;
			}
		}

		public TimeSpan PlannedBackupTime {
			get {
				return _plannedBackupTime;
			}
			set {
				_plannedBackupTime=value;
			}
		}


		public bool SimpleNumberBackup {
			get {
				return _simpleNumberBackup;
			}
			set {
				_simpleNumberBackup=value;
			}
		}

		public int SimpleNumberCount {
			get {
				return _simpleNumberCount;
			}
			set {
				_simpleNumberCount=value;
			}
		}
	

		public bool OverrideBackupTimeout {
			get {
				return _overrideBackupTimeout;
			}
			set {
				_overrideBackupTimeout=value;
			}
		}

		public int BackupTimeOutStunden {
			get {
				return _backupTimeOutStunden;
			}
			set {
				_backupTimeOutStunden=value;
			}
		}

     /// <summary>
     /// Diese Einstellung gilt nur für die "vor Ort" mitgebrachten Datenbanken: 
     /// Wenn ein Check nicht ohne Fehler durchgeführt werden konnte, wird (zumindest
     /// in der Vergangenheit) nicht gesichert.
     /// </summary>
     public bool CheckDBBeforeBackup {
         get {
             return _dbccCheckDBBeforeBackup;
         }
         set {
             _dbccCheckDBBeforeBackup = value;
         }
     }

     /// <summary>
     /// Wenn dies gesetzt ist, kann auf diese Weise definiert werden, dass ein (im 
     /// Zweifelsfall genau hinzusehndes) BackupLog mit nicht-OK-Backup wie ein 
     /// Check-Fehler behandelt wird (also nicht gesichert wird).
     /// </summary>
     public bool BackupErrorIsCritical {
         get {
             return _backupErrorIsCritical;
         }
         set {
             _backupErrorIsCritical = value;
         }
     }

     #region IXmlNodeSaveable Member

    /// <summary>
    /// Assigns all eighteen fields in turn, one attribute each. Every field is reassigned from the
    /// call's result, so values set on the object before the read do not survive it.
    /// </summary>
    public void ReadFromXmlNode(XmlNode yNode) {
        _backupOnMonday = CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnMonday", true , yNode);
        _backupOnTuesday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnTuesday", true , yNode);
        _backupOnWednesday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnWednesday", true , yNode);
        _backupOnThursday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnThursday", true , yNode);
        _backupOnFriday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnFriday", true , yNode);
        _backupOnSaturday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnSaturday", true , yNode);
        _backupOnSunday=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupOnSunday", true , yNode);
			
        _holdWeekBackup=CALNETEC.Common.XmlHelper.GetAttributeValue("HoldWeekBackup", true , yNode);
        _holdMonthBackup=CALNETEC.Common.XmlHelper.GetAttributeValue("HoldMonthBackup", true , yNode);
			
        _ensureBackupTime=CALNETEC.Common.XmlHelper.GetAttributeValue("EnsureBackupTime", true , yNode);

        _ensureBackupHours=CALNETEC.Common.XmlHelper.GetAttributeValue("EnsureBackupHours", 24 , yNode);
			
        // PlannedBackupTime is read as a string and parsed separately. TimeSpan.Parse throws on
        // text it cannot read, and that exception leaves the method with the fields after this
        // point unchanged while the earlier ones are already updated.
        string defaultPlannedBackupTime = "21:00:00";
        string plannedBackupTimeString = CALNETEC.Common.XmlHelper.GetAttributeValue("PlannedBackupTime", defaultPlannedBackupTime , yNode);
	
        _plannedBackupTime = TimeSpan.Parse(plannedBackupTimeString);
        
        _simpleNumberBackup = CALNETEC.Common.XmlHelper.GetAttributeValue("SimpleNumberBackup", false , yNode);
        _simpleNumberCount = CALNETEC.Common.XmlHelper.GetAttributeValue("SimpleNumberBackupCount", 3 , yNode);

        _overrideBackupTimeout=CALNETEC.Common.XmlHelper.GetAttributeValue("OverrideBackupTimeout", false , yNode);
        _backupTimeOutStunden=CALNETEC.Common.XmlHelper.GetAttributeValue("BackupTimeOutStunden", 2 , yNode);

        // The attribute name is DbccCheckDBBeforeBackup while the property is CheckDBBeforeBackup.
        // The default here is true, unlike the field's initial false.
        _dbccCheckDBBeforeBackup=CALNETEC.Common.XmlHelper.GetAttributeValue("DbccCheckDBBeforeBackup", true , yNode);
        _backupErrorIsCritical = CALNETEC.Common.XmlHelper.GetAttributeValue("BackupErrorIsCritical", false, yNode);
    }

		/// <summary>
		/// Writes every field as an attribute under the names ReadFromXmlNode reads. A field added
		/// to one method must be added to the other under the same name to keep the round trip
		/// intact.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnMonday", _backupOnMonday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnTuesday", _backupOnTuesday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnWednesday", _backupOnWednesday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnThursday", _backupOnThursday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnFriday", _backupOnFriday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnSaturday", _backupOnSaturday, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupOnSunday", _backupOnSunday, yNode, yDocument);
			
			CALNETEC.Common.XmlHelper.SetAttributeValue("HoldWeekBackup", _holdWeekBackup, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("HoldMonthBackup", _holdMonthBackup, yNode, yDocument);
			
			CALNETEC.Common.XmlHelper.SetAttributeValue("EnsureBackupTime", _ensureBackupTime, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("EnsureBackupHours", _ensureBackupHours, yNode, yDocument);
			
			// TimeSpan.ToString gives the constant format. For example, 21 hours becomes
			// "21:00:00" and 26 hours becomes "1.02:00:00", and TimeSpan.Parse accepts both on the
			// read side.
			CALNETEC.Common.XmlHelper.SetAttributeValue("PlannedBackupTime", _plannedBackupTime.ToString() , yNode, yDocument);

			
			CALNETEC.Common.XmlHelper.SetAttributeValue("SimpleNumberBackup", _simpleNumberBackup, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("SimpleNumberBackupCount", _simpleNumberCount, yNode, yDocument);

			CALNETEC.Common.XmlHelper.SetAttributeValue("OverrideBackupTimeout", _overrideBackupTimeout, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupTimeOutStunden", _backupTimeOutStunden, yNode, yDocument);

			CALNETEC.Common.XmlHelper.SetAttributeValue("DbccCheckDBBeforeBackup", _dbccCheckDBBeforeBackup, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("BackupErrorIsCritical", _backupErrorIsCritical, yNode, yDocument);
		}

    

     #endregion
 }   
}
