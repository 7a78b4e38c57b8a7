/*
 * Moves synchronisation data between this device's parameters and external tools found on the
 * network. Base metadata comes from the device's "ParameterNode" parameters and its application
 * program, and a sync ID and time can be written back to those parameters. Discovery sends a UDP
 * message from each chosen local endpoint and collects replies into m_ListServers. The async sends
 * and receives are polled through the shared flags m_messageSent, m_messageReceived and
 * m_fErrorUDP, and the m_TimerUDPError handler ends a wait by setting the error flag.
 * SendDataToTool streams the metadata and sync data over TCP, and the XML readers rebuild
 * m_SyncData_Tool from a tool document. The DEBUG and TRACE defines keep the Debug and Trace
 * logging calls in this file compiled under any build configuration.
 */
#define DEBUG
#define TRACE
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Drawing.Drawing2D;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ZALNOVIO.CTxPlugin1
{
    public partial class FormLkUiPluginDialog : Form
    {
        #region Variables
		#endregion

        /// <summary>
        /// Walks the top-level UI parameters to the one named "ParameterNode". Among its dependent
        /// parameters it resolves "UniqueID" and "SyncTimeStamp" from their UI path to device
        /// parameters and stores their values in m_BaseMetaData_ETS. It then copies application,
        /// manufacturer, device and project data. LookForServers later compares the stored
        /// UnaryDeviceID with each tool's reply to pick the active tool.
        /// </summary>
        private void ReadBaseMetaDataFromETS()
        {
            // The StackFrame lookup supplies the current method's name for the start and end log
            // lines, here and in the methods below.
            Log_Info ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            UIParameters MyUI = m_AppPrg.UIParameters;
            IDeviceParameters MyParameters = m_theDevice.DeviceParameters;
            foreach(UIParameter TopLevelParam in m_AppPrg.TopLevelParameters)
            {
                if(TopLevelParam.Name == "ParameterNode")
                {
                    foreach(UIParameter param in TopLevelParam.DependentParameters)
                    {
                        if(param.Name == "UniqueID")
                        {
                            string strPath =  param.get_Path(MyUI);
                            IDeviceParameter MyParameter = GetDeviceParameterFromPath(strPath, MyParameters);
                            // The cast requires the parameter value to be a string. Any other
                            // boxed type throws InvalidCastException, and a null value is stored
                            // as null.
                            m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.UnaryDeviceID = (string) MyParameter.Value;
                            Log_Info ("Sync-Unique ID ETS" +  m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.UnaryDeviceID);
                        }
                        if(param.Name == "SyncTimeStamp")
                        {
                            string strPath =  param.get_Path(MyUI);
                            IDeviceParameter MyParameter = GetDeviceParameterFromPath(strPath, MyParameters);
                            m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.SyncTimeStamp = (string) MyParameter.Value;
                            Log_Info ("Sync-TimeStamp ETS" + m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.SyncTimeStamp);
                        }
                    }
                    // This is the last statement of the loop body, so the outer loop still visits
                    // later top-level parameters. If several nodes carry the name, each is scanned
                    // and the last match wins.
                    continue; 
                }
            }
            //appli number
            m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXAppNumber = m_theDevice.ApplicationProgram.DeviceType;
            // app version
            m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXAppVersion =  m_theDevice.ApplicationProgram.Version;
            //manu ID
            m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.KNXManufacturerID = m_theDevice.ApplicationProgram.Manufacturer.ID;
            // These fields come straight from the device and project objects, not from the
            // parameter tree searched above.
            m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.Name = m_theDevice.Name;
            m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.Description = m_theDevice.Description;
            m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.Device.PhysAddress = m_theDevice.IndividualAddressText;
            m_BaseMetaData_ETS.BN.BaseMetaData.MetaData.ETS.Database.ProjectName = m_Project.Name;
            Log_Info ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Uses the same ParameterNode/UniqueID lookup as ReadBaseMetaDataFromETS, so the next read
        /// returns exactly the string written here. If no matching parameter exists, nothing is
        /// written and nothing is logged.
        /// </summary>
        private void WriteSyncIDToETS(System.Guid g)
        {
            UIParameters MyUI = m_AppPrg.UIParameters;
            IDeviceParameters MyParameters = m_theDevice.DeviceParameters;

            // Guid.ToString() uses the "D" format: 32 hex digits in groups of 8-4-4-4-12 joined by
            // hyphens, 36 characters in all.
            string strValue = g.ToString();
            foreach (UIParameter TopLevelParam in m_AppPrg.TopLevelParameters)
            {
                if (TopLevelParam.Name == "ParameterNode")
                {
                    foreach (UIParameter param in TopLevelParam.DependentParameters)
                    {
                        if (param.Name == "UniqueID")
                        {
                            string strPath = param.get_Path(MyUI);
                            IDeviceParameter MyParameter = GetDeviceParameterFromPath(strPath, MyParameters);
                            MyParameter.Value = strValue;
                            Log_Info("Sync-Unique ID ETS gesetzt: " + strValue);
                        }
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Writes the formatted time into the SyncTimeStamp parameter found under ParameterNode.
        /// The lookup matches the one ReadBaseMetaDataFromETS uses when it reads the value back.
        /// </summary>
        private void WriteSyncTimeToETS(DateTime time)
        {
            UIParameters MyUI = m_AppPrg.UIParameters;
            IDeviceParameters MyParameters = m_theDevice.DeviceParameters;

            // DateTime.ToString(format) uses the current culture for culture-sensitive specifiers,
            // so the stored text follows both LkUiKonstanten.sSyncTimeStampFormat and that
            // culture.
            string strValue = time.ToString(LkUiKonstanten.sSyncTimeStampFormat);
            foreach (UIParameter TopLevelParam in m_AppPrg.TopLevelParameters)
            {
                if (TopLevelParam.Name == "ParameterNode")
                {
                    foreach (UIParameter param in TopLevelParam.DependentParameters)
                    {
                        if (param.Name == "SyncTimeStamp")
                        {
                            string strPath = param.get_Path(MyUI);
                            IDeviceParameter MyParameter = GetDeviceParameterFromPath(strPath, MyParameters);
                            MyParameter.Value = strValue;
                            Log_Info("Sync-TimeStamp ETS gesetzt" + strValue);
                        }
                    }
                    continue;
                }
            }
        }

        #region UDP Functions
        // CALLBACK
        public void SendCallback(IAsyncResult ar)
        {
            // Completion callback for the BeginSend in SendMessage, run on a thread-pool thread.
            // If the timeout has already set m_fErrorUDP, it returns without touching the timer or
            // the sent flag. Otherwise it releases the polling loop in SendMessage.
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            if (m_fErrorUDP)
            {
                Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende wg Error UDP");
                return;
            }

            // The error timer is stopped before the flag is raised, so the timeout handler does
            // not fire after a completed send and mark it as an error.
            m_TimerUDPError.Enabled = false;
            m_messageSent = true;
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        // SEND ON UDP CLIENT SOCKET
        // ASYNCHRONOUS 
        public void SendMessage(UdpClient _u, IPEndPoint _SyncEP, string _message)
        {
            // Starts an async send of the UTF-8 message and blocks the caller. It polls every 100
            // ms until SendCallback sets m_messageSent or m_UDPErrorTimer_Elapsed sets
            // m_fErrorUDP. The sent flag is cleared before the error timer is armed, so a stale
            // true from an earlier send cannot end the wait.
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_messageSent = false;
            m_TimerUDPError.Enabled = true;
            // The byte count can exceed the character count, for example "ü" takes 2 bytes, so the
            // length comes from the array.
            byte[] sendBytes = Encoding.UTF8.GetBytes(_message);
            _u.BeginSend(sendBytes, sendBytes.Length, _SyncEP, new AsyncCallback(SendCallback), _u);
            while (!m_messageSent && !m_fErrorUDP)
            {
                System.Threading.Thread.Sleep(100);
                Log_Intern ("Warte auf Senden");
            }
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        // CALL BACK
        public void ReceiveCallback(IAsyncResult ar)
        {
            // Completes the receive started in ReceiveMessages. The UdpState passed as async state
            // carries the client and endpoint. EndReceive fills e with the sender's address, which
            // is copied into m_SyncEP. The raw bytes go to m_ReceiveData, and m_messageReceived is
            // set for the polling loop. When m_fErrorUDP is set, only an extra log line is written
            // and processing continues.
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            if (m_fErrorUDP)
            {
                Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende wg Error UDP");
            }
            UdpClient u = ((UdpState)(ar.AsyncState)).u;
            IPEndPoint e = ((UdpState)(ar.AsyncState)).e;
            
            byte[] receiveBytes = u.EndReceive(ar, ref e);
            string receiveString = Encoding.UTF8.GetString(receiveBytes);

            // Address and port are copied into the existing m_SyncEP object. LookForServers reads
            // them after ReceiveMessages returns and uses them to record the replying tool.
            m_SyncEP.Address = e.Address;
            m_SyncEP.Port = e.Port;

            // Only the latest datagram is kept. LookForServers stores it in a list entry before it
            // re-arms the receive.
            m_ReceiveData = receiveBytes;
            int nReceivedBytes = receiveBytes.Length;
            Log_Info("Erhalten " + Convert.ToString(nReceivedBytes) + " Bytes: " + receiveString);
            m_messageReceived = true;
            if (m_messageReceived)
            {
                Log_Info("m_messageReceived = true");
            }
            m_TimerUDPError.Enabled = false;
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            

        }

        // READ ANSWER ON UDP CLIENT SOCKET
        // ASYNCHRONOUS 
        public void ReceiveMessages(UdpClient _u, ref IPEndPoint _SyncEP)
        {
            // Starts one async receive and blocks, polling every 10 ms, until ReceiveCallback sets
            // m_messageReceived or the error timer sets m_fErrorUDP. The receive stays pending
            // after a timeout, so a later datagram still runs ReceiveCallback.
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_messageReceived = false;
            m_TimerUDPError.Enabled = true;
            UdpState s = new UdpState();
            s.e = _SyncEP;
            s.u = _u;
            _u.BeginReceive(new AsyncCallback(ReceiveCallback), s);
            while (!m_messageReceived && !m_fErrorUDP)
            {
                System.Threading.Thread.Sleep(10);
                Log_Intern("Warte auf Empfang");
            }
            // The error flag is cleared on the way out so the next send or receive starts fresh.
            // After a timeout, m_messageReceived still being false is the caller's only sign of
            // it.
            m_fErrorUDP = false;
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion
        
        #region IP connection
        /// <summary>
        /// Discovers tools and returns how many answered. For each local endpoint chosen by
        /// m_IPConnectionMode, it binds a UdpClient, sends LkUiKonstanten.strAutorize to
        /// m_DiscoveryAddress:m_nIPPort and collects replies until a 2500 ms timer elapses. Each
        /// reply is parsed as sync base metadata. Entries whose UnaryDeviceID equals the one from
        /// ReadBaseMetaDataFromETS are marked active; if none match, the first entry is. For
        /// example, two local addresses with one tool answering on each give 2 entries.
        /// </summary>
        private int LookForServers()
		{
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            // Set from m_ListServers.Count at the end; the list may hold several entries from one
            // tool if it answers on more than one local address.
            int nServer = 0; // Number of found Servers

            showMsg(LkUiStrings.sTextSucheTool_Val);

            #region IP Adressen Liste erstellen
            // Every endpoint uses port 0, so the operating system picks a free local port when the
            // UdpClient binds.
            List<IPEndPoint> listEndpoints = new List<IPEndPoint>();
            switch (m_IPConnectionMode)
            {
                case LkTEnumIPConnectionMode.icmLocalHost:
                    // Use loopback address
                    listEndpoints.Add(new IPEndPoint(IPAddress.Loopback, 0));
                    break;
                case LkTEnumIPConnectionMode.icmSelected:
                    // Use selected IP address
                    listEndpoints.Add(new IPEndPoint(comboBoxIPAddresses.SelectedItem as IPAddress, 0));
                    break;
                case LkTEnumIPConnectionMode.icmAllLocal:
                    // Use all found local IP addresses (IPv4/IPv6) ==> Add all local addresses to list
                    {
                        foreach (IPAddress ip in m_listIpAddresses)
                        {
                            listEndpoints.Add(new IPEndPoint(ip, 0));
                        }
                    }
                    break;
                // With an unknown mode the list stays empty, no UDP traffic happens and the method
                // returns 0 after showing an empty list.
                default:
                    Log_Error("Invalid IPConnectionMode");
                    break;
            }
            #endregion

            m_ListServers = new List<UdpServerListEntry>();
            m_ListServers.Clear();
            foreach (IPEndPoint ep in listEndpoints)
            {
                #region Senden
                // The UdpClient constructor binds the socket to this local endpoint, so replies
                // arrive only through this address.
                UdpClient u = new UdpClient(ep);
                m_SyncEP = new IPEndPoint(m_DiscoveryAddress, m_nIPPort);
                // The placeholder replaces bytes left from the previous endpoint before any new
                // reply arrives.
                m_ReceiveData = Encoding.UTF8.GetBytes("<EMPTY>");
                Log_Info ("Sende...");
                SendMessage(u, m_SyncEP, LkUiKonstanten.strAutorize);
                while (!m_messageSent && !m_fErrorUDP) System.Threading.Thread.Sleep(5);
                showMsg("Gesendet:\r\n" + LkUiKonstanten.strAutorize);
                Log_Info("Gesendet:\r\n" + LkUiKonstanten.strAutorize);
                showMsg("Empfange...");
                Log_Info("Empfange...");
                #endregion

                // System.Timers.Timer raises Elapsed on a thread-pool thread, where
                // uDPWaitingTimer_Elapsed sets the flag polled below. The timer starts only after
                // the first ReceiveMessages returns. Each endpoint therefore costs the wait for a
                // first reply or error timeout plus about 2.5 s.
                System.Timers.Timer t = new System.Timers.Timer();
                t.Elapsed += new System.Timers.ElapsedEventHandler(uDPWaitingTimer_Elapsed);
                t.Interval = 2500;
                ReceiveMessages(u, ref m_SyncEP);
                t.Enabled = true;
                Log_Info("Timer gestartet");
                // Each pass sleeps 100 ms and pumps window messages so showMsg updates appear,
                // giving roughly 25 passes per window.
                while (!m_fUDPWaitingTimerElapsed )
                {
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                    showMsg("Empfange2...");
                    Log_Info("Empfange2...");
                    // The error flag was cleared by ReceiveMessages on return, so this mainly
                    // guards against a timeout raised while this loop is sleeping.
                    if (!m_fErrorUDP)
                    {
                        showMsg("Empfange3...");
                        Log_Info("Empfange3...");
                        if(m_messageReceived)
                        {
                                // The entry keeps the sender's endpoint, the local endpoint the
                                // reply came through and the raw reply bytes.
                                m_ListServers.Add(new UdpServerListEntry(m_SyncEP, ep, m_ReceiveData));
                                showMsg("Server hinzugefügt");
                                Log_Info("Server hinzugefügt");

                            string strEndpoint = m_SyncEP.Address.ToString() + " " + m_SyncEP.Port.ToString();

                            showMsg("Sender:\r\n" + strEndpoint);
                            m_ReceiveData = Encoding.UTF8.GetBytes("");
                            // ReceiveMessages below blocks until the next reply or error timeout.
                            // An Elapsed event during that wait is seen only after it returns.
                            m_messageReceived = false;
                            // auf die Antworten weiterer Projektierungstools warten
                            ReceiveMessages(u, ref m_SyncEP);

                        }
                    }                 
                }

                // Resetting the flag before the next endpoint keeps its collection loop from
                // ending at once.
                m_fUDPWaitingTimerElapsed = false;
                t.Enabled = false;
                t.Dispose();
                Log_Info("Timer abgelaufen");
            }

            // All endpoints are done, so no UDP wait is pending and the error state is cleared for
            // later calls.
            m_TimerUDPError.Enabled = false;
            m_fErrorUDP = false;

            showMsg("Liste abarbeiten:\r\n");
            Log_Info("Liste abarbeiten:\r\n");
            int i = 0;
            bool fActive = false;
                // Each reply is parsed from its bytes into its entry's m_SyncBaseMetaData. Several
                // entries can match the device's ID, and each of them is marked active.
                foreach (UdpServerListEntry uslEntry in m_ListServers)
                {
                    System.IO.MemoryStream m = new System.IO.MemoryStream(uslEntry.strReceiveData);
                    uslEntry.m_SyncBaseMetaData.ReadFromStream(m);
                    if(uslEntry.m_SyncBaseMetaData.BN.BaseMetaData.BaseData.UnaryDeviceID == m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.UnaryDeviceID )
                    {
                        uslEntry.Active = true;
                        fActive = true;
                    }

                    // Debug files are named by index, for example SyncBaseMetaDataTool_0.xml and
                    // SyncBaseMetaDataTool_1.xml, in the assembly's directory. The index advances
                    // only when the flag is set.
                    if (m_fDebugFileAusgabe)
                    {
                        string strPath = GetType().Assembly.Location;
                        uslEntry.m_SyncBaseMetaData.WriteToFile(System.IO.Path.GetDirectoryName(strPath) + "\\SyncBaseMetaDataTool_" + Convert.ToString(i) + ".xml");
                        i++;
                    }
                }
            // This fallback means a non-empty list always has at least one active entry.
            if (m_ListServers.Count > 0 && ! fActive)
            {
                m_ListServers[0].Active = true;
            }
            
            Log_Info("Server der ListView hinzufügen:\r\n");
            AddServersToListView(m_ListServers);

            // The progress and error timers are stopped and the error flag cleared so later UDP or
            // progress work starts from a known state.
            m_TimerProgress.Enabled = false;
            m_TimerUDPError.Enabled = false;
            m_fErrorUDP = false;
            nServer = m_ListServers.Count;
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            return nServer;
		}
        #endregion

        /// <summary>
        /// Blocks the caller for about nWait ms using a worker thread and m_WaitMutex. The worker
        /// takes the mutex and sleeps, and the caller's WaitOne waits until the worker releases it.
        /// The 1 ms sleep gives the worker a chance to take the mutex first; the caller blocks only
        /// while the worker holds it.
        /// </summary>
        private void WaitThreaded(int nWait)
        {
            System.Threading.Thread Worker = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(WaitThreadProc));
            Worker.Start(nWait);

            // Give up our time slice and let
            // our thread get going
            System.Threading.Thread.Sleep(1);

            // Wait for our worker thread to stop
            m_WaitMutex.WaitOne();
            // A Mutex is owned by the thread that acquired it and must be released by that thread.
            // Releasing here leaves it free for the next call.
            m_WaitMutex.ReleaseMutex();
        }
        /// <summary>
        /// Worker thread procedure
        /// </summary>
        private void WaitThreadProc(object _msec)
        {
            // The thread start object is the boxed int passed by WaitThreaded, so Convert.ToInt32
            // unboxes it.
            int msec = Convert.ToInt32(_msec);
            m_WaitMutex.WaitOne();
            // Do work equivalent to waiting for msec
            System.Threading.Thread.Sleep(msec);
            // Releasing the mutex wakes the caller blocked in WaitThreaded.
            m_WaitMutex.ReleaseMutex();
        }

        /// <summary>
        /// Runs on a thread-pool thread and only sets the flag that LookForServers polls to end one
        /// endpoint's collection window.
        /// </summary>
        private void uDPWaitingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_fUDPWaitingTimerElapsed = true;
        }

        /// <summary>
        /// If the TCP client is connected, it writes m_BaseMetaData_ETS and then m_SyncData_Tool
        /// back to back on the same NetworkStream. It returns true only if both writes finish
        /// without an exception. Any exception is shown in a message box and the method returns
        /// false.
        /// </summary>
        private bool SendDataToTool()
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            bool fBack = false;
            if (m_ClientTCP.Connected)
            {
                try
                {
                    showMsg(LkUiStrings.sTextMitToolverbunden_Val);
                    showMsg(LkUiStrings.sTextEmpfangeDaten_Val);
                    System.Net.Sockets.NetworkStream NWStream = m_ClientTCP.GetStream();

                    // Senden ETS Base Meta Data
                    m_BaseMetaData_ETS.WriteToStream(NWStream);
                    
                    // Senden Sync Data
                    m_SyncData_Tool.WriteToStream(NWStream);
                    
                    // Reached only when both writes returned without throwing.
                    fBack = true;

                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, LkUiStrings.sTextSynchronisierung_Val);
                }

            }
            // The client is closed whether or not it was connected or the writes succeeded. A
            // closed TcpClient cannot be reconnected, so the next transfer needs a new instance.
            m_ClientTCP.Close();
            showMsg(LkUiStrings.sTextVerbindungbeendet_Val);
            showMsg("\r\n");
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            return fBack;
        }

        #region XML Functions
        /// <summary>
        /// Resets groupstyle to gasUnknown, then reads the "groupstyle" attribute of the first
        /// &lt;Data&gt; element. If reading throws, the value stays gasUnknown. For example,
        /// groupstyle="2" stores 2. The integer is not checked against the enum's members.
        /// </summary>
        private void ReadGroupAddressStyleFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_SyncData_Tool.BN.Data.groupstyle = (int)LkTEnumGroupAddressStyle.gasUnknown;
            XmlNodeList xmlnodelist = xmldoc.GetElementsByTagName("Data");
            XmlNode xmlnodeData = xmlnodelist.Item(0); // only one <Data> - Tag 
            XmlAttributeCollection xmlattributecollectionData = xmlnodeData.Attributes;
            XmlAttribute xmlGroupStyle = (XmlAttribute)xmlattributecollectionData.GetNamedItem("groupstyle");
            m_SyncData_Tool.BN.Data.groupstyle = Convert.ToInt32(xmlGroupStyle.Value);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Rebuilds DeviceObjects from the children of the first &lt;DeviceObjects&gt; element.
        /// Each child becomes an LKKNXObject from its Name, Number, FunctionText and optional
        /// Description attributes, plus its GroupAddresses, Flags, Transmission and Transport child
        /// elements. Group addresses are sorted by value within each object, and the finished list
        /// is sorted by object number.
        /// </summary>
        private void ReadKNXObjectsFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_SyncData_Tool.BN.Data.DeviceObjects.Clear();
            XmlNodeList xmlnodelistBase = xmldoc.GetElementsByTagName("DeviceObjects");

            // Only the first element is used; further <DeviceObjects> elements are ignored.
            XmlNode xmldevobj = xmlnodelistBase.Item(0); // only one <DeviceObjects> - child
            XmlNodeList xmlnodelist = xmldevobj.ChildNodes;
            foreach (XmlNode knxobject in xmlnodelist)
            {
                LKKNXObject kNXObject = new LKKNXObject();

                XmlAttributeCollection xmlattributecollection = knxobject.Attributes;
                XmlAttribute xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Name");
                string strName = xmlattribute.Value;
                // Names of 49 or more characters are cut to the first 46 plus "...", which is 49
                // in total. For example, a 60-character name becomes 46 characters followed by
                // "...". Names of up to 48 characters pass unchanged.
                if (strName.Length >= 49)
                {
                    strName = strName.Remove(46) + "...";
                }
                kNXObject.Name = strName;
                
                xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Number");
                // Number must be numeric; Convert.ToInt32 throws FormatException otherwise, which
                // ends the whole read.
                kNXObject.Number = Convert.ToInt32(xmlattribute.Value);
                xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("FunctionText");
                kNXObject.FunctionText = xmlattribute.Value;
                xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Description");
                // Description is optional; a missing attribute gives an empty string.
                if (xmlattribute != null)
                {
                    kNXObject.Description = xmlattribute.Value;
                }
                else
                {
                    kNXObject.Description = "";
                }

                XmlNodeList xmlChildnodelist = knxobject.ChildNodes;
                // The typed foreach casts each child to XmlElement, so a comment or text node here
                // throws InvalidCastException.
                foreach (XmlElement xmlElemet in xmlChildnodelist)
                {
                    switch (xmlElemet.Name)
                    {
                        case "GroupAddresses":
                            {
                                XmlNodeList xmlChildnodelist1 = xmlElemet.ChildNodes;
                                foreach (XmlElement xmlGroupadress in xmlChildnodelist1)
                                {
                                    XmlAttributeCollection xmlChildattributecollection = xmlGroupadress.Attributes;
                                    LKGroupAddress groupAdress = new LKGroupAddress();
                                    xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("Name");
                                    groupAdress.Name = xmlattribute.Value;
                                    xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("Value");
                                    // XmlConvert.ToInt32 parses culture-invariant XML integers. On
                                    // FormatException the address is logged, shown and skipped by
                                    // the continue, so "abc" is dropped while "2049" is kept.
                                    try
                                    {
                                        groupAdress.Value = XmlConvert.ToInt32(xmlattribute.Value);
                                    }
                                    catch (FormatException)
                                    {
                                        // Ungültiger Wert
                                        Log_Info("Ungültiger Wert: " + xmlattribute.Value + " - Attribut: " + xmlattribute.Name);
                                        showMsg("Invalid value: " + xmlattribute.Value + " - Attribute: " + xmlattribute.Name);                                        
                                        continue;
                                    }
                                    kNXObject.GroupAddresses.Add(groupAdress);
                                }
                            }
                            break;
                        // Each of the four flags is parsed with XmlConvert.ToBoolean, which
                        // accepts "true", "false", "1" and "0". An invalid value is reported and
                        // leaves that flag's prior value, while the other flags are still read.
                        case "Flags":
                            {
                                XmlAttributeCollection xmlChildattributecollection = xmlElemet.Attributes;
                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("IsReadEnabled");
                                try
                                {
                                    kNXObject.Flags.IsReadEnabled = XmlConvert.ToBoolean(xmlattribute.Value);
                                }
                                catch (FormatException)
                                {
                                    // Ungültiger Wert
                                    Log_Info("Ungültiger Wert: " + xmlattribute.Value + " - Attribut: " + xmlattribute.Name);
                                    showMsg("Invalid value: " + xmlattribute.Value + " - Attribute: " + xmlattribute.Name);
                                }

                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("IsCommEnabled");
                                try
                                {
                                    kNXObject.Flags.IsCommEnabled = XmlConvert.ToBoolean(xmlattribute.Value);
                                }
                                catch (FormatException)
                                {
                                    // Ungültiger Wert
                                    Log_Info("Ungültiger Wert: " + xmlattribute.Value + " - Attribut: " + xmlattribute.Name);
                                    showMsg("Invalid value: " + xmlattribute.Value + " - Attribute: " + xmlattribute.Name);
                                }
                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("IsTransmitEnabled");
                                try
                                {
                                    kNXObject.Flags.IsTransmitEnabled = XmlConvert.ToBoolean(xmlattribute.Value);
                                }
                                catch (FormatException)
                                {
                                    // Ungültiger Wert
                                    Log_Info("Ungültiger Wert: " + xmlattribute.Value + " - Attribut: " + xmlattribute.Name);
                                    showMsg("Invalid value: " + xmlattribute.Value + " - Attribute: " + xmlattribute.Name);
                                }
                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("IsWriteEnabled");
                                try
                                {
                                    kNXObject.Flags.IsWriteEnabled = XmlConvert.ToBoolean(xmlattribute.Value);
                                }
                                catch (FormatException)
                                {
                                    // Ungültiger Wert
                                    Log_Info("Ungültiger Wert: " + xmlattribute.Value + " - Attribut: " + xmlattribute.Name);
                                    showMsg("Invalid value: " + xmlattribute.Value + " - Attribute: " + xmlattribute.Name);
                                }
                            }
                            break;
                        // Priority and Transport Type are stored as raw strings without
                        // validation.
                        case "Transmission":
                            {
                                XmlAttributeCollection xmlChildattributecollection = xmlElemet.Attributes;
                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("Priority");
                                kNXObject.Transmission.Priority = xmlattribute.Value;
                            }
                            break;
                        case "Transport":
                            {
                                XmlAttributeCollection xmlChildattributecollection = xmlElemet.Attributes;
                                xmlattribute = (XmlAttribute)xmlChildattributecollection.GetNamedItem("Type");
                                kNXObject.Transport.Type = xmlattribute.Value;
                            }
                            break;
                        default:
                            // keine weiteren Child-Elements
                            break;
                    }
                }
                // Sortieren
                kNXObject.GroupAddresses.Sort(LKGroupAddress.CompareByValue);
                // Objekt an Liste anfügen
                m_SyncData_Tool.BN.Data.DeviceObjects.Add(kNXObject);
            }
            // Sortieren
            m_SyncData_Tool.BN.Data.DeviceObjects.Sort(LKKNXObject.CompareByNumber);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Rebuilds the group address ranges from the first &lt;GroupAddressList&gt;. More than one
        /// such list is logged as an error, and the first is still used. Each &lt;GroupRange&gt;
        /// child gives a range with Name, RangeStart and RangeEnd, and each of its children gives
        /// one sub-range, one level deep. Top-level ranges are sorted by start; sub-ranges keep
        /// document order.
        /// </summary>
        private void ReadRangesFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Clear();
            XmlNodeList xmlnodelistBase = xmldoc.GetElementsByTagName("GroupAddressList");
            if (xmlnodelistBase.Count > 1) Log_Error("More than one Groupaddresslist defined");
            XmlNode xmlnodeGroupAddressListBase = xmlnodelistBase[0];
            XmlNodeList xmlnodelist = xmlnodeGroupAddressListBase.ChildNodes;

            foreach (XmlNode xmlnode in xmlnodelist)
            {
                // Children with other names are ignored at this level.
                if (xmlnode.Name == "GroupRange")
                {
                    LKRange range = new LKRange();

                    XmlAttributeCollection xmlattributecollection = xmlnode.Attributes;
                    XmlAttribute xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Name");
                    range.Name = xmlattribute.Value;
                    xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("RangeStart");
                    range.RangeStart = Convert.ToInt32(xmlattribute.Value);
                    xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("RangeEnd");
                    range.RangeEnd = Convert.ToInt32(xmlattribute.Value);

                    XmlNodeList xmlnodelistSub = xmlnode.ChildNodes;
                    // Every child of a GroupRange is read as a sub-range whatever its element
                    // name, and each needs all three attributes.
                    foreach (XmlNode xmlnodeSub in xmlnodelistSub)
                    {
                        LKRange range1 = new LKRange();
                        XmlAttributeCollection xmlattributecollectionSub = xmlnodeSub.Attributes;
                        XmlAttribute xmlattributeSub = (XmlAttribute)xmlattributecollectionSub.GetNamedItem("Name");
                        range1.Name = xmlattributeSub.Value;
                        xmlattributeSub = (XmlAttribute)xmlattributecollectionSub.GetNamedItem("RangeStart");
                        range1.RangeStart = Convert.ToInt32(xmlattributeSub.Value);
                        xmlattributeSub = (XmlAttribute)xmlattributecollectionSub.GetNamedItem("RangeEnd");
                        range1.RangeEnd = Convert.ToInt32(xmlattributeSub.Value);
                        // Range der oberen Range anfügen
                        range.Ranges.Add(range1);
                    }
                    // Range an Liste anfügen
                    m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Add(range);
                }
            }

            // Sortieren
            m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Sort(LKRange.CompareByRangeStart);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// GetElementsByTagName matches &lt;SubGroup&gt; elements at any depth in the document.
        /// Each one takes its address from a GroupAddress child and its type from a Transport
        /// child, and other children are ignored. The list is sorted with
        /// LKSubGroup.CompareByValue.
        /// </summary>
        private void ReadSubGroupsFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Clear();
            XmlNodeList xmlnodelist = xmldoc.GetElementsByTagName("SubGroup");

            foreach (XmlNode xmlSubGroup in xmlnodelist)
            {
                LKSubGroup subGroup = new LKSubGroup();
                XmlNodeList xmlnodelistSub = xmlSubGroup.ChildNodes;
                foreach (XmlElement xmleElementSub in xmlnodelistSub)
                {
                    switch (xmleElementSub.Name)
                    {
                        case "GroupAddress":
                            {
                                XmlAttributeCollection xmlattributecollection = xmleElementSub.Attributes;
                                XmlAttribute xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Name");
                                subGroup.GroupAddress.Name = xmlattribute.Value;
                                xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Value");
                                subGroup.GroupAddress.Value = Convert.ToInt32(xmlattribute.Value);
                            }
                            break;
                        case "Transport":
                            {
                                XmlAttributeCollection xmlattributecollection = xmleElementSub.Attributes;
                                XmlAttribute xmlattribute = (XmlAttribute)xmlattributecollection.GetNamedItem("Type");
                                subGroup.Transport.Type = xmlattribute.Value;
                            }
                            break;
                        default:
                            break;
                    }
                }
                // SubGroup an Liste anfügen
                m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Add(subGroup);
            }
            // Sortieren
            m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Sort(LKSubGroup.CompareByValue);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Resets the tool's project parts by handing m_SyncData_Tool.BN.Data.ProjectPart to
        /// DoDeleteProjectParts.
        /// </summary>
        private void ReadProjectPartsFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            DoDeleteProjectParts(m_SyncData_Tool.BN.Data.ProjectPart);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }


        /// <summary>
        /// Each group address's KnxObjects list is emptied before the outer list is cleared. Any
        /// other reference to those ProjectGroupAddress objects therefore also sees empty object
        /// lists.
        /// </summary>
        private void ReadAssociatedObjectsFromXML(XmlDocument xmldoc)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            foreach (ProjectGroupAddress projektgroupadress in m_SyncData_Tool.BN.Data.ProjectAssociationList)
            {
                projektgroupadress.KnxObjects.Clear();
            }
            m_SyncData_Tool.BN.Data.ProjectAssociationList.Clear();
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Setting DialogResult before Close makes a caller of ShowDialog receive OK. The end log
        /// line still runs after Close.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
		{
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");

            DialogResult = DialogResult.OK;
            Close();
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Same pattern as buttonOk_Click, with Cancel as the result.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            DialogResult = DialogResult.Cancel;
            Close();
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// The UDP timeout path. It disables the timer so it acts once per arming and sets
        /// m_fErrorUDP, which ends the polling loops in SendMessage, ReceiveMessages and
        /// LookForServers.
        /// </summary>
        private void m_UDPErrorTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            m_TimerUDPError.Enabled = false;
            m_fErrorUDP = true;
            Log_Intern ("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }
        #endregion
        #region Log
        /// <summary>
        /// Writes only to debug output, with a millisecond timestamp such as "14:03:07.125 Warte
        /// auf Senden". The frequent polling messages use it so they stay out of m_log.
        /// </summary>
        public void Log_Intern(string _sInfo)
        {
            System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + _sInfo);
        }

        /// <summary>
        /// Writes the timestamped line to debug output and the plain text to m_log at info
        /// severity.
        /// </summary>
        public void Log_Info(string _sInfo)
        {
            System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + _sInfo);
            m_log.Log(LOGSEVERITY.ES_LOG_INFO, _sInfo);
        }

        /// <summary>
        /// Uses Trace rather than Debug for the timestamped line; the TRACE define keeps the call
        /// compiled here. The plain text also goes to m_log at warning severity.
        /// </summary>
        public void Log_Warning(string _sWarning)
        {
            System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + _sWarning);
            m_log.Log(LOGSEVERITY.ES_LOG_WARNING, _sWarning);
        }
        #endregion
    }
}
