/*
 * Holds a built-in catalogue of license items and answers queries against it. A private method
 * builds the full item array once and caches it in a static field, and every filter, ID lookup,
 * name lookup and order-number query reads from that one array. The static constructor runs first:
 * it selects items by license type, module type and name pattern, and writes their IDs onto
 * several SecurityObjectClasses members. ID and name lookups go through dictionaries that are
 * built on first use, each guarded by its own lock. Two more methods return fixed annotated lists
 * of the license-type and module-type values.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Searching;
using CALNETEC.Common.Infos;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// LizenzItems
	/// </summary>
	public class LizenzItems : System.MarshalByRefObject 
	{
        /// <summary>
        /// Cache for the catalogue array. It stays null until GetLizenzItemArray first runs. The
        /// static constructor calls that method through GetSpecificLizenzItems, so the field is
        /// already set before any other static member of this class can run. Every query returns or
        /// walks this same array, so its order and contents are shared by all callers.
        /// </summary>
        private static LizenzItem[] _allLizenzItems = null;
        /// <summary>
        /// Backing field for the Bibliothek property. It is null until the first read, then holds
        /// the instance that every later read returns.
        /// </summary>
        private static BibliothekLizenzItems _bibliothekItems = null;
        
		/// <summary>
		/// del-Konstruktor
		/// </summary>
		public LizenzItems()
		{
		}

		/// <summary>
		/// The xmlFilename argument is never read. The instance behaves the same as one made by the
		/// parameterless constructor, and the catalogue comes from the built-in array either way.
		/// </summary>
		public LizenzItems(string xmlFilename)
		{
		}

        /// <summary>
        /// The runtime runs this type initializer once, before the first static member is used or
        /// the first instance is created. It runs after the static field initializers, so the lock
        /// objects declared further down already exist. It builds the catalogue as a side effect
        /// and then copies item ID sets into SecurityObjectClasses. If any step throws, every later
        /// access to the type raises TypeInitializationException for the rest of the application
        /// domain.
        /// </summary>
        static LizenzItems()
        {
            // Selects Mandant-type items with ModulTyp.Wincaus whose names match the "Wincaus*"
            // pattern, then turns them into a Guid array in catalogue order. How the pattern
            // matches names, including case, is decided by RegexHelper. The resulting array is
            // then shared by reference among the security object classes assigned below.
            Guid[] wincausLizenzItemIDs = GetLizenzItemIDs(GetSpecificLizenzItems(LizenzTyp.Mandant, ModulTyp.Wincaus, "Wincaus*"));
            // Each of these SecurityObjectClasses members receives the same array instance, so all
            // of them refer to one ID set. Changing an element through one of them would show
            // through all the others. A new security object class that should follow these items
            // needs its own assignment here.
            SecurityObjectClasses.WinCaus.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausAkten.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausAktElemente.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausAktionen.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausBuchungen.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausDokumente.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausDokumentIndex.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausKalender.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausKanzleien.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausPersonen.LizenzItemIDs = wincausLizenzItemIDs;
            SecurityObjectClasses.WinCausVerwaltung.LizenzItemIDs = wincausLizenzItemIDs;

            // Second group: Mandant-type items with ModulTyp.WincausAddOn whose names match
            // "FIBU*Wincaus*". The module filter alone keeps out every item of the first group,
            // since those use ModulTyp.Wincaus. The name pattern then narrows the WincausAddOn
            // entries further.
            Guid[] wincausFibuLizenzItemIDs = GetLizenzItemIDs(GetSpecificLizenzItems(LizenzTyp.Mandant, ModulTyp.WincausAddOn, "FIBU*Wincaus*"));
            // As above, all the FIBU-related SecurityObjectClasses members share one array
            // instance. If nothing matches, each of them receives an empty array rather than null,
            // because GetLizenzItemIDs builds an array even from empty input.
            SecurityObjectClasses.FIBU.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUMandant.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUGeschaeftsJahr.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUBuchungsPeriode.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUBuchungsstapel.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUKonto.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUOffenerPosten.LizenzItemIDs = wincausFibuLizenzItemIDs;
            SecurityObjectClasses.FIBUSteuerCode.LizenzItemIDs = wincausFibuLizenzItemIDs;
        }

        /// <summary>
        /// Returns a new WincausLizenzItems object on every read. Bibliothek below caches its
        /// instance instead, so two reads of this property compare unequal by reference while two
        /// reads of Bibliothek do not.
        /// </summary>
        public static WincausLizenzItems Wincaus
        {
            get
            {
                return new WincausLizenzItems();
            }
        }
        public static BibliothekLizenzItems Bibliothek
        {
            get
            {
                // The instance is created on the first read and reused after that. Unlike the
                // lookup dictionaries further down, no lock guards this field.
                if (_bibliothekItems == null)
                {
                    _bibliothekItems = new BibliothekLizenzItems();
                }
                return _bibliothekItems;
            }
        }
        /// <summary>
        /// Looks up the catalogue entry through FindByName, so the match ignores case by way of
        /// ToLowerInvariant. If the entry is renamed in the array without updating this string, the
        /// property stops finding it. In the shown catalogue the matching entry is a ZusatzModul
        /// under ModulTyp.Standard.
        /// </summary>
        public static LizenzItem Objektberechtigungen
        {
            get
            {
                return FindByName("Objektberechtigungen");
            }
        }
        /// <summary>
        /// Same name-based lookup for the Mobile WebService entry. The string must stay equal to
        /// that entry's Name in the array, apart from case, including the space between the words.
        /// </summary>
        public static LizenzItem MobileWebService
        {
            get
            {
                return FindByName("Mobile WebService");
            }
        }
        /// <summary>
        /// Name-based lookup for the Erweiterte Funktionsrechte entry, which the catalogue lists as
        /// a ZusatzModul under ModulTyp.Wincaus. The result comes from the shared name dictionary,
        /// so it is the same object held in the catalogue array.
        /// </summary>
        public static LizenzItem ErweiterteFunktionsrechte
        {
            get
            {
                return FindByName("Erweiterte Funktionsrechte");
            }
        }


        //----------------------------------
        public static LizenzItem[] GetLicenseItems()
        {
            // Returns the cached catalogue array itself, not a copy, so every caller gets the same
            // instance. Writing into its elements changes what later filters and order numbers
            // see. Lookup dictionaries that were already built keep their old entries, so the two
            // views can drift apart.
            return GetLizenzItemArray();
        }
		//----------------------------------
		public static LizenzItem[] GetLicenseItems(LizenzTyp yLizenzTyp)
		{
			// Filters the shared catalogue by license type only. An ArrayList collects the matches
			// in catalogue order, and they are then copied into a typed array.
			LizenzItem[] licenseItems = GetLizenzItemArray();

			ArrayList aList = new ArrayList();
			// The default result is an empty array, so callers get a zero-length array, never
			// null, when nothing matches. Passing LizenzTyp.Undefiniert also gives this empty
			// array. Every entry in the shown catalogue is Mandant, ProgrammModul or ZusatzModul,
			// and this overload compares strictly without treating Undefiniert as a wildcard.
			LizenzItem[] retLIs = new LizenzItem[0];

			foreach (LizenzItem licItem in licenseItems)
			{
				// Strict equality on the license type. For example, LizenzTyp.Mandant matches the
				// application entries at the start of the array, including the WincausAddOn and
				// Tierarzt ones. It matches none of the ProgrammModul or ZusatzModul entries that
				// follow.
				if (licItem.LizenzTyp == yLizenzTyp)
				{
					aList.Add(licItem);
				}
			}

			if (aList.Count > 0)
			{
				retLIs = new LizenzItem[aList.Count];
				// CopyTo copies the collected references into the typed array. The items are the
				// same objects held in the cache, not clones, so changes made to them through the
				// result show up everywhere.
				aList.CopyTo(retLIs);
			}

			return retLIs;
		}
        //----------------------------------
        public static LizenzItem[] GetLicenseItems(ModulTyp yModulTyp)
        {
            // Module-type counterpart of the overload above, with the same collect-then-copy steps
            // and the same empty-array default.
            LizenzItem[] licenseItems = GetLizenzItemArray();

            ArrayList aList = new ArrayList();
            LizenzItem[] retLIs = new LizenzItem[0];

            foreach (LizenzItem licItem in licenseItems)
            {
                // Strict comparison again. ModulTyp.Standard picks only the entries declared with
                // Standard, such as Objektberechtigungen. ModulTyp.Undefiniert matches no shown
                // entry, so it returns an empty array.
                if (licItem.ModulTyp == yModulTyp)
                {
                    aList.Add(licItem);
                }
            }

            if (aList.Count > 0)
            {
                retLIs = new LizenzItem[aList.Count];
                aList.CopyTo(retLIs);
            }

            return retLIs;
        }
		//----------------------------------
		public static LizenzItem[] GetLicenseItems(LizenzTyp yLizenzTyp, ModulTyp yModulTyp)
		{
			// Both filters must hold. Unlike GetSpecificLizenzItems, neither Undefiniert value
			// acts as a wildcard here, so a caller who wants only one of the two filters must use
			// a single-argument overload.
			LizenzItem[] licenseItems = GetLizenzItemArray();

			ArrayList aList = new ArrayList();
			LizenzItem[] retLIs = new LizenzItem[0];

			foreach (LizenzItem licItem in licenseItems)
			{
				// For example, ProgrammModul with ModulTyp.Wincaus selects entries such as WebERV,
				// Aktenarchiv and the import filters. ProgrammModul with ModulTyp.Standard finds
				// nothing in the shown catalogue, so it returns an empty array.
				if (licItem.LizenzTyp == yLizenzTyp && licItem.ModulTyp == yModulTyp)
				{
					aList.Add(licItem);
				}
			}

			// Replaces the empty default only when at least one entry matched. The typed array is
			// then sized exactly to the match count.
			if (aList.Count > 0)
			{
				retLIs = new LizenzItem[aList.Count];
				aList.CopyTo(retLIs);
			}

			return retLIs;
		}
		//----------------------------------
        public static Guid[] GetLizenzItemIDs(LizenzItem[] yItems)
        {
            // Maps each item to its ID one by one, keeping the input order. An empty input gives
            // an empty Guid array.
            ArrayList aList = new ArrayList();
            foreach (LizenzItem licItem in yItems)
            {
                aList.Add(licItem.ID);
            }
            // ToArray with typeof(Guid) builds a real Guid[] from the boxed values, so the as cast
            // yields that array rather than null. The static constructor relies on this order and
            // shape when it hands these arrays to SecurityObjectClasses.
            return (aList.ToArray(typeof(Guid)) as Guid[]);
        }
		//----------------------------------
        public static LizenzItem[] GetSpecificLizenzItems(LizenzTyp yLizenzTyp, ModulTyp yModulTyp, string yNamePattern)
        {
			// Filters the catalogue by three optional criteria. Each criterion is skipped when it
			// has its neutral value: LizenzTyp.Undefiniert, ModulTyp.Undefiniert or an empty
			// pattern.
			ArrayList aList = new ArrayList();

			System.Text.RegularExpressions.Regex namePartRegex = null;
			// Only the empty string turns off the name filter. Any other pattern is converted into
			// a Regex once, before the loop, so the conversion is not repeated for each entry.
			if (yNamePattern != "")
			{
				namePartRegex = RegexHelper.ConvertSuchmaskeToRegularExpression(yNamePattern, false);
			}

			// Walks the full cached catalogue in declaration order, so the result keeps that
			// order.
			foreach (LizenzItem wincausLicItem in GetLizenzItemArray())
			{
				// Worked example: Undefiniert for both types with pattern "" adds every entry,
				// giving the whole catalogue as a new array. Mandant with ModulTyp.Tierarzt and an
				// empty pattern gives the one Tierarzt application entry in the shown list. Name
				// matching is done by RegexHelper.MatchFound against the entry's Name.
				if ((yLizenzTyp == LizenzTyp.Undefiniert || wincausLicItem.LizenzTyp == yLizenzTyp)
                    && (yModulTyp == ModulTyp.Undefiniert || wincausLicItem.ModulTyp == yModulTyp)
					&& (namePartRegex == null || RegexHelper.MatchFound(wincausLicItem.Name, namePartRegex)))
				{
					aList.Add(wincausLicItem);
				}
			}
			// Returns a new LizenzItem array. Unlike GetLicenseItems(), a caller may reorder or
			// overwrite this array without touching the cache, though its elements are still the
			// shared item objects.
			return (aList.ToArray(typeof(LizenzItem)) as LizenzItem[]);
		}
		//----------------------------------
		private static LizenzItem[] GetLizenzItemArray()
		{
			// Fast path once the array exists. The static constructor already triggers the build,
			// so later calls normally end here.
			if (_allLizenzItems != null)
			{
				return _allLizenzItems;
			}
            
            // The catalogue. Each entry takes an ID; a second Guid that is either Guid.Empty or
            // the ID of another entry in this list; a LizenzTyp; a ModulTyp; a Name; a
            // description; and an ApplicationInfo value. Some entries also add a
            // SecurityObjectClasses member or LizenzObsoletTyp flags. Names are the keys for
            // FindByName and for the static constructor's patterns, and IDs are the keys for
            // FindByID. Array position is what GetLizenzItemOrderNr reports, so inserting an entry
            // shifts the number of every entry after it.
            LizenzItem[] lizenzItemArray = new LizenzItem[]{
                new LizenzItem(new Guid("{43aefe63-10ed-4bf6-95cd-02dc634ec840}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net ERV",
                               "WinCaus.net ERV Anwendung", ApplicationInfo.WinCausNetErvApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{C12D439E-85A7-4a4f-9CBC-2927623454AD}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net CALNETEC",
                               "WinCaus.net für CALNETEC Anwendung", ApplicationInfo.WinCausNetApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{313FD100-7383-46e4-9052-6FAC9D6CA167}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net",
                               "WinCaus.net Anwendung", ApplicationInfo.WinCausNetApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{086DC08C-3FC1-42c4-AB21-0BABDD44581A}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net LI",
                               "WinCaus.net Anwendung [LI]", ApplicationInfo.WinCausNetLIApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{7FCC81DE-9E4B-4c15-BCAC-B5A2DF9D53B9}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net DE",
                               "WinCaus.net Anwendung [DE]", ApplicationInfo.WinCausNetDEApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{1C723D1C-EB37-43ac-8E40-335A4414E4C1}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net CH",
                               "WinCaus.net Anwendung [CH]", ApplicationInfo.WinCausNetCHApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{E74FFC51-33F5-4b2c-9069-1C729AFEFB76}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net 500",
                               "WinCaus.net Anwendung limitiert auf 500 Akten", ApplicationInfo.WinCausNetApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{7C295A2E-47EE-44ca-8E6B-F8B38CB70D80}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net LI 500",
                               "WinCaus.net Anwendung [LI] limitiert auf 500 Akten", ApplicationInfo.WinCausNetLIApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{2967FD59-1FF4-4ca4-8B0B-E125791E41E9}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net DE 500",
                               "WinCaus.net Anwendung [DE] limitiert auf 500 Akten", ApplicationInfo.WinCausNetDEApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{BB5E285E-6055-419e-93C3-76FCB1C0BF31}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net CH 500",
                               "WinCaus.net Anwendung [CH] limitiert auf 500 Akten", ApplicationInfo.WinCausNetCHApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{864D96D7-A5D1-452a-B6C1-7612CAA85E02}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net 2000",
                               "WinCaus.net Anwendung limitiert auf 2000 Akten", ApplicationInfo.WinCausNetApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{DB10F2B4-2D31-448f-8EE5-0E4BD0DD8F8E}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net LI 2000",
                               "WinCaus.net Anwendung [LI] limitiert auf 2000 Akten", ApplicationInfo.WinCausNetLIApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{88498323-2922-4949-A92F-4978DD2F1973}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net DE 2000",
                               "WinCaus.net Anwendung [DE] limitiert auf 2000 Akten", ApplicationInfo.WinCausNetDEApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{BBB1E094-A5C9-4b0a-85E7-A23AFE4E5221}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net CH 2000",
                               "WinCaus.net Anwendung [CH] limitiert auf 2000 Akten", ApplicationInfo.WinCausNetCHApplication,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{A10FDAA3-B327-4d53-A29F-54A8B961338E}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WinCaus.net Insolvenz",
                               "WinCaus.net Insolvenz Anwendung", ApplicationInfo.WinCausNetInsolvenzApplication,
                               SecurityObjectClasses.WinCaus),

                new LizenzItem(new Guid("{f0d2f75d-7d8a-4703-8db7-6da3b39ceed8}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "ERV Sendemodul",
                               "Sendemodul für WinCaus.net und WinCaus.net ERV", ApplicationInfo.ErvSendemodul,
                               SecurityObjectClasses.WinCaus),
                new LizenzItem(new Guid("{F4DAB751-85AA-4251-B9CC-7D2F9F773273}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Wincaus,
                               "WebERV Sendemodul",
                               "Sendemodul für WinCaus.net und WinCaus.net WebERV", ApplicationInfo.WebErvSendemodul,
                               SecurityObjectClasses.WinCaus),

                new LizenzItem(new Guid("{4F52E27A-3596-4be5-A6F5-9018A3861655}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.Tierarzt,
                               "WinVet.NET",
                               "WinVet.NET Anwendung", ApplicationInfo.WinVetNETApplication),

                new LizenzItem(new Guid("{98309B92-59E2-4f3b-B5D0-EFAEBBB00097}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "FIBU für WinCaus.net",
                               "FIBU für WinCaus.net", ApplicationInfo.FIBUWinCausNetApplication,
                               SecurityObjectClasses.FIBU),
                new LizenzItem(new Guid("{5B85E3FF-4DF0-409c-91E4-4BFD030C5EAD}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "FIBU für WinCaus.net LI",
                               "FIBU für WinCaus.net LI", ApplicationInfo.FIBUWinCausNetLIApplication,
                               SecurityObjectClasses.FIBU),
                new LizenzItem(new Guid("{E676D113-488B-4dde-9039-41AC0B0D1C98}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "Tickets für WinCaus.net",
                               "Tickets für WinCaus.net", ApplicationInfo.TicketsWinCausNetApplication),


                new LizenzItem(new Guid("{3707D54E-AF20-4ae0-8071-B9F71D0FB735}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "Bibliothek für WinCaus.net AT",
                               "Bibliothek für WinCaus.net (AT)", ApplicationInfo.BibliothekATApplication,
                               SecurityObjectClasses.BIBLIORoot),
                new LizenzItem(new Guid("{F12629D5-9DB6-4bca-B811-25F588D53CCC}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "Bibliothek für WinCaus.net DE",
                               "Bibliothek für WinCaus.net (DE)", ApplicationInfo.BibliothekDEApplication,
                               SecurityObjectClasses.BIBLIORoot),
                new LizenzItem(new Guid("{142A992D-A515-41a2-A963-42947AB05B23}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "Bibliothek für WinCaus.net CH",
                               "Bibliothek für WinCaus.net (CH)", ApplicationInfo.BibliothekCHApplication,
                               SecurityObjectClasses.BIBLIORoot),
                new LizenzItem(new Guid("{3B5A53DD-4E88-465c-8801-4DA2382DE057}"),
                               Guid.Empty,
                               LizenzTyp.Mandant, ModulTyp.WincausAddOn,
                               "Bibliothek für WinCaus.net LI",
                               "Bibliothek für WinCaus.net (LI)", ApplicationInfo.BibliothekLIApplication,
                               SecurityObjectClasses.BIBLIORoot),

				new LizenzItem(new Guid("{51C89CE3-18D8-4357-B5E8-80264856F71B}"),
								Guid.Empty,
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"WebERV",
								"Modul für WebERV", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{B0B573A8-3E1F-40f9-BCD2-6AF4FD95D7B5}"),
								Guid.Empty,
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Aktenarchiv",
								"Modul für Aktenarchiv", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{9BC1165D-CE32-4fe6-893F-D7539BD7B4CB}"),
								Guid.Empty,
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Offline-Aktenarchiv",
								"Modul für Offline-Aktenarchiv", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{cac66331-0652-4c7d-9a06-61785fa77c6a}"),
                                Guid.Empty,
                                LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
                                "Aktenverwaltung",
                                "", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{5FFA78B6-F453-4cf4-9672-E9C3B2E87601}"),
                               new Guid("{f0d2f75d-7d8a-4703-8db7-6da3b39ceed8}"),
                               LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
                               "Automatisches ERV Sendemodul",
                               "", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{55E20683-2E9B-4ebb-AAC3-FE026F61F745}"),
                               Guid.Empty,
                               LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
                               "Manuelles, serverseitiges WebERV Sendemodul",
                               "Ermöglicht das manuelle, serverseitige Senden/Empfangen", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{ACCBD536-5779-43b9-A207-D1A9958A838F}"),
                               Guid.Empty,
                               LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                               "Mobile WebService",
                               "Modul für das Bereitstellen von Daten für mobile Geräte mittels WebService", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{E24DDF2B-AF6B-4974-BE82-0CCDD3723491}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Philips SpeechMagic",
								"Philips SpeechMagic Modul für Spracherkennung", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{F7CC9A6C-9A03-4102-A509-BC7C0913221F}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Philips PocketMemo",
								"Philips PocketMemo Modul für digitales Diktieren", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{F88B6F4D-1CFA-437e-A8CD-36ED89F3A9EB}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Dataweb Firmenbuch (obsolet)",
								"Modul für Dataweb-Firmenbuchabfrage", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
				new LizenzItem(new Guid("{75E4C375-D491-4df5-9123-6D12C12B67C2}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Dataweb Grundbuch (obsolet)",
								"Modul für Dataweb-Grundbuchabfrage", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
				new LizenzItem(new Guid("{58169072-8EB8-4d72-887A-0BD06B03A1FE}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Grundbuch Abgabe (Manz)",
								"Modul für Grundbuchabfrage bei Manz", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{60C9CF4D-9E9E-4289-8F32-14F9CF715BA5}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Jusline Firmenbuch (obsolet)",
								"Modul für Jusline-Firmenbuchabfrage", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
				new LizenzItem(new Guid("{28DE64AD-51A5-42dd-9DA0-4EBC00BA1B6A}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Grundbuch Abgabe (Jusline, obsolet)",
								"Modul für Jusline-Grundbuchabfrage", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
                new LizenzItem(new Guid("{C3760C82-2E52-4065-913E-3E9777E2A76A}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Jusline ZMR (obsolet)",
                                "Modul für Jusline-Abfrage des ZMR", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
                new LizenzItem(new Guid("{A9DDFA35-AFB8-4275-A315-8B8F582E9DE6}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Jusline ELAK (obsolet)",
                                "Modul für Jusline elektronische Akteneinsicht", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Unsichtbar),
				new LizenzItem(new Guid("{C3AAB407-50E6-4cb7-8BDD-F25C485E3E42}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Jusline GebDat (obsolet)",
								"Modul für Geburtsdatumabfrage bei JUSLINE", ApplicationInfo.CommonUsedApplication,
                                LizenzObsoletTyp.Ungueltig|LizenzObsoletTyp.Unsichtbar),
                new LizenzItem(new Guid("{B9F06559-56F7-4F51-A77A-4BD794BF0C2E}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "UVST Basisrecherchen",
                                "Einfache Basis-Rechnerchen bei UVST", ApplicationInfo.CommonUsedApplication),

				new LizenzItem(new Guid("{E262505B-1B0A-4c74-B479-424BC11424FC}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Buchhaltung",
								"Buchhaltungs-Schnittstelle", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{82AEB6BF-B5B8-429d-BC7F-AA6E21C665E8}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"BHExportSESAMFormatter",
								"BH Exportformatter für SESAM", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{C0A268C0-F2E7-40b1-8EA8-83AEAF52F761}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"BHExportBMD_PR08A_Formatter",
								"BH Exportformatter für BMD (PR08A)", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{C448281D-4252-4b0c-A38C-F4767237A983}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"BHExportBMD_NTCS_Formatter",
								"BH Exportformatter für BMD (NTCS)", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{E48BB6E2-C6EB-42CC-B200-E5FFE64C31F2}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"BHExportBMD_NTCS_Formatter_AktZeichen",
								"BH Exportformatter für BMD (NTCS+AZ)", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{C83B60A0-12DD-43bd-B07C-21084CC0BB2F}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"BHExportKlingerFormatter",
								"BH Exportformatter für Klinger", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{02BD6C4C-F44C-459c-8EA2-292FFDFC9A63}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Buchhaltung Soll-Versteuerermodus",
								"Buchhaltungsschnittstelle arbeitet im Soll-Versteuerer-Modus", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{BEE924A9-F1A1-4c67-8CC8-C1765CFE2CFF}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"EBankingExport",
								"Export von Überweisungen für E-Banking Software", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{E920D41C-5AE3-4750-88B4-AA63DBB38EFD}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"EBankingImport",
								"Import von Finanztransferdaten aus EBanking Software", ApplicationInfo.CommonUsedApplication),

				new LizenzItem(new Guid("{BA18C1AD-8030-4a16-BBE9-D19CC3E44144}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Fremdsprachen",
								"Fremdsprachen", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{C7B16994-EB59-4f27-9CCF-602F1118E5F9}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"OP-Verwaltung",
								"Verwaltung Offene Posten", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{739898A1-739B-4222-B4E0-E8DC8D1D1597}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"VersicherungDZ",
								"Versicherungsdirektzustellung", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{D111B9D3-0D0A-4706-B1EC-B8599795975A}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Dokument-Management",
								"Modul für Dokument-Versionsmanagement", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{98DED76D-61CF-4f18-9526-A0BBFD259402}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Telefonanlage",
								"Modul für Telefonanlagen-Anbindung (TAPI)", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{9C024A2D-8976-4664-B80B-E8DF6199F651}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Telefonanrufüberwachung",
								"Modul für Telefonanrufüberwachung (braucht auch TAPI)", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{9919CC9D-6B51-4a82-B7ED-17FC1E64E96F}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Outlook",
								"Modul für Outlook-Anbindung", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{9FD4424D-8877-4d87-A148-6D328D123001}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Groupwise",
								"Modul für Groupwise-Anbindung", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{8784612B-511F-47b9-A2C9-74FEF88F0F82}"),
				                Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Export",
								"Modul für den Standard-Export", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								Guid.Empty,
								LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
								"Reporting",
								"Modul für Reporting-Ausgabe", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{C7E4E434-DDB7-4083-B4C3-CC883F08D75E}"),
								new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Automatischer Reportex",
								"Automatischer Serverseitiger Reporting/Export", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{ED58D2FE-1260-42ea-ACBF-8F281B222FC9}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Webeinsicht",
                                "Modul für Akteneinsicht über Internet", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{5DFD2635-8552-41f6-81D6-C1E0DFC5EAC8}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Volltextsuche",
                                "Modul für Volltextsuche in Dokumenten (nur SQL Server)", ApplicationInfo.CommonUsedApplication),

                 new LizenzItem(new Guid("{FBF3E7F4-CFAC-49ce-AA86-9F3383FE5C54}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "XYZMO Digital Seal",
                                "Modul für digitales Siegel in PDF Dokumenten", ApplicationInfo.CommonUsedApplication),
                 new LizenzItem(new Guid("{25A10D8E-3C49-4b71-94F6-954B64D3BCCB}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "XYZMO Digital Pen",
                                "Modul für digitale Unterschrift über XYZMO Digital Pen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{1398AC97-6F80-4e70-A795-86E55E961C4F}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Insolvenz",
                                "Modul für Masseverwaltung und Insolvenzverfahren", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{C86FD256-0950-49d2-A718-E04E03F8F6C8}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Skartierung",
                                "Modul für Akten-Skartierung", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{EFAD0BBC-45E3-49b9-A48C-14C930C00453}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Überwachte Ordner",
                                "Modul für überwachte Ordner", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{4A27E4D8-2CED-43b9-9884-7E337C470D34}"),
                                new Guid("{EFAD0BBC-45E3-49b9-A48C-14C930C00453}"),
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Überwachte Ordner (Erweitert)",
                                "Modul für überwachte Ordner", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{0CF507CC-7A82-4db8-BDE8-D8E468910653}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Dokumentgruppen",
                                "Modul für gruppierte Dokumente", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{78F25B0B-4A10-4a8d-BAB2-16C63167B0F7}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Dateidokument-Import",
                                "Modul für den Import von Dateidokumenten", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{17044586-9312-4b56-B202-734AB575BF9E}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Personenakten",
                                "Modul für Personenakten", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{60A738ED-1A21-4f13-80A9-9C397BAF9F02}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "PDF-Output",
                                "Modul für PDF-Ausgabe", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{21A5F2CC-62DA-4edd-96E7-3C640049F010}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Repositorien",
                                "Modul für die Anlage von Repositorien", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{D5A01D49-2791-4433-B6F8-784711B87B6F}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "MA 6 Spezial",
                                "Spezialmodul für MA 6", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{7E59BE63-5460-4323-85CD-1630464D00DA}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "PriteRix Spezial",
                                "Spezialmodul für Pridarel", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{EBFB6612-70C8-40b5-A7D0-A6070BA238E2}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "PriteRix KLR Spezial",
                                "Spezialmodul für KLR bei Pridarel", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{D4203506-24D0-4cb1-9450-ABAC6C65EDA1}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "PriteRix PES Spezial",
                                "Spezialmodul für PES bei Pridarel", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{8A6246BE-C2F4-4dee-A7EB-9BFDB9D556E0}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Archivium Anbindung",
                                "Modul zur Anbindung von Archivium", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{DFC0A56D-7F14-4312-A77E-1F479A73AFA6}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Generalsuche",
                                "Modul zur allgemeinen Suche im Datenbestand", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{0C17E7F6-7F6E-4428-BCD6-3256A42155C2}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Sucheverwaltung",
                                "Modul zur Verwaltung von Suchparametern", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{714E8859-DC82-438a-B8A9-72AE31860E53}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Akt-Vorlagen",
                                "Modul zur Verwendung von Akt-Vorlagen bei der Erstellung von Akten", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{D73DB551-BB91-4cd1-8B57-AC62A6FB8FC3}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "SchriftsatzPersonAktualisierung",
                                "Modul zur Aktualisierung/Veränderung von Schriftsatz-Personen nur für aktuellen Schriftsatz", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{2B3C11B7-FD62-4fb2-9CDE-92D224CAD2C5}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EdikteAbfrage",
                                "Modul für die Zuordnung von Edikten zu Personen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{CB856FBD-9E27-48d4-8D1B-EDB88BE973E7}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Bibliothek in WinCaus.net",
                                "Modul für die Verwaltung von physischen Büchern, Drucksorten und Medien", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{51AEE289-7AF3-4d8a-A89A-46EF9615C2A6}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EMails in WinCaus.net",
                                "Modul für die Erzeugung von E-Mails", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{39C033C6-AFE7-4151-AADB-BFA19021A8B8}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EMails(RV) in WinCaus.net",
                                "Modul für das Empfangen von E-Mails", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{4A835153-9A43-4395-8923-8AB8493DA4F6}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Timebooking WebService",
                                "Modul für externes Buchen von Zeitbuchungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{7610B0B5-5C56-47f2-9202-8EB1B2CF300F}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Erweiterte Akt-Chiffren",
                                "Modul für die Erweiterung der Akt-Chiffren", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{097C029C-D8E5-4fe5-B532-A25380B9D999}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "HPC Dual",
                                "Modul für die duale Zustellung mit HPC Dual", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{507E7DA0-CBA3-4dcf-B427-991348069A28}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Grundbuchkonto",
                                "Zusätzliches Konto für die Verwaltung von GB-Einlagen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{3DC55EAC-78ED-4288-9B8C-8D2A9B8A3CF9}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Sessionauflistung",
                                "Listet bereits vergangene Anmeldungen am aktuellen Mandanten auf", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{76983333-E63A-454d-8865-892DED8E69F6}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "An- und Rückrufliste",
                                "Spezielle Kalenderansicht für Einträge vom Typ Anruf und Rückruf", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{8BF0E079-B85B-4308-B4E7-ABEB519C71D2}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "WebApp Personensuche",
                                "Kleine WebApp zur Personensuche", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{79CC79EC-EFB1-4255-BA8C-6A2FBB9095D8}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "HNPauschalZuschlag",
                                "Abrechnung von BAs/PGs mittels Pauschalzuschlag ermöglichen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{9DBBC91C-CB5C-4e78-B9D8-941ABA8F50F1}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "HNPauschalZuschlagPos",
                                "Positionsänderung des Pauschalzuschlag ermöglichen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{7B1A86B0-BB7F-4554-BEC3-582A96FBF7D5}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Erweiterte Zahlungswidmung",
                                "Modul für Erweiterungen der Widmung von Zahlungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{24648AE3-29D6-42AA-9D5B-3BE117EE524D}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Arbeitszeiterfassung",
                                "Modul für Arbeitszeiterfassung aus WinCaus.net heraus", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{E00FB6EE-910E-48e5-A650-9A0C50812E29}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EWS Kalendersync",
                                "Kalender-Synchronisation mit Exchange Web Service", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{B2E4BBF6-A63F-4c0c-9225-CD5F9470681E}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Wincaus-Nachrichten",
                                "Nachrichten und Bearbeitungsanfragen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{079704C1-1C30-4779-8E41-67B2AED6F03C}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Dokument-Index",
                                "Dokument-Index externer Dokumente", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{44EEFF27-28E6-4602-84D6-1C838800BA9F}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "HTML Export/Ausgabe",
                                "Lizenz für Export bzw. Ausgabe in HTML", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{2B719CAC-3941-41e2-9A1A-BD180831E908}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "HTML Ausgabe (obsolet)",
                                "Lizenz für Ausgabe in HTML (obsolet)", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{D6161F33-5B55-410A-85CB-DA3AB635F35D}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Seriendruck",
                                "Lizenz für einfache Ausgaben für Seriendruck (Text/HTML/XML)", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{192553D6-CFA4-4832-8CBF-E740B946E693}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "eRechnung",
                                "Lizenz für Ausgabe einer HN als eRechnung", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{E78D38F4-26B8-49af-9AC2-0FA9F0286705}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Änderungsverfolgung",
                                "Lizenz für Änderungsverfolgung", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{393D49CA-D666-41bf-A886-DC73C165B96C}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Statistik",
                                "Modul für Statistik und Auswertungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{F03DE24A-F187-44e2-8EA6-64615D34D412}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "SELVEVIA Statistik",
                                "Spezielles Statistik-PlugIn für SELVEVIA", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Import-Filter",
                                "Modul für WinCaus.net Import-Filter", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{AD93DF5A-5605-4e8f-8609-80713CB0266F}"),
                                new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Automatischer XML-Import",
                                "Modul für automatischen WinCaus.net Import", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{0CBC6984-E874-49d6-9E2A-252B34C07E9A}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
                                LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"CI Inkasso-Importfilter",
								"Importfilter für CI Inkasso", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{3E0BC147-0B03-4cbb-9078-FAA9371DEC86}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Haydn Inkasso-Importfilter",
								"Importfilter für Haydn Inkasso", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{FE713CC9-7A76-4f73-A171-111B0F1E8632}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Intrum Justitia-Importfilter",
								"Importfilter für Intrum Justitia", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{22A7A2BD-F2FB-459c-956B-E374459E3429}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Generali-Importfilter",
								"Importfilter für Generali", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{08F0C2DB-733A-4beb-80E5-157019BEBEF3}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"WinCaus-Importfilter",
								"Importfilter für WinCaus", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{59A2FDC3-DC0B-43f3-9194-88CAE6C68631}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"WinCaus.net-Importfilter",
								"Importfilter für WinCaus.net", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{795D1E3A-5F14-42ee-B38A-E0721DBFE90B}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"BMV-Importfilter",
								"Importfilter für Burgenländischen Müllverband", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{B5AA92DD-00C3-4cf5-A1A7-E591A005B2F5}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"MA Pelbenia Importfilter",
								"Importfilter für MA der Stadt Pelbenia", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{38BAC6B2-E822-4249-BAD5-51901A19A802}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Parking Importfilter",
								"Importfilter für Parking-Dateien", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{1CCE0A5F-6D89-41ab-87E7-C47F61493A54}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Klinger CSV Klientenzahlungsimportfilter",
								"Importfilter für CSV-Dateien mit Klientenzahlungen aus Klinger FIBU", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{6AA6BA43-0FB3-4586-909A-9A30226B1CA1}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"Zahlungsbuchungen CSV Importfilter",
								"Importfilter für CSV-Dateien mit Zahlungsbuchungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{65DE91A7-B6DF-4278-A3C9-43545BB591BA}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"EVN XLS(XML) Importfilter",
								"Importfilter für EVN Excel-XML-Dateien", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{AF763EEC-0501-4DC0-BE56-F5FC6883ADD5}"),
								new Guid("{AF9A2C91-0BC5-4f31-B6A1-28FBB207A5BA}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"\"Plagiate\" XLS(XML) Importfilter",
								"Importfilter für \"Plagiate\" Excel-XML-Dateien", ApplicationInfo.CommonUsedApplication),

				new LizenzItem(new Guid("{9EDC479C-D8D1-4b7e-A04E-B4C291AE3077}"),
								new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"BMV-Reportingformatter",
								"Ausgabefilter für Burgenländischen Müllverband", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{D5A6D574-2CE0-46b6-B4D2-211789CB3CB0}"),
								new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"KSV-Reportingformatter",
								"Ausgabefilter für KSV", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{3D64F5DB-00A4-4494-8206-02B474C973E9}"),
								new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"MA-KL-Reportingformatter",
								"Ausgabefilter für MA Pelbenia", ApplicationInfo.CommonUsedApplication),
				new LizenzItem(new Guid("{293CBBD7-B633-41A2-BCD7-0D546CDBD903}"),
								new Guid("{A2B3007A-D985-4e66-8A23-46026C49117E}"),
								LizenzTyp.ProgrammModul, ModulTyp.Wincaus,
								"BMJ Schlichtungsstelle (Vana)",
								"Ausgabefilter für BMJ Schlichtungsstelle für Schnittstelle Vana", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{90D09DE9-0193-4dd6-AAA0-5A7678C38B3C}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Standard,
                                "Objektberechtigungen",
                                "Lizenz für Objektberechtigungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{357FEA62-9993-49e4-9436-EFB013D594A4}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Erweiterte Funktionsrechte",
                                "Lizenz für erweiterte Funktionsrechte", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{F5BBB50E-5592-462c-8A41-A6F9A7F6ACB3}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Standard,
                                "CALNETEC Special Forces",
                                "Spezialmodul, um eine Lizenz als ureigene auszuweisen", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{98DA8C4C-FF47-4c4b-8669-8F5A001D39EF}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Standard,
                                "CALNETEC Alpha Modul",
                                "Platzhalter für Module, welche noch in der Alphaphase sind", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{82A046DF-8897-4265-B4B3-4C41EDFEA987}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Einmeldung CRIF",
                                "Einmeldung von Schuldnerdaten an CRIF", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{87F15B2F-A9F3-4FDC-937D-B7F4DB961F17}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Scanner Connectivity (Autostore)",
                                "Bereitstellung von Daten für Autostore Scanner App", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{B9646755-CBEE-49DA-BD21-846FCC9E090A}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "WebService Dokument Bereitstellung",
                                "Bereitstellung von Dokumentdaten und -inhalten", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{82676534-C633-4687-AEF2-12F5700EDB07}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Registrierkassa",
                                "Modul für einfache Registrierkassa", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{7191D85C-FC32-46EF-83C8-ACA5455CFCE5}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Treuhandmodul",
                                "Modul für das Verschicken und Empfangen von Treuhandnachrichten an/von Kammer", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{8BEC67BC-A0C0-41AB-BDB5-52BA984F2520}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Treuhandverwaltung",
                                "Modul für die Kammer zum Verwalten von Treuhandakten", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{A18DE0F7-D04B-4345-A0C5-1FC0C215F426}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Treuhandverwaltung für Banken",
                                "Modul für die Bank zum Verwalten von Treuhandakten", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{9E5E6495-B0D1-4E0E-B3E3-897CFA8A3F33}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "WinCaus.net Client V3 Alpha",
                                "Platzhalter für Bestandteile der WCN Client V3 Oberfläche, welche noch in der Alphaphase sind", ApplicationInfo.CommonUsedApplication),

                new LizenzItem(new Guid("{7D1B534D-AB81-4684-B4A9-E37E9F19F994}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EABuchungen",
                                "Erweiterung des Fremdgeldkontos um EA-Buchungen", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{81ABA181-5EA1-4664-8193-AF1E72C38623}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EA-SEPA-Export",
                                "Erweiterung der EA-Buchungen um SEPA Export ", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{DBD751A4-5BBB-4BD8-B2FC-401C29B0B6F7}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "EA-SEPA-Import",
                                "Erweiterung der EA-Buchungen um SEPA Import", ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{DC3DDAD5-5236-4F8B-BEB9-A99F95453760}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "context",
                                "Sicherer Datenaustausch (ÖRAK)",
                                ApplicationInfo.CommonUsedApplication),
                new LizenzItem(new Guid("{892F2577-C9DA-4C8B-9BE6-5FF330393B6C}"),
                                Guid.Empty,
                                LizenzTyp.ZusatzModul, ModulTyp.Wincaus,
                                "Massencausen",
                                "Massencausen",
                                ApplicationInfo.CommonUsedApplication),
				};

			// Stores the array so that later calls return it. No lock is taken here; the first
			// build happens inside the static constructor, which the runtime runs only once.
			_allLizenzItems = lizenzItemArray;

            // Returns the instance just cached, so the first caller and every later caller share
            // one array.
            return lizenzItemArray;
		}
		//-----------------------------
		public static int GetLizenzItemOrderNr(Guid yItemID)
		{
			// Linear search over the shared catalogue. The result is the entry's position in
			// declaration order.
			LizenzItem[] lizzItems = GetLizenzItemArray();

			for (int i = 0; i < lizzItems.Length; i++)
			{
				if (lizzItems[i].ID == yItemID)
				{
					// The index is zero-based: the first entry in the array gives 0 and the second
					// gives 1. If an ID appeared twice, the first position found would be
					// returned.
					return i;
				}
			}

			// -1 marks an ID that is not in the catalogue, including Guid.Empty, since no shown
			// entry uses it as its own ID. Callers must check for it before using the number as an
			// index.
			return -1;
		}
		//-----------------------------
		public static AnnotatedList GetLizenzTypen()
		{
			AnnotatedList aList = null;
			
			// Each row holds a display name, a description and the enum value cast to int.
			// LizenzTyp.Undefiniert is not among the rows, so this list never offers it.
			aList = new AnnotatedList(new object[,]
					{
						{ "Mandant", "Top-Level Lizenz",            (int) LizenzTyp.Mandant },
						{ "Programmmodul", "Lizenz für ein Programmmodul",   (int) LizenzTyp.ProgrammModul },
						{ "Zusatzmodul",   "Lizenz für ein Zusatzmodul",     (int) LizenzTyp.ZusatzModul }
					});
				
			// Each call builds and returns a new list, so callers may change their copy without
			// affecting other callers.
			return aList;
		}
		//-----------------------------
		public static AnnotatedList GetModulTypen()
		{
			AnnotatedList aList = null;

			// Same row shape as GetLizenzTypen, covering Standard, Wincaus, WincausAddOn and
			// Tierarzt; ModulTyp.Undefiniert is left out. A new ModulTyp value used in the
			// catalogue needs a row here before it appears in this list.
			aList = new AnnotatedList(new object[,]
					{
						{ "Standard", "Lizenz ist keinem Core zugeordnet",           (int)ModulTyp.Standard },
						{ "WinCaus", "Lizenz ist dem WinCaus Core zugeordnet",      (int)ModulTyp.Wincaus },
                        { "WinCaus-AddOn", "Lizenz ist einem AddOn-Core zu WinCaus zugeordnet", (int)ModulTyp.WincausAddOn },
						{ "Tierarzt", "Lizenz ist dem Tierarzt Core zugeordnet",     (int)ModulTyp.Tierarzt }
					});

			return aList;
		}

        #region FindBy

        /// <summary>
        /// Each of the three wrappers fills exactly one criterion of _FindBy and leaves the others
        /// empty. _FindBy picks its branch by which argument is non-empty, checking in the order
        /// ID, name, child name.
        /// </summary>
        public static LizenzItem FindByID(Guid yID)
        {
            // FindByID(Guid.Empty) does not search by ID. With the name and child name also empty,
            // the call falls through to the last branch and returns null.
            return _FindBy(yID, string.Empty, string.Empty);
        }
        public static LizenzItem FindByName(string yName)
        {
            // The name comparison ignores case: "objektberechtigungen" and "Objektberechtigungen"
            // reach the same entry. An empty name falls through to the child branch and yields
            // null.
            return _FindBy(Guid.Empty, yName, string.Empty);
        }
        internal static LizenzItem FindParentByName(string yChildName)
        {
            // Finds the entry called yChildName and returns its parent. It returns null when no
            // entry has that name or when the entry's parent ID is Guid.Empty.
            return _FindBy(Guid.Empty, string.Empty, yChildName);
        }

        /// <summary>
        /// ID dictionary, built on the first ID lookup and reused afterwards. It is only read or
        /// filled while _lockObjectFindByID is held.
        /// </summary>
        private static HashtableEx<Guid, LizenzItem> _htexLIsByID = null;
        /// <summary>
        /// Dedicated lock object for the ID dictionary. It is separate from the name lock, so ID
        /// lookups and name lookups never wait on each other.
        /// </summary>
        private static Object _lockObjectFindByID = new Object();

        /// <summary>
        /// Name dictionary, keyed by each entry's Name lower-cased with the invariant culture. It
        /// is built on the first name lookup under its own lock object below.
        /// </summary>
        private static HashtableEx<string, LizenzItem> _htexLIsByName = null;
        private static Object _lockObjectFindByName = new Object();

        /// <summary>
        /// Shared lookup behind the three FindBy methods. The first non-empty argument picks the
        /// branch and the other arguments are ignored, so passing an ID and a name together
        /// searches by ID only.
        /// </summary>
        private static LizenzItem _FindBy(Guid yID, string yName, String yChildName)
        {
            if (yID != Guid.Empty)
            {
                LizenzItem liItem;

                // lockAcquired starts false and is set by Monitor.Enter only once the lock is
                // actually held. This way the finally block never calls Exit for a lock this
                // thread does not own, even if Enter is interrupted by an exception.
                bool lockAcquired = false;
                try
                {
                    System.Threading.Monitor.Enter(_lockObjectFindByID, ref lockAcquired);

                    // The dictionary is built lazily inside the lock. The first caller fills it
                    // from the full catalogue and every later caller skips this step. Without the
                    // lock, two threads could both see null and each build a separate dictionary.
                    if (_htexLIsByID == null)
                    {
                        _htexLIsByID = new HashtableEx<Guid, LizenzItem>();
                        foreach (LizenzItem licItem in GetLizenzItemArray())
                        {
                            // Keys are the entries' own IDs, not the parent IDs passed as the
                            // second constructor argument. A child entry is therefore found under
                            // its own ID, never under its parent's.
                            _htexLIsByID[licItem.ID] = licItem;
                        }
                    }

                    // The lookup passes null as the second index argument, and the child branch
                    // below checks results for null. The result is kept in a local so it can be
                    // returned after the lock is released.
                    liItem = _htexLIsByID[yID, null];
                }
                finally
                {
                    if (lockAcquired)
                    {
                        System.Threading.Monitor.Exit(_lockObjectFindByID);
                    }
                }

                // The return comes after the finally block has run, so the lock is already
                // released when the caller receives the item.
                return liItem;
            }
            else if (yName != string.Empty)
            {
                LizenzItem liItem;

                bool lockAcquired = false;
                try
                {
                    // Same pattern as the ID branch but on the name lock, so a name lookup can go
                    // ahead while another thread holds the ID lock.
                    System.Threading.Monitor.Enter(_lockObjectFindByName, ref lockAcquired);

                    if (_htexLIsByName == null)
                    {
                        _htexLIsByName = new HashtableEx<string, LizenzItem>();
                        foreach (LizenzItem licItem in GetLizenzItemArray())
                        {
                            // Keys are lower-cased with ToLowerInvariant, so the stored keys do
                            // not change with the current culture. The query below is lower-cased
                            // the same way, which keeps both sides comparable.
                            _htexLIsByName[licItem.Name.ToLowerInvariant()] = licItem;
                        }
                    }

                    // Example: FindByName("Mobile WebService") looks up "mobile webservice", which
                    // is the key stored for that catalogue entry.
                    liItem = _htexLIsByName[yName.ToLowerInvariant(), null];
                }
                finally
                {
                    if (lockAcquired)
                    {
                        System.Threading.Monitor.Exit(_lockObjectFindByName);
                    }
                }

                return liItem;
            }
            else // yChildName
            {
                // Reached only when the ID and the name are both empty. An empty child name ends
                // here with null, which is also what FindByID(Guid.Empty) and FindByName("")
                // return.
                if (yChildName != string.Empty)
                {
                    // Recurses into the name branch with the child name. The child lookup
                    // therefore uses the same case-insensitive dictionary and holds the name lock
                    // only during that inner call.
                    LizenzItem childItem = _FindBy(Guid.Empty, yChildName, "");
                    if (childItem != null)
                    {
                        // An entry whose parent ID is Guid.Empty has no parent, so null is
                        // returned. Example: "Automatischer XML-Import" carries the same GUID
                        // literal as the Import-Filter entry's ID in its second argument, so it
                        // passes this check and its Parent property is returned.
                        if (childItem.ParentID != Guid.Empty)
                        {
                            // The Parent property is returned as it is; how it resolves the parent
                            // is up to LizenzItem.
                            return childItem.Parent;
                        }
                    }
                }

                // Covers both an unknown child name and a child without a parent.
                return null;
            }
        }

        #endregion FindBy
    }
}
