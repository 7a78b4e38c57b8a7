using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Xml;

#region EIBAInteropAssemblies
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;

#endregion EIBAInteropAssemblies

namespace ZALNOVIO.CTxPlugin1
{
    public partial class FormLkUiPluginDialog : Form
    {
        #region Members
        IDevice m_theDevice;
        public IApplicationProgram m_AppPrg;
        UIParameters m_UIParams;
        IDeviceParameters m_DevParams;
        IProject m_Project;

        string m_sConfFile;
        string m_sDefaultLCID;

        ArrayList m_alBufferDeviceParameter = new ArrayList();
        ArrayList m_alBufferDeviceObjects = new ArrayList();

        public LogSourceClass m_log;
        FormStart m_FormStart;
        FormSync m_WindowSync;
        List<IPAddress> m_listIpAddresses;

        LkTEnumIPConnectionMode m_IPConnectionMode;
        int m_nIPPort;
        IPAddress m_DiscoveryAddress = IPAddress.Broadcast;
        IPEndPoint m_SyncEP;
        TcpClient m_ClientTCP;

        System.Timers.Timer m_TimerUDPError = new System.Timers.Timer();
        List<UdpServerListEntry> m_ListServers;
        bool m_fUDPWaitingTimerElapsed;
        bool m_fErrorUDP = false;

        public bool m_messageSent = false;
        public bool m_messageReceived = false;
        public Byte[] m_ReceiveData;
        bool m_fCountDatabase;
        bool m_fCheckDatabase;
        SyncData m_SyncData_Tool = new SyncData();
        SyncData m_SyncData_ETS = new SyncData();
        SyncData m_SyncData_Plugin = new SyncData();
        BMSyncData m_BaseMetaData_ETS = new BMSyncData();

        private bool m_fDebugFileAusgabe;
        private System.Timers.Timer m_TimerProgress = new System.Timers.Timer();
        #endregion Members

        #region Controls
        private System.Windows.Forms.Panel panelDebugButtons;
        private System.Windows.Forms.Button buttonLookForServers;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TextBox TextBoxMsg;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.ImageList imageListTreeView;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar ProgressBar1;
        private System.Windows.Forms.ListView listViewServers;
        private System.Windows.Forms.ColumnHeader columnHeaderIP;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelProperties;
        private System.Windows.Forms.Button buttonSynchronizeWithSelectedServer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelBase;
        private System.Windows.Forms.ComboBox comboBoxIPAddresses;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.SplitContainer splitContainerServers;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelBtnSync;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelBtnCancelOK;
        private System.Windows.Forms.Button buttonSplash;
        private System.Windows.Forms.Button buttonWriteCSV;
        private System.Windows.Forms.Button buttonReadCSV;
        private System.Windows.Forms.NumericUpDown numericUpDownCSVColumn;
        private System.Windows.Forms.ComboBox comboBoxEncodings;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;
        #endregion Controls

        #region Constructor
        public FormLkUiPluginDialog()
        {
            string sLocation = this.GetType().Assembly.Location;
#if (DEBUG)
            bool bDebug = true;
#else
            bool bDebug = false;
#endif
            if (bDebug)
            {

                System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(sLocation);
                string ProductName = fileInfo.ProductName;

                m_log = new EIBA.Interop.EtecFwk.LogSourceClass();
                m_log.Source = "   " + ProductName;
                Log_Info("Log gestartet");
                Log_Info("Plugin gestartet");
            }



            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");

            //
            // Required for Windows Form Designer support
            //
            Log_Info("Konstruktor FormLkUiPlugInDialog");
            InitializeComponent();


            Log_Info("Starte Konstruktor für WindowStart");
            m_FormStart = new FormStart(this);
            Log_Info("zurück aus Konstruktor für WindowStart");

            Log_Info("Starte Konstruktor für WindowSync");
            m_WindowSync = new FormSync(this);
            Log_Info("zurück aus Konstruktor für WindowSync");

            Ets3Helper.ReadTwoLevelGroupAddresses();
            m_TimerUDPError.Elapsed += new System.Timers.ElapsedEventHandler(m_UDPErrorTimer_Elapsed);
            m_TimerUDPError.Interval = 2000;
            m_TimerUDPError.Enabled = false;
            m_fUDPWaitingTimerElapsed = false;

            //Vorbelegung default Werte
            m_sDefaultLCID = LkUiKonstanten.sDefaultDefaultLCID;
            m_IPConnectionMode = LkUiKonstanten.IPConnectionMode;
            m_nIPPort = LkUiKonstanten.nIPPort;
            m_fDebugFileAusgabe = LkUiKonstanten.fDebugFileAusgabe;


            //
            // Optionsdatei öffnen
            //
            m_sConfFile = System.IO.Path.ChangeExtension(sLocation, ".conf");
            if (!System.IO.File.Exists(m_sConfFile))
            {
                //XML-Dokument anlegen
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();

                //XML-Kopf schreiben
                System.Xml.XmlNode Kopf = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmldoc.AppendChild(Kopf);

                //Wurzelelement erzeugen
                System.Xml.XmlNode Option = xmldoc.CreateElement("Option");
                xmldoc.AppendChild(Option);

                //Element1 erzeugen
                System.Xml.XmlNode Element1 = xmldoc.CreateElement("DefaultHelpLanguageLCID");
                //Attribut für Element 1 erzeugen
                System.Xml.XmlAttribute E1A1 = xmldoc.CreateAttribute("id");
                E1A1.Value = m_sDefaultLCID;
                Element1.Attributes.Append(E1A1);
                //Element 1 ins Wurzelelement einfügen
                Option.AppendChild(Element1);

                //Element2 erzeugen
                System.Xml.XmlNode Element2 = xmldoc.CreateElement("ConnectionMode");
                //Attribut für Element 2 erzeugen
                System.Xml.XmlAttribute E2A1 = xmldoc.CreateAttribute("id");
                E2A1.Value = Convert.ToString((int)m_IPConnectionMode);
                Element2.Attributes.Append(E2A1);
                //Element 2 ins Wurzelelement einfügen
                Option.AppendChild(Element2);

                //Element3 erzeugen
                System.Xml.XmlNode Element3 = xmldoc.CreateElement("Port");
                //Attribut für Element 3 erzeugen
                System.Xml.XmlAttribute E3A1 = xmldoc.CreateAttribute("id");
                E3A1.Value = Convert.ToString(m_nIPPort);
                Element3.Attributes.Append(E3A1);
                //Element 3 ins Wurzelelement einfügen
                Option.AppendChild(Element3);

                //Element4 erzeugen
                System.Xml.XmlNode Element4 = xmldoc.CreateElement("Debugausgabe");
                //Attribut für Element 4 erzeugen
                System.Xml.XmlAttribute E4A1 = xmldoc.CreateAttribute("id");
                E4A1.Value = Convert.ToString(m_fDebugFileAusgabe);
                Element4.Attributes.Append(E4A1);
                //Element 4 ins Wurzelelement einfügen
                Option.AppendChild(Element4);
                try
                {
                    xmldoc.Save(m_sConfFile);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, m_sConfFile, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                try
                {
                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(m_sConfFile);

                    System.Xml.XmlNodeList xnlist = xmldoc.GetElementsByTagName("DefaultHelpLanguageLCID");
                    if (xnlist.Count > 0)
                    {
                        m_sDefaultLCID = xnlist.Item(0).Attributes.Item(0).Value;
                    }
                    xnlist = xmldoc.GetElementsByTagName("ConnectionMode");
                    if (xnlist.Count > 0)
                    {
                        m_IPConnectionMode = (LkTEnumIPConnectionMode)Convert.ToInt32(xnlist.Item(0).Attributes.Item(0).Value);
                    }
                    xnlist = xmldoc.GetElementsByTagName("Port");
                    if (xnlist.Count > 0)
                    {
                        m_nIPPort = Convert.ToInt32(xnlist.Item(0).Attributes.Item(0).Value);
                    }
                    xnlist = xmldoc.GetElementsByTagName("Debugausgabe");
                    if (xnlist.Count > 0)
                    {
                        m_fDebugFileAusgabe = Convert.ToBoolean(xnlist.Item(0).Attributes.Item(0).Value);
                    }
                    xnlist = xmldoc.GetElementsByTagName("DiscoveryAddress");
                    if (xnlist.Count > 0)
                    {
                        m_DiscoveryAddress = IPAddress.Parse(xnlist.Item(0).Attributes.Item(0).Value);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, m_sConfFile, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            if (m_IPConnectionMode == LkTEnumIPConnectionMode.icmSelected)
            {
                comboBoxIPAddresses.Visible = true;
            }
            else
            {
                comboBoxIPAddresses.Visible = false;
            }

            IPAddress[] hostInfoList = Dns.GetHostAddresses(Dns.GetHostName());
            m_listIpAddresses = new List<IPAddress>();
            m_listIpAddresses.Add(IPAddress.Loopback);

            foreach (IPAddress address in hostInfoList)
            {
                if (address.GetAddressBytes().Length == 4)
                {
                    m_listIpAddresses.Add(address);
                }
            }

            foreach (IPAddress address in m_listIpAddresses)
            {
                comboBoxIPAddresses.Items.Add(address);
            }
            comboBoxIPAddresses.SelectedIndex = 0;

            #region Encodings nur notwendig bei Debugausgabe als Datei
            //Encodingnamen im Bereitich iso to utf zur ComboBox hinzufügen
            if (m_fDebugFileAusgabe)
            {
                int i = 0;
                int iUTF = 0;
                foreach (EncodingInfo ei in Encoding.GetEncodings())
                {
                if(ei.Name.StartsWith("iso")|ei.Name.StartsWith("utf"))
                    {
                        i=comboBoxEncodings.Items.Add(ei.Name + "; " + ei.DisplayName);
                        if(ei.Name=="utf-8")
                        {
                            iUTF = i;
                        }
                    }
                }
                comboBoxEncodings.SelectedIndex = iUTF;
            }
            #endregion

            m_TimerProgress.Elapsed += new System.Timers.ElapsedEventHandler(m_TimerProgress_Elapsed);
            m_TimerProgress.Interval = 500; //0.5 Sekunden Takt
            m_TimerProgress.Enabled = false;
            m_TimerProgress.AutoReset = true;

            Log_Info("Konstruktor FormLkUiPlugInDialog");
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion Constructor

        #region ProgressBarFunctions
        //ProgressBar zählt im 0,5-Sekunden Takt hoch
        private void TimerProgress_Elapsed(System.Timers.ElapsedEventArgs e)
        {
            ProgressBar1.PerformStep();
            if (!(ProgressBar1.Value < ProgressBar1.Maximum))
            {
                ProgressBar1.Value = 0;
            }

            this.Refresh();
        }
        private void m_TimerProgress_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Invoke(new Delegate_TimerProgress_Elapsed(TimerProgress_Elapsed), new object[] { e });
        }

        private delegate void Delegate_TimerProgress_Elapsed(System.Timers.ElapsedEventArgs e);

        private void SetProgressBarValueDel(int nValue)
        {
            ProgressBar1.Value = nValue;
        }

        private void SetProgressBarValue(int nValue)
        {
            this.Invoke(new Delegate_SetProgressBarValue(SetProgressBarValueDel), new object[] { nValue });
        }

        private delegate void Delegate_SetProgressBarValue(int nValue);
        #endregion ProgressBarFunctions

        #region InitFunctionen
        public DialogResult StartForThisDevice(IDevice theDevice)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");

            m_fCountDatabase = false; //Zählen bei zu prüfenden Datenbankparametern
            m_fCheckDatabase = false; //Datenbankparameter gegen Deviceparameter prüfen

            #region ServerCode
            m_theDevice = theDevice;
            m_AppPrg = m_theDevice.ApplicationProgram;
            m_UIParams = m_AppPrg.UIParameters;
            m_Project = m_theDevice.Project;
            m_DevParams = m_theDevice.DeviceParameters;
            #endregion ServerCode

            this.Text = m_AppPrg.Manufacturer.Name + " " + m_theDevice.IndividualAddressText + " " + m_theDevice.Description + " " + m_theDevice.Name;

            #region Vorbereitung StartDialog
            if (!m_fDebugFileAusgabe)//einspaltig
            {
                float size = tableLayoutPanelBase.ColumnStyles[0].Width * Width / 100; //Spaltenbreite am Bildschirm ermitteln
                tableLayoutPanelBase.ColumnStyles[0].Width = 100;
                tableLayoutPanelBase.ColumnStyles[1].Width = 0; //Spalte unsichtbar
                Width = (int)size; //Fensterbreite anpassen
                buttonCancel.Visible = false;
            }
            #endregion Vorbereitung Startdialog

            #region PlugInStart
            bool bAnzeigePlugInStart = true;
            if (bAnzeigePlugInStart)
            {
                Log_Info("Öffne SplashScreen");
                m_FormStart.Show();
                for (int i = Convert.ToInt32(m_FormStart.getProgressBarStartMinimum()); i <= Convert.ToInt32(m_FormStart.getProgressBarStartMaximum()); i++)
                {
                    m_FormStart.SetProgress(i);
                    m_FormStart.Update();
                    Thread.Sleep(10);
                }
            }
            #endregion PlugInStart

            LoadTexte();

            #region CashAllDeviceParams
            Log_Info("Alle DeviceParameter cachen Start");
            IDeviceParameters DevParms = m_theDevice.DeviceParameters;
            int iDeviceParametersCount = DevParms.Count;
            Log_Info("DeviceParameters.Count: " + iDeviceParametersCount);
            m_alBufferDeviceParameter.Clear();
            for (int i = 1; i <= iDeviceParametersCount; i++)
            {
                IDeviceParameter dp = (IDeviceParameter)DevParms[i];
                if (dp != null)
                {
                    string path = dp.get_Path(DevParms);
                    m_alBufferDeviceParameter.Add(new LkUiDeviceParameter(path, dp));
                }
            }
            m_alBufferDeviceParameter.Sort(new LkUiDeviceParameterSort());
            Log_Info("DeviceParameter gefunden: " + m_alBufferDeviceParameter.Count);
            Log_Info("Alle DeviceParameter cachen Ende");
            #endregion CashAllDeviceParams

            #region UIParamenterCheck
            if (m_fCountDatabase)  //zählen bei zu prüfenden Datenbankparametern
            {
                int iCountDBParams = 0;
                int iCountNotFound = 0;
                Log_Info("Alle UIParameter prüfen Start");
                Log_Info("m_UIParams.Count: " + m_UIParams.Count);
                foreach (UIParameter uip in m_UIParams)
                {
                    iCountDBParams++;
                    if (m_fCheckDatabase)  //gegenprüfen bei zu prüfenden Datenbankparametern
                    {
                        try
                        {
                            IDeviceParameter dp2 = (IDeviceParameter)DevParms.GetObject(uip.get_Path(m_UIParams));
                        }
                        catch (Exception)
                        {
                            iCountNotFound++;
                            Log_Info(uip.DisplayOrder + "," + uip.get_Path(m_UIParams) + "," + uip.Name + ", nicht gefunden");
                        }
                    }
                }
                if (iCountNotFound > 0)
                {
                    Log_Info("Nicht gefundene DeviceParameter: " + iCountNotFound);
                }
                Log_Info("m_UIParams gefunden: " + iCountDBParams);
                Log_Info("Alle UIParameter prüfen Ende");

                //UIParameterCount mit DEviceParamenterCount vergleichen,
                //Fehlermeldung wenn Differenz. Für Plugin-Entwicklung
                if (!(iCountDBParams == iDeviceParametersCount))
                {
                    Log_Info("Anzahl UIParameter != Anzahl DeviceParameter");
                    string Text = "Number of Database and Device Parameters is different" +
                        "\r\n\r\n" +
                        "Check Your .vd4 file!" +
                        "\r\n\r\n" +
                        "Database Parameters: " + iCountDBParams +
                        "\r\n\r\n" +
                        "Device Parameters: " + iDeviceParametersCount;
                    MessageBox.Show(Text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else  //nicht wenn keine zu prüfenden Datenbankparameter
            {
                Log_Info("m_UIParams.Count: Nicht gezählt");
            }
            #endregion UIParameterCheck

            #region CashAlleAllDeviceObjects
            Log_Info("Alle DeviceObjekte cachen Start");
            IDeviceCommunicationObjects DevObjs = m_theDevice.DeviceCommunicationObjects;
            int intDeviceObjectsCaunt = DevObjs.Count;
            m_alBufferDeviceObjects.Clear();
            for (int i = 1; i <= intDeviceObjectsCaunt; i++)
            {
                IDeviceCommunicationObject2 dco = (IDeviceCommunicationObject2)DevObjs[i];
                if (dco != null)
                {
                    string path = dco.get_Path(DevObjs);
                    m_alBufferDeviceObjects.Add(new LkUiDeviceObject(path, dco));
                }
            }
            m_alBufferDeviceObjects.Sort(new LkUiDeviceObjectSort());
            Log_Info("DeviceObjekte gefunden: " + m_alBufferDeviceObjects.Count);
            Log_Info("Alle DeviceObjekte cachen Ende");
            #endregion CashAlleAllDeviceObjects

            doFirstInit();

            #region PlugInStart
            if (bAnzeigePlugInStart)
            {
                Log_Info("Schließe SplashScreen");
                m_FormStart.Hide();
            }
            #endregion PlugInStart    

            DialogResult dlgResult = ShowDialog();
            Log_Info("ReturnValue: " + dlgResult);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return dlgResult;
        }
        #endregion InitFunktionen

        #region VarsInit
        void doFirstInit()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            UIParameters uipp = m_AppPrg.UIParameters;
            IDeviceParameters DevParms = m_theDevice.DeviceParameters;
            bool bFirstInit = false;

            foreach (UIParameter uip in m_AppPrg.TopLevelParameters)
            {
                if (uip.Name == "ParameterNode")
                {
                    foreach (UIParameter uip2 in uip.DependentParameters)
                    {
                        if (uip2.Name == "FirstInit")
                        {
                            string Path = uip2.get_Path(uipp);
                            IDeviceParameter dp = GetDeviceParameterFromPath(Path, DevParms);
                            bFirstInit = Convert.ToBoolean(dp.Value);
                            if (bFirstInit)
                            {
                                Log_Info("FirstInit: True");
                                dp.Value = 0;
                            }
                            else
                            {
                                Log_Info("FirstInit: False");
                            }
                        }
                    }
                }
            }
            if (bFirstInit)
            {
                Guid newSyncID = Guid.NewGuid();
                DateTime dtLastSyncTime = DateTime.MinValue;
                WriteSyncIDToETS(newSyncID);
                WriteSyncTimeToETS(dtLastSyncTime);
            }
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion VarsInit

        #region LokalisierungtxtFile
        void LoadTexte()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");

            string PluginFullpath = this.GetType().Assembly.Location;
            uint iETSLanguage = Ets3Helper.CurrentRunningEts3Language;
            string sFileFullPath = Path.GetDirectoryName(PluginFullpath) + "\\" + Path.GetFileNameWithoutExtension(PluginFullpath);
            sFileFullPath = sFileFullPath + "_" + iETSLanguage.ToString() + ".xml";

            if (!File.Exists(sFileFullPath))
            {
                sFileFullPath = Path.GetDirectoryName(PluginFullpath) + "\\" + Path.GetFileNameWithoutExtension(PluginFullpath);
                sFileFullPath = sFileFullPath + "_" + m_sDefaultLCID + ".xml";
            }

            #region Versionsverleich CS und XML
            Sprachen sp = new Sprachen();
            if (File.Exists(sFileFullPath))
            {
                int nCodeVersionMajor = sp.Daten.InfoSoftware.VersionMajor;
                int nCodeVersionMinor = sp.Daten.InfoSoftware.VersionMinor;
                int nCodeVersionBuild = sp.Daten.InfoSoftware.VersionBuild;
                int nCodeVersionRevision = sp.Daten.InfoSoftware.VersionRevision;
                string sCodeCodebase = sp.Daten.InfoSoftware.Codebase;

                sp.ReadFromFile(sFileFullPath);

                int nXMLVersionMajor = sp.Daten.InfoSoftware.VersionMajor;
                int nXMLVersionMinor = sp.Daten.InfoSoftware.VersionMinor;
                int nXMLVersionBuild = sp.Daten.InfoSoftware.VersionBuild;
                int nXMLVersionRevision = sp.Daten.InfoSoftware.VersionRevision;
                string sXMLCodebase = sp.Daten.InfoSoftware.Codebase;

                string sInhalt = "Invalid Language-File: " + sFileFullPath + "\r\n\r\n";
                bool fFehler = false;
                if (!(nCodeVersionMajor == nXMLVersionMajor))
                {
                    sInhalt = sInhalt + "nCodeVersionMajor != nXMLVersionMajor\r\n";
                    fFehler = true;
                }
                if (!(nCodeVersionMinor == nXMLVersionMinor))
                {
                    sInhalt = sInhalt + "nCodeVersionMinor != nXMLVersionMinor\r\n";
                    fFehler = true;
                }
                if (!(nCodeVersionBuild == nXMLVersionBuild))
                {
                    sInhalt = sInhalt + "nCodeVersionBuild != nXMLVersionBuild\r\n";
                    fFehler = true;
                }
                if (!(nCodeVersionRevision == nXMLVersionRevision))
                {
                    sInhalt = sInhalt + "nCodeVersionRevision != nXMLVersionRevision\r\n";
                    fFehler = true;
                }
                if (!(sCodeCodebase == sXMLCodebase))
                {
                    sInhalt = sInhalt + "sCodeCodebase != sXMLCodebase\r\n";
                    fFehler = true;
                }
                if (fFehler)
                {
                    MessageBox.Show(sInhalt, "Localisation Error ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    GetStringsFromFile(sp);
                    LocalizeControls();
                    m_WindowSync.LocalizeControls();
                }
            }
            else
            {
                AddStringsToFile(sp);
                sp.WriteToFile(sFileFullPath);
                MessageBox.Show("No Language File Found, Empty File Created for Default Language");
            }
            #endregion Versionsverleich CS und XML
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion LokalisierungtxtFile

    }
}
