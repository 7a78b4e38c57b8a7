/*
 * Implements the COM download-image entry point so that every request to build a device image
 * fails. The COM-visible adapter forwards CreateImage to an internal implementation, which loads a
 * localised message, reports it through the host's progress callback, waits five seconds and
 * throws a COMException carrying E_ABORT. The text comes from an XML language file beside the
 * assembly, read through Sprachen into SprachDaten. It is used only when the file's recorded file
 * version and codebase match the running assembly. Sprachen can also write that XML and exchange
 * its texts with a tab-separated file, and the remaining classes hold device-object records and
 * case-insensitive comparers for them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecHawk;

namespace ZALNOVIO.CTxPlugin1
{
    /// <summary>
    /// The fixed Guid and ClassInterfaceType.None mean COM clients reach this class only through
    /// IDeviceCreateImage, and changing the Guid changes the class identity they use.
    /// </summary>
    [Guid("0A8D3347-89C4-43AA-B0E0-5B0C8BC94BF1"), ClassInterface(ClassInterfaceType.None)]
    public class LkHawkPluginAdapterSelsatia : IDeviceCreateImage
    {
        private LkHawkImplementierung lkHawkImplementierung;
        public LkHawkPluginAdapterSelsatia()
        {
            lkHawkImplementierung = new LkHawkImplementierung();
        }

        public void CreateImage(
                IDeviceData pDeviceData,
                IDeviceDescriptor pTarget,
                DEVICE_ACCESS_TYPE eDeviceAccess,
                HawkProgressGear pCallback,
                uint dwOptions,
                out IMAGE_SEGMENTS pImage,
                out IStream ppProcedureStream)
        {
            // A plain pass-through, so the exception thrown by the implementation reaches the COM
            // caller as the HRESULT set on that exception.
            lkHawkImplementierung.CreateImage(pDeviceData, pTarget, eDeviceAccess, pCallback, dwOptions, out pImage, out ppProcedureStream);

        }
    }

    /// <summary>
    /// Keeps no state of its own, so the single instance owned by the adapter can serve any number
    /// of calls.
    /// </summary>
    class LkHawkImplementierung
    {
        public LkHawkImplementierung()
        {




        }
        /// <summary>
        /// Stores the download message for the running language in
        /// LkUiStrings.sTextMsgNoDownload_Val; when no file is found or the version check fails,
        /// that value is left as it was.
        /// </summary>
        private void LoadTexte()
        {
            string sFullPath = GetType().Assembly.Location;
            uint nLCID = Ets3Helper.CurrentRunningEts3Language;
            // The name is built from the assembly path, so for Foo.dll and language 1033 it is
            // Foo_1033.xml in the same folder.
            string sLocalisationFile = Path.GetDirectoryName(sFullPath) + "\\" + Path.GetFileNameWithoutExtension(sFullPath);
            sLocalisationFile = sLocalisationFile + "_" + nLCID.ToString() + ".xml";
            // Falls back to the German file when none exists for the current language; if that is
            // missing too, the whole block below is skipped.
            if (!File.Exists(sLocalisationFile))
            {
                sLocalisationFile = Path.GetDirectoryName(sFullPath) + "\\" + Path.GetFileNameWithoutExtension(sFullPath);
                sLocalisationFile = sLocalisationFile + "_" + LkUiKonstanten.sDefaultDefaultLCID + ".xml";
            }

            // A new Sprachen still holds the SoftwareInfo defaults, which are the running
            // assembly's file name and version, so the values read next are the code side of the
            // comparison and must be taken before ReadFromFile replaces Daten.
            Sprachen xmLang = new Sprachen();
            if (File.Exists(sLocalisationFile))
            {


                // prüfen Codebase, Dateiversion
                int nCodeVersionMajor = xmLang.Daten.InfoSoftware.VersionMajor;
                int nCodeVersionMinor = xmLang.Daten.InfoSoftware.VersionMinor;
                int nCodeVersionBuild = xmLang.Daten.InfoSoftware.VersionBuild;
                int nCodeVersionRevision = xmLang.Daten.InfoSoftware.VersionRevision;
                string sCodeCodebase = xmLang.Daten.InfoSoftware.Codebase;


                // ReadFromFile replaces Daten as a whole, so from here on xmLang reflects the
                // file; a malformed file makes it throw out of LoadTexte and CreateImage.
                xmLang.ReadFromFile(sLocalisationFile);
                int nXMLVersionMajor = xmLang.Daten.InfoSoftware.VersionMajor;
                int nXMLVersionMinor = xmLang.Daten.InfoSoftware.VersionMinor;
                int nXMLVersionBuild = xmLang.Daten.InfoSoftware.VersionBuild;
                int nXMLVersionRevision = xmLang.Daten.InfoSoftware.VersionRevision;
                string sXMLCodebase = xmLang.Daten.InfoSoftware.Codebase;

                string sMSG = "Invalid Language-File: " + sLocalisationFile + "\r\n\r\n";
                // Every mismatch is appended to the message, so one warning lists all differing
                // fields; for example, a file written for revision 3 loaded by revision 4 yields
                // only the revision line.
                bool bSomethingwrong = false;

                if (nCodeVersionMajor != nXMLVersionMajor)
                {
                    sMSG += "nCodeVersionMajor != nXMLVersionMajor\r\n";
                    bSomethingwrong = true;
                }

                if (nCodeVersionMinor != nXMLVersionMinor)
                {
                    sMSG += "nCodeVersionMinor != nXMLVersionMinor\r\n";
                    bSomethingwrong = true;
                }
                if (nCodeVersionBuild != nXMLVersionBuild)
                {
                    sMSG += "nCodeVersionBuild != nXMLVersionBuild\r\n";
                    bSomethingwrong = true;
                }
                if (nCodeVersionRevision != nXMLVersionRevision)
                {
                    sMSG += "nCodeVersionRevision != nXMLVersionRevision\r\n";
                    bSomethingwrong = true;
                }


                if (sCodeCodebase != sXMLCodebase)
                {
                    sMSG += "sCodeCodebase != sXMLCodebase\r\n";
                    bSomethingwrong = true;
                }
                // On any mismatch none of the file's texts are used; the warning is modal and
                // blocks until dismissed.
                if (bSomethingwrong)
                {
                    MessageBox.Show(sMSG, "Localisation Error ", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }
                else
                {

                    // GetValue returns the key itself when the file lacks the entry, so in that
                    // case the user sees the literal sTextMsgNoDownload.
                    LkUiStrings.sTextMsgNoDownload_Val = xmLang.GetValue("sTextMsgNoDownload");


                }
            }

        }

        public void CreateImage(
                IDeviceData pDeviceData,
                IDeviceDescriptor pTarget,
                DEVICE_ACCESS_TYPE eDeviceAccess,
                HawkProgressGear pCallback,
                uint dwOptions,
                out IMAGE_SEGMENTS pImage,
                out IStream ppProcedureStream)
        {
            // The HRESULT handed to the COMException at the end; unchecked is needed because
            // 0x80004004 is larger than int.MaxValue.
            int hResult = unchecked((int)0x80004004);//(E_ABORT)

            // Texts are reloaded on every call, so a changed language file takes effect on the
            // next download attempt.
            LoadTexte();



            // An empty segment list: zero segments and a null pointer.
            IMAGE_SEGMENTS pImageSegments;
            pImageSegments.cSegments = 0;
            pImageSegments.pSegments = IntPtr.Zero;


            pDeviceData = null;
            // The progress call reports 100 of 100 with the localised message; the callback object
            // must also implement IHawkUICallback or the cast throws InvalidCastException.
            pTarget = null;
            ((IHawkUICallback)(pCallback)).OnProgress(100, 100, 0, LkUiStrings.sTextMsgNoDownload_Val);
            dwOptions = 0;
            pImage = pImageSegments;
            ppProcedureStream = null;
            // Delays the failure by five seconds on the calling thread, after the message has been
            // reported.
            Thread.Sleep(5000);
            // Every call ends here, so no image is ever produced and the caller always receives
            // E_ABORT with the message text.
            throw new COMException(LkUiStrings.sTextMsgNoDownload_Val, hResult);
        }


    }








    /// <summary>
    /// One localised string, stored as the Name and Value attributes of its XML element.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TextItem
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Value;
    }
    /// <summary>
    /// Language description written to the file; the constructor defaults describe German, LCID
    /// 1031.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class SprachInfo
    {
        [XmlAttribute]
        public string LCID;

        [XmlAttribute]
        public string EnglishName;

        [XmlAttribute]
        public string NativeName;


        public SprachInfo()
        {
            LCID = LkUiKonstanten.sDefaultDefaultLCID;
            EnglishName = LkUiKonstanten.sDefaultEnglishName;
            NativeName = LkUiKonstanten.sDefaultNativeName;
        }


    }
    /// <summary>
    /// Identifies the build the texts belong to; LoadTexte compares all five fields against a fresh
    /// instance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class SoftwareInfo
    {
        [XmlAttribute]
        public string Codebase;

        [XmlAttribute]
        public int VersionMajor;

        [XmlAttribute]
        public int VersionMinor;

        [XmlAttribute]
        public int VersionBuild;

        [XmlAttribute]
        public int VersionRevision;


        /// <summary>
        /// Defaults come from the running assembly's version resource, and XmlSerializer overwrites
        /// them only with attributes present in the file, so a missing attribute keeps the running
        /// build's value and passes the check.
        /// </summary>
        public SoftwareInfo()
        {
            // dll aus der die Texte geladen werden sollen
            string val = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileName;
            // Only the file name is kept, so moving the plugin to another folder does not affect
            // the codebase check.
            Codebase = System.IO.Path.GetFileName(val);

            // Version
            VersionMajor = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileMajorPart;
            VersionMinor = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileMinorPart;
            VersionBuild = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileBuildPart;
            VersionRevision = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FilePrivatePart;
        }

    }
    /// <summary>
    /// Root object of the language XML: XmlSerializer maps it to a SprachDaten element holding
    /// InfoSprache, InfoSoftware and a Texte list of TextItem elements.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class SprachDaten
    {


        public SprachInfo InfoSprache;
        public SoftwareInfo InfoSoftware;

        /// <summary>
        /// Kept in file order; lookups scan it linearly and take the first match.
        /// </summary>
        public List<TextItem> Texte;
        public SprachDaten()
        {
            InfoSprache = new SprachInfo();
            InfoSoftware = new SoftwareInfo();
            Texte = new List<TextItem>();
        }
    }
    /// <summary>
    /// Wraps SprachDaten with XML load and save, lookup by name, and conversion to and from the
    /// tab-separated form.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class Sprachen
    {
        public SprachDaten Daten;



        public Sprachen()
        {
            Daten = new SprachDaten();
        }

        /// <summary>
        /// Replaces Daten with the file's contents; on any exception Daten keeps its previous value
        /// and the reader is still closed.
        /// </summary>
        public void ReadFromFile(string sDatei)
        {
            XmlSerializer xmlSerializer = null;
            System.Xml.XmlTextReader xmlReader = null;
            try
            {
                xmlSerializer = new XmlSerializer(typeof(SprachDaten));

                xmlReader = new System.Xml.XmlTextReader(sDatei);
                // With Prohibit, any DOCTYPE in the file raises an XmlException instead of being
                // processed.
                xmlReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                Daten = (SprachDaten)xmlSerializer.Deserialize(xmlReader);
            }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();
            }
        }

        /// <summary>
        /// Writes Daten as indented UTF-8 XML, overwriting an existing file, in the form
        /// ReadFromFile reads back.
        /// </summary>
        public void WriteToFile(string sDatei)
        {
            XmlSerializer xmlSerializer = null;
            System.Xml.XmlWriter xmlWriter = null;
            try
            {
                xmlSerializer = new XmlSerializer(typeof(SprachDaten));

                xmlWriter = new System.Xml.XmlTextWriter(sDatei, UTF8Encoding.UTF8);

                ((System.Xml.XmlTextWriter)xmlWriter).Formatting = System.Xml.Formatting.Indented;
                xmlSerializer.Serialize(xmlWriter, Daten);
                xmlWriter.Flush();
            }
            finally
            {
                if (xmlWriter != null)
                    xmlWriter.Close();
            }
        }


        /// <summary>
        /// Returns the Value of the first entry with that name, or the name itself when there is
        /// none, so callers can tell a miss by comparing the result with the key.
        /// </summary>
        public string GetValue(string sName)
        {
            foreach (TextItem item in Daten.Texte)
            {
                if (item.Name == sName)
                    return item.Value;
            }
            return sName;
        }

        public void AddString(string sName, string sValue)
        {
            // A name counts as already present when GetValue returns something other than the
            // name, and then nothing is added.
            if (GetValue(sName) != sName)
                throw (new Exception("Doppelter Eintrag"));
            TextItem item = new TextItem();
            item.Name = sName;
            item.Value = sValue;
            Daten.Texte.Add(item);
        }

        /// <summary>
        /// write to csv-file
        /// excel specific
        /// </summary>
        /// <param name="sFile">path to csv-file</param>
        public void WriteToCSV(string sFile, string sEncoding)
        {
            // The whole file is built in memory as one string and written in one step at the end.
            string sAllLines = "";

            int nLineNumber = 1;
            int nMax = 0;
            string sLine = "";
            string sLineNumber = "\"LineNumber\"";
            string sPath = "\"Path\"";
            string sTableName = "\"TableName\"";
            string sTableColumn = "\"TableColumn\"";
            string sColumnLength = "\"ColumnLength\"";
            string sGerman = "\"1031 - Deutsch (Deutschland)\"";
            string sEnglish = "\"1033 - Englisch (USA)\"";
            // Null language columns are dropped by MakeCSVLine, so the header and every row have
            // seven tab-separated fields: number, name, table, column, length, German and English.
            string sSpanish = null;
            string sFrench = null;
            string sItalian = null;
            string sNorwegian = null;
            string sSwedish = null;
            string sDutch = null;
            string sRussian = null;
            string sGreek = null;



            sLine = MakeCSVLine(sLineNumber, sPath, sTableName, sTableColumn, sColumnLength, sGerman, sEnglish, sSpanish, sFrench, sItalian, sNorwegian, sSwedish, sDutch, sRussian, sGreek);
            sAllLines += sLine;

            string _sSpanish = null;
            string _sFrench = null;
            string _sItalian = null;
            string _sNorwegian = null;
            string _sSwedish = null;
            string _sDutch = null;
            string _sRussian = null;
            string _sGreek = null;
            foreach (TextItem item in Daten.Texte)
            {
                // Rows are numbered from 1; the header row carries no number.
                sLineNumber = System.Convert.ToString(nLineNumber++);
                sPath = "\"" + item.Name + "\"";
                sTableName = "\"Plugin\"";
                sTableColumn = "\"Text\"";

                // Three times the text length, rounded to the next multiple of 50 strictly above
                // it: length 20 gives 60/50=1, then (1+1)*50=100; length 50 gives 150/50=3, so
                // 200; an empty text gives 50.
                nMax = (((item.Value.Length * 3) / 50) + 1) * 50;
                sColumnLength = System.Convert.ToString(nMax);
                // Each stored Value goes into the German column, and English is written as an
                // empty quoted field.
                sGerman = "\"" + item.Value + "\"";
                sEnglish = "\"\"";

                sLine = MakeCSVLine(sLineNumber, sPath, sTableName, sTableColumn, sColumnLength, sGerman, sEnglish, _sSpanish, _sFrench, _sItalian, _sNorwegian, _sSwedish, _sDutch, _sRussian, _sGreek);
                sAllLines += sLine;
            }



            // GetEncoding throws ArgumentException for an unknown encoding name, so nothing is
            // written in that case.
            File.WriteAllText(sFile, sAllLines, System.Text.Encoding.GetEncoding(sEncoding));

            // A modal confirmation with the path follows every completed write.
            MessageBox.Show("Die Datei\r\n\r\n" + sFile + "\r\n\r\n wurde geschrieben");
        }
        /// <summary>
        /// read from csv
        /// exel specific
        /// </summary>
        /// <param name="sDatei"></param>
        public void ReadFromCSV(string sDatei, int nColumnNumber, string sEncoding)
        {
            string[] arLines = File.ReadAllLines(sDatei, System.Text.Encoding.GetEncoding(sEncoding));
            // Starting at index 1 skips the header row; entries are appended to Daten.Texte
            // without a duplicate check.
            for (int n = 1; n < arLines.Length; n++)
            {
                string sLine = arLines[n];
                TextItem item = new TextItem();

                string[] arValues = sLine.Split('\t');

                // Field 1 is the Path column holding the entry name; quotes are stripped only when
                // present at both ends.
                item.Name = arValues[1];
                if (item.Name.StartsWith("\"") && item.Name.EndsWith("\""))
                {
                    item.Name = item.Name.Substring(1, item.Name.Length - 2);
                }
                // nColumnNumber counts language columns from 1: 1 reads field 5 (German) and 2
                // reads field 6 (English); an empty line or a row with too few fields throws
                // IndexOutOfRangeException.
                item.Value = arValues[4 + nColumnNumber];
                if (item.Value.StartsWith("\"") && item.Value.EndsWith("\""))
                {
                    item.Value = item.Value.Substring(1, item.Value.Length - 2);
                }
                Daten.Texte.Add(item);
            }
        }

        /// <summary>
        /// Joins the seven fixed fields with tabs, appends each language field that is not null in
        /// the fixed order Spanish to Greek, and ends the row with CRLF; an empty string still adds
        /// a field, and only null omits it.
        /// </summary>
        private static string MakeCSVLine(string _sLineNumber, string _sPath, string _sTableName, string _sTableColumn, string _sColumnLength, string _sGerman, string _sEnglish, string _sSpanish, string _sFrench, string _sItalian, string _sNorwegian, string _sSwedish, string _sDutch, string _sRussian, string _sGreek)
        {
            string sResult = _sLineNumber + "\t" + _sPath + "\t" + _sTableName + "\t" + _sTableColumn + "\t" + _sColumnLength + "\t" + _sGerman + "\t" + _sEnglish;
            if (_sSpanish != null)
                sResult += "\t" + _sSpanish;
            if (_sFrench != null)
                sResult += "\t" + _sFrench;
            if (_sItalian != null)
                sResult += "\t" + _sItalian;
            if (_sNorwegian != null)
                sResult += "\t" + _sNorwegian;
            if (_sSwedish != null)
                sResult += "\t" + _sSwedish;
            if (_sDutch != null)
                sResult += "\t" + _sDutch;
            if (_sRussian != null)
                sResult += "\t" + _sRussian;
            if (_sGreek != null)
                sResult += "\t" + _sGreek;
            sResult += "\r\n";

            return (sResult);
        }
    }

    /// <summary>
    /// Pairs a device communication object with its path, name, m_nDon value and hierarchy path;
    /// constructors set any unspecified string to empty and m_nDon to zero.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class LkUiDeviceObject
    {

        public string m_sPath;
        public EIBA.Interop.EtecDOM.IDeviceCommunicationObject2 m_DeviceObject;
        public string m_sName;
        public int m_nDon;
        public string m_sHierachiePath;
        public string m_sHelpPathId;

        public LkUiDeviceObject(string _sPath, EIBA.Interop.EtecDOM.IDeviceCommunicationObject2 _DeviceObject, string sName)
        {
            m_sPath = _sPath;
            m_DeviceObject = _DeviceObject;
            m_sName = sName;
            m_nDon = 0;
            m_sHierachiePath = "";
            m_sHelpPathId = "";
        }
        public LkUiDeviceObject(string _sPath, EIBA.Interop.EtecDOM.IDeviceCommunicationObject2 _DeviceObject)
        {
            m_sPath = _sPath;
            m_sName = "";
            m_DeviceObject = _DeviceObject;
            m_nDon = 0;
            m_sHierachiePath = "";
            m_sHelpPathId = "";
        }
        public LkUiDeviceObject(string _sPath, EIBA.Interop.EtecDOM.IDeviceCommunicationObject2 _DeviceObject, string sName, int _nDon, string _sHierachiePath)
        {
            m_sPath = _sPath;
            m_DeviceObject = _DeviceObject;
            m_sName = sName;
            m_nDon = _nDon;
            m_sHierachiePath = _sHierachiePath;
            m_sHelpPathId = "";
        }

    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class LkUiDeviceObjectCompare : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Compares a record x with a bare path string y, ignoring case; x must be an
            // LkUiDeviceObject and y a string, or the null dereference or the cast throws.
            int nResult = string.Compare((x as LkUiDeviceObject).m_sPath, (string)y, true);
            return nResult;
        }
    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class LkUiDeviceObjectSort : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Orders records by m_sPath ignoring case, the same ordering the key comparer above
            // uses.
            int nResult = string.Compare((x as LkUiDeviceObject).m_sPath, (y as LkUiDeviceObject).m_sPath, true);
            return nResult;
        }
    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class LkUiDeviceObjectSortHierarchiePath : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Orders by hierarchy path ignoring case, then by m_nDon ascending for equal paths;
            // m_nDon 3 against 7 gives -4, so 3 sorts first.
            int nResult = string.Compare((x as LkUiDeviceObject).m_sHierachiePath, (y as LkUiDeviceObject).m_sHierachiePath, true);
            if (nResult == 0)
            {
                nResult = (x as LkUiDeviceObject).m_nDon - (y as LkUiDeviceObject).m_nDon;
            }
            return nResult;
        }

    }

}
