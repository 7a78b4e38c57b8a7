/*
 * Drives the dialog's sync with a tool found on the network. The tool is picked from a list view
 * whose items carry UdpServerListEntry objects in their Tag and track the choice through each
 * entry's Active flag. Selecting an item fills a side-by-side table of the tool's and the ETS
 * project's base metadata. The sync button runs a UDP handshake, then a TCP download of an XML
 * document that is checked against an XSD and parsed into tool sync data. It then loads the ETS
 * side, fills the sync window's trees and shows it modally. The file also logs errors, reads and
 * writes language CSV files, and disposes the form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecHawk;

namespace ZALNOVIO.CTxPlugin1
{
    public partial class FormLkUiPluginDialog : Form
    {
        /// <summary>
        /// Writes the message twice: to Trace with an HH:mm:ss.fff time prefix, and to m_log at
        /// error severity without a prefix.
        /// </summary>
        public void Log_Error(string _sError)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + _sError);
            //Loggt einen String als Error in das Hawke Log.
            //Hierzu ist nur der Text auszuwechseln.
            //to log a string as error in the hauke log.
            //This needs only to change the string.
            m_log.Log(LOGSEVERITY.LOG_ERROR, _sError);
        }

        private void ButtonClear_Click(object sender, EventArgs e)
        {
            //Loggt den Funktionsaufruf in das Hawke Log.
            //Das Vorgehen sollte unverändert bleiben, die eigenen Funktionen können aber ergänzt werden.
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Start");
            // Resets the message box and progress bar, then calls ReadBaseMetaDataFromETS again.
            TextBoxMsg.Clear();
            SetProgressBarValue(0);
            ReadBaseMetaDataFromETS();
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Ende");
        }

        private void showMsg(string sMsg)
        {
            // Each append assigns the whole Text property again, so the message box is rebuilt on
            // every call.
            TextBoxMsg.Text += sMsg;
            TextBoxMsg.Text += "\r\n";
        }

        private void clearMsg()
        {
            TextBoxMsg.Clear();
        }

        /// <summary>
        /// Appends one item per entry and never clears items already in the list, so callers that
        /// want a fresh list must clear it first.
        /// </summary>
        public void AddServersToListView( List<UdpServerListEntry> _listServers )
        {
            string sMsg = "";

            foreach ( UdpServerListEntry uslEntry in _listServers)
            {
                ListViewItem item = listViewServers.Items.Add(uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Name);
                // Tag is set before Selected because selecting an item can raise
                // SelectedIndexChanged, whose handler casts the Tag of every item present.
                item.Tag = uslEntry;
                item.Selected = uslEntry.Active;
                // Defaultlayout hat den Namen aber keine ID
                if (uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.UnaryDeviceID == LkUiKonstanten.sEmptyGUID)
                {
                    // An entry whose UnaryDeviceID equals the empty-GUID constant gets the default
                    // text in the second column instead of its address and description.
                    sMsg = LkUiStrings.slistViewServersColumns2DefaultText_Val;
                }
                else
                {
                    // For other entries the second column shows the physical address and the
                    // description, separated by one space.
                    sMsg = uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.PhysAddress + " "
                        + uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Description;
                }
                item.SubItems.Add(sMsg);
            }
        }

        /// <summary>
        /// Returns the list-view index of the first item whose entry is Active, or -1 when none is.
        /// The sync handler uses this index on m_ListServers, so that list and the list view must
        /// hold entries in the same order.
        /// </summary>
        public int GetActiveServerIndex()
        {
            int nActiveIndex = -1;

            for ( int i = 0; i < listViewServers.Items.Count; i++ )
            {
                ListViewItem item = listViewServers.Items[i];
                UdpServerListEntry uslEntry = item.Tag as UdpServerListEntry;

                if ( uslEntry.Active )
                {
                    nActiveIndex = i;
                    break;
                }
            }

            return nActiveIndex;
        }

        private void listViewServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Start");
            // Rebuilds the comparison table on every selection change and keeps at most one entry
            // Active.
            ListView lSender = sender as ListView;

            if (lSender.SelectedItems.Count > 0)
            {
                // Auswahl aktiv = > Button aktivieren
                buttonSynchronizeWithSelectedServer.Enabled = true;

                for (int i = 0; i < lSender.Items.Count; i++ )
                {
                    ListViewItem itemEntry = lSender.Items[i];
                    UdpServerListEntry uslEntry = itemEntry.Tag as UdpServerListEntry;

                    // Every entry is cleared first so that only the first selected item ends up
                    // Active, even if several items are selected.
                    uslEntry.Active = false;
                }
                
                ListViewItem itemSelected = lSender.SelectedItems[0];
                UdpServerListEntry uslEntrySelected = itemSelected.Tag as UdpServerListEntry;

                uslEntrySelected.Active = true;

                // The table is emptied first because showBaseMetaDataParameter only adds cells.
                // Without this, rows from the previous selection would remain.
                tableLayoutPanelProperties.Controls.Clear();

                //Überschriften für die Spalten in die erste Zeile
                string sNameText = "";
                string sToolText = LkUiStrings.sTableSyncInfoHeaderToolText_Val;
                string sETSText = LkUiStrings.sTableSyncInfoHeaderETSText_Val;

                // Header row: the name cell stays empty, and the bottom margin of 5 separates the
                // header from the data rows.
                showBaseMetaDataParameter(sNameText, sToolText, sETSText, 5);

                string sMfName = GetManufacturerNameFromID(uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.KNXManufacturerID);

                // The number is shown in uppercase hex without padding; for example 418 becomes
                // "1a2" and then "1A2".
                string sAppNumberStrHEX = Convert.ToString(uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.KNXAppNumber, 16).ToUpper();

                string sAppVersionStrHEX = Convert.ToString(uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.KNXAppVersion, 16).ToUpper();
                
                // The ETS column uses m_BaseMetaData_ETS, which must already be filled before any
                // selection is made.
                string sETSMfName = GetManufacturerNameFromID( m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXManufacturerID);

                string sETSAppNumberStrHEX = Convert.ToString(m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXAppNumber, 16).ToUpper();

                string sETSAppVersionStrHEX = Convert.ToString(m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXAppVersion, 16).ToUpper();

                sNameText = LkUiStrings.sTableSyncInfoManufacturerText_Val;
                sToolText = sMfName;
                sETSText = sETSMfName;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                sNameText = LkUiStrings.sTableSyncInfoAppNrText_Val;
                sToolText = sAppNumberStrHEX;
                sETSText = sETSAppNumberStrHEX;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Applikation Version
                sNameText = LkUiStrings.sTableSyncInfoAppVerText_Val;
                sToolText = sAppVersionStrHEX;
                sETSText = sETSAppVersionStrHEX;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // ID des Geräts
                sNameText = LkUiStrings.sTableSyncInfoDeviceIDText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.UnaryDeviceID;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.UnaryDeviceID;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Zeitstempel Sync
                sNameText = LkUiStrings.sTableSyncInfoSyncTimeText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.SyncTimeStamp;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.SyncTimeStamp;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Adds an all-empty row that visually separates the identification rows from the
                // descriptive rows.
                sNameText = "";
                sToolText = "";
                sETSText = "";
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Name des Geräts
                sNameText = LkUiStrings.sTableSyncInfoDeviceNameText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Name;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.Name;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Beschreibung des Geräts
                sNameText = LkUiStrings.sTableSyncInfoDescriptionText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Description;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.Description;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // Physikalische Adresse des Geräts
                sNameText = LkUiStrings.sTableSyncInfoPhysAddrText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.PhysAddress;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.PhysAddress;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);

                // ETS-Projekt
                sNameText = LkUiStrings.sTableSyncInfoETSProjectText_Val;
                sToolText = uslEntrySelected.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.ETS.Database.ProjectName;
                sETSText = m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.ETS.Database.ProjectName;
                showBaseMetaDataParameter(sNameText, sToolText, sETSText);
                
                // damit die Zeilenhöhe exakt ist
                Label FakeLabel = new Label();
                FakeLabel.BorderStyle = BorderStyle.None;
                FakeLabel.TextAlign = ContentAlignment.MiddleLeft;
                FakeLabel.AutoSize = true;
                FakeLabel.Dock = DockStyle.Fill;
                tableLayoutPanelProperties.Controls.Add(FakeLabel);

            }
            else
            {
                // With nothing selected, the sync button is disabled, every entry is inactive and
                // the table is left empty.
                buttonSynchronizeWithSelectedServer.Enabled = false;
                for (int i = 0; i < lSender.Items.Count; i++)
                {
                    ListViewItem itemEntry = lSender.Items[i];
                    UdpServerListEntry uslEntry = itemEntry.Tag as UdpServerListEntry;

                    uslEntry.Active = false;
                }

                tableLayoutPanelProperties.Controls.Clear();

            }

            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Searches m_theDevice.DomRoot.Manufacturers linearly and takes the first match. If there
        /// is no match, or the match has an empty Name, the method returns the ID in uppercase hex
        /// (131 gives "83") and logs an error.
        /// </summary>
        private string GetManufacturerNameFromID( int nMfID )
        {
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Start");

            string sMfName = "";

            foreach ( Manufacturer curManufacturer in m_theDevice.DomRoot.Manufacturers )
            {
                if ( curManufacturer.ID == nMfID )
                {
                    sMfName = curManufacturer.Name;
                    break;
                }
            }

            if (sMfName == "")
            {
                sMfName = Convert.ToString(nMfID, 16).ToUpper();
                Log_Error("Manufacturer " + sMfName + " not found in ETS-Database");
            }

            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Ende");

            return sMfName;
        }

        /// <summary>
        /// Adds one table row as three fixed-3D labels. The optional nPadding sets each label's
        /// bottom margin.
        /// </summary>
        void showBaseMetaDataParameter(string sParameterName, string sParameterValueTool, string sParameterValueETS,
            int nPadding = 0)
        {
            Label lblParameterName = new Label();

            lblParameterName.BorderStyle = BorderStyle.Fixed3D;
            lblParameterName.TextAlign = ContentAlignment.MiddleLeft;
            lblParameterName.Margin = new Padding(0, 0, 0, nPadding);
            lblParameterName.AutoSize = true;
            lblParameterName.Dock = DockStyle.Fill;
            lblParameterName.Text = sParameterName;

            Label lblParameterNameTool = new Label();

            lblParameterNameTool.BorderStyle = BorderStyle.Fixed3D;
            lblParameterNameTool.TextAlign = ContentAlignment.MiddleLeft;
            lblParameterNameTool.Margin = new Padding(0, 0, 0, nPadding);
            lblParameterNameTool.AutoSize = true;
            lblParameterNameTool.Dock = DockStyle.Fill;
            lblParameterNameTool.Text = sParameterValueTool;

            Label lblParameterNameETS = new Label();

            lblParameterNameETS.BorderStyle = BorderStyle.Fixed3D;
            lblParameterNameETS.TextAlign = ContentAlignment.MiddleLeft;
            lblParameterNameETS.Margin = new Padding(0, 0, 0, nPadding);
            lblParameterNameETS.AutoSize = true;
            lblParameterNameETS.Dock = DockStyle.Fill;
            lblParameterNameETS.Text = sParameterValueETS;

            // The cells are added as name, ETS value, tool value. The table fills its cells in
            // that order, so the ETS column comes before the tool column even though the tool
            // value is the second parameter.
            tableLayoutPanelProperties.Controls.Add(lblParameterName);
            tableLayoutPanelProperties.Controls.Add(lblParameterNameETS);
            tableLayoutPanelProperties.Controls.Add(lblParameterNameTool);
        }

        private void buttonSynchronizeWithSelectedServer_Click(object sender, EventArgs e)
        {
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Start");

            int nActiveIndex = -1;

            bool fShowWindow = false;
            bool fETSData = false;

            // The button is disabled for the whole run because Application.DoEvents is pumped
            // below, and a second click would otherwise start a nested sync.
            buttonSynchronizeWithSelectedServer.Enabled = false;

            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            SetProgressBarValue(0);
            m_TimerProgress.Enabled = true;

            nActiveIndex = GetActiveServerIndex();

            // Variablen für UDP-Verbindung
            UdpServerListEntry uslEntry = null;

            if (nActiveIndex >= 0)
            {
                // Relies on m_ListServers having the same order as the list-view items that
                // GetActiveServerIndex walks.
                uslEntry = m_ListServers[nActiveIndex];

                showMsg("Sender:\r\n" + uslEntry.Server.Address.ToString());

                try
                {
                    // Listener auf dem lokalen Interface mit dem auf dem Tool eingestellten Port
                    UdpClient UDPClient = new UdpClient(uslEntry.LocalEndpoint);
                    // The receive buffer is preset to a marker string. If no answer arrives, the
                    // comparison with the accepted reply fails instead of seeing data from an
                    // earlier run.
                    m_ReceiveData = Encoding.UTF8.GetBytes("<EMPTY>");

                    Log_Info("Sende...");
                    if (!m_fErrorUDP)
                    {
                        // The send and the following receive report back through m_messageSent,
                        // m_messageReceived, m_fErrorUDP, m_ReceiveData and m_SyncEP, which this
                        // method polls and reads.
                        SendMessage(UDPClient, uslEntry.Server, LkUiKonstanten.strAutorizeSelected);
                    }

                    while (!m_messageSent && !m_fErrorUDP) System.Threading.Thread.Sleep(5);
                    showMsg("Gesendet:\r\n" + LkUiKonstanten.strAutorizeSelected);
                    Log_Info("Gesendet:\r\n" + LkUiKonstanten.strAutorizeSelected);
                    Log_Info("Adresse: " + m_SyncEP.Address.ToString() + " Port: " + m_SyncEP.Port.ToString());

                    Log_Info("Empfange...");
                    if (!m_fErrorUDP)
                    {
                        // m_SyncEP is passed by ref, and the endpoint it holds afterwards is the
                        // one used for the TCP connection below.
                        ReceiveMessages(UDPClient, ref m_SyncEP);
                    }
                    Log_Info("Adresse: " + m_SyncEP.Address.ToString() + " Port: " + m_SyncEP.Port.ToString());

                    int nWait = 0;
                    // Waits at most 5000 rounds of a 10 ms sleep, at least 50 seconds, while
                    // keeping the UI responsive and logging each round.
                    while (!m_messageReceived && !m_fErrorUDP && nWait < 5000)
                    {
                        nWait++;
                        System.Threading.Thread.Sleep(10);
                        Application.DoEvents();
                        Log_Info("Warte auf Antwort...");
                    }
                    // Adresse anzeigen
                    string sSender = m_SyncEP.Address.ToString() + " " + m_SyncEP.Port.ToString();
                    showMsg("Sender:\r\n" + sSender);

                    string sReceivedData = Encoding.UTF8.GetString(m_ReceiveData);

                    // Any reply other than the exact accepted string, including the unchanged
                    // preset marker after a timeout, sets the index to -1 so that the TCP stage is
                    // skipped.
                    if (sReceivedData != LkUiKonstanten.strAutorizeServerAccepted)
                    {
                        nActiveIndex = -1;  // kein gültiges Tool mehr aktiv

                        MessageBox.Show(LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val, LkUiStrings.sTextSynchronisierung_Val);
                        showMsg(LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val);

                        buttonSynchronizeWithSelectedServer.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions here, such as a failure to bind the local UDP endpoint, also set
                    // the index to -1 and skip the TCP stage.
                    nActiveIndex = -1;  // kein gültiges Tool mehr aktiv
                    MessageBox.Show(ex.Message, LkUiStrings.sTextSynchronisierung_Val);
                    m_TimerProgress.Enabled = false;
                    buttonSynchronizeWithSelectedServer.Enabled = false;
                }
            }
            else
            {
                MessageBox.Show(LkUiStrings.sTextServerNotAvailable_Val, LkUiStrings.sTextSynchronisierung_Val);
                m_TimerProgress.Enabled = false;
                showMsg("Kein aktiver Server");
            }

            m_TimerProgress.Enabled = false;

            if (nActiveIndex >= 0)
            {
                // m_fErrorUDP is reset on both branches so the next run starts without a stale
                // error.
                if (m_fErrorUDP)
                {
                    MessageBox.Show(LkUiStrings.sTextSynchronisierenFehlerUDPVerbindung_Val, LkUiStrings.sTextSynchronisierung_Val);
                    showMsg(LkUiStrings.sTextSynchronisierenFehlerUDPVerbindung_Val);
                    m_fErrorUDP = false;
                    fShowWindow = false;
                }
                else
                {
                    showMsg(LkUiStrings.sTextToolgefunden_Val);
                    m_fErrorUDP = false;
                    showMsg(LkUiStrings.sTextMitToolverbinden_Val + ": " + m_SyncEP.Address.ToString() + ":" + m_SyncEP.Port.ToString());

                    // A new TcpClient is created on each run and is closed in the cleanup at the
                    // end of this method.
                    m_ClientTCP = new TcpClient();

                    MemoryStream ms = new MemoryStream();

                    int nSize = 0;
                    byte[] bytes = new byte[LkUiKonstanten.nReceiveTCPBufferSize];
                    int n = 0;

                    for (n = 0; n < LkUiKonstanten.nReceiveTCPBufferSize; n++)
                    {
                        bytes[n] = 0;
                    }

                    try
                    {
                        Log_Info("Sende Connect\r\n");
                        // If the connect throws, Connected stays false, so the else branch further
                        // down shows a second error box after this one.
                        m_ClientTCP.Connect(m_SyncEP);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(LkUiStrings.sTextSynchronisierenFehlerTCPVerbindung_Val, LkUiStrings.sTextSynchronisierung_Val);
                        showMsg(LkUiStrings.sTextSynchronisierenFehlerTCPVerbindung_Val);
                        Log_Info("Fehler bei TCP Connect");
                        fShowWindow = false;
                    }

                    if ( m_ClientTCP.Connected )
                    {
                        IPEndPoint LocalEndpoint = m_ClientTCP.Client.LocalEndPoint as IPEndPoint;
                        IPEndPoint RemoteEndpoint = m_ClientTCP.Client.RemoteEndPoint as IPEndPoint;
                        Log_Info("Local Addr: " + LocalEndpoint.Address.ToString());
                        Log_Info("Local Port: " + LocalEndpoint.Port.ToString());
                        Log_Info("Remote Addr: " + RemoteEndpoint.Address.ToString());
                        Log_Info("Remote Port: " + RemoteEndpoint.Port.ToString());

                        showMsg(LkUiStrings.sTextMitToolverbunden_Val);
                        showMsg(LkUiStrings.sTextEmpfangeDaten_Val);
                        Log_Info("Connect erfolgreich");
                        Log_Info(LkUiStrings.sTextEmpfangeDaten_Val);

                        NetworkStream stream = m_ClientTCP.GetStream();

                        // Warten auf die TCP Daten
                        n = 0;
                        // Waits for the first bytes. With N = nReceiveTCPWaitIterations the loop
                        // sleeps N+2 times before giving up (N = 10 gives 12 sleeps).
                        while (!stream.DataAvailable)
                        {
                            Log_Info("Warte auf Daten");
                            System.Threading.Thread.Sleep(LkUiKonstanten.nReceiveTCPWaitTime);
                            System.Windows.Forms.Application.DoEvents();
                            if (n > LkUiKonstanten.nReceiveTCPWaitIterations)
                            {
                                break;
                            }
                            n++;
                        }

                        if (stream.DataAvailable)
                        {
                            Log_Info("Daten sind Da");
                            // The stream is emptied so that only this reply is parsed.
                            ms.SetLength(0);
                            do {

                                for (n = 0; n < LkUiKonstanten.nReceiveTCPBufferSize; n++)
                                {
                                    bytes[n] = 0;
                                }

                                // Appends only the nSize bytes actually read, so unused buffer
                                // space is not written.
                                nSize = stream.Read(bytes, 0, LkUiKonstanten.nReceiveTCPBufferSize);
                                ms.Write(bytes, 0, nSize);
                                ms.Flush();
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(LkUiKonstanten.nReceiveTCPDelay);
                                // weitere Teile der Antwort abwarten, bis das Wurzelelement geschlossen ist
                                n = 0;
                                // After each chunk, waits up to N intervals for more data unless
                                // the buffer already contains the root element's closing tag. The
                                // outer loop ends when no data is pending after this wait.
                                while (!stream.DataAvailable && n < LkUiKonstanten.nReceiveTCPWaitIterations && !Encoding.UTF8.GetString(ms.ToArray()).Contains("</" + LkUiKonstanten.sRootTag + ">"))
                                {
                                    System.Threading.Thread.Sleep(LkUiKonstanten.nReceiveTCPWaitTime);
                                    Application.DoEvents();
                                    n++;
                                }
                            }
                            while ( stream.DataAvailable );

                            showMsg(LkUiStrings.sTextDatenempfangen_Val);

                            showMsg(LkUiStrings.sTextDatenauswerten_Val);

                            string sPath = this.GetType().Assembly.Location;
                            // The XSD is expected next to the plugin assembly, under the name in
                            // LkUiKonstanten.sXSDFile.
                            string sPathSchema = Path.GetDirectoryName(sPath) + "\\" + LkUiKonstanten.sXSDFile;
                          
                            // Stream speichern und in Datei schreiben
                            if ( m_fDebugFileAusgabe )
                            {
                                // In debug mode, the raw received bytes are written to "<schema
                                // name>Test.xml" next to the assembly before parsing.
                                using (FileStream fs = new FileStream(Path.GetDirectoryName(sPath) + "\\" +
                                    Path.GetFileNameWithoutExtension(sPathSchema) + "Test.xml", FileMode.Create))
                                {
                                    ms.Position = 0;
                                    ms.WriteTo(fs);
                                    fs.Flush();
                                }
                            }

                            // Writing left Position at the end of the stream, so it must be
                            // rewound or the reader would see an empty document.
                            ms.Position = 0;

                            XmlTextReader xmlTextReader = new XmlTextReader(ms);
                            // With no resolver, external DTDs and entities referenced by the reply
                            // are not fetched.
                            xmlTextReader.XmlResolver = null;

                            // Create a new validating XmlReader object.
                            XmlReaderSettings settings = new XmlReaderSettings();
                            settings.Schemas.Add("http://www.zalnovio.de/ETT/ETS/Sync", sPathSchema);
                            settings.ValidationType = ValidationType.Schema;
                            // Because a validation handler is attached, schema violations are
                            // passed to it instead of being thrown. The handler only logs, so an
                            // invalid but well-formed reply still loads. Malformed XML still
                            // throws and lands in the catch below.
                            settings.ValidationEventHandler += new ValidationEventHandler(this.settings_ValidationEventHandler);
                            settings.IgnoreComments = true;

                            XmlReader xmlReaderValidating = XmlReader.Create(xmlTextReader, settings);

                            // Create the XmlDocument.
                            XmlDocument xmlReceived = new XmlDocument();

                            try
                            {
                                // Load the XmlDocument with XmlTextReader
                                // The ValidationEventHandler will
                                // receive notification for any validation errors
                                // in the XML document.
                                xmlReceived.Load(xmlReaderValidating);

                                if ( m_fDebugFileAusgabe )
                                {
                                    // In debug mode, the parsed document is also saved as "<schema
                                    // name>EmpfangenRoh.xml".
                                    xmlReceived.Save(Path.GetDirectoryName(sPath) + "\\" + Path.GetFileNameWithoutExtension(sPathSchema) + "EmpfangenRoh.xml");
                                }

                                // Daten holen die Gruppenadressenansicht: Baum, Liste; Adressierung Dreierebenen, Zweiebenen
                                ReadGroupAddressStyleFromXML(xmlReceived);

                                showMsg(LkUiStrings.sTextObjekteauswerten_Val);

                                ReadKNXObjectsFromXML(xmlReceived);
                            
                                showMsg(LkUiStrings.sTextGruppenadressenauswerten_Val);

                                // lese Ebene aller GroupRanges in XML
                                ReadRangesFromXML(xmlReceived);
                                ReadSubGroupsFromXML(xmlReceived);

                                showMsg(LkUiStrings.sTextAuswertungvollständig_Val);

                                // fShowWindow becomes true only if loading and every
                                // Read...FromXML step completed without an exception.
                                fShowWindow = true;
                            }
                            catch (Exception ex)
                            {
                                // Fehler in den Daten des Tools -> melden, kein Synchronisationsfenster
                                Log_Error(ex.ToString());
                                // Parsing errors are logged with the full stack trace, while the
                                // user sees only the exception message.
                                MessageBox.Show(LkUiStrings.sTextSynchronisierenFehlerDaten_Val + "\r\n" + ex.Message, LkUiStrings.sTextSynchronisierung_Val);
                                showMsg(LkUiStrings.sTextSynchronisierenFehlerDaten_Val);
                            }
                        }
                        else
                        {
                            MessageBox.Show(LkUiStrings.sTextSynchronisierenFehlerDaten_Val, LkUiStrings.sTextSynchronisierung_Val);
                            showMsg(LkUiStrings.sTextSynchronisierenFehlerDaten_Val);
                            fShowWindow = false;
                        }
                    }
                    else
                    {
                        MessageBox.Show(LkUiStrings.sTextSynchronisierenFehlerVerbindung_Val, LkUiStrings.sTextSynchronisierung_Val);
                        showMsg(LkUiStrings.sTextSynchronisierenFehlerVerbindung_Val);
                        fShowWindow = false;
                    }
                }
            }

            if ( fShowWindow )
            {
                // ETS data is fetched only after the tool data has been parsed successfully.
                fETSData = GetDataFromETS();
            }

            // Fenster updaten
            if ( fETSData )
            {
                // Each tree is filled only when its side has data, so one tree may stay empty.
                m_WindowSync.FillTreeViewETS(m_SyncData_ETS);
            }
            if ( fShowWindow )
            {
                m_WindowSync.FillTreeViewTool(m_SyncData_Tool);
            }

            if ( m_fDebugFileAusgabe )
            {
                string sPath = this.GetType().Assembly.Location;

                if (fShowWindow)
                {
                    m_SyncData_Tool.WriteToFile(Path.GetDirectoryName(sPath) + "\\EmpfangenSyncDataTool.xml");
                }
                if (fETSData)
                {
                    m_SyncData_ETS.WriteToFile(Path.GetDirectoryName(sPath) + "\\EmpfangenSyncDataETS.xml");
                }
            }

            m_TimerProgress.Enabled = false;
            SetProgressBarValue(0);

            bool fGroupStyleOk = true;
            // The plugin's group address style is taken from ETS only when ETS and the tool agree.
            // A mismatch shows a message and blocks the sync window.
            if (m_SyncData_ETS.BN.Data.groupstyle == m_SyncData_Tool.BN.Data.groupstyle)
            {
                fGroupStyleOk = true;
                m_SyncData_Plugin.BN.Data.groupstyle = m_SyncData_ETS.BN.Data.groupstyle;
            }
            else
            {
                fGroupStyleOk = false;
                MessageBox.Show(LkUiStrings.sTextMsgSyncGAAnsichtFehler_Val, LkUiStrings.sTextSynchronisierung_Val);
            }

            Log_Info("Fenster  anzeigen:\r\n");
            // The modal sync window opens only when the tool data, the ETS data and the group
            // style all succeeded.
            if (fETSData && fShowWindow && fGroupStyleOk)
            {
                if (uslEntry != null)
                {
                    // Window title is physical address, description and name of the selected tool,
                    // separated by spaces.
                    m_WindowSync.Text = uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.PhysAddress + " "
                        + uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Description + " "
                        + uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.MetaData.Device.Name;
                }

                if (m_WindowSync.ShowDialog() != DialogResult.OK)
                {
                    m_TimerProgress.Enabled = false;
                    nActiveIndex = -1;
                }
            }

            // Cleanup runs on every path: the trees, the TCP client, the table and the button are
            // all reset.
            m_WindowSync.ClearTreeViews();
            if (m_ClientTCP != null)
            {
                m_ClientTCP.Close();
            }
            tableLayoutPanelProperties.Controls.Clear();
            buttonSynchronizeWithSelectedServer.Enabled = false;

            // The server list is emptied after each run, so it must be filled again through
            // AddServersToListView before the next sync.
            listViewServers.Items.Clear();

            this.Cursor = oldCursor;

            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Ende");
        }

        private void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Validation problems are only logged here; the document load continues.
            Log_Error("XML-Validierungsfehler: " + e.Message);
        }

        private void buttonSplash_Click(object sender, EventArgs e)
        {
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Start");
            // Toggles the start form between shown and hidden.
            if ( m_FormStart.Visible )
            {
                m_FormStart.Hide();
            }
            else
            {
                m_FormStart.Show();
            }
            Log_Info("Function " + (new StackFrame()).GetMethod().Name + "(...) Ende");
        }

        private void buttonWriteCSV_Click(object sender, EventArgs e)
        {
            // The language file is the plugin assembly path with its extension replaced by "eta".
            string sCSVFilePath = Path.ChangeExtension( this.GetType().Assembly.Location, "eta" );

            // Auswahl der Decodierung
            string sEncodingName = comboBoxEncodings.SelectedItem as string;

            // Only the text before the first ';' of the selected combo item is passed on as the
            // encoding name; "a;b" gives "a". An item must be selected, since a null item has no
            // Split.
            string[] aBuffer = sEncodingName.Split(new[] { ';' });

            Sprachen spFile = new Sprachen();

            // Collects the dialog's strings into the Sprachen object before it is written out as
            // CSV.
            AddStringsToFile( spFile );

            spFile.WriteToCSV( sCSVFilePath, aBuffer[0] );
        }

        private void buttonReadCSV_Click(object sender, EventArgs e)
        {
            // Auswahl der Decodierung
            string sEncodingName = comboBoxEncodings.SelectedItem as string;

            string[] aBuffer = sEncodingName.Split(new[] { ';' });

            string sCSVFilePath = Path.ChangeExtension(this.GetType().Assembly.Location, "eta");
            string sLangFilePath = "";

            Sprachen spFile = new Sprachen();

            // Reads the same .eta file, taking the text from the column chosen in
            // numericUpDownCSVColumn and decoding with the selected encoding.
            spFile.ReadFromCSV(sCSVFilePath, Convert.ToInt32(numericUpDownCSVColumn.Value), aBuffer[0]);

            SaveFileDialog saveFileDlg = new SaveFileDialog();
            // The result is written only if the user confirms the save dialog; cancelling discards
            // what was read.
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                sLangFilePath = saveFileDlg.FileName;
                spFile.WriteToFile( sLangFilePath );
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; the base call then
            // disposes the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
