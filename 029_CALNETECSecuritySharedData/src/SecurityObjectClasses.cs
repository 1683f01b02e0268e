/*
 * Defines a fixed tree of SecurityObjectClass nodes and static lookups over it. ReInitClassTree,
 * run by the static constructor, creates every class with a hardcoded GUID. It then builds nested
 * SecurityObjectClassTree nodes whose constructors fill three shared hashtables: class by ID,
 * class by upper-cased name, and parent by child ID. FindParent, FindChilds, IsParentClass and the
 * ParentClass, GetClassPath, IsChild and IsParent members of SecurityObjectClass read only those
 * hashtables, never the tree objects. Each class also carries engine and outstanding flags and a
 * LizenzItemIDs array that SetLizenzItemIDNeededForSecurityObjectClass can extend.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
	[Serializable]
	public class SecurityObjectClass : SecurityItem
	{
		/// <summary>
		/// Both flags default to false. Only the constructors set them, and the public properties
		/// expose them read-only.
		/// </summary>
		private bool _outStanding = false;
		private bool _isEngine = false;
		/// <summary>
		/// Starts as an empty array rather than null, so AddNeededLizenzItemID can wrap it in an
		/// ArrayList. The public setter and the six-argument constructor can still replace it with
		/// any array, including null.
		/// </summary>
		private Guid[] _lizenzItemIDs = new Guid[0];

		internal SecurityObjectClass(Guid id, string name, string description) : base(id, name, description)
		{
		}

		/// <summary>
		/// Chains to the three-argument constructor, so IsOutstanding stays false.
		/// </summary>
		internal SecurityObjectClass(Guid id, string name, string description, bool yIsEngine) : this(id, name, description)
		{
			this._isEngine = yIsEngine;
		}

		/// <summary>
		/// Chains to the base-level constructor, not the four-argument one, so it sets IsEngine
		/// itself as well as IsOutstanding.
		/// </summary>
		internal SecurityObjectClass(Guid id, string name, string description, bool yIsEngine, bool yIsOutstanding) : this(id, name, description)
		{
			_isEngine = yIsEngine;
			_outStanding = yIsOutstanding;
		}

		/// <summary>
		/// Stores the reference to the caller's array, so later changes the caller makes to that
		/// array show through LizenzItemIDs.
		/// </summary>
		internal SecurityObjectClass(Guid id, string name, string description, bool yIsEngine, bool yIsOutstanding
			, Guid[] yNeededLizenzItemIDs) : this(id, name, description, yIsEngine, yIsOutstanding)
		{
			_lizenzItemIDs = yNeededLizenzItemIDs;
		}

		/// <summary>
		/// Looks the parent up in the shared child-to-parent table on every access. It is null for
		/// the root and for any class the current tables do not contain.
		/// </summary>
		internal SecurityObjectClass ParentClass
		{
			get
			{
				return SecurityObjectClasses.FindParent(this);
			}
		}

		/// <summary>
		/// Recurses up through the parents. The root yields "//" plus its name, and each lower
		/// level appends "/" plus its own name; for example, System gives
		/// "//Sicherheitshauptknoten/System".
		/// </summary>
		internal string GetClassPath()
		{
			SecurityObjectClass parentClass = ParentClass;
			if(parentClass != null)
				return parentClass.GetClassPath() + "/" + Name;
			return "//" + Name;
		}

		/// <summary>
		/// Rebuilds the array: it copies the array into an ArrayList, appends the ID only if it is
		/// not already present, and stores a new Guid array. An ID added twice therefore appears
		/// once, and an array obtained earlier from LizenzItemIDs keeps its old contents. If the
		/// array was set to null, the ArrayList constructor throws ArgumentNullException.
		/// </summary>
		internal void AddNeededLizenzItemID(System.Guid yLizenzItemID)
		{
			System.Collections.ArrayList _neededIDs = new System.Collections.ArrayList(_lizenzItemIDs);
			if(_neededIDs.Contains(yLizenzItemID) == false)
				_neededIDs.Add(yLizenzItemID);
			_lizenzItemIDs = _neededIDs.ToArray(typeof(System.Guid)) as Guid[];
		}

		public bool IsEngine
		{
			get { return _isEngine; }
		}

		public bool IsOutstanding
		{
			get { return _outStanding; }
		}

		/// <summary>
		/// True when yClass is a child (at any depth) of this class.
		/// </summary>
		internal bool IsChild(SecurityObjectClass yClass)
		{
			// Passes this class as the candidate ancestor, so the climb starts at yClass and moves
			// towards the root.
			return SecurityObjectClasses.IsParentClass(this, yClass);
		}

		/// <summary>
		/// True when yClass is an ancestor (at any depth) of this class.
		/// </summary>
		internal bool IsParent(SecurityObjectClass yClass)
		{
			// The arguments are swapped relative to IsChild, so the climb starts from this class.
			return SecurityObjectClasses.IsParentClass(yClass, this);
		}

		public System.Guid[] LizenzItemIDs
		{
			get { return _lizenzItemIDs; }
			set { _lizenzItemIDs = value; }
		}
	}

	[Serializable]
	public class SecurityObjectClasses
	{
		/// <summary>
		/// One field per class in the tree. Each call to ReInitClassTree replaces them all with new
		/// instances.
		/// </summary>
		private static SecurityObjectClass _securityRoot;
		private static SecurityObjectClass _system;
		private static SecurityObjectClass _programs;

		private static SecurityObjectClass _lizenzHolders;
		private static SecurityObjectClass _configuration;
		private static SecurityObjectClass _schedule;
		private static SecurityObjectClass _mandanten;
		private static SecurityObjectClass _functions;
		private static SecurityObjectClass _securityAssignments;
		private static SecurityObjectClass _userAndGroups;

		private static SecurityObjectClass _winCaus;

		private static SecurityObjectClass _wcVerwaltung;
		private static SecurityObjectClass _kanzleien;
		private static SecurityObjectClass _personen;

		private static SecurityObjectClass _akten;
		private static SecurityObjectClass _aktionen;
		private static SecurityObjectClass _buchungen;
		private static SecurityObjectClass _elemente;
		private static SecurityObjectClass _dokumente;
		private static SecurityObjectClass _dokumentIndex;
		private static SecurityObjectClass _kalender;
		private static SecurityObjectClass _sdxKommunikationen;
		private static SecurityObjectClass _fibu;
        private static SecurityObjectClass _fibuMandant;
        private static SecurityObjectClass _fibuKonto;
        private static SecurityObjectClass _fibuSteuerCode;
        private static SecurityObjectClass _fibuGeschaeftsJahr;
        private static SecurityObjectClass _fibuBuchungsPeriode;
        private static SecurityObjectClass _fibuBuchungsstapel;
        private static SecurityObjectClass _fibuOffenerPosten;
        private static SecurityObjectClass _biblioRoot;
        private static SecurityObjectClass _biblioGruppe;
        private static SecurityObjectClass _kassen;

		/// <summary>
		/// Filled only by SecurityObjectClassTree constructors. The root gets no entry here, which
		/// is what makes parent lookups stop at the root.
		/// </summary>
		private static System.Collections.Hashtable _htParentsByChildID;
		private static System.Collections.Hashtable _htClassesByID;
		/// <summary>
		/// Keys are names upper-cased with ToUpper. Two classes whose names differ only in case
		/// would share one key, and the later registration would overwrite the earlier one.
		/// </summary>
		private static System.Collections.Hashtable _htClassesByName;

		/// <summary>
		/// Resolves the class through FindByID. An ID that is not in the tree gives null, and the
		/// following call then throws NullReferenceException. The change lives only on the current
		/// instance and is lost when ReInitClassTree creates fresh classes.
		/// </summary>
		public static void SetLizenzItemIDNeededForSecurityObjectClass(System.Guid yLizenzItemID, System.Guid ySecurityObjectClassID)
		{
			SecurityObjectClass _class = SecurityObjectClasses.FindByID(ySecurityObjectClassID);
			_class.AddNeededLizenzItemID(yLizenzItemID);
		}

		/// <summary>
		/// Used only to fill the tables. Each node registers its own class; for each child it
		/// records this class as the child's parent and links the child back to this node.
		/// </summary>
		private class SecurityObjectClassTree : System.Collections.IEnumerable
		{
			private SecurityObjectClass _class;
			private SecurityObjectClassTree _parent;
			private System.Collections.ArrayList _alChildTrees = new System.Collections.ArrayList();

			/// <summary>
			/// C# evaluates constructor arguments first, so the innermost children are built and
			/// registered before their parents. Each child's parent entry is written when its
			/// parent's constructor runs. The hashtables must exist before the first node is
			/// created, or the indexer assignments here throw NullReferenceException.
			/// </summary>
			public SecurityObjectClassTree(SecurityObjectClass yClass, params SecurityObjectClassTree[] yChilds)
			{
				_class = yClass;
				_htClassesByID[yClass.ID] = yClass;
				_htClassesByName[yClass.Name.ToUpper()] = yClass;

				foreach(SecurityObjectClassTree _child in yChilds)
				{
					_htParentsByChildID[_child._class.ID] = yClass;
					_alChildTrees.Add(_child);
					_child._parent = this;
				}
			}

			/// <summary>
			/// Yields only the direct child trees, in the order they were passed to the
			/// constructor.
			/// </summary>
			public System.Collections.IEnumerator GetEnumerator()
			{
				return _alChildTrees.GetEnumerator();
			}
		}

		/// <summary>
		/// Holds the root node of the last built tree. The lookups shown here go through the
		/// hashtables instead.
		/// </summary>
		private static SecurityObjectClassTree _tree;

		/// <summary>
		/// Runs ReInitClassTree before any static member is first used, so the properties and
		/// lookups see filled tables.
		/// </summary>
		static SecurityObjectClasses()
		{
			ReInitClassTree();
		}

		/// <summary>
		/// Every call creates new class instances and new tables, which drops any LizenzItemIDs
		/// added since the previous build. A class reference held from before a rebuild still
		/// carries its ID, so FindByID resolves that ID to the new instance. The tables must be
		/// created before the tree construction below.
		/// </summary>
		public static void ReInitClassTree()
		{
			// The trailing booleans are yIsEngine and yIsOutstanding. The root, System, Programme
			// and all of System's children pass yIsEngine true. The root and four of System's
			// children also pass yIsOutstanding true. The classes from WinCaus downwards pass
			// neither flag.
			_securityRoot = new SecurityObjectClass(new Guid("{a26177e4-dad5-4590-8cc8-b54a3900fb69}"), "Sicherheitshauptknoten", "", true, true);
			_system = new SecurityObjectClass(new Guid("{D548159C-9B56-43aa-AD76-24BE0C969DB9}"), "System", "", true);
			_programs = new SecurityObjectClass(new Guid("{AE770475-3C2C-4f5c-96E6-D9BB1E89BF8C}"), "Programme", "", true);

			_lizenzHolders = new SecurityObjectClass(new Guid("{42D6C8E1-E7A2-404f-A6F9-9FEB176C6A40}"), "Lizenzhalter", "", true);
			_configuration = new SecurityObjectClass(new Guid("{B5FDD8C4-FCF6-4f05-8537-0C7B38732F3C}"), "Konfiguration", "", true);
			_schedule = new SecurityObjectClass(new Guid("{E3AA6CFF-322D-44c3-948B-8E4CB616C289}"), "Zeitplan", "", true);
			_mandanten = new SecurityObjectClass(new Guid("{43B0AF16-B147-4e68-B22F-5E09F6AB1870}"), "Mandanten", "", true, true);
			_functions = new SecurityObjectClass(new Guid("{9B211167-466E-4999-95FC-AD3940E033F3}"), "Funktionen", "", true, true);
			_securityAssignments = new SecurityObjectClass(new Guid("{325B3B9B-A43F-4c22-BF04-F3207FF534D6}"), "Rechtezuweisungen", "", true, true);
			_userAndGroups = new SecurityObjectClass(new Guid("{F1C9C339-92D8-4476-A918-73577772C427}"), "User/Gruppen", "", true, true);

			_winCaus = new SecurityObjectClass(new Guid("{456b0a5e-4d61-484b-beef-5998c74f2bd4}"), "WinCaus", "");
			_wcVerwaltung = new SecurityObjectClass(new Guid("{ED98E011-633B-46ca-B4A7-9D3DA86C4CB0}"), "WinCaus Verwaltung", "");
            _kassen = new SecurityObjectClass(new Guid("{B4E7DD16-1358-43A1-B4CF-7E9A969DA8EB}"), "Kassen", "");
            _kanzleien = new SecurityObjectClass(new Guid("{D30A31BA-9D7C-4b7e-BFA2-2B2246CB848C}"), "Kanzleien", "");
			_personen = new SecurityObjectClass(new Guid("{BE0CE9B3-C7B2-4a98-B2D4-7CAF420C95A0}"), "Personen", "");
			_akten = new SecurityObjectClass(new Guid("{287bdcb5-474b-412a-b9e3-c67b5e601e10}"), "Akten", "");
			_aktionen = new SecurityObjectClass(new Guid("{1c76e5dc-ed8c-477f-8789-c46978833aba}"), "Aktionen", "");
			_buchungen = new SecurityObjectClass(new Guid("{0967f872-5663-4a6e-bca6-90ea9be884d2}"), "Buchungen", "");
			_elemente = new SecurityObjectClass(new Guid("{7BB786D8-2626-4af1-B2DD-A0F2F07D1A24}"), "Elemente", "");
			_dokumente = new SecurityObjectClass(new Guid("{831f38c0-5080-4ffc-aaaa-ae91851420e0}"), "Dokumente", "");
			_dokumentIndex = new SecurityObjectClass(new Guid("{26CE8AC6-7880-4e95-8D52-CA43AE2E89A4}"), "Dokument-Index", "");
			_kalender = new SecurityObjectClass(new Guid("{14E6192A-CE28-406c-A856-3A6E1E477584}"), "Kalender", "");
			_sdxKommunikationen = new SecurityObjectClass(new Guid("{864122AC-0F6B-4D1A-9B80-E05BDBA00770}"), "Kommunikationen", "");
            _fibu = new SecurityObjectClass(new Guid("{C752E54E-1297-4c5c-A830-7B6F219D61B4}"), "FIBU", "");
            _fibuMandant = new SecurityObjectClass(new Guid("{91C279DB-0211-438a-958B-B6D57527064C}"), "FIBU-Mandant", "");
            _fibuKonto = new SecurityObjectClass(new Guid("{E18AD72A-0BE8-4766-B290-1DD40AF79D5D}"), "FIBU-Konto", "");
            _fibuSteuerCode = new SecurityObjectClass(new Guid("{326A88E9-5F26-4917-8B5A-5B8E93473A57}"), "FIBU-Steuercode", "");
            _fibuGeschaeftsJahr = new SecurityObjectClass(new Guid("{4EFE22AE-8F59-4f9f-88A4-4EAAAA5702CF}"), "FIBU-Geschäftsjahr", "");
            _fibuBuchungsPeriode = new SecurityObjectClass(new Guid("{A3536869-4B55-4525-8C90-AF02975F38B6}"), "FIBU-Buchungsperiode", "");
            _fibuBuchungsstapel = new SecurityObjectClass(new Guid("{09011D8D-244D-47d2-9897-0A2C4EB2398A}"), "FIBU-Buchungsstapel", "");
            _fibuOffenerPosten = new SecurityObjectClass(new Guid("{951316D8-6153-4768-94D7-5223A20102A1}"), "FIBU-Offener Posten", "");
            _biblioRoot = new SecurityObjectClass(new Guid("{2C333D4E-F128-472b-BE91-43B3EE99F72E}"), "Bibliothek (Root)", "");
            _biblioGruppe = new SecurityObjectClass(new Guid("{8A5BFF61-8641-48b6-A10F-FDD8561350DF}"), "Bibliothek (Gruppe)", "");

			// Created after the classes and before the tree, because every tree node writes into
			// these tables as it is constructed.
			_htParentsByChildID = new System.Collections.Hashtable();
			_htClassesByID = new System.Collections.Hashtable();
			_htClassesByName = new System.Collections.Hashtable();

			// The nesting here defines the parent relation. For example, Akten sits under
			// Kanzleien, so FindParent(WinCausAkten) returns WinCausKanzleien, and its
			// GetClassPath is "//Sicherheitshauptknoten/Programme/WinCaus/Kanzleien/Akten".
			_tree = new SecurityObjectClassTree(_securityRoot,
				new SecurityObjectClassTree(_system,
					new SecurityObjectClassTree(_lizenzHolders),
					new SecurityObjectClassTree(_configuration),
					new SecurityObjectClassTree(_schedule),
					new SecurityObjectClassTree(_mandanten),
					new SecurityObjectClassTree(_functions),
					new SecurityObjectClassTree(_securityAssignments),
                    new SecurityObjectClassTree(_userAndGroups)
					),
				new SecurityObjectClassTree(_programs,
					new SecurityObjectClassTree(_winCaus,
						new SecurityObjectClassTree(_wcVerwaltung),
						new SecurityObjectClassTree(_personen),
						new SecurityObjectClassTree(_kassen),
						new SecurityObjectClassTree(_kanzleien,
							new SecurityObjectClassTree(_akten,
								new SecurityObjectClassTree(_aktionen),
								new SecurityObjectClassTree(_buchungen),
								new SecurityObjectClassTree(_dokumente),
								new SecurityObjectClassTree(_dokumentIndex),
								new SecurityObjectClassTree(_elemente),
								new SecurityObjectClassTree(_kalender),
								new SecurityObjectClassTree(_sdxKommunikationen)
								)
							)
						),
                    new SecurityObjectClassTree(_fibu,
                        new SecurityObjectClassTree(_fibuMandant,
                            new SecurityObjectClassTree(_fibuKonto),
                            new SecurityObjectClassTree(_fibuSteuerCode),
                            new SecurityObjectClassTree(_fibuOffenerPosten),
                            new SecurityObjectClassTree(_fibuGeschaeftsJahr,
                                new SecurityObjectClassTree(_fibuBuchungsPeriode, 
                                    new SecurityObjectClassTree(_fibuBuchungsstapel))))),
					new SecurityObjectClassTree(_biblioRoot,
						new SecurityObjectClassTree(_biblioGruppe))
				));
		}

		/// <summary>
		/// Each property returns the instance from the latest ReInitClassTree call. A value cached
		/// before a rebuild is a different object from the one returned now.
		/// </summary>
		public static SecurityObjectClass SecurityRoot { get { return _securityRoot; } }
		public static SecurityObjectClass System { get { return _system; } }
		public static SecurityObjectClass Mandanten { get { return _mandanten; } }
		public static SecurityObjectClass LizenzHolders { get { return _lizenzHolders; } }
		public static SecurityObjectClass Configuration { get { return _configuration; } }
		public static SecurityObjectClass Schedule { get { return _schedule; } }
		public static SecurityObjectClass Functions { get { return _functions; } }
		public static SecurityObjectClass Programs { get { return _programs; } }
		public static SecurityObjectClass SecurityAssignments { get { return _securityAssignments; } }
		public static SecurityObjectClass UserAndGroups { get { return _userAndGroups; } }
		public static SecurityObjectClass WinCaus { get { return _winCaus; } }
		public static SecurityObjectClass WinCausVerwaltung { get { return _wcVerwaltung; } }
		public static SecurityObjectClass WinCausPersonen { get { return _personen; } }
		public static SecurityObjectClass WinCausKassen { get { return _kassen; } }
		public static SecurityObjectClass WinCausKanzleien { get { return _kanzleien; } }
		public static SecurityObjectClass WinCausAkten { get { return _akten; } }
		public static SecurityObjectClass WinCausAktionen { get { return _aktionen; } }
		public static SecurityObjectClass WinCausBuchungen { get { return _buchungen; } }
		public static SecurityObjectClass WinCausAktElemente { get { return _elemente; } }
		public static SecurityObjectClass WinCausDokumente { get { return _dokumente; } }
		public static SecurityObjectClass WinCausDokumentIndex { get { return _dokumentIndex; } }
		public static SecurityObjectClass WinCausKalender { get { return _kalender; } }
		public static SecurityObjectClass WinCausSDXKommunikationen { get { return _sdxKommunikationen; } }
		public static SecurityObjectClass FIBU { get { return _fibu; } }
        public static SecurityObjectClass FIBUMandant { get { return _fibuMandant; } }
        public static SecurityObjectClass FIBUKonto { get { return _fibuKonto; } }
        public static SecurityObjectClass FIBUOffenerPosten { get { return _fibuOffenerPosten; } }
        public static SecurityObjectClass FIBUSteuerCode { get { return _fibuSteuerCode; } }
        public static SecurityObjectClass FIBUGeschaeftsJahr { get { return _fibuGeschaeftsJahr; } }
        public static SecurityObjectClass FIBUBuchungsPeriode { get { return _fibuBuchungsPeriode; } }
        public static SecurityObjectClass FIBUBuchungsstapel { get { return _fibuBuchungsstapel; } }
        public static SecurityObjectClass BIBLIORoot { get { return _biblioRoot; } }
        public static SecurityObjectClass BIBLIOGruppe { get { return _biblioGruppe; } }

		/// <summary>
		/// Hashtable returns null for a missing key, so an unknown ID yields null instead of
		/// throwing.
		/// </summary>
		public static SecurityObjectClass FindByID(Guid yID)
		{
			return _htClassesByID[yID] as SecurityObjectClass;
		}

		/// <summary>
		/// Returns null for the root. yChild must not be null, because its ID is read for the
		/// lookup.
		/// </summary>
		public static SecurityObjectClass FindParent(SecurityObjectClass yChild)
		{
			return _htParentsByChildID[yChild.ID] as SecurityObjectClass;
		}

		/// <summary>
		/// Scans every child-to-parent entry and keeps those whose parent has yParent's ID, so
		/// matching works by ID even for an instance from an older build. The result follows the
		/// hashtable's enumeration order, not the tree order, and a leaf class gives an empty
		/// array.
		/// </summary>
		public static SecurityObjectClass[] FindChilds(SecurityObjectClass yParent)
		{
			System.Collections.ArrayList _foundChilds = new System.Collections.ArrayList();
			foreach(System.Collections.DictionaryEntry _element in _htParentsByChildID)
			{
				if(((SecurityObjectClass)(_element.Value)).ID == yParent.ID)
				{
					SecurityObjectClass _found = FindByID((Guid)(_element.Key));
					_foundChilds.Add(_found);
				}
			}
			return _foundChilds.ToArray(typeof(SecurityObjectClass)) as SecurityObjectClass[];
		}

		/// <summary>
		/// Walks up one parent at a time, recursing until it meets ySuspiciousParent or passes the
		/// root. A class is not among its own ancestors, so passing the same class twice returns
		/// false. For example, with Kanzleien and Aktionen the walk visits Akten, then Kanzleien,
		/// and returns true.
		/// </summary>
		public static bool IsParentClass(SecurityObjectClass ySuspiciousParent, SecurityObjectClass ySuspiciousChild)
		{
			SecurityObjectClass _searchObject = FindParent(ySuspiciousChild);
			if(_searchObject != null)
			{
				if(_searchObject.Equals(ySuspiciousParent))
					return true;
				return IsParentClass(ySuspiciousParent, _searchObject);
			}
			return false;
		}
	}
}
