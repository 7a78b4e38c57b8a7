/*
 * Declares the plug-in's shared enumerations and its table of dialog texts, with no logic of its
 * own. Each enum fixes integer codes on an explicit int base. Every type carries
 * ComVisible(false), so it stays out of the assembly's COM view. LkUiStrings keeps two parallel
 * sets, grouped by dialog in the same order: const key strings ending in _Name, and writable
 * default texts ending in _Val. A stem such as sTextFertig appears once in each set.
 */
using System.Runtime.InteropServices;

namespace ZALNOVIO.CTxPlugin1
{
	/// <summary>
	/// Members without an initializer count up from otNone = -1, so ot1Bit is 0, ot7Bit is 6,
	/// ot1Byte is 7 and otVARDATA is 15. Inserting a member shifts every later code. The default
	/// value 0 of a field of this type is ot1Bit, not otNone.
	/// </summary>
	[ComVisible(false)]
	public enum LkTEnumObjectType : int { otNone = -1, ot1Bit, ot2Bit, ot3Bit, ot4Bit, ot5Bit, ot6Bit, ot7Bit, ot1Byte, ot2Byte, ot3Byte, ot4Byte, ot6Byte, ot8Byte, ot10Byte, ot14Byte, otVARDATA }
	/// <summary>
	/// gasFree is pinned to 3 while gasTwoLevel is 0 and gasThreeLevel is 1, so no member has the
	/// value 2. Casting 2 to this type still compiles and yields an unnamed value that matches no
	/// case label.
	/// </summary>
	[ComVisible(false)]
	public enum LkTEnumGroupAddressStyle : int { gasUnknown = -1, gasTwoLevel, gasThreeLevel, gasFree = 3 }
	/// <summary>
	/// Codes run -1, 0, 1, 2 from icmUnknown to icmAllLocal, so an unassigned field of this type
	/// holds 0, which is icmLocalHost rather than icmUnknown.
	/// </summary>
	[ComVisible(false)]
	public enum LkTEnumIPConnectionMode : int { icmUnknown = -1, icmLocalHost, icmSelected, icmAllLocal }
	/// <summary>
	/// ppNames is 0 and ppValues is 1, so ppNames is also what an unassigned field of this type
	/// holds.
	/// </summary>
	[ComVisible(false)]
	public enum LkPanelPosition : int { ppNames, ppValues }

	/// <summary>
	/// The const _Name entries are compiled into every caller that reads them, so changing one
	/// needs those callers rebuilt. The _Val entries are ordinary public static fields, not
	/// readonly, so any code can replace a text at run time and later reads see the new value.
	/// </summary>
	[ComVisible(false)]
	public static class LkUiStrings
	{
		// first level UI info
		public const string sButtonOKContent_Name = "sButtonOKContent";
		public const string sButtonAbbrechenContent_Name = "sButtonAbbrContent";
		public const string sButtonLookForServersContent_Name = "sButtonLookForServersContent";
		public const string sbuttonSynchronizeWithSelectedServerContent_Name = "sButtonSynchronizeWithSelectedServerContent";
		/// <summary>
		/// Six keys name the server list's columns 0 to 5 in order; column 2 also has a
		/// default-text key after them.
		/// </summary>
		public const string slistViewServersColumns0Text_Name = "slistViewServersColumns0Text";
		public const string slistViewServersColumns1Text_Name = "slistViewServersColumns1Text";
		public const string slistViewServersColumns2Text_Name = "slistViewServersColumns2Text";
		public const string slistViewServersColumns3Text_Name = "slistViewServersColumns3Text";
		public const string slistViewServersColumns4Text_Name = "slistViewServersColumns4Text";
		public const string slistViewServersColumns5Text_Name = "slistViewServersColumns5Text";
		public const string slistViewServersColumns2DefaultText_Name = "slistViewServersColumns2DefaultText";
		/// <summary>
		/// The sync-info table keys start with the two column headers, tool side first. The device
		/// rows follow: manufacturer, application number and version, device ID, sync time, device
		/// name, description, physical address and project name.
		/// </summary>
		public const string sTableSyncInfoHeaderToolText_Name = "sTableSyncInfoHeaderToolText";
		public const string sTableSyncInfoHeaderETSText_Name = "sTableSyncInfoHeaderETSText";
		public const string sTableSyncInfoManufacturerText_Name = "sTableSyncInfoManufacturerText";
		public const string sTableSyncInfoAppNrText_Name = "sTableSyncInfoAppNrText";
		public const string sTableSyncInfoAppVerText_Name = "sTableSyncInfoAppVerText";
		public const string sTableSyncInfoDeviceIDText_Name = "sTableSyncInfoDeviceIDText";
		public const string sTableSyncInfoSyncTimeText_Name = "sTableSyncInfoSyncTimeText";
		public const string sTableSyncInfoDeviceNameText_Name = "sTableSyncInfoDeviceNameText";
		public const string sTableSyncInfoDescriptionText_Name = "sTableSyncInfoDescriptionText";
		public const string sTableSyncInfoPhysAddrText_Name = "sTableSyncInfoPhysAddrText";
		public const string sTableSyncInfoETSProjectText_Name = "sTableSyncInfoETSProjectText";

		// second level UI Info
		public const string sTextTVNodeObjekte_Name = "sTextTVNodeObjekte";
		/// <summary>
		/// Tree-view node keys for objects, group addresses, project group addresses and
		/// building/trade parts.
		/// </summary>
		public const string sTextTVNodeGAs_Name = "sTextTVNodeGAs";
		public const string sTextTVNodeProjectGAs_Name = "sTextTVNodeProjectGAs";
		public const string sTextTVNodeProjectParts_Name = "sTextTVNodeProjectParts";
		public const string sTextSynchronisierung_Name = "sTextSynchronisierung";
		/// <summary>
		/// The failure keys separate the failing stage: no data, no connection, no tool found over
		/// UDP, sync refused, and no TCP answer. The message keys after them cover data taken over,
		/// data not taken over, open conflicts and a mismatched group-address view.
		/// </summary>
		public const string sTextSynchronisierenFehlerDaten_Name = "sTextSynchronisierenFehlerDaten";
		public const string sTextSynchronisierenFehlerVerbindung_Name = "sTextSynchronisierenFehlerVerbindung";
		public const string sTextSynchronisierenFehlerUDPVerbindung_Name = "sTextSynchronisierenFehlerUDPVerbindung";
		public const string sTextSynchronisierenAbbruchUDPVerbindung_Name = "sTextSynchronisierenAbbruchUDPVerbindung";
		public const string sTextSynchronisierenFehlerTCPVerbindung_Name = "sTextSynchronisierenFehlerTCPVerbindung";
		public const string sTextMsgSyncDatenuebernahme_Name = "sTextMsgSyncDatenuebernahme";
		public const string sTextMsgSyncDatenuebernahmeFehler_Name = "sTextMsgSyncDatenuebernahmeFehler";
		public const string sTextMsgSyncKonflikte_Name = "sTextMsgSyncKonflikte";
		public const string sTextMsgSyncGAAnsichtFehler_Name = "sTextMsgSyncGAAnsichtFehler";

		// Strings for the Status Dialog
		public const string sTextSucheTool_Name = "sTextSucheTool";
		/// <summary>
		/// Status-dialog keys, listed from searching for the tool through connecting, receiving and
		/// evaluating to done.
		/// </summary>
		public const string sTextToolgefunden_Name = "sTextToolgefunden";
		public const string sTextMitToolverbinden_Name = "sTextMitToolverbinden";
		public const string sTextMitToolverbunden_Name = "sTextMitToolverbunden";
		public const string sTextEmpfangeDaten_Name = "sTextEmpfangeDaten";
		public const string sTextDatenempfangen_Name = "sTextDatenempfangen";
		public const string sTextDatenauswerten_Name = "sTextDatenauswerten";
		public const string sTextObjekteauswerten_Name = "sTextObjekteauswerten";
		public const string sTextGruppenadressenauswerten_Name = "sTextruppenadressenauswerten";
		public const string sTextAuswertungvollständig_Name = "sTextAuswertungvollständig";
		public const string sTextVerbindungbeendet_Name = "sTextVerbindungbeendet";
		public const string sTextDatenbankabfragen_Name = "sTextDatenbank abfragen";
		public const string sTextFertig_Name = "sTextFertig";

		// Strings for the Server Dialog
		public const string sTextServersucheCap_Name = "sTextServersuche";
		/// <summary>
		/// Server-dialog keys: the caption, a tool that is reachable but not ready for sync, and no
		/// tool reachable at all.
		/// </summary>
		public const string sTextServerNotReady_Name = "sTextServerNotReady";
		public const string sTextServerNotAvailable_Name = "sTextServerNotAvailable";

		// Strings for conflict messaging
		public const string sTextObjektKonflikte_Name = "sTextObjektKonflikte";
		/// <summary>
		/// Conflict-report keys: headings for the object and group-address conflict lists, plus
		/// labels for the two sides.
		/// </summary>
		public const string sTextETS_Name = "sTextETS";
		public const string sTextProjektierungstool_Name = "sTextProjektierungstool";
		public const string sTextGAKonflikte_Name = "sTextGAKonflikte";

		// Strings for file dialog
		public const string sTextFilterTextdateien_Name = "sTextFilterTextdateien";
		/// <summary>
		/// Label key for the all-files filter; the text-file key precedes it.
		/// </summary>
		public const string sTextFilterAlleDateien_Name = "sTextFilterAlleDateien";

		// Strings for Sync Dialog
		public const string sTextButtonOk_Name = "sTextButtonOk";
		/// <summary>
		/// Sync-dialog keys for the close, compare, merge, apply and save-conflicts buttons, the
		/// three panel labels, and the notice about programming.
		/// </summary>
		public const string sTextButtonStartSync_Name = "sTextButtonStartSync";
		public const string sTextButtonMerge_Name = "sTextButtonMerge";
		public const string sTextButtonApply_Name = "sTextButtonApply";
		public const string sTextButtonSaveConflicts_Name = "sTextButtonSaveConflicts";
		public const string sTextLabelETS_Name = "sTextLabelETS";
		public const string sTextLabelTool_Name = "sTextLabelTool";
		public const string sTextLabelPlugin_Name = "sTextLabelPlugin";
		public const string sTextMsgNoDownload_Name = "sTextMsgNoDownload";

		// first level UI info
		public static string sButtonOKContent_Val = "Schließen";
		/// <summary>
		/// Default German texts; each answers the key constant with the same field stem, e.g.
		/// Abbrechen (cancel) for the cancel button.
		/// </summary>
		public static string sButtonAbbrechenContent_Val = "Abbrechen";
		public static string sButtonLookForServersContent_Val = "Suche Projektierungstool";
		public static string sbuttonSynchronizeWithSelectedServerContent_Val = "Synchronisieren";
		public static string slistViewServersColumns0Text_Val = "Name";
		public static string slistViewServersColumns1Text_Val = "Info";
		public static string slistViewServersColumns2Text_Val = "";
		public static string slistViewServersColumns3Text_Val = "";
		public static string slistViewServersColumns4Text_Val = "";
		public static string slistViewServersColumns5Text_Val = "";
		/// <summary>
		/// neu (new) is the default text kept for column 2 of the server list.
		/// </summary>
		public static string slistViewServersColumns2DefaultText_Val = "neu";
		/// <summary>
		/// The two header texts name the compared sides: the configuration tool and the engineering
		/// suite.
		/// </summary>
		public static string sTableSyncInfoHeaderToolText_Val = "Projektierungstool";
		public static string sTableSyncInfoHeaderETSText_Val = "ETS";
		public static string sTableSyncInfoManufacturerText_Val = "Hersteller";
		public static string sTableSyncInfoAppNrText_Val = "Applikationsnummer";
		public static string sTableSyncInfoAppVerText_Val = "Applikationsversion";
		public static string sTableSyncInfoDeviceIDText_Val = "Geräte ID";
		public static string sTableSyncInfoSyncTimeText_Val = "Synchronisierungszeit";
		public static string sTableSyncInfoDeviceNameText_Val = "Gerätename";
		public static string sTableSyncInfoDescriptionText_Val = "Beschreibung";
		public static string sTableSyncInfoPhysAddrText_Val = "Physikalische Adresse";
		public static string sTableSyncInfoETSProjectText_Val = "ETS Projektname";

		// second level UI Info
		public static string sTextTVNodeObjekte_Val = "Objekte";
		public static string sTextTVNodeGAs_Val = "Gruppenadressen";
		public static string sTextTVNodeProjectGAs_Val = "Projekt-Gruppenadressen";
		public static string sTextTVNodeProjectParts_Val = "Gebäude/Gewerke";
		public static string sTextSynchronisierung_Val = "Synchronisierung";
		/// <summary>
		/// Failure texts in the same order as their keys: no data received, no connection made, no
		/// tool found, sync refused by the other side, tool not answering.
		/// </summary>
		public static string sTextSynchronisierenFehlerDaten_Val = "Es konnten keine Daten zur Synchronisierung empfangen werden";
		public static string sTextSynchronisierenFehlerVerbindung_Val = "Es konnte keine Verbindung zur Synchronisierung hergestellt werden";
		public static string sTextSynchronisierenFehlerUDPVerbindung_Val = "Es konnte kein Projektierungstool gefunden werden";
		public static string sTextSynchronisierenAbbruchUDPVerbindung_Val = "Der GUI-Designer hat die Synchronisierug abgelehnt";
		public static string sTextSynchronisierenFehlerTCPVerbindung_Val = "Das Tool antwortet nicht";
		/// <summary>
		/// The success and failure texts differ only by nicht (not) and the closing exclamation
		/// mark.
		/// </summary>
		public static string sTextMsgSyncDatenuebernahme_Val = "Die synchronisierten Daten wurden in die ETS und das Projektierungstool übernommen";
		public static string sTextMsgSyncDatenuebernahmeFehler_Val = "Die synchronisierten Daten wurden nicht in die ETS und das Projektierungstool übernommen!";
		public static string sTextMsgSyncKonflikte_Val = "Die Daten können nicht synchronisiert werden. Bitte beheben Sie die markierten Konflikte und starten Sie dann die Synchronisierung erneut";
		/// <summary>
		/// Asks the user to set the same group-address view on both sides.
		/// </summary>
		public static string sTextMsgSyncGAAnsichtFehler_Val = "Die Gruppenadressenansicht in der ETS stimmt nicht mit der Ansicht im Projektierungstool überein. Bitte stellen Sie die Ansicht auf beiden Seiten gleich ein";

		// Strings for the Status Dialog
		public static string sTextSucheTool_Val = "Suche Tool";
		public static string sTextToolgefunden_Val = "Tool gefunden";
		public static string sTextMitToolverbinden_Val = "Mit Tool verbinden";
		public static string sTextMitToolverbunden_Val = "Mit Tool verbunden";
		public static string sTextEmpfangeDaten_Val = "Empfange Daten";
		public static string sTextDatenempfangen_Val = "Daten empfangen";
		public static string sTextDatenauswerten_Val = "Daten auswerten";
		public static string sTextObjekteauswerten_Val = "Objekte auswerten";
		public static string sTextGruppenadressenauswerten_Val = "Gruppenadressen auswerten";
		public static string sTextAuswertungvollständig_Val = "Auswertung vollständig";
		public static string sTextVerbindungbeendet_Val = "Verbindung beendet";
		public static string sTextDatenbankabfragen_Val = "Datenbank abfragen";
		public static string sTextFertig_Val = "Fertig";

		// Strings for the Server Dialog
		public static string sTextServersucheCap_Val = "Serversuche";
		/// <summary>
		/// NotReady tells the user to enable synchronisation in the tool and start again;
		/// NotAvailable says no tool can be reached.
		/// </summary>
		public static string sTextServerNotReady_Val = "Es ist kein Projektierungstool zur Synchronisation bereit. Bitte aktivieren Sie im Projektierungstool die Synchronisierung und starten Sie den Vorgang erneut.";
		public static string sTextServerNotAvailable_Val = "Es ist kein Projektierungstool erreichbar";

		// Strings for conflict messaging
		public static string sTextObjektKonflikte_Val = "Objekte, die in der ETS verbunden sind und im Projektierungstool gelöscht wurden:";
		/// <summary>
		/// Headings for the two conflict lists: objects still linked on the suite side but deleted
		/// in the tool, and group addresses whose transport width differs between the sides.
		/// </summary>
		public static string sTextETS_Val = "ETS";
		public static string sTextProjektierungstool_Val = "Projektierungstool";
		public static string sTextGAKonflikte_Val = "Gruppenadressen in der ETS, die eine andere Transportbreite als im Projektierungstool haben:";

		// Strings for file dialog
		public static string sTextFilterTextdateien_Val = "Textdateien";
		public static string sTextFilterAlleDateien_Val = "Alle Dateien";

		// Strings for Sync Dialog
		public static string sTextButtonOk_Val = "Schließen";
		/// <summary>
		/// Button texts Vergleichen (compare), Zusammenführen (merge), Übernehmen (apply) and
		/// Konflikte speichern (save conflicts). The close button above reads Schließen, the same
		/// as sButtonOKContent_Val.
		/// </summary>
		public static string sTextButtonStartSync_Val = "Vergleichen";
		public static string sTextButtonMerge_Val = "Zusammenführen";
		public static string sTextButtonApply_Val = "Übernehmen";
		public static string sTextButtonSaveConflicts_Val = "Konflikte speichern";
		public static string sTextLabelETS_Val = "ETS";
		public static string sTextLabelTool_Val = "Projektierungstool";
		/// <summary>
		/// The third panel label reads Ergebnis (result).
		/// </summary>
		public static string sTextLabelPlugin_Val = "Ergebnis";
		public static string sTextMsgNoDownload_Val = "Bitte verwenden Sie zur Programmierung das Projektierungstool";
	}
}
