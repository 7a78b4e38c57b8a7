/*
 * Holds compile-time constants shared across the plugin: splash timing and image naming, a
 * debug-output switch, TCP connection and receive settings, fixed XML messages for the
 * authorization exchange, and the element, attribute and value names of the sync XML. Because
 * every member is const, each value is copied into the code that reads it when that code is
 * compiled, so a changed value only takes effect in other assemblies after they are rebuilt.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;

namespace ZALNOVIO.CTxPlugin1
{
	/// <summary>
	/// Hiding the class from COM keeps it out of any type library exported for the assembly, so
	/// only managed code can use these constants.
	/// </summary>
	[ComVisibleAttribute(false)]
	public static class LkUiKonstanten
	{
		#region public constants
		public const Int32 nSplashDuration = 400;
		public const string sSplashImageNameAddition = "Splash";
		public const string sSplashImageExtension = "jpg";
		public const bool fDebugFileAusgabe = false;
		/// <summary>
		/// Fixed to the icmLocalHost member of LkTEnumIPConnectionMode and paired with the port
		/// number on the next line.
		/// </summary>
		public const LkTEnumIPConnectionMode IPConnectionMode = LkTEnumIPConnectionMode.icmLocalHost;
		public const int nIPPort = 43434;
		/// <summary>
		/// The receive settings carry no units in their names, so check how the receiving code uses
		/// them before changing any of them.
		/// </summary>
		public const int nReceiveTCPBufferSize = 100000;
		public const int nReceiveTCPWaitTime = 100;
		public const int nReceiveTCPWaitIterations = 100;
		public const int nReceiveTCPDelay = 150;
		/// <summary>
		/// This bare root element and the three replies below all share the same XML declaration,
		/// CRLF line break and root element name held in sRootTag.
		/// </summary>
		public const string strAutorize = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ZALNOVIO.ETT.KNXSync />";
		/// <summary>
		/// The Selected and Rejected replies differ only in the SyncOK value, while the
		/// server-accepted reply uses a SyncReady child instead.
		/// </summary>
		public const string strAutorizeSelected = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ZALNOVIO.ETT.KNXSync><SyncOK Value=true /></ZALNOVIO.ETT.KNXSync>";
		public const string strAutorizeRejected = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ZALNOVIO.ETT.KNXSync><SyncOK Value=false /></ZALNOVIO.ETT.KNXSync>";
		public const string strAutorizeServerAccepted = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ZALNOVIO.ETT.KNXSync><SyncReady Value=true /></ZALNOVIO.ETT.KNXSync>";
		/// <summary>
		/// HH gives a 24-hour clock and fff gives three-digit milliseconds, with a comma and a
		/// space separating the date from the time.
		/// </summary>
		public const string sSyncTimeStampFormat = "yyyy-MM-dd, HH:mm:ss.fff";
		/// <summary>
		/// This closing tag names a root with a .Base suffix, which is a different element from the
		/// one held in sRootTag.
		/// </summary>
		public const string sBaseDataEnd = "</ZALNOVIO.ETT.KNXSync.Base>";
		public const string sRootTagBaseMeta = "SyncBaseMeta";
		public const string sEmptyGUID = "00000000-0000-0000-0000-000000000000";
		public const string sXSDFile = "ELKAKNXSync2.xsd";
		public const string sSXI = "xsi";
		/// <summary>
		/// This is the standard XML Schema instance namespace, normally bound to the prefix held in
		/// sSXI.
		/// </summary>
		public const string sSchemaNameSpace = "http://www.w3.org/2001/XMLSchema-instance";
		public const string sZALNOVIONameSpace = "http://www.vendor.example/ETT/ETS/Sync";
		public const string sRootTag = "ZALNOVIO.ETT.KNXSync";
		public const string sObjektTag = "Object";
		public const string sDeviceObjektsTag  = "DeviceObjects";
		public const string sMainGroupTag = "MainGroup";
		public const string sMiddleGroupTag = "MiddleGroup";
		public const string sGroupAddrList = "GroupAddressList";
		public const string sRangeTag = "GroupRange";
		public const string sRangeStartTag = "RangeStart";
		public const string sRangeEndTag = "RangeEnd";
		public const string sSubGroupTag = "SubGroup";
		public const string sName = "Name";
		public const string sNumber = "Number";
		public const string sFunctionText = "FunctionText";
		public const string sDescription = "Description";
		public const string sValue = "Value";
		public const string sGroupAddrs = "GroupAddresses";
		public const string sFlags = "Flags";
		public const string sIsReadEnabled = "IsReadEnabled";
		public const string sIsCommEnabled = "IsCommEnabled";
		public const string sIsTransmitEnabled = "IsTransmitEnabled";
		public const string sIsWriteEnabled = "IsWriteEnabled";
		public const string sTransmission = "Transmission";
		public const string sPriority = "Priority";
		public const string sTransport = "Transport";
		public const string sType = "Type";
		public const string sGroupAddress = "GroupAddress";
		/// <summary>
		/// The priority values differ in case: Alarm and System are capitalized, but high and low
		/// are not, so exact string matches must keep these spellings.
		/// </summary>
		public const string sPrioAlarm = "Alarm";
		public const string sPrioHigh = "high";
		public const string sPrioLow = "low";
		public const string sPrioSystem = "System";
		public const string sTrTypUndefined = "";
		/// <summary>
		/// Bit sizes run from 1 to 7, but byte sizes cover only the listed widths. Byte is
		/// capitalized and bit is not.
		/// </summary>
		public const string sTrTyp1Bit = "1 bit";
		public const string sTrTyp2Bit = "2 bit";
		public const string sTrTyp3Bit = "3 bit";
		public const string sTrTyp4Bit = "4 bit";
		public const string sTrTyp5Bit = "5 bit";
		public const string sTrTyp6Bit = "6 bit";
		public const string sTrTyp7Bit = "7 bit";
		public const string sTrTyp1Byte = "1 Byte";
		public const string sTrTyp2Byte = "2 Byte";
		public const string sTrTyp3Byte = "3 Byte";
		public const string sTrTyp4Byte = "4 Byte";
		public const string sTrTyp6Byte = "6 Byte";
		public const string sTrTyp8Byte = "8 Byte";
		public const string sTrTyp10Byte = "10 Byte";
		public const string sTrTyp14Byte = "14 Byte";
		public const string sTrTypVARDATA = "VARDATA";
		/// <summary>
		/// 1031 is the Windows locale identifier for German (Germany), which matches the two names
		/// below. It is stored as a string, not a number.
		/// </summary>
		public const string sDefaultDefaultLCID = "1031";
		public const string sDefaultEnglishName = "German";
		public const string sDefaultNativeName = "Deutsch";
		#endregion
	}
}
