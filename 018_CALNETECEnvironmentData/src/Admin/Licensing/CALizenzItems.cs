/*
 * Exposes licence items as named properties, so callers do not need to repeat the lookup strings.
 * Each item getter calls LizenzItems.FindByName with a fixed key on every access and caches
 * nothing, so its result is whatever that lookup returns at call time. The main class also holds
 * the import-filter and statistics groups as sub-objects created together with it. Two further
 * group classes cover the per-country library items and a single-module group. All constructors
 * are internal, so these objects can only be created inside this assembly.
 */
using System;
using CALNETEC.Environment.Data.Admin.EventLog;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Serializable, but its only instance state is the two sub-group objects. The item getters
	/// hold no state and perform a fresh lookup after deserialization just as before it.
	/// </summary>
	[Serializable]
	public class WincausLizenzItems
	{
        /// <summary>
        /// Created together with the parent and never reassigned, so ImportFilter returns the same
        /// object for the whole life of this instance.
        /// </summary>
        private WincausImportFilterLizenzItems _importFilterLizenzItems = new WincausImportFilterLizenzItems();
		public WincausImportFilterLizenzItems ImportFilter
		{
            get { return _importFilterLizenzItems; }
        }

		/// <summary>
		/// Same rule as the import-filter group: one object per parent instance, exposed only
		/// through a getter.
		/// </summary>
		private WincausStatistikLizenzItems _statistikLizenzItems = new WincausStatistikLizenzItems();
		public WincausStatistikLizenzItems Statistik
		{
			get { return _statistikLizenzItems; }
		}

		/// <summary>
		/// Internal, so code outside this assembly cannot construct the object directly.
		/// </summary>
		internal WincausLizenzItems() {}

		/// <summary>
		/// Pattern for all the properties below. The string passed to FindByName is the stored name
		/// of the licence item and is looked up on every read. Renaming the property leaves the
		/// lookup unchanged, while editing the string changes which item is requested.
		/// </summary>
		public LizenzItem ModuleWinCausNetCALNETEC
		{
			get { return LizenzItems.FindByName("WinCaus.net CALNETEC"); }
		}

		public LizenzItem ModuleWinCausNetErv
		{
			get { return LizenzItems.FindByName("WinCaus.net ERV"); }
		}

		public LizenzItem ModuleWinCausNet
		{
			get { return LizenzItems.FindByName("WinCaus.net"); }
		}

		public LizenzItem ModuleWinCausNet500
		{
			get { return LizenzItems.FindByName("WinCaus.net 500"); }
		}

		public LizenzItem ModuleWinCausNet2000
		{
			get { return LizenzItems.FindByName("WinCaus.net 2000"); }
		}

		public LizenzItem ModuleFIBUWinCausNet
		{
			get { return LizenzItems.FindByName("FIBU für WinCaus.net"); }
		}

		public LizenzItem ModuleTicketsWinCausNet
		{
			get { return LizenzItems.FindByName("Tickets für WinCaus.net"); }
		}

		public LizenzItem ModuleAktenarchiv
		{
			get { return LizenzItems.FindByName("Aktenarchiv"); }
		}

		public LizenzItem ModuleOfflineAktenarchiv
		{
			get { return LizenzItems.FindByName("Offline-Aktenarchiv"); }
		}

		public LizenzItem ModuleWebERV
		{
			get { return LizenzItems.FindByName("WebERV"); }
		}

		public LizenzItem ModuleSendemodul
		{
			get { return LizenzItems.FindByName("ERV Sendemodul"); }
		}

		public LizenzItem ModuleWebERVSendemodul
		{
			get { return LizenzItems.FindByName("WebERV Sendemodul"); }
		}

		public LizenzItem ModuleSendemodulAuto
		{
			get { return LizenzItems.FindByName("Automatisches ERV Sendemodul"); }
		}

		public LizenzItem ModuleWebERVManuellServerseitig
		{
			get { return LizenzItems.FindByName("Manuelles, serverseitiges WebERV Sendemodul"); }
		}

		public LizenzItem ModuleAkten
		{
			get { return LizenzItems.FindByName("Aktenverwaltung"); }
		}

		public LizenzItem ModuleSpeechMagic
		{
			get { return LizenzItems.FindByName("Philips SpeechMagic"); }
		}

		public LizenzItem ModulePocketMemo
		{
			get { return LizenzItems.FindByName("Philips PocketMemo"); }
		}

		/// <summary>
		/// For the retired items that follow, the bracketed obsolete suffix is part of the key and
		/// has to match the stored name character for character.
		/// </summary>
		public LizenzItem ModuleDatawebFirmenbuchObsolete
		{
			get { return LizenzItems.FindByName("Dataweb Firmenbuch (obsolet)"); }
		}

		public LizenzItem ModuleDatawebGrundbuchObsolete
		{
			get { return LizenzItems.FindByName("Dataweb Grundbuch (obsolet)"); }
		}

		/// <summary>
		/// The key carries no obsolete suffix, unlike its neighbours, so the lookup uses the plain
		/// name even though the property name reads otherwise.
		/// </summary>
		public LizenzItem ModuleGrundbuchAbgabeManzNochNichtGanzObsolet
		{
			get { return LizenzItems.FindByName("Grundbuch Abgabe (Manz)"); }
		}
  
		public LizenzItem ModuleUVSTBasisRecherchen
		{
			get { return LizenzItems.FindByName("UVST Basisrecherchen"); }
		}

		public LizenzItem ModuleJuslineFirmenbuchObsolete
		{
			get { return LizenzItems.FindByName("Jusline Firmenbuch (obsolet)"); }
		}

		public LizenzItem ModuleGrundbuchAbgabeJuslineObsolete
		{
			get { return LizenzItems.FindByName("Grundbuch Abgabe (Jusline, obsolet)"); }
		}

		public LizenzItem ModuleJuslineZMRObsolete
		{
			get { return LizenzItems.FindByName("Jusline ZMR (obsolet)"); }
		}

		public LizenzItem ModuleJuslineELAKObsolete
		{
			get { return LizenzItems.FindByName("Jusline ELAK (obsolet)"); }
		}

		public LizenzItem ModuleJuslineGebDatObsolete
		{
			get { return LizenzItems.FindByName("Jusline GebDat (obsolet)"); }
		}

		public LizenzItem ModuleBuchhaltung
		{
			get { return LizenzItems.FindByName("Buchhaltung"); }
		}

		public LizenzItem ModuleFremdsprachen
		{
			get { return LizenzItems.FindByName("Fremdsprachen"); }
		}

		public LizenzItem ModuleOPVerwaltung
		{
			get { return LizenzItems.FindByName("OP-Verwaltung"); }
		}

		/// <summary>
		/// The key is an abbreviation that differs from the property name. When tracing a stored
		/// item, search for the key string, not the property.
		/// </summary>
		public LizenzItem ModuleVSDirektzustellung
		{
			get { return LizenzItems.FindByName("VersicherungDZ"); }
		}

		public LizenzItem ModuleBuchhaltungSESAMExportFormatter
		{
			get { return LizenzItems.FindByName("BHExportSESAMFormatter"); }
		}

		public LizenzItem ModuleBuchhaltungBMD_PR08A_ExportFormatter
		{
			get { return LizenzItems.FindByName("BHExportBMD_PR08A_Formatter"); }
		}

		public LizenzItem ModuleBuchhaltungBMD_NTCS_ExportFormatter
		{
			get { return LizenzItems.FindByName("BHExportBMD_NTCS_Formatter"); }
		}

		public LizenzItem ModuleBuchhaltungBMD_NTCS_AZ_ExportFormatter
		{
			get { return LizenzItems.FindByName("BHExportBMD_NTCS_Formatter_AktZeichen"); }
		}

		public LizenzItem ModuleBuchhaltungDravenexExportFormatter
		{
			get { return LizenzItems.FindByName("BHExportDravenexFormatter"); }
		}

		public LizenzItem ModuleBuchhaltungSollVersteuererModus
		{
			get { return LizenzItems.FindByName("Buchhaltung Soll-Versteuerermodus"); }
		}

		public LizenzItem ModuleEBankingExport
		{
			get { return LizenzItems.FindByName("EBankingExport"); }
		}

		public LizenzItem ModuleEBankingImport
		{
			get { return LizenzItems.FindByName("EBankingImport"); }
		}

		public LizenzItem ModuleDokumentManagement
		{
			get { return LizenzItems.FindByName("Dokument-Management"); }
		}

		/// <summary>
		/// The key omits the suffix that appears in the property name; only the key affects the
		/// lookup.
		/// </summary>
		public LizenzItem ModuleTelefonanlageTAPI
		{
			get { return LizenzItems.FindByName("Telefonanlage"); }
		}

		public LizenzItem ModuleTelefonAnrufUeberwachung
		{
			get { return LizenzItems.FindByName("Telefonanrufüberwachung"); }
		}

		public LizenzItem ModuleOutlook
		{
			get { return LizenzItems.FindByName("Outlook"); }
		}

		public LizenzItem ModuleGroupwise
		{
			get { return LizenzItems.FindByName("Groupwise"); }
		}

		public LizenzItem ModuleExport
		{
			get { return LizenzItems.FindByName("Export"); }
		}

		public LizenzItem ModuleReporting
		{
			get { return LizenzItems.FindByName("Reporting"); }
		}

		/// <summary>
		/// The property name is English while the key is a German phrase, and matching uses the key
		/// alone.
		/// </summary>
		public LizenzItem ModuleAutomaticReporting
		{
			get { return LizenzItems.FindByName("Automatischer Reportex"); }
		}

		public LizenzItem ModuleStatistik
		{
			get { return LizenzItems.FindByName("Statistik"); }
		}

		public LizenzItem ModuleWebeinsicht
		{
			get { return LizenzItems.FindByName("Webeinsicht"); }
		}

		public LizenzItem ModuleVolltextsuche
		{
			get { return LizenzItems.FindByName("Volltextsuche"); }
		}

		public LizenzItem ModuleXYZMODigitalSeal
		{
			get { return LizenzItems.FindByName("XYZMO Digital Seal"); }
		}

		public LizenzItem ModuleXYZMODigitalPen
		{
			get { return LizenzItems.FindByName("XYZMO Digital Pen"); }
		}

		public LizenzItem ModuleInsolvenz
		{
			get { return LizenzItems.FindByName("Insolvenz"); }
		}

		public LizenzItem ModuleSkartierung
		{
			get { return LizenzItems.FindByName("Skartierung"); }
		}

		public LizenzItem ModuleImportFilter
		{
			get { return LizenzItems.FindByName("Import-Filter"); }
		}

		public LizenzItem ModuleImportAutomatic
		{
			get { return LizenzItems.FindByName("Automatischer XML-Import"); }
		}

		/// <summary>
		/// The key begins with an umlaut and is passed exactly as written. A transliterated
		/// spelling would be a different string and would request a different name.
		/// </summary>
		public LizenzItem ModuleWatchedFolder
		{
			get { return LizenzItems.FindByName("Überwachte Ordner"); }
		}

		/// <summary>
		/// Differs from the previous key only by its bracketed suffix, so the two properties
		/// perform two distinct lookups.
		/// </summary>
		public LizenzItem ModuleWatchedFolderEx
		{
			get { return LizenzItems.FindByName("Überwachte Ordner (Erweitert)"); }
		}

		public LizenzItem ModuleDokumentgruppen
		{
			get { return LizenzItems.FindByName("Dokumentgruppen"); }
		}

		public LizenzItem ModuleDateiDokumentImport
		{
			get { return LizenzItems.FindByName("Dateidokument-Import"); }
		}

		public LizenzItem ModulePersonenakten
		{
			get { return LizenzItems.FindByName("Personenakten"); }
		}

		public LizenzItem ModuleGrundbuchkonto
		{
			get { return LizenzItems.FindByName("Grundbuchkonto"); }
		}

		public LizenzItem ModuleEWSKalenderSync
		{
			get { return LizenzItems.FindByName("EWS Kalendersync"); }
		}

		public LizenzItem ModuleZahlungsWidmungEx
		{
			get { return LizenzItems.FindByName("Erweiterte Zahlungswidmung"); }
		}

		public LizenzItem ModuleArbeitszeitErfassung
		{
			get { return LizenzItems.FindByName("Arbeitszeiterfassung"); }
		}

		public LizenzItem ModuleHNPauschalZuschlag
		{
			get { return LizenzItems.FindByName("HNPauschalZuschlag"); }
		}

		public LizenzItem ModuleHNPauschalZuschlagPos
		{
			get { return LizenzItems.FindByName("HNPauschalZuschlagPos"); }
		}

		public LizenzItem ModulePDFOutput
		{
			get { return LizenzItems.FindByName("PDF-Output"); }
		}

		public LizenzItem ModuleRepositorien
		{
			get { return LizenzItems.FindByName("Repositorien"); }
		}

		public LizenzItem ModuleMA6Spezial
		{
			get { return LizenzItems.FindByName("MA 6 Spezial"); }
		}

		public LizenzItem ModulePriteRixSpezial
		{
			get { return LizenzItems.FindByName("PriteRix Spezial"); }
		}

		public LizenzItem ModulePriteRixKLRSpezial
		{
			get { return LizenzItems.FindByName("PriteRix KLR Spezial"); }
		}

		public LizenzItem ModulePriteRixPESSpezial
		{
			get { return LizenzItems.FindByName("PriteRix PES Spezial"); }
		}

		public LizenzItem ModuleArchivium
		{
			get { return LizenzItems.FindByName("Archivium Anbindung"); }
		}

		public LizenzItem ModuleGeneralsuche
		{
			get { return LizenzItems.FindByName("Generalsuche"); }
		}

		public LizenzItem ModuleSucheverwaltung
		{
			get { return LizenzItems.FindByName("Sucheverwaltung"); }
		}

		public LizenzItem ModuleAktVorlagen
		{
			get { return LizenzItems.FindByName("Akt-Vorlagen"); }
		}

		public LizenzItem ModuleEdikteAbfrage
		{
			get { return LizenzItems.FindByName("EdikteAbfrage"); }
		}

		/// <summary>
		/// The property name marks the item as obsolete, yet the key has no obsolete suffix, so the
		/// lookup uses the plain name.
		/// </summary>
		public LizenzItem ModuleSchriftsatzPersonAktualisierungObsolete
		{
			get { return LizenzItems.FindByName("SchriftsatzPersonAktualisierung"); }
		}

		public LizenzItem ModuleWincausNachrichten
		{
			get { return LizenzItems.FindByName("Wincaus-Nachrichten"); }
		}

		public LizenzItem ModuleDokumentIndex
		{
			get { return LizenzItems.FindByName("Dokument-Index"); }
		}

		public LizenzItem ModuleHTMLExportAusgabe
		{
			get { return LizenzItems.FindByName("HTML Export/Ausgabe"); }
		}

		public LizenzItem ModuleSeriendruck
		{
			get { return LizenzItems.FindByName("Seriendruck"); }
		}

		public LizenzItem ModuleERechnung
		{
			get { return LizenzItems.FindByName("eRechnung"); }
		}

		public LizenzItem CALNETECSpecialForces
		{
			get { return LizenzItems.FindByName("CALNETEC Special Forces"); }
		}

		public LizenzItem CALNETECAlphaModul
		{
			get { return LizenzItems.FindByName("CALNETEC Alpha Modul"); }
		}

		public LizenzItem ReportingFormatterTORRIRIA
		{
			get { return LizenzItems.FindByName("TORRIRIA-Reportingformatter"); }
		}

		public LizenzItem ReportingFormatterNORVEVEL
		{
			get { return LizenzItems.FindByName("NORVEVEL-Reportingformatter"); }
		}

		public LizenzItem ReportingFormatterMAKL
		{
			get { return LizenzItems.FindByName("MA-KL-Reportingformatter"); }
		}

		public LizenzItem ReportingFormatterBMJSchlichtungsstelle
		{
			get { return LizenzItems.FindByName("BMJ Schlichtungsstelle (Vana)"); }
		}

		/// <summary>
		/// The key keeps its umlaut while the property name transliterates it; only the key string
		/// reaches FindByName.
		/// </summary>
		public LizenzItem ModuleAenderungsverfolgung
		{
			get { return LizenzItems.FindByName("Änderungsverfolgung"); }
		}

		public LizenzItem ModuleEMailsInWinCausNet
		{
			get { return LizenzItems.FindByName("EMails in WinCaus.net"); }
		}

		/// <summary>
		/// Differs from the previous key only by the parenthesised infix, so the two properties
		/// look up separate items.
		/// </summary>
		public LizenzItem ModuleEMailsRVInWinCausNet
		{
			get { return LizenzItems.FindByName("EMails(RV) in WinCaus.net"); }
		}

		public LizenzItem ModuleTimeBookingWebService
		{
			get { return LizenzItems.FindByName("Timebooking WebService"); }
		}

		public LizenzItem ModuleWebAppPersonenSuche
		{
			get { return LizenzItems.FindByName("WebApp Personensuche"); }
		}

		public LizenzItem ModuleAktChiffrenAdvanced
		{
			get { return LizenzItems.FindByName("Erweiterte Akt-Chiffren"); }
		}

		public LizenzItem ModuleHPCDual
		{
			get { return LizenzItems.FindByName("HPC Dual"); }
		}

		public LizenzItem ModuleSessionauflistung
		{
			get { return LizenzItems.FindByName("Sessionauflistung"); }
		}

		public LizenzItem ModuleAnRueckrufliste
		{
			get { return LizenzItems.FindByName("An- und Rückrufliste"); }
		}

		public LizenzItem ModuleEinmeldungCRIF
		{
			get { return LizenzItems.FindByName("Einmeldung CRIF"); }
		}

		public LizenzItem ModuleEABuchungen
		{
			get { return LizenzItems.FindByName("EABuchungen"); }
		}

		public LizenzItem ModuleEASEPAExport
		{
			get { return LizenzItems.FindByName("EA-SEPA-Export"); }
		}

		public LizenzItem ModuleEASEPAImport
		{
			get { return LizenzItems.FindByName("EA-SEPA-Import"); }
		}

		public LizenzItem ModuleScannerConnectivityAutostore
		{
			get { return LizenzItems.FindByName("Scanner Connectivity (Autostore)"); }
		}

		public LizenzItem ModuleDokBereitstellung
		{
			get { return LizenzItems.FindByName("WebService Dokument Bereitstellung"); }
		}

		public LizenzItem ModuleRegistrierKassa
		{
			get { return LizenzItems.FindByName("Registrierkassa"); }
		}

		public LizenzItem ModuleTreuhandmodul
		{
			get { return LizenzItems.FindByName("Treuhandmodul"); }
		}

		public LizenzItem ModuleTreuhandVerwaltung
		{
			get { return LizenzItems.FindByName("Treuhandverwaltung"); }
		}

		public LizenzItem ModuleTreuhandVerwaltungBank
		{
			get { return LizenzItems.FindByName("Treuhandverwaltung für Banken"); }
		}

		public LizenzItem ClientV3Alpha
		{
			get { return LizenzItems.FindByName("WinCaus.net Client V3 Alpha"); }
		}

		/// <summary>
		/// The property name and the key share no wording; the lookup uses the lowercase key
		/// exactly as shown.
		/// </summary>
		public LizenzItem ModuleSDX
		{
			get { return LizenzItems.FindByName("context"); }
		}

		/// <summary>
		/// Last property of the main group. New items follow the same one-line getter, with the key
		/// string as the only thing that varies.
		/// </summary>
		public LizenzItem ModuleMassencausen
		{
			get { return LizenzItems.FindByName("Massencausen"); }
		}

	}

	/// <summary>
	/// Holds only import-filter items and has no fields, so serializing it stores no data; its
	/// lifetime follows the parent's field.
	/// </summary>
	[Serializable]
	public class WincausImportFilterLizenzItems
	{
		/// <summary>
		/// Internal; the parent creates the one instance in its field initializer.
		/// </summary>
		internal WincausImportFilterLizenzItems() {}

		/// <summary>
		/// Like the main class, each getter here repeats its lookup on every access.
		/// </summary>
		public LizenzItem CIInkasso
		{
			get { return LizenzItems.FindByName("CI Inkasso-Importfilter"); }
		}
		public LizenzItem SybevikInkasso
		{
			get { return LizenzItems.FindByName("Sybevik Inkasso-Importfilter"); }
		}
		public LizenzItem RenlabexJustitia
		{
			get { return LizenzItems.FindByName("Renlabex Justitia-Importfilter"); }
		}
		public LizenzItem Rentador
		{
			get { return LizenzItems.FindByName("Rentador-Importfilter"); }
		}
		public LizenzItem WinCaus
		{
			get { return LizenzItems.FindByName("WinCaus-Importfilter"); }
		}
		public LizenzItem WinCausNet
		{
			get { return LizenzItems.FindByName("WinCaus.net-Importfilter"); }
		}
		public LizenzItem TORRIRIA
		{
			get { return LizenzItems.FindByName("TORRIRIA-Importfilter"); }
		}
		public LizenzItem MAPelbenia
		{
			get { return LizenzItems.FindByName("MA Pelbenia Importfilter"); }
		}
		public LizenzItem Parking
		{
			get { return LizenzItems.FindByName("Parking Importfilter"); }
		}
		public LizenzItem ZahlungsbuchungenCSV
		{
			get { return LizenzItems.FindByName("Zahlungsbuchungen CSV Importfilter"); }
		}

		public LizenzItem DravenexCSVKlientenzahlungsimportfilter
		{
			get { return LizenzItems.FindByName("Dravenex CSV Klientenzahlungsimportfilter"); }
		}

		public LizenzItem ELTATIA_XLS_XML
		{
			get { return LizenzItems.FindByName("ELTATIA XLS(XML) Importfilter"); }
		}

		public LizenzItem Plagiate_XLS_XML
		{
			// The escaped double quotes belong to the key, so the stored name itself contains
			// quotation marks around its first word.
			get { return LizenzItems.FindByName("\"Plagiate\" XLS(XML) Importfilter"); }
		}
	}

	/// <summary>
	/// A group with a single statistics item, reached through the parent's Statistik property.
	/// </summary>
	[Serializable]
	public class WincausStatistikLizenzItems
	{
		internal WincausStatistikLizenzItems() {}

		public LizenzItem SELVEVIA
		{
			get { return LizenzItems.FindByName("SELVEVIA Statistik"); }
		}
	}

	/// <summary>
	/// Unlike the two groups above, the main class has no field of this type, and the internal
	/// constructor limits creation to this assembly.
	/// </summary>
	[Serializable]
	public class BibliothekLizenzItems
	{
		internal BibliothekLizenzItems() {}

		public LizenzItem ModuleBibliothekFuerWinCausNet
		{
			get { return LizenzItems.FindByName("Bibliothek in WinCaus.net"); }
		}

		/// <summary>
		/// The four per-country keys differ only in their two-letter suffix, so each one is a
		/// separate lookup.
		/// </summary>
		public LizenzItem MandantBibliothekAT
		{
			get { return LizenzItems.FindByName("Bibliothek für WinCaus.net AT"); }
		}

		public LizenzItem MandantBibliothekDE
		{
			get { return LizenzItems.FindByName("Bibliothek für WinCaus.net DE"); }
		}

		public LizenzItem MandantBibliothekCH
		{
			get { return LizenzItems.FindByName("Bibliothek für WinCaus.net CH"); }
		}

		public LizenzItem MandantBibliothekLI
		{
			get { return LizenzItems.FindByName("Bibliothek für WinCaus.net LI"); }
		}
	}

	/// <summary>
	/// A single-item group with the same internal construction rule and the same lookup-per-read
	/// getter as the other groups.
	/// </summary>
	[Serializable]
	public class TierarztLizenzItems
	{
		internal TierarztLizenzItems() { }

		public LizenzItem ModuleTierarztNET
		{
			get { return LizenzItems.FindByName("Tierarzt.NET"); }
		}
	}
}
