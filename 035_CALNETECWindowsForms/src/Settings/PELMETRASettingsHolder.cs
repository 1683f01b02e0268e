/*
 * Keeps a named bag of settings values in memory and moves it to and from XML, optionally tied to
 * objects that register under a name. RegisterObject puts an object both into the value table and
 * into a name-to-object map. SaveSettings copies each registered object back into the table and
 * RestoreSettings pulls table values back into the map, each wrapped in Before/After events that
 * receive the live table. The nested table stores values by string key and writes one XML element
 * per key, choosing the encoding from the runtime type of the value already stored, so a key must
 * hold a default before its element can be read back. File and string I/O wrap the entries in a
 * Document/Contents element pair and log exceptions instead of throwing them, while small nested
 * wrappers convert Size, Point, Color and int, string and Guid arrays to attributes or child
 * elements.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Settings
	{
		/// <summary>
		/// Two tables cooperate: _htSettings holds every persisted value by name, while _htObjects
		/// holds only the objects added through RegisterObject. Save and restore walk _htObjects
		/// and sync each entry with the table entry of the same name, so a name present only in the
		/// table is written to and read from XML but never pushed into _htObjects. Scope and key
		/// path only identify the holder; nothing here uses them for persistence.
		/// </summary>
		[Serializable]
		public class PELMETRASettingsHolder : IXmlNodeSaveable
		{
			/// <summary>
			/// Defaults used by the parameterless constructor, which leaves scope UserWorkstation
			/// and an empty key path until SetInfoNodeScopeAndPath or the property setters change
			/// them.
			/// </summary>
			private PELMETRAInfoScopeType _scopeTyp                   = PELMETRAInfoScopeType.UserWorkstation;
			private String _objectKeyName                        = "";

			private String _displayNameHRI											 = "";
			private String _imageKeyName												 = "";

			/// <summary>
			/// _isDirty is set by SaveSettings and SetDirty and cleared by RestoreSettings and
			/// ResetDirty; all three flags can also be overwritten by ImportMetaInfoFrom.
			/// </summary>
			private bool _isDirty																 = false;
			private bool _isPersisted														 = false;
			private bool _isSettingsRestoredOnce								 = false;

			/// <summary>
			/// _htSettings is the only table serialized; _htObjects maps names registered through
			/// RegisterObject to their current object and is walked by SaveSettings and
			/// RestoreSettings.
			/// </summary>
			private PELMETRASettingsInfoHashTable _htSettings = new PELMETRASettingsInfoHashTable();
			private Hashtable _htObjects = new Hashtable();

			#region Some Events
			/// <summary>
			/// Shared handler shape for the four holder events below, also used by the table's
			/// SaveSettingsPerformed and RestoreSettingsPerformed events; the argument carries a
			/// table in Holder.
			/// </summary>
			public delegate void PELMETRASettingsInfoEventHandler(object sender, PELMETRASettingsInfoEventArgs e);
			public event PELMETRASettingsInfoEventHandler BeforeSaveSettings;
			public event PELMETRASettingsInfoEventHandler BeforeRestoreSettings;
			public event PELMETRASettingsInfoEventHandler AfterSaveSettings;
			public event PELMETRASettingsInfoEventHandler AfterRestoreSettings;
			#endregion
			/// <summary>
			/// Event payload wrapping a settings table; the parameterless constructor leaves Holder
			/// null, while the holder's raisers pass the live table, so handlers change the real
			/// settings rather than a copy.
			/// </summary>
			[Serializable]
			public class PELMETRASettingsInfoEventArgs : System.EventArgs
				{
					PELMETRASettingsInfoHashTable _holder;
					public PELMETRASettingsInfoEventArgs( PELMETRASettingsInfoHashTable yHolder )
					{
						_holder = yHolder;
					}
					public PELMETRASettingsInfoEventArgs() : this( null )
					{
					}
					public PELMETRASettingsInfoHashTable Holder
					{
						get
						{
							return this._holder;
						}
						set
						{
							this._holder = value;
						}
					}
				}

			/// <summary>
			/// Optional display name and image key default to empty strings; the key path is stored
			/// as given, with no check for null or empty.
			/// </summary>
			public PELMETRASettingsHolder( PELMETRAInfoScopeType yScopeTyp, String yObjectKeyPath, String yDisplayNameHRI = "", String yImageKeyName = "" )
			{
				this._scopeTyp              = yScopeTyp;
				this._objectKeyName         = yObjectKeyPath; 
				this._displayNameHRI				= yDisplayNameHRI;
				this._imageKeyName					= yImageKeyName;
			}

			public PELMETRASettingsHolder()
			{
			}
			/// <summary>
			/// Copies only the dirty, persisted and restored-once flags from another holder;
			/// settings, registered objects, scope, key path and event handlers stay as they are.
			/// </summary>
			internal void ImportMetaInfoFrom( PELMETRASettingsHolder yOther ) 
			{
				this._isDirty = yOther._isDirty;
				this._isPersisted = yOther._isPersisted;
				this._isSettingsRestoredOnce = yOther._isSettingsRestoredOnce;
			}

			/// <summary>
			/// Becomes true only through RestoreSettings or ImportMetaInfoFrom; HTSettingsEnsured
			/// checks it before asking the persister to read.
			/// </summary>
			public bool IsSettingsRestoredOnce
			{
				get
				{
					return this._isSettingsRestoredOnce;
				}
				private set
				{
					this._isSettingsRestoredOnce = value;
				}
			}
			/// <summary>
			/// Fills the settings from the persister once, on first access, but only while nothing
			/// has been restored yet. In this class PersisterJIT is null, so the read happens only
			/// in subclasses that override OnPELMETRACreatePersisterHolderObject.
			/// </summary>
			public PELMETRASettingsInfoHashTable HTSettingsEnsured
			{
				get
				{
					// If Keep-In-Memory is NOT supported for this data,
					// we try to ensure, that the Settings are electrified only ones ( when the are jit-needed the first time )
					if ( this.IsSettingsRestoredOnce == false )
					{
						// This getter never sets IsSettingsRestoredOnce, so the persister is read
						// again on each access until that flag is set elsewhere, by
						// RestoreSettings or ImportMetaInfoFrom.
						if ( this.PersisterJIT != null )
						{
							this.PersisterJIT.ReadFromSettingsStore();
							var loSettings = this.PersisterJIT.PELMETRASettings;
						}						
					}					
					return this.HTSettings;
				}
			}
			/// <summary>
			/// Cached persister; a null from the factory is not cached, so
			/// OnPELMETRACreatePersisterHolderObject runs again on every access of PersisterJIT.
			/// </summary>
			private PELMETRASettingsHolderObject _persisterJIT;
			public PELMETRASettingsHolderObject PersisterJIT
			{
				get
				{
					if ( this._persisterJIT == null )
					{
						this._persisterJIT =  OnPELMETRACreatePersisterHolderObject();
					}
					return this._persisterJIT;
				}
			}

			/// <summary>
			/// Factory hook for PersisterJIT; the base returns null, which makes HTSettingsEnsured
			/// a plain pass-through to HTSettings.
			/// </summary>
			protected virtual PELMETRASettingsHolderObject OnPELMETRACreatePersisterHolderObject()
			{
				return null;
			}

			public String DisplayNameHRI 
			{
				get 
				{
					return this._displayNameHRI;
				}
				protected internal set
				{
					this._displayNameHRI = value;
				}
			}
			public String ImageKeyName
			{
				get 
				{
					return this._imageKeyName;
				}
				protected internal set
				{
					this._imageKeyName = value;
				}
			}
			public PELMETRAInfoScopeType ScopeTyp
			{
				get 
				{
					return this._scopeTyp;
				}
				protected internal set
				{
					this._scopeTyp = value;
				}
			}
			public String ObjectKeyName
			{
				get 
				{
					return this._objectKeyName;
				}
				protected internal set
				{
					this._objectKeyName = value;
				}
			}
			/// <summary>
			/// Changes the identity only; values already in HTSettings and registered objects are
			/// kept.
			/// </summary>
			public void SetInfoNodeScopeAndPath( PELMETRAInfoScopeType yScopeTyp, String yObjectKeyPath )
			{
				this._scopeTyp              = yScopeTyp;
				this._objectKeyName         = yObjectKeyPath; 		
			}
			/// <summary>
			/// Joins the enum name and the key path with one space, e.g. scope UserWorkstation and
			/// path "Main" give "UserWorkstation Main".
			/// </summary>
			public string GetInfoNodeScopeAndPath()
			{
				return String.Format("{0} {1}", this._scopeTyp.ToString(), this._objectKeyName );
			}

			/// <summary>
			/// A BeforeSaveSettings handler gets the live table; its changes to names not
			/// registered through RegisterObject survive, while registered names are overwritten by
			/// the copy loop in SaveSettings that follows.
			/// </summary>
			public virtual void OnBeforeSaveSettings()
				{
					if ( this.BeforeSaveSettings != null )
					{
						this.BeforeSaveSettings( this, new PELMETRASettingsInfoEventArgs( this.HTSettings ) );
					}
				}
			/// <summary>
			/// Raised before RestoreObjectSettings runs, so a handler that fills HTSettings here
			/// decides what the registered objects receive.
			/// </summary>
			public virtual void OnBeforeRestoreSettings()
			{
				if ( this.BeforeRestoreSettings != null )
				{
					this.BeforeRestoreSettings( this, new PELMETRASettingsInfoEventArgs( this.HTSettings ) );
				}
			}

			public virtual void OnSaveSettings()
				{
				}
			public virtual void OnRestoreSettings()
				{
				}
			public virtual void OnAfterRestoreSettings()
				{
					if ( this.AfterRestoreSettings != null )
					{
						this.AfterRestoreSettings( this, new PELMETRASettingsInfoEventArgs( this.HTSettings ) );
					}
				}
			public virtual void OnAfterSaveSettings()
				{
					if ( this.AfterSaveSettings != null )
					{
						this.AfterSaveSettings( this, new PELMETRASettingsInfoEventArgs( this.HTSettings ) );
					}
				}
		
			#region Settings
			
			/// <summary>
			/// Returns the same table instance for the holder's lifetime; there is no setter, so
			/// callers fill it through SetValue, RegisterValue or ReadFromXmlNode.
			/// </summary>
			public PELMETRASettingsInfoHashTable HTSettings 
				{
					get 
					{
						return this._htSettings;
					}
				}
			/// <summary>
			/// Nothing is written to XML here: the method only syncs registered objects into the
			/// table between the two events, and WriteToXmlNode or the table's file methods do the
			/// actual writing.
			/// </summary>
			public void SaveSettings()
			{
				this.OnBeforeSaveSettings();
				// We must clone the Keys due ot possibly run-time-changes within callback-plugin-functions...
				foreach ( String name in new ArrayList( this._htObjects.Keys ) ) 
				{
					// Objects registered during this loop are not visited until the next call,
					// since the loop runs over the copied key list.
					this.SaveObjectSettings(name);
				}
				this._isDirty = true;
				this.OnAfterSaveSettings();
			}
			/// <summary>
			/// Mirrors SaveSettings in the other direction; the table should already hold loaded
			/// values, e.g. from ReadFromXmlNode, because this method reads nothing from XML
			/// itself.
			/// </summary>
			public void RestoreSettings()
			{
				this.OnBeforeRestoreSettings();
				// We must clone the Keys due ot possibly run-time-changes within callback-plugin-functions...
				foreach ( String name in new ArrayList( this._htObjects.Keys ) ) 
				{
					this.RestoreObjectSettings(name);
				}
				// Setting this flag is what stops HTSettingsEnsured from asking the persister to
				// read again.
				this.IsSettingsRestoredOnce = true;
				this._isDirty = false;
				this.OnAfterRestoreSettings();
			}
			/// <summary>
			/// Internal access to the dirty flag for other types in this assembly.
			/// </summary>
			internal bool GetDirty()
			{
				return this._isDirty;
			}
			internal void SetDirty()
			{
				this._isDirty = true;
			}
			internal void ResetDirty()
			{
				this._isDirty = false;
			}
			/// <summary>
			/// Plain flag; this class changes it only here and in ImportMetaInfoFrom.
			/// </summary>
			public bool IsPersisted
			{
				get
				{
					return this._isPersisted;
				}
				set
				{
					this._isPersisted = value;
				}
			}
			#endregion
			#region HashTable for Named Object Persistenxe
			/// <summary>
			/// Registers under yName in both tables; a second call with the same name replaces the
			/// earlier entry in each. The instance itself goes into the table, so IXmlNodeSaveable
			/// objects are later written and read in place.
			/// </summary>
			public void RegisterObject(String yName, IXmlNodeSaveable yObject)
			{
				this.HTSettings.SetValue( yName, yObject );
				this._htObjects[yName] = yObject;
			}
			public void SaveObjectSettings(String yName)
			{
				// Names never registered through RegisterObject are ignored silently.
				if ( this._htObjects.ContainsKey(yName) )
				{
					Object loObject = this._htObjects[yName];; 
					// Puts the registered reference back in case the table entry was replaced
					// since registration; the monitored object's own SaveSettings runs afterwards,
					// with the table already updated.
					this.HTSettings.SetValue( yName, loObject );

					IE2KMonitoredSettingsObject loMonitored = loObject as IE2KMonitoredSettingsObject;
					if ( loMonitored != null ) 
					{
						loMonitored.SaveSettings();
					}
				}
			}
			public void RestoreObjectSettings(String yName)
			{
				if ( this._htObjects.ContainsKey(yName) )
				{
					Object loObject = this._htObjects[yName];
					// GetValue matches the exact runtime type of the registered object, so the map
					// receives the table value when its type is identical and null otherwise.
					// RestoreSettings below is called on the previously registered object, not on
					// the value just stored.
					this._htObjects[yName] = this.HTSettings.GetValue( yName , loObject.GetType()  );

					IE2KMonitoredSettingsObject loMonitored = loObject as IE2KMonitoredSettingsObject;
					if ( loMonitored != null ) 
					{
						loMonitored.RestoreSettings();
					}
				}
			}
			#endregion
			#region Implements IXmlNodeSaveable
			/// <summary>
			/// Both interface members delegate to the table, so embedding this holder in a larger
			/// XML tree stores only the values, not scope, key path or flags.
			/// </summary>
			public void ReadFromXmlNode(XmlNode yNode)
			{
				this.HTSettings.ReadFromXmlNode(yNode);
			}
			public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument )
			{
				this.HTSettings.WriteToXmlNode(yNode, yDocument);
			}
			#endregion
			/// <summary>
			/// String-keyed value table over a Hashtable. Values may be any object; the XML methods
			/// recognise IXmlNodeSaveable, Size, Point, Color, Guid, int, string and Guid arrays
			/// and a set of primitive types, and the typed getters fall back to a caller default
			/// when the key is missing or the stored type differs.
			/// </summary>
			[Serializable]
			public sealed class PELMETRASettingsInfoHashTable : IXmlNodeSaveable
			{
				#region Some Events
				public event PELMETRASettingsInfoEventHandler SaveSettingsPerformed;
				private void OnSaveSettingsPerformed()
				{
					if ( this.SaveSettingsPerformed != null )
					{
						this.SaveSettingsPerformed( this, new PELMETRASettingsInfoEventArgs( this ) );
					}
				}
				public event PELMETRASettingsInfoEventHandler RestoreSettingsPerformed;
				private void OnRestoreSettingsPerformed()
				{
					if ( this.RestoreSettingsPerformed != null )
					{
						this.RestoreSettingsPerformed( this, new PELMETRASettingsInfoEventArgs( this ) );
					}
				}
				
				public event System.EventHandler BeforeWriteToInfoStore;
				private void OnBeforeWriteToInfoStore()
				{
					if ( this.BeforeWriteToInfoStore != null )
					{
						this.BeforeWriteToInfoStore( this, System.EventArgs.Empty );
					}
				}
				public event System.EventHandler BeforeReadFromInfoStore;
				private void OnBeforeReadFromInfoStore()
				{
					if ( this.BeforeReadFromInfoStore != null )
					{
						this.BeforeReadFromInfoStore( this, System.EventArgs.Empty );
					}
				}

				public event System.EventHandler AfterWriteToInfoStore;
				private void OnAfterWriteToInfoStore()
				{
					if ( this.AfterWriteToInfoStore != null )
					{
						this.AfterWriteToInfoStore( this, System.EventArgs.Empty );
					}
				}
				public event System.EventHandler AfterReadFromInfoStore;
				private void OnAfterReadFromInfoStore()
				{
					if ( this.AfterReadFromInfoStore != null )
					{
						this.AfterReadFromInfoStore( this, System.EventArgs.Empty );
					}
				}
				#endregion
				/// <summary>
				/// Every write path here takes a String key; Names relies on this by casting each
				/// key to String.
				/// </summary>
				private Hashtable _htValues			= new Hashtable();
				public PELMETRASettingsInfoHashTable()
				{
				}
				public bool ContainsKey( String yName ) 
				{
					return this._htValues.ContainsKey( yName );
				}
				/// <summary>
				/// Names, Values and NameObjectPairs return snapshot arrays in Hashtable
				/// enumeration order, which is not insertion order; later changes to the table do
				/// not alter a returned array.
				/// </summary>
				public String[] Names 
				{
					get 
					{
						ArrayList loNames = new ArrayList();
						foreach ( String lsName in this._htValues.Keys )
						{
							loNames.Add( lsName );
						}
						return loNames.ToArray(typeof(String)) as String[];
					}
				}
				public Object[] Values
				{
					get 
					{
						ArrayList loValues = new ArrayList();
						foreach ( Object lsname in this._htValues.Values )
						{
							loValues.Add( lsname );
						}
						return loValues.ToArray(typeof(Object)) as Object[];
					}
				}
				/// <summary>
				/// The values in the pairs are the stored references, so mutable objects are shared
				/// with the table.
				/// </summary>
				public PELMETRANameObjectPair[] NameObjectPairs
				{
					get
					{
						var loList = new System.Collections.Generic.List<PELMETRANameObjectPair>();
						foreach ( String lsString in this._htValues.Keys )
						{
							loList.Add( new PELMETRANameObjectPair( lsString, this._htValues[lsString] ));
						}
						return loList.ToArray();
					}
				}
				/// <summary>
				/// Missing keys read as null, as with Hashtable; setting stores without any type
				/// check, the same as SetValue.
				/// </summary>
				public Object this [ String yName ]
				{
					get 
					{
						return this._htValues[yName];
					}
					set
					{
						this._htValues[yName] = value;
					}
				}
				// Integers
				public int[] GetIntegerArray( String yName )
				{
					// Returns a fresh copy built through ArrayList, so changing the result does
					// not touch the stored array. A missing key or a value that is not exactly
					// int[] yields an empty array, e.g. stored {3, 5} gives a new {3, 5}, stored
					// long[] gives {}.
					ArrayList loList     = new ArrayList();
					Object loValue       = this.GetValue( yName, typeof(int[]) );
					if ( loValue  != null )
					{
						loList.AddRange((int[])loValue);
					}
					return loList.ToArray(typeof(int)) as int[];
				}
				/// <summary>
				/// Stores the caller's array itself, so later edits to that array show up in the
				/// table.
				/// </summary>
				public void SetIntegerArray( String yName, int[] yIntArray )
				{
					this.SetValue( yName, yIntArray );
				}
				// Guids
				public Guid[] GetGuidArray( String yName )
				{
					// Same copy-and-empty-fallback as GetIntegerArray, for Guid[].
					ArrayList loList     = new ArrayList();
					Object loValue       = this.GetValue( yName, typeof(Guid[]) );
					if ( loValue  != null )
					{
						loList.AddRange((Guid[])loValue);
					}
					return loList.ToArray(typeof(Guid)) as Guid[];
				}
				public void SetGuidArray( String yName, Guid[] yGuidArray )
				{
					this.SetValue( yName, yGuidArray );
				}
				// Strings
				public String[] GetStringArray( String yName )
				{
					// Same copy-and-empty-fallback as GetIntegerArray; null elements are copied as
					// null.
					ArrayList loList     = new ArrayList();
					Object loValue       = this.GetValue( yName, typeof(String[]) );
					if ( loValue  != null )
					{
						loList.AddRange((String[])loValue);
					}
					return loList.ToArray(typeof(String)) as String[];
				}
				public void SetStringArray( String yName, String[] yStringArray )
				{
					this.SetValue( yName, yStringArray );
				}
				// Color
				public Color GetColor( String yName, Color yDefaultValue )
				{
					// An exact type match is required: a stored value whose runtime type is not
					// exactly Color, or a null, gives yDefaultValue.
					Color loColor       = yDefaultValue;
					Object loValue      = this.GetValue( yName,  typeof(Color) );
					if ( loValue  != null )
					{
						loColor   = (Color)loValue;
					}
					return loColor;	
				}
				public void SetColor( String yName, Color yColor )
				{
					this.SetValue( yName, yColor );
				}
				// Size
				public Size GetSize( String yName, Size yDefaultValue )
				{
					Size loSize         = yDefaultValue;
					Object loValue      = this.GetValue( yName,  typeof(Size) );
					if ( loValue  != null )
					{
						loSize    = (Size)loValue;
					}
					return loSize;	
				}
				public void SetSize( String yName, Size ySize )
				{
					this.SetValue( yName, ySize );
				}
				// Point
				public Point GetPoint( String yName, Point yDefaultValue )
				{
					Point loPoint       = yDefaultValue;
					Object loValue      = this.GetValue( yName,  typeof(Point) );
					if ( loValue  != null )
					{
						loPoint   = (Point)loValue;
					}
					return loPoint;	
				}
				public void SetPoint( String yName, Point yPoint )
				{
					this.SetValue( yName, yPoint );
				}
				// Integers
				public int GetInteger( String yName, int yDefaultValue )
				{
					// Because the match is exact, a boxed Int64 or Int16 under this name returns
					// yDefaultValue, e.g. stored 5L gives the default, not 5.
					int liInteger        = yDefaultValue;
					Object loValue       = this.GetValue( yName,  typeof(int) );
					if ( loValue  != null )
					{
						liInteger = (int)loValue;
					}
					return liInteger;	
				}
				public void SetInteger( String yName, int yValue )
				{
					this.SetValue( yName, yValue );
				}
				// DateTime
				public DateTime GetDateTime( String yName, DateTime yDefaultValue )
				{
					DateTime loDateTime  = yDefaultValue;
					Object loValue       = this.GetValue( yName,  typeof(DateTime) );
					if ( loValue  != null )
					{
						loDateTime = (DateTime)loValue;
					}
					return loDateTime;	
				}
				public void SetDateTime( String yName, DateTime yValue )
				{
					this.SetValue( yName, yValue );
				}
				// Strings
				public String GetString( String yName, String yDefaultValue )
				{
					// A stored null and a missing key both give yDefaultValue, so null cannot be
					// read back as distinct from absence.
					String lsString      = yDefaultValue;
					Object loValue       = this.GetValue( yName,  typeof(String) );
					if ( loValue  != null )
					{
						lsString = (String)loValue;
					}
					return lsString;	
				}
				public void SetString( String yName, String yValue )
				{
					this.SetValue( yName, yValue );
				}
				// Booleans
				public Boolean GetBoolean( String yName, Boolean yDefaultValue )
				{
					Boolean lbBoolean    = yDefaultValue;
					Object loValue       = this.GetValue( yName,  typeof(Boolean) );
					if ( loValue  != null )
					{
						lbBoolean = (Boolean)loValue;
					}
					return lbBoolean;	
				}
				public void SetBoolean( String yName, Boolean yValue )
				{
					this.SetValue( yName, yValue );
				}
				// GUIDs
				public Guid GetGuid( String yName, Guid yDefaultValue )
				{
					Guid loGuid    = yDefaultValue;
					Object loValue       = this.GetValue( yName,  typeof(Guid) );
					if ( loValue  != null )
					{
						loGuid = (Guid)loValue;
					}
					return loGuid;	
				}
				public void SetGuid( String yName, Guid yValue )
				{
					this.SetValue( yName, yValue );
				}
				// Generics
				public T GetValue<T>( String yName, T yDefault )
				{
					// Unlike GetValue(String, Type), this uses an is test, so derived types and
					// implemented interfaces match; e.g. a stored string is returned by
					// GetValue<Object> but not by GetValue(name, typeof(Object)). A stored null
					// never passes the test and yields yDefault.
					Object loValue = this._htValues[yName];
					if ( loValue is T )
					{
						return (T)loValue;
					}
					return yDefault;
				}
				public Object GetValue( String yName, Type yType )
				{
					// Compares the exact runtime type, not assignability; a mismatch returns null
					// just as a missing key does.
					Object loValue = this._htValues[yName];
					if ( loValue != null )
					{
						if ( loValue.GetType() != yType )
						{
							loValue = null; 
						}
					}
					return loValue;
				}
				public void SetValue( String yName, Object yValue )
				{
					this._htValues[yName] = yValue;
				}
				/// <summary>
				/// Same effect as SetValue, overwriting any earlier value; the value passed in also
				/// fixes the type ReadFromXmlNode later parses the element as.
				/// </summary>
				public void RegisterValue( String yName, Object yDefaultValue )
				{
					this._htValues[yName] = yDefaultValue;
				}
				// Persistence
				public void ReadFromXmlNode(XmlNode yNode)
				{
					// Reading is driven by the values already in the table: each child element is
					// matched to the entry whose key equals the element name, and that entry's
					// runtime type picks the parser and supplies the fallback. Elements with no
					// matching entry, or whose entry is null, are skipped, so keys must hold a
					// non-null default before reading.
					foreach ( XmlNode loNode in yNode )
					{
						String       lsName      = loNode.Name;
						Object       loObjectVal = this._htValues[lsName];
						if ( loObjectVal is IXmlNodeSaveable )
						{
							// Full Ducktyping for Nodecontent
							((IXmlNodeSaveable)loObjectVal).ReadFromXmlNode(loNode);
						}
						else if ( loObjectVal is Size )
						{
							// Size
							SizeXMLNodeSaveable loholderVal = new SizeXMLNodeSaveable((Size)loObjectVal);
							// Starting from the stored Size means attributes missing from the
							// element keep their old value; the rebuilt struct is stored back
							// because Size is a value type.
							loholderVal.ReadFromXmlNode( loNode );
							this._htValues[lsName] = loholderVal.Size;
						}
						else if ( loObjectVal is Point )
						{
							// Point
							PointXMLNodeSaveable loholderVal = new PointXMLNodeSaveable((Point)loObjectVal);
							loholderVal.ReadFromXmlNode( loNode );
							this._htValues[lsName] = loholderVal.Point;
						}
						else if ( loObjectVal is Color )
						{
							// Color
							ColorXMLNodeSaveable loholderVal = new ColorXMLNodeSaveable((Color)loObjectVal);
							loholderVal.ReadFromXmlNode( loNode );
							this._htValues[lsName] = loholderVal.Color;
						}
						else if ( loObjectVal is Guid )
						{
							// Guid
							loObjectVal = XmlHelper.GetNodeContent(loNode, (Guid)loObjectVal );
							// GetNodeContent receives the current Guid as its fallback, the same
							// pattern the primitive cases below use.
							this._htValues[lsName] = loObjectVal;
						}
						else if ( loObjectVal != null )
						{
							// Arrays are told apart by full type name; other array types fall
							// through to the TypeCode switch, where they match no case and keep
							// their value.
							switch ( loObjectVal.GetType().FullName )
							{
								case "System.Int32[]" : // Int-Array
									IntegerArrayXMLSaveable loIntArrayVal = new IntegerArrayXMLSaveable((Int32[])loObjectVal);
									loIntArrayVal.ReadFromXmlNode( loNode );
									this._htValues[lsName] = loIntArrayVal.Integers;
									break;
								case "System.String[]" : // String-Array
									StringArrayXMLSaveable loStringArrayVal = new StringArrayXMLSaveable((String[])loObjectVal);
									loStringArrayVal.ReadFromXmlNode( loNode );
									this._htValues[lsName] = loStringArrayVal.Strings;
									break;
								case "System.Guid[]" : // Guid-Array
									GuidArrayXMLSaveable loGuidArrayVal = new GuidArrayXMLSaveable((Guid[])loObjectVal);
									loGuidArrayVal.ReadFromXmlNode( loNode );
									this._htValues[lsName] = loGuidArrayVal.Guids;
									break;
								default : // next Serialzable Types						
									// Only the listed type codes are parsed; others such as
									// Double, Single, Byte or Char keep the value already stored,
									// which is then written back unchanged.
									switch ( Type.GetTypeCode( loObjectVal.GetType() ) )
									{
										case TypeCode.Boolean  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (Boolean)loObjectVal); 		break;
										case TypeCode.Int16  			: loObjectVal = XmlHelper.GetNodeContent(loNode, (Int16)loObjectVal); 		break;
										case TypeCode.Int32  			: loObjectVal = XmlHelper.GetNodeContent(loNode, (Int32)loObjectVal); 		break;
										case TypeCode.Int64  			: loObjectVal = XmlHelper.GetNodeContent(loNode, (Int64)loObjectVal); 		break;
										case TypeCode.UInt16  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (UInt16)loObjectVal); 		break;
										case TypeCode.UInt32  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (UInt32)loObjectVal); 		break;
										case TypeCode.UInt64  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (UInt64)loObjectVal); 		break;
										case TypeCode.Decimal  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (Decimal)loObjectVal); 	break;
										case TypeCode.DateTime  	: loObjectVal = XmlHelper.GetNodeContent(loNode, (DateTime)loObjectVal); 	break;
										case TypeCode.String  		: loObjectVal = XmlHelper.GetNodeContent(loNode, (String)loObjectVal); 		break;
									} 
									this._htValues[lsName] = loObjectVal;
									break;
							}
						}
					}
				}
				/// <summary>
				/// Iterates a snapshot of Names, so each key becomes one sub-element of yNode named
				/// after it, and ReadFromXmlNode relies on that name to find the entry again. Null
				/// entries write nothing, and IXmlNodeSaveable values write their own content
				/// through WriteToSubNode.
				/// </summary>
				public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
				{
					foreach ( String lsName in this.Names )
					{
						Object       loObjectVal = this._htValues[lsName];
						if ( loObjectVal is IXmlNodeSaveable )
						{
							// Full Ducktyping for Nodecontent
							XmlHelper.WriteToSubNode((IXmlNodeSaveable)loObjectVal ,lsName, yNode, yDocument);
						}
						else if ( loObjectVal is Size )
						{
							// Size
							SizeXMLNodeSaveable loholderVal 	= new SizeXMLNodeSaveable((Size)loObjectVal);
							// Size, Point and Color go through wrappers that write attributes onto
							// the sub-element.
							XmlNode  loSubNode 								= XmlHelper.EnsureSubNode( lsName, yNode, yDocument );
							loholderVal.WriteToXmlNode( loSubNode , yDocument );
						}
						else if ( loObjectVal is Point )
						{
							// Point
							PointXMLNodeSaveable loholderVal =  new PointXMLNodeSaveable((Point)loObjectVal);
							XmlNode  loSubNode = XmlHelper.EnsureSubNode( lsName, yNode, yDocument );
							loholderVal.WriteToXmlNode( loSubNode , yDocument );
						}
						else if ( loObjectVal is Color )
						{
							// Color
							ColorXMLNodeSaveable loholderVal =  new ColorXMLNodeSaveable((Color)loObjectVal);
							XmlNode  loSubNode = XmlHelper.EnsureSubNode( lsName, yNode, yDocument );
							loholderVal.WriteToXmlNode( loSubNode , yDocument );
						}
						else if ( loObjectVal is Guid )
						{
							XmlNode  loSubNode = XmlHelper.EnsureSubNode( lsName, yNode, yDocument );
							XmlHelper.SetNodeContent( (Guid)loObjectVal , loSubNode, yDocument );
						}
						else if ( loObjectVal != null )
						{
							// Created before the switch, so a value whose type matches no case
							// below still leaves an empty element behind.
							XmlNode loSubNode = XmlHelper.EnsureSubNode( lsName, yNode, yDocument );
							switch ( loObjectVal.GetType().FullName )
							{
								case "System.Int32[]" : // Int-Array
									IntegerArrayXMLSaveable loIntArrayVal = new IntegerArrayXMLSaveable((Int32[])loObjectVal);
									XmlNode loNode1 = XmlHelper.GetSubNode( lsName, yNode );
									loIntArrayVal.WriteToXmlNode( loNode1 , yDocument );
									break;
								case "System.String[]" : // String-Array
									StringArrayXMLSaveable loStringArrayVal = new StringArrayXMLSaveable((String[])loObjectVal);
									XmlNode loNode2 = XmlHelper.GetSubNode( lsName, yNode );
									loStringArrayVal.WriteToXmlNode( loNode2 , yDocument );
									break;
								case "System.Guid[]" : // Guid-Array
									GuidArrayXMLSaveable loGuidArrayVal = new GuidArrayXMLSaveable((Guid[])loObjectVal);
									XmlNode loNode3 = XmlHelper.GetSubNode( lsName, yNode );
									loGuidArrayVal.WriteToXmlNode( loNode3 , yDocument );
									break;
								default : // next Serialzable Types						
									// Same list of type codes as ReadFromXmlNode; an unlisted type
									// such as Double leaves its element empty, and on reading back
									// the stored value stays unchanged.
									switch ( Type.GetTypeCode( loObjectVal.GetType() ) )
									{
										case TypeCode.Boolean  		: XmlHelper.SetNodeContent((Boolean)loObjectVal, loSubNode, yDocument); 		break;
										case TypeCode.Int16  			: XmlHelper.SetNodeContent((Int16)loObjectVal, loSubNode, yDocument); 			break;
										case TypeCode.Int32  			: XmlHelper.SetNodeContent((Int32)loObjectVal, loSubNode, yDocument); 			break;
										case TypeCode.Int64  			: XmlHelper.SetNodeContent((Int64)loObjectVal, loSubNode, yDocument); 			break;
										case TypeCode.UInt16  		: XmlHelper.SetNodeContent((UInt16)loObjectVal, loSubNode, yDocument); 		break;
										case TypeCode.UInt32  		: XmlHelper.SetNodeContent((UInt32)loObjectVal, loSubNode, yDocument); 		break;
										case TypeCode.UInt64  		: XmlHelper.SetNodeContent((UInt64)loObjectVal, loSubNode, yDocument); 		break;
										case TypeCode.Decimal  		: XmlHelper.SetNodeContent((Decimal)loObjectVal, loSubNode, yDocument); 		break;
										case TypeCode.DateTime  	: XmlHelper.SetNodeContent((DateTime)loObjectVal, true , loSubNode, yDocument); 		break;
										case TypeCode.String  		: XmlHelper.SetNodeContent((String)loObjectVal, loSubNode, yDocument); 		break;
									}  
									break;
							}
						}
					}
				}
				public bool WriteToXMLFile(String yFileName)
				{
					// Returns true only when the document string parsed and saved and the listener
					// holds no caught exception. If WriteToXMLDocumentString failed, it returned
					// an empty string, LoadXml then throws, and the result is false.
					Boolean lbResult = false;

					ExceptionListener            loListener       = new ExceptionListener("WriteToXMLFile");
					String                       loXMLString      = this.WriteToXMLDocumentString( loListener );

					XmlDocument                  loDocument       = new XmlDocument();
					try
					{
					 loDocument.LoadXml(loXMLString);
					 loDocument.Save(yFileName);
					 lbResult = true;
					}
					catch (Exception ex) 
					{
						loListener.AddExceptionInfo( new ExceptionInfo(ex));
					}
					if ( loListener.HasCatchedExceptions )
					{
						lbResult = false;
						DebugLogE.WriteLine("Fehler: Bei Speichern der Settings nach {0}!\r\n{1}", yFileName, loListener );
					}
					return lbResult;
				}
				/// <summary>
				/// Convenience overload that discards the document text.
				/// </summary>
				public bool ReadFromXMLFile( String yFileName )
				{
					String lsXMLData;
					return this.ReadFromXMLFile( yFileName, out lsXMLData );
				}
				public bool ReadFromXMLFile( String yFileName, out String yXMLString )
				{
					// yXMLString stays empty unless the file loaded; once loaded it holds the
					// whole document text, even if reading the entries fails afterwards.
					Boolean lbResult = false;
					ExceptionListener            loListener       = new ExceptionListener("ReadFromXMLFile");
					yXMLString      = "";

					XmlDocument                  loDocument       = new XmlDocument();
					// Clearing XmlResolver keeps the load from fetching external DTDs or entities.
					loDocument.XmlResolver = null;
					try
					{
						loDocument.Load(yFileName);
						yXMLString = XmlHelper.GetString( loDocument, true );
						this.ReadFromXMLDocument( loDocument , loListener);
						lbResult = true;
					}
					catch (Exception ex) 
					{
						loListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					if ( loListener.HasCatchedExceptions )
					{
						lbResult = false;
						DebugLogE.WriteLine("Fehler: Bei Lesen der Settings aus {0}!\r\n{1}", yFileName, loListener );
					}
					return lbResult;
				}
				
				public String WriteToXMLDocumentString( CALNETEC.Common.Exceptions.ExceptionListener yListener )
				{
					// Failures are logged under a sub-listener and an empty string is returned, so
					// callers see "" rather than an exception.
					ExceptionListener            loListener       = yListener.NewSubListener("WriteToXMLDocumentString");
					String                       lsResult         = "";	
					#region Save NOW ...
					try
					{
						XmlDocument                  loDokument       = new XmlDocument();
						// Fixed Document/Contents envelope; both read methods look for the same
						// two names, and entries are written directly under Contents.
						XmlNode                      loDocNode        = loDokument.CreateElement("Document");  // Existiert bereit "Document"?
						loDokument.AppendChild(loDocNode);

						XmlNode                      loContentsNode   =  loDokument.CreateElement("Contents");
						loDocNode.AppendChild(loContentsNode);

						this.WriteToXmlNode(loContentsNode ,loDokument);

						lsResult = XmlHelper.GetString( loDokument, true );
					}
					catch (Exception ex) 
					{
						loListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					if ( loListener.HasCatchedExceptions )
					{
						DebugLogE.WriteLine("Fehler: Bei Lesen der Schreiben in den Dokumentstring!\r\n{0}", loListener );
					}
					#endregion
					return lsResult;
				}
				/// <summary>
				/// Parses the string with external resolution off, then reads entries from
				/// Document/Contents; any failure, including a malformed string or a missing
				/// envelope, is caught and logged, and entries read before the failure keep their
				/// new values.
				/// </summary>
				public void ReadFromXMLDocumentString( String yDokumentString, CALNETEC.Common.Exceptions.ExceptionListener yListener )
				{
					ExceptionListener            loListener       = yListener.NewSubListener("ReadFromXMLDocumentString");
					#region Save NOW ...
					try
					{
						XmlDocument                  loDokument       = new XmlDocument();
						loDokument.XmlResolver = null;
						loDokument.LoadXml( yDokumentString );
						XmlNode                      loDocNode        = XmlHelper.GetSubNode("Document", loDokument );    
						XmlNode                      loContentsNode   = XmlHelper.GetSubNode("Contents", loDocNode );    
						this.ReadFromXmlNode(loContentsNode);
					}
					catch (Exception ex) 
					{
						loListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					if ( loListener.HasCatchedExceptions )
					{
						DebugLogE.WriteLine("Fehler: Bei Lesen der Settings aus Dokumentstring!\r\n{0}", loListener );
					}
					#endregion
				}
				/// <summary>
				/// Same as ReadFromXMLDocumentString for an already parsed document;
				/// ReadFromXMLFile uses it.
				/// </summary>
				public void ReadFromXMLDocument(XmlDocument yDokument, CALNETEC.Common.Exceptions.ExceptionListener yListener)
				{
					ExceptionListener            loListener       = yListener.NewSubListener("ReadFromXMLDocument");
					#region Save NOW ...
					try
					{
						XmlNode                      loDocNode        = XmlHelper.GetSubNode("Document", yDokument );    
						XmlNode                      loContentsNode   = XmlHelper.GetSubNode("Contents", loDocNode );    
						this.ReadFromXmlNode(loContentsNode);
					}
					catch (Exception ex) 
					{
						loListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					if ( loListener.HasCatchedExceptions )
					{
						DebugLogE.WriteLine("Fehler: Bei Lesen der Settings aus Dokument!\r\n{0}", loListener );
					}
					#endregion
				}
				/************************************************************************************
				 * Nested class for Size  Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class SizeXMLNodeSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Lets the table persist a Size as Height and Width attributes; the
					/// constructor value is the fallback for attributes missing on read.
					/// </summary>
					private Size _size = Size.Empty;
					public Size Size {
					 get {
						return _size;
					 }
					}
					public SizeXMLNodeSaveable(Size ySize)
					{
						this._size = ySize;
					}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
					{
						// Example: holding 100x50 and reading a node with only Width="200" yields
						// a width of 200 and a height of 50.
						this._size.Height       = XmlHelper.GetAttributeValue( "Height", this._size.Height, yNode);
						this._size.Width        = XmlHelper.GetAttributeValue( "Width" , this._size.Width, yNode);
					}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
					{
						XmlHelper.SetAttributeValue("Height", this._size.Height, yNode, yDocument);
						XmlHelper.SetAttributeValue("Width", this._size.Width, yNode, yDocument);
					}
					#endregion
				}
				/************************************************************************************
				 * Nested class for Point  Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class PointXMLNodeSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Lets the table persist a Point as X and Y attributes, with the constructor
					/// value as the fallback for missing attributes.
					/// </summary>
					private Point _point = Point.Empty;
					public Point Point {
					 get {
						return _point;
					 }
					}
					public PointXMLNodeSaveable(Point yPoint)
					{
						this._point = yPoint;
					}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
					{
						this._point.X       = XmlHelper.GetAttributeValue( "X", this._point.X, yNode);
						this._point.Y        = XmlHelper.GetAttributeValue( "Y" , this._point.Y, yNode);
					}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
					{
						XmlHelper.SetAttributeValue("X", this._point.X, yNode, yDocument);
						XmlHelper.SetAttributeValue("Y", this._point.Y, yNode, yDocument);
					}
					#endregion
				}
				/************************************************************************************
				 * Nested class for Color  Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class ColorXMLNodeSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Lets the table persist a Color either by name or as four channel attributes.
					/// </summary>
					private Color _color = Color.Empty;
					public Color Color {
						get {
							return _color;
						}
					}
					public ColorXMLNodeSaveable( Color yColor )
					{
						this._color = yColor;
					}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
					{
						// A non-empty Name attribute wins over any A, R, G or B attributes on the
						// same element.
						String lsNamedColor = XmlHelper.GetAttributeValue("Name", "", yNode); // get the Named Color from the NameAttribute
						if ( lsNamedColor != "" )
						{
							this._color = Color.FromName(lsNamedColor); // Bei NamedColors nur den Attributwert prüfen und zurückliefern ( da ARGB schlicht 0 ist)
						}
						else
						{
							// Each channel falls back to the current color's channel, e.g. current
							// opaque red (A 255, R 255, G 0, B 0) read from a node with only
							// G="128" gives (255, 255, 128, 0).
							Byte liVal;
							liVal = XmlHelper.GetAttributeValue("A", this._color.A, yNode);
							Byte liAlpha = liVal;
							liVal = XmlHelper.GetAttributeValue("R", this._color.R, yNode);
							Byte liRed = liVal;
							liVal = XmlHelper.GetAttributeValue("G", this._color.G, yNode);
							Byte liGreen = liVal;
							liVal = XmlHelper.GetAttributeValue("B", this._color.B, yNode);
							Byte liBlue = liVal;
							this._color = Color.FromArgb(liAlpha,liRed, liGreen, liBlue);
						}
					}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
					{
						// Colors built by FromArgb are not named, so they are written as four
						// channel attributes even when their values equal a known color; named
						// colors write only Name.
						if ( this._color.IsNamedColor ) // Is ther a NamedColor Hint?
						{
							XmlHelper.SetAttributeValue("Name", this._color.Name, yNode, yDocument);
						}
						else
						{
							XmlHelper.SetAttributeValue("A", this._color.A, yNode, yDocument);
							XmlHelper.SetAttributeValue("R", this._color.R, yNode, yDocument);
							XmlHelper.SetAttributeValue("G", this._color.G, yNode, yDocument);
							XmlHelper.SetAttributeValue("B", this._color.B, yNode, yDocument);		
						}
					}
					#endregion
				}
				/************************************************************************************
				 * Nested class for (Integer) Array-Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class IntegerArrayXMLSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Stores an int array as a Count attribute plus one child per element named
					/// Int0, Int1 and so on; e.g. {7, 9} writes Count="2", Int0 holding 7 and Int1
					/// holding 9.
					/// </summary>
					public int[] Integers 
					{
						get 
						{
							return this._intArray;
						}
					}
					private int[] _intArray = new int[0];
					public IntegerArrayXMLSaveable(int[] yIntegerArray)
						{
							this._intArray = yIntegerArray;
						}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
						{
							// The array is sized from Count and filled from the child nodes in
							// document order, ignoring their names. Fewer children leave trailing
							// zeros, a missing Count gives length 0, and the node must not hold
							// more children than Count, since the index would then pass the end of
							// the array.
							Int32 liCount     = XmlHelper.GetAttributeValue("Count",0, yNode);
							this._intArray    = new int[liCount];
							int i             = 0;
							foreach ( XmlNode loNode in yNode.ChildNodes )
								{
									this._intArray[i++] = XmlHelper.GetNodeContent(loNode , 0);
								}
						}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
						{
							XmlHelper.SetAttributeValue("Count", this._intArray.Length, yNode, yDocument);
							int i = 0;
							foreach ( int liValue in this._intArray )
								{
									XmlHelper.SetSubNodeContent( String.Format("Int{0}",i++ ), liValue, yNode, yDocument);
								}

						}
					#endregion
				}
				/************************************************************************************
				 * Nested class for (String) Array-Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class StringArrayXMLSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Stores a string array as Count plus children String0, String1 and so on; on
					/// read, slots with no child stay null rather than empty.
					/// </summary>
					public String[] Strings 
					{
						get 
						{
							return this._stringArray;
						}
					}
					private String[] _stringArray = new String[0];
					public StringArrayXMLSaveable(String[] yStringArray)
					{
						this._stringArray = yStringArray;
					}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
					{
						// Same Count-driven fill as IntegerArrayXMLSaveable.ReadFromXmlNode, with
						// an empty string as each element's fallback.
						Int32 liCount       = XmlHelper.GetAttributeValue("Count",0, yNode);
						this._stringArray    = new String[liCount];
						int i               = 0;
						foreach ( XmlNode loNode in yNode.ChildNodes )
						{
							this._stringArray[i++] = XmlHelper.GetNodeContent(loNode , "");
						}
					}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
					{
						XmlHelper.SetAttributeValue("Count", this._stringArray.Length, yNode, yDocument);
						int i = 0;
						foreach ( String lsValue in this._stringArray )
						{
							XmlHelper.SetSubNodeContent( String.Format("String{0}",i++ ), lsValue, yNode, yDocument);
						}
					}
					#endregion
				}
				/************************************************************************************
				 * Nested class for (Guid) Array-Persistenxe 
				 ***********************************************************************************/
				[Serializable]
				public class GuidArrayXMLSaveable : IXmlNodeSaveable
				{
					/// <summary>
					/// Stores a Guid array as Count plus children ID0, ID1 and so on; on read,
					/// slots with no child stay Guid.Empty.
					/// </summary>
					public Guid[] Guids 
					{
						get 
						{
							return this._guidArray;
						}
					}
					private Guid[] _guidArray = new Guid[0];
					public GuidArrayXMLSaveable(Guid[] yGuidArray)
					{
						this._guidArray = yGuidArray;
					}
					#region Persistenxemethoden
					public void ReadFromXmlNode(XmlNode yNode)
					{
						Int32 liCount       = XmlHelper.GetAttributeValue("Count",0, yNode);
						this._guidArray    = new Guid[liCount];
						int i               = 0;
						foreach ( XmlNode loNode in yNode.ChildNodes )
						{
							this._guidArray[i++] = XmlHelper.GetNodeContent(loNode , Guid.Empty);
						}
					}
					public void WriteToXmlNode(XmlNode yNode , XmlDocument yDocument)
					{
						XmlHelper.SetAttributeValue("Count", this._guidArray.Length, yNode, yDocument);
						int i = 0;
						foreach ( Guid loValue in this._guidArray )
						{
							XmlHelper.SetSubNodeContent( String.Format("ID{0}",i++ ), loValue, yNode, yDocument);
						}
					}
					#endregion
				}
			}
		}
}
