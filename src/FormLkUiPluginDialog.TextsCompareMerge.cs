/*
 * Keeps the dialog's localizable texts and merges synchronization data between three in-memory
 * datasets: ETS, Tool and Plugin. AddStringsToFile and GetStringsFromFile move the LkUiStrings
 * values to and from a Sprachen object under fixed keys, and LocalizeControls applies some of
 * those values to the dialog's controls. Two lookup helpers search sorted ArrayList buffers of
 * device parameters and communication objects by path. The server-search click handler resets the
 * UI and runs the search. doStartSync rebuilds the Plugin dataset from ETS and Tool data, flagging
 * transport conflicts, and doMerge copies the Plugin dataset back over the other two and redraws
 * all three tree views.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;

using EIBA.Interop.EtecDOM;


namespace ZALNOVIO.CTxPlugin1
{
    public partial class FormLkUiPluginDialog : Form
    {
        /// <summary>
        /// Stores the UI strings held in the static LkUiStrings fields into spr, each under a key.
        /// Every key read back by GetStringsFromFile must match its key here exactly, or the value
        /// cannot be found again. Several keys are not simply the field name without _Val, so take
        /// keys from this list rather than building them from field names.
        /// </summary>
        private void AddStringsToFile(Sprachen spr)
        {
            // Logs entry with the name of the running method, read at runtime from a new
            // StackFrame for the current frame. The same pattern logs the exit at the end of each
            // method below.
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            //Controls
            spr.AddString("sButtonOKContent", LkUiStrings.sButtonOKContent_Val);
            // The cancel-button text is stored under the key sButtonAbbrContent, which differs
            // from its field name; GetStringsFromFile reads the same key.
            spr.AddString("sButtonAbbrContent", LkUiStrings.sButtonAbbrechenContent_Val);
            spr.AddString("sButtonLookForServersContent", LkUiStrings.sButtonLookForServersContent_Val);
            spr.AddString("sButtonSynchronizeWithSelectedServerContent", LkUiStrings.sbuttonSynchronizeWithSelectedServerContent_Val);
            spr.AddString("slistViewServersColumns0Text", LkUiStrings.slistViewServersColumns0Text_Val);
            spr.AddString("slistViewServersColumns1Text", LkUiStrings.slistViewServersColumns1Text_Val);
            spr.AddString("slistViewServersColumns2Text", LkUiStrings.slistViewServersColumns2Text_Val);
            spr.AddString("slistViewServersColumns3Text", LkUiStrings.slistViewServersColumns3Text_Val);
            spr.AddString("slistViewServersColumns4Text", LkUiStrings.slistViewServersColumns4Text_Val);
            spr.AddString("slistViewServersColumns5Text", LkUiStrings.slistViewServersColumns5Text_Val);
            // The default text for column 2 has its own key, separate from that column's header
            // text.
            spr.AddString("slistViewServersColumns2DefaultText", LkUiStrings.slistViewServersColumns2DefaultText_Val);

            // Texts for the sync-info table, tree-view nodes and sync messages follow; each key
            // must stay in step with its reader in GetStringsFromFile.
            spr.AddString("sTableSyncInfoHeaderToolText", LkUiStrings.sTableSyncInfoHeaderToolText_Val);
            spr.AddString("sTableSyncInfoHeaderETSText", LkUiStrings.sTableSyncInfoHeaderETSText_Val);
            spr.AddString("sTableSyncInfoManufacturerText", LkUiStrings.sTableSyncInfoManufacturerText_Val);
            spr.AddString("sTableSyncInfoAppNrText", LkUiStrings.sTableSyncInfoAppNrText_Val);
            spr.AddString("sTableSyncInfoAppVerText", LkUiStrings.sTableSyncInfoAppVerText_Val);
            spr.AddString("sTableSyncInfoDeviceIDText", LkUiStrings.sTableSyncInfoDeviceIDText_Val);
            spr.AddString("sTableSyncInfoSyncTimeText", LkUiStrings.sTableSyncInfoSyncTimeText_Val);
            spr.AddString("sTableSyncInfoDeviceNameText", LkUiStrings.sTableSyncInfoDeviceNameText_Val);
            spr.AddString("sTableSyncInfoDescriptionText", LkUiStrings.sTableSyncInfoDescriptionText_Val);
            spr.AddString("sTableSyncInfoPhysAddrText", LkUiStrings.sTableSyncInfoPhysAddrText_Val);
            spr.AddString("sTableSyncInfoETSProjectText", LkUiStrings.sTableSyncInfoETSProjectText_Val);
            spr.AddString("sTextTVNodeObjekte", LkUiStrings.sTextTVNodeObjekte_Val);
            spr.AddString("sTextTVNodeGAs", LkUiStrings.sTextTVNodeGAs_Val);
            spr.AddString("sTextTVNodeProjectGAs", LkUiStrings.sTextTVNodeProjectGAs_Val);
            spr.AddString("sTextTVNodeProjectParts", LkUiStrings.sTextTVNodeProjectParts_Val);
            spr.AddString("sTextSynchronisierung", LkUiStrings.sTextSynchronisierung_Val);
            spr.AddString("sTextSynchronisierenFehlerDaten", LkUiStrings.sTextSynchronisierenFehlerDaten_Val);
            spr.AddString("sTextSynchronisierenFehlerVerbindung", LkUiStrings.sTextSynchronisierenFehlerVerbindung_Val);
            spr.AddString("sTextSynchronisierenFehlerUDPVerbindung", LkUiStrings.sTextSynchronisierenFehlerUDPVerbindung_Val);
            spr.AddString("sTextSynchronisierenAbbruchUDPVerbindung", LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val);
            spr.AddString("sTextSynchronisierenFehlerTCPVerbindung", LkUiStrings.sTextSynchronisierenFehlerTCPVerbindung_Val);
            spr.AddString("sTextMsgSyncDatenuebernahme", LkUiStrings.sTextMsgSyncDatenuebernahme_Val);
            spr.AddString("sTextMsgSyncDatenuebernahmeFehler", LkUiStrings.sTextMsgSyncDatenuebernahmeFehler_Val);
            spr.AddString("sTextMsgSyncKonflikte", LkUiStrings.sTextMsgSyncKonflikte_Val);
            spr.AddString("sTextMsgSyncGAAnsichtFehler", LkUiStrings.sTextMsgSyncGAAnsichtFehler_Val);

            spr.AddString("sTextSucheTool", LkUiStrings.sTextSucheTool_Val);
            spr.AddString("sTextToolgefunden", LkUiStrings.sTextToolgefunden_Val);
            spr.AddString("sTextMitToolverbinden", LkUiStrings.sTextMitToolverbinden_Val);
            spr.AddString("sTextMitToolverbunden", LkUiStrings.sTextMitToolverbunden_Val);
            spr.AddString("sTextEmpfangeDaten", LkUiStrings.sTextEmpfangeDaten_Val);
            spr.AddString("sTextDatenempfangen", LkUiStrings.sTextDatenempfangen_Val);
            spr.AddString("sTextDatenauswerten", LkUiStrings.sTextDatenauswerten_Val);
            spr.AddString("sTextObjekteauswerten", LkUiStrings.sTextObjekteauswerten_Val);
            // This key is spelled without the G that the field name contains, and
            // GetStringsFromFile uses the same spelling, so the two methods stay paired.
            spr.AddString("sTextruppenadressenauswerten", LkUiStrings.sTextGruppenadressenauswerten_Val);
            spr.AddString("sTextAuswertungvollständig", LkUiStrings.sTextAuswertungvollständig_Val);
            spr.AddString("sTextVerbindungbeendet", LkUiStrings.sTextVerbindungbeendet_Val);
            // This key contains a space while the field name has none; the reader uses the
            // identical key, space included.
            spr.AddString("sTextDatenbank abfragen", LkUiStrings.sTextDatenbankabfragen_Val);
            spr.AddString("sTextFertig", LkUiStrings.sTextFertig_Val);
            // The key has no Cap suffix, although the field it is read back into does.
            spr.AddString("sTextServersuche", LkUiStrings.sTextServersucheCap_Val);
            spr.AddString("sTextServerNotReady", LkUiStrings.sTextServerNotReady_Val);
            spr.AddString("sTextServerNotAvailable", LkUiStrings.sTextServerNotAvailable_Val);

            spr.AddString("sTextObjektKonflikte", LkUiStrings.sTextObjektKonflikte_Val);
            spr.AddString("sTextETS", LkUiStrings.sTextETS_Val);
            spr.AddString("sTextProjektierungstool", LkUiStrings.sTextProjektierungstool_Val);
            spr.AddString("sTextGAKonflikte", LkUiStrings.sTextGAKonflikte_Val);
            spr.AddString("sTextFilterTextdateien", LkUiStrings.sTextFilterTextdateien_Val);
            spr.AddString("sTextFilterAlleDateien", LkUiStrings.sTextFilterAlleDateien_Val);
            spr.AddString("sTextButtonOk", LkUiStrings.sTextButtonOk_Val);
            spr.AddString("sTextButtonStartSync", LkUiStrings.sTextButtonStartSync_Val);
            spr.AddString("sTextButtonMerge", LkUiStrings.sTextButtonMerge_Val);
            spr.AddString("sTextButtonApply", LkUiStrings.sTextButtonApply_Val);
            spr.AddString("sTextButtonSaveConflicts", LkUiStrings.sTextButtonSaveConflicts_Val);

            spr.AddString("sTextLabelETS", LkUiStrings.sTextLabelETS_Val);
            spr.AddString("sTextLabelTool", LkUiStrings.sTextLabelTool_Val);
            spr.AddString("sTextLabelPlugin", LkUiStrings.sTextLabelPlugin_Val);
            spr.AddString("sTextMsgNoDownload", LkUiStrings.sTextMsgNoDownload_Val);

            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }


        /// <summary>
        /// Reverse of AddStringsToFile: each LkUiStrings field is overwritten with the value spr
        /// returns for its key. Every key read here is also written by AddStringsToFile with the
        /// same spelling, so a Sprachen object filled by that method gives these values back. What
        /// a field receives for a key that spr lacks depends on Sprachen.GetValue.
        /// </summary>
        private void GetStringsFromFile(Sprachen spr)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            //Controls
            LkUiStrings.sButtonOKContent_Val = spr.GetValue("sButtonOKContent");
            // Uses the same shortened cancel-button key as AddStringsToFile.
            LkUiStrings.sButtonAbbrechenContent_Val = spr.GetValue("sButtonAbbrContent");
            LkUiStrings.sButtonLookForServersContent_Val = spr.GetValue("sButtonLookForServersContent");
            LkUiStrings.sbuttonSynchronizeWithSelectedServerContent_Val = spr.GetValue("sButtonSynchronizeWithSelectedServerContent");
            LkUiStrings.slistViewServersColumns0Text_Val = spr.GetValue("slistViewServersColumns0Text");
            LkUiStrings.slistViewServersColumns1Text_Val = spr.GetValue("slistViewServersColumns1Text");
            LkUiStrings.slistViewServersColumns2Text_Val = spr.GetValue("slistViewServersColumns2Text");
            LkUiStrings.slistViewServersColumns3Text_Val = spr.GetValue("slistViewServersColumns3Text");
            LkUiStrings.slistViewServersColumns4Text_Val = spr.GetValue("slistViewServersColumns4Text");
            LkUiStrings.slistViewServersColumns5Text_Val = spr.GetValue("slistViewServersColumns5Text");
            LkUiStrings.slistViewServersColumns2DefaultText_Val = spr.GetValue("slistViewServersColumns2DefaultText");

            LkUiStrings.sTableSyncInfoHeaderToolText_Val = spr.GetValue("sTableSyncInfoHeaderToolText");
            LkUiStrings.sTableSyncInfoHeaderETSText_Val = spr.GetValue("sTableSyncInfoHeaderETSText");
            LkUiStrings.sTableSyncInfoManufacturerText_Val = spr.GetValue("sTableSyncInfoManufacturerText");
            LkUiStrings.sTableSyncInfoAppNrText_Val = spr.GetValue("sTableSyncInfoAppNrText");
            LkUiStrings.sTableSyncInfoAppVerText_Val = spr.GetValue("sTableSyncInfoAppVerText");
            LkUiStrings.sTableSyncInfoDeviceIDText_Val = spr.GetValue("sTableSyncInfoDeviceIDText");
            LkUiStrings.sTableSyncInfoSyncTimeText_Val = spr.GetValue("sTableSyncInfoSyncTimeText");
            LkUiStrings.sTableSyncInfoDeviceNameText_Val = spr.GetValue("sTableSyncInfoDeviceNameText");
            LkUiStrings.sTableSyncInfoDescriptionText_Val = spr.GetValue("sTableSyncInfoDescriptionText");
            LkUiStrings.sTableSyncInfoPhysAddrText_Val = spr.GetValue("sTableSyncInfoPhysAddrText");
            LkUiStrings.sTableSyncInfoETSProjectText_Val = spr.GetValue("sTableSyncInfoETSProjectText");
            LkUiStrings.sTextTVNodeObjekte_Val = spr.GetValue("sTextTVNodeObjekte");
            LkUiStrings.sTextTVNodeGAs_Val = spr.GetValue("sTextTVNodeGAs");
            LkUiStrings.sTextTVNodeProjectGAs_Val = spr.GetValue("sTextTVNodeProjectGAs");
            LkUiStrings.sTextTVNodeProjectParts_Val = spr.GetValue("sTextTVNodeProjectParts");
            LkUiStrings.sTextSynchronisierung_Val = spr.GetValue("sTextSynchronisierung");
            LkUiStrings.sTextSynchronisierenFehlerDaten_Val = spr.GetValue("sTextSynchronisierenFehlerDaten");
            LkUiStrings.sTextSynchronisierenFehlerVerbindung_Val = spr.GetValue("sTextSynchronisierenFehlerVerbindung");
            LkUiStrings.sTextSynchronisierenFehlerUDPVerbindung_Val = spr.GetValue("sTextSynchronisierenFehlerUDPVerbindung");
            LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val = spr.GetValue("sTextSynchronisierenAbbruchUDPVerbindung");
            LkUiStrings.sTextSynchronisierenFehlerTCPVerbindung_Val = spr.GetValue("sTextSynchronisierenFehlerTCPVerbindung");
            LkUiStrings.sTextMsgSyncDatenuebernahme_Val = spr.GetValue("sTextMsgSyncDatenuebernahme");
            LkUiStrings.sTextMsgSyncDatenuebernahmeFehler_Val = spr.GetValue("sTextMsgSyncDatenuebernahmeFehler");
            LkUiStrings.sTextMsgSyncKonflikte_Val = spr.GetValue("sTextMsgSyncKonflikte");
            LkUiStrings.sTextMsgSyncGAAnsichtFehler_Val = spr.GetValue("sTextMsgSyncGAAnsichtFehler");

            LkUiStrings.sTextSucheTool_Val = spr.GetValue("sTextSucheTool");
            LkUiStrings.sTextToolgefunden_Val = spr.GetValue("sTextToolgefunden");
            LkUiStrings.sTextMitToolverbinden_Val = spr.GetValue("sTextMitToolverbinden");
            LkUiStrings.sTextMitToolverbunden_Val = spr.GetValue("sTextMitToolverbunden");
            LkUiStrings.sTextEmpfangeDaten_Val = spr.GetValue("sTextEmpfangeDaten");
            LkUiStrings.sTextDatenempfangen_Val = spr.GetValue("sTextDatenempfangen");
            LkUiStrings.sTextDatenauswerten_Val = spr.GetValue("sTextDatenauswerten");
            LkUiStrings.sTextObjekteauswerten_Val = spr.GetValue("sTextObjekteauswerten");
            // Reads the key without the G into the correctly spelled field, matching the key
            // AddStringsToFile writes.
            LkUiStrings.sTextGruppenadressenauswerten_Val = spr.GetValue("sTextruppenadressenauswerten");
            LkUiStrings.sTextAuswertungvollständig_Val = spr.GetValue("sTextAuswertungvollständig");
            LkUiStrings.sTextVerbindungbeendet_Val = spr.GetValue("sTextVerbindungbeendet");
            // Key with the embedded space, identical to the one written in AddStringsToFile.
            LkUiStrings.sTextDatenbankabfragen_Val = spr.GetValue("sTextDatenbank abfragen");
            LkUiStrings.sTextFertig_Val = spr.GetValue("sTextFertig");
            LkUiStrings.sTextServersucheCap_Val = spr.GetValue("sTextServersuche");
            LkUiStrings.sTextServerNotReady_Val = spr.GetValue("sTextServerNotReady");
            LkUiStrings.sTextServerNotAvailable_Val = spr.GetValue("sTextServerNotAvailable");

            LkUiStrings.sTextObjektKonflikte_Val = spr.GetValue("sTextObjektKonflikte");
            LkUiStrings.sTextETS_Val = spr.GetValue("sTextETS");
            LkUiStrings.sTextProjektierungstool_Val = spr.GetValue("sTextProjektierungstool");
            LkUiStrings.sTextGAKonflikte_Val = spr.GetValue("sTextGAKonflikte");
            LkUiStrings.sTextFilterTextdateien_Val = spr.GetValue("sTextFilterTextdateien");
            LkUiStrings.sTextFilterAlleDateien_Val = spr.GetValue("sTextFilterAlleDateien");
            LkUiStrings.sTextButtonOk_Val = spr.GetValue("sTextButtonOk");
            LkUiStrings.sTextButtonStartSync_Val = spr.GetValue("sTextButtonStartSync");
            LkUiStrings.sTextButtonMerge_Val = spr.GetValue("sTextButtonMerge");
            LkUiStrings.sTextButtonApply_Val = spr.GetValue("sTextButtonApply");
            LkUiStrings.sTextButtonSaveConflicts_Val = spr.GetValue("sTextButtonSaveConflicts");

            LkUiStrings.sTextLabelETS_Val = spr.GetValue("sTextLabelETS");
            LkUiStrings.sTextLabelTool_Val = spr.GetValue("sTextLabelTool");
            LkUiStrings.sTextLabelPlugin_Val = spr.GetValue("sTextLabelPlugin");

            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Verwendete Strings am Form auf Dialog editieren
        /// </summary>
        private void LocalizeControls()
        {
            //Controls
            this.buttonOk.Text = LkUiStrings.sButtonOKContent_Val;
            // The texts come from the static fields, so they reflect whatever GetStringsFromFile
            // or the field defaults last put there.
            this.buttonCancel.Text = LkUiStrings.sButtonAbbrechenContent_Val;
            this.buttonLookForServers.Text = LkUiStrings.sButtonLookForServersContent_Val;
            this.buttonSynchronizeWithSelectedServer.Text = LkUiStrings.sbuttonSynchronizeWithSelectedServerContent_Val;
            // Columns are addressed by index, so listViewServers must already have at least two
            // columns, otherwise this throws ArgumentOutOfRangeException. Only columns 0 and 1 and
            // the four buttons get new text here.
            this.listViewServers.Columns[0].Text = LkUiStrings.slistViewServersColumns0Text_Val;
            this.listViewServers.Columns[1].Text = LkUiStrings.slistViewServersColumns1Text_Val;
        
        }


        /// <summary>
        /// DeviceParameter aus der Sortierten Liste liefern und erst bei nicht vorhanden die API ansprechen
        /// </summary>
        private IDeviceParameter GetDeviceParameterFromPath(string _sPath, IDeviceParameters _DeviceParameters)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start::" + _sPath);
            // Caches device parameters by path. A buffered entry is returned directly, and the API
            // collection is asked only on a miss.
            IDeviceParameter oRet = null;
            // ArrayList.BinarySearch compares _sPath with the buffered entries using
            // LkUiDeviceParameterCompare. It returns the index on a hit and a negative number on a
            // miss. The answer is correct only while the list is sorted in the same order that
            // comparer uses.
            int iret = this.m_alBufferDeviceParameter.BinarySearch(_sPath, new LkUiDeviceParameterCompare());
            if (iret >= 0)
            {
                // Hit: return the cached parameter without calling the API.
                oRet = ((LkUiDeviceParameter)(this.m_alBufferDeviceParameter[iret])).m_DeviceParameter;
            }
            else
            {
                Log_Info("Add DeviceParameter to ArrayList");
                // Miss: fetch the parameter from the API collection by path, then wrap it together
                // with the path and append it to the buffer.
                oRet = (IDeviceParameter)_DeviceParameters.GetObject(_sPath);
                LkUiDeviceParameter newbfr = new LkUiDeviceParameter(_sPath, oRet);
                this.m_alBufferDeviceParameter.Add(newbfr);
                // Re-sorting after each insertion keeps the buffer ordered for the next
                // BinarySearch. Without it, a later lookup could miss an entry that is present and
                // add it a second time. LkUiDeviceParameterSort must order entries the same way
                // LkUiDeviceParameterCompare compares them. Each miss costs a full sort of the
                // buffer.
                this.m_alBufferDeviceParameter.Sort(new LkUiDeviceParameterSort());
                
            }
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            return oRet;
        }

        /// <summary>
        /// DeviceObject aus der sortierte Liste holen
        /// </summary>
        private IDeviceCommunicationObject2 GetDeviceObjectFromPath(string _sPath, IDeviceCommunicationObjects _DeviceOjects)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start::" + _sPath);
            IDeviceCommunicationObject2 oRet = null;
            // Lookup only. The buffer is searched with LkUiDeviceObjectCompare. Unlike
            // GetDeviceParameterFromPath, nothing is fetched or added on a miss, so any path not
            // already in m_alBufferDeviceObjects gives null. The buffer must be sorted in the
            // order that comparer expects.
            int iret = this.m_alBufferDeviceObjects.BinarySearch(_sPath, new LkUiDeviceObjectCompare());
            if (iret >= 0)
            {
                // Hit: the buffered wrapper's m_DeviceObject is returned.
                oRet = ((LkUiDeviceObject)(this.m_alBufferDeviceObjects[iret])).m_DeviceObject;
            }
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            return oRet;
        }



        //###################################################################################################
        //# Events
        //###################################################################################################


        private void buttonLookForServers_Click(object sender, EventArgs e)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            // The search button stays disabled and the wait cursor stays shown until the handler
            // reaches its end, where both are restored.
            this.buttonLookForServers.Enabled = false;
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;           // Set cursor as hourglass
            int iRet = 0;

            // The bar starts at 0 and the progress timer is switched on so it can move the bar
            // during the search. After LookForServers returns, the timer is switched off and the
            // bar is reset to 0.
            SetProgressBarValue(0); // reset progress bar
            m_TimerProgress.Enabled = true;

            //Nachrichtenleiste leeren
            clearMsg();
                            
            //TableLayoutPanel leeren
            this.tableLayoutPanelProperties.Controls.Clear();
            //button disable
            this.buttonSynchronizeWithSelectedServer.Enabled = false;
            //Listview leeren
            this.listViewServers.Items.Clear();
            // ETS metadata is read on every click, and always before LookForServers runs.
            ReadBaseMetaDataFromETS();
            iRet = LookForServers();
            // Only a return value of 0 brings up the information box, with the server-not-ready
            // text and the server-search caption. Any other value continues without a message.
            if (iRet == 0)
            {
                MessageBox.Show(LkUiStrings.sTextServerNotReady_Val, LkUiStrings.sTextServersucheCap_Val, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
            this.buttonLookForServers.Enabled = true;
            this.Cursor = oldCursor;
            // stop updating progress bar / reset progress bar
            m_TimerProgress.Enabled = false;
            SetProgressBarValue(0);
            // Refresh repaints the form at once, so the reset bar and restored cursor show up
            // before the message is written.
            this.Refresh();
            // Writes the progress bar's current value to the message bar.
            showMsg("Progressbar Value: "+ProgressBar1.Value.ToString());
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }
        public bool doStartSync(object sender, EventArgs e)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            // The result is SynchronizeData's: true only when at least one group-address transport
            // conflict was flagged. The tree views are filled afterwards, so they show the
            // datasets that SynchronizeData has just changed.
            bool bRet = SynchronizeData();
            this.m_WindowSync.FillTreeViewETS(this.m_SyncData_ETS);
            this.m_WindowSync.FillTreeViewTool(this.m_SyncData_Tool);
            this.m_WindowSync.FillTreeViewPlugin(this.m_SyncData_Plugin);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende"); return bRet;
        }

        private bool SynchronizeData()
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            // Starts false and becomes true only in the subgroup conflict branch below.
            bool bRet = false;
            LKRange mgrPluginToChange = null;
            LKRange migrPluginToChange = null;
            LKSubGroup sgrPluginToChange = null;

            // The Plugin dataset is rebuilt from nothing on each run. Device objects, both
            // group-address lists and project associations are emptied first, so a repeated
            // synchronization does not add duplicates.
            this.m_SyncData_Plugin.BN.Data.DeviceObjects.Clear(); //Immer von vorne anfangen
            this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Clear();
            this.m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Clear();
            this.m_SyncData_Plugin.BN.Data.ProjectAssociationList.Clear(); //Bei jedem neuen verbinden zurücksetzen

            //Wie kopiert man sonst schoen, ohne Referenzen zu schaffen?
            foreach (LKKNXObject oTool in this.m_SyncData_Tool.BN.Data.DeviceObjects)
            {
                // Device objects come only from the Tool side, each as a new LKKNXObject built
                // from the Tool object.
                this.m_SyncData_Plugin.BN.Data.DeviceObjects.Add(new LKKNXObject(oTool));
            }

            // ETS ranges are copied first, two levels deep. Each main range goes through the
            // LKRange copy constructor, and its nested ranges are then copied one by one into the
            // copy's Ranges list. The Tool ranges merged in below are matched against this
            // ETS-based structure.
            foreach (LKRange mgrETS in this.m_SyncData_ETS.BN.Data.GroupAddressList.Ranges)
            {
                mgrPluginToChange = new LKRange(mgrETS);
                foreach (LKRange migrETS in mgrETS.Ranges)
                {
                    mgrPluginToChange.Ranges.Add(new LKRange(migrETS));
                }
                this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Add(mgrPluginToChange);
            }

            // All ETS subgroups enter the Plugin list before the Tool subgroups are compared. A
            // subgroup present on both sides therefore keeps its ETS copy in the Plugin data.
            foreach (LKSubGroup sgrETS in this.m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups)
            {
                this.m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(sgrETS));
            }

            
            // Tool main ranges are merged by RangeEnd only. A Tool range whose RangeEnd matches no
            // Plugin range is copied whole with its nested ranges. Otherwise only those nested
            // Tool ranges whose RangeEnd is missing from the matching Plugin range are added.
            // Example: Plugin range ending 2047 with nested ends 255 and 511, merged with Tool
            // range ending 2047 with nested ends 255 and 767, yields nested ends 255, 511 and 767.
            foreach (LKRange magr in this.m_SyncData_Tool.BN.Data.GroupAddressList.Ranges)
            {
                // given a last range: ete 0 - 6 - 10 -9 -8 -7 
                //magr.first = 6 and magr.last=9

                // tool: 0 -5 -6 -7
                //magr start = 5 and magr last = 7

                mgrPluginToChange = this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Find(l => l.RangeEnd == magr.RangeEnd);

                // List.Find returned null, so no Plugin main range has this end.
                if (mgrPluginToChange == null)
                {
                    //Komplette Ranges brauchen nicht auf Conflicts geprüft werden!
                    mgrPluginToChange = new LKRange(magr);
                    foreach (LKRange migr in magr.Ranges)
                    {
                        mgrPluginToChange.Ranges.Add(new LKRange(migr));
                    }
                    this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Add(mgrPluginToChange);
                }
                else
                {
                    foreach (LKRange migr in magr.Ranges)
                    {
                        // Nested ranges are matched only by their RangeEnd within the matched main
                        // range.
                        migrPluginToChange = mgrPluginToChange.Ranges.Find(l => l.RangeEnd == migr.RangeEnd);
                        // A nested range already present keeps its ETS copy; the Tool version is
                        // neither compared nor merged.
                        if (migrPluginToChange == null)
                        {
                            mgrPluginToChange.Ranges.Add(new LKRange(migr));
                        }
                    }
                }
            }

            foreach (LKSubGroup sgrTool in this.m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups)
            {
                // Tool subgroups are matched against the ETS subgroup list, not the Plugin list,
                // by GroupAddress.Value. sgrPluginToChange therefore holds the ETS subgroup.
                sgrPluginToChange = this.m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Find(l => l.GroupAddress.Value == sgrTool.GroupAddress.Value);

                // No ETS subgroup has this address, so the Tool subgroup is new and a copy of it
                // is added to the Plugin list.
                if (sgrPluginToChange == null)
                {
                    this.m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(sgrTool));
                }
                else
                {
                    //tranports wurden hinzugefügt.
                    if (  sgrTool.Transport.Type != sgrPluginToChange.Transport.Type)
                    {
                        //plugin NEW: ok; ets NEW: ok... 
                        if ( (sgrTool.Transport.Type == "") || (sgrPluginToChange.Transport.Type == "") ){
                        
                        }
                        else
                        {
                            // Both transport types are non-empty and differ, for example Tool "A"
                            // against ETS "B". The fConflict flag is set on the Tool and ETS
                            // subgroup objects themselves, and the method will return true. When
                            // either type is empty, for example Tool "" against ETS "B", nothing
                            // is flagged and the Plugin keeps the ETS copy.
                            sgrTool.GroupAddress.fConflict = true;
                            sgrPluginToChange.GroupAddress.fConflict = true;
                            bRet =true;
                        }
                    }
                }
            }
            // Project associations come only from the ETS side, each as a new ProjectGroupAddress.
            foreach (ProjectGroupAddress pgr in this.m_SyncData_ETS.BN.Data.ProjectAssociationList)
            {
                this.m_SyncData_Plugin.BN.Data.ProjectAssociationList.Add(new ProjectGroupAddress(pgr));
            }

            // The old Plugin project part goes to DoDeleteProjectParts before the field is
            // overwritten, because after that the Plugin no longer refers to it. Its replacement
            // is a Clone of the ETS project part, cast to LKProjectPart.
            DoDeleteProjectParts(this.m_SyncData_Plugin.BN.Data.ProjectPart);
            this.m_SyncData_Plugin.BN.Data.ProjectPart = (LKProjectPart) this.m_SyncData_ETS.BN.Data.ProjectPart.Clone();
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
            return bRet;
        }

        public void doMerge(object sender, EventArgs e)
        {
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Start");
            // Makes the Plugin dataset the result for both other sides. The ETS and Tool device
            // objects, ranges and subgroups are cleared and refilled with newly constructed copies
            // of the Plugin entries.
            this.m_SyncData_ETS.BN.Data.DeviceObjects.Clear();
            foreach (LKKNXObject oPluginSyncData in this.m_SyncData_Plugin.BN.Data.DeviceObjects)
            {
                this.m_SyncData_ETS.BN.Data.DeviceObjects.Add(new LKKNXObject(oPluginSyncData));
            }
            this.m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Clear();
            LKRange mgrPluginCopy;
            // Ranges are copied two levels deep, main ranges and then their nested ranges, the
            // same way SynchronizeData copies them.
            foreach (LKRange mgrPlugin in this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges)
            {
                mgrPluginCopy = new LKRange(mgrPlugin);
                foreach (LKRange migrPlugin in mgrPlugin.Ranges)
                {
                    mgrPluginCopy.Ranges.Add(new LKRange(migrPlugin));
                }
                this.m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Add(mgrPluginCopy);
            }
            this.m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Clear();
            // Subgroups are copied with their fConflict state as held by the Plugin entries.
            foreach (LKSubGroup lksgrPlugin in this.m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups)
            {
                this.m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(lksgrPlugin));
            }

            // The Tool side receives the same kind of copies as the ETS side, built again from the
            // Plugin entries.
            this.m_SyncData_Tool.BN.Data.DeviceObjects.Clear();
            foreach (LKKNXObject oPluginSyncData in this.m_SyncData_Plugin.BN.Data.DeviceObjects)
            {
                this.m_SyncData_Tool.BN.Data.DeviceObjects.Add(new LKKNXObject(oPluginSyncData));
            }
            this.m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Clear();
            foreach (LKRange mgrPlugin in this.m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges)
            {
                mgrPluginCopy = new LKRange(mgrPlugin);
                foreach (LKRange migrPlugin in mgrPlugin.Ranges)
                {
                    mgrPluginCopy.Ranges.Add(new LKRange(migrPlugin));
                }
                this.m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Add(mgrPluginCopy);
            }
            this.m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Clear();
            foreach (LKSubGroup lksgrPlugin in this.m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups)
            {
                this.m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(lksgrPlugin));
            }

            // Only the Tool side takes over the Plugin's project associations and project part.
            // The ETS project association list and project part are not changed by this method.
            this.m_SyncData_Tool.BN.Data.ProjectAssociationList.Clear();
            foreach (ProjectGroupAddress pgr in this.m_SyncData_Plugin.BN.Data.ProjectAssociationList)
            {
                this.m_SyncData_Tool.BN.Data.ProjectAssociationList.Add(new ProjectGroupAddress(pgr));
            }

            // As in SynchronizeData, the Tool's old project part goes through DoDeleteProjectParts
            // before it is replaced by a Clone of the Plugin's project part.
            DoDeleteProjectParts(this.m_SyncData_Tool.BN.Data.ProjectPart);
            this.m_SyncData_Tool.BN.Data.ProjectPart = (LKProjectPart) this.m_SyncData_Plugin.BN.Data.ProjectPart.Clone();
            
            // All three tree views are redrawn so the window shows the datasets as they are after
            // the merge.
            this.m_WindowSync.FillTreeViewETS(this.m_SyncData_ETS);
            this.m_WindowSync.FillTreeViewTool(this.m_SyncData_Tool);
            this.m_WindowSync.FillTreeViewPlugin(this.m_SyncData_Plugin);
            Log_Info("Function " + new System.Diagnostics.StackFrame().GetMethod().Name + "(...) Ende");
        }

    } // END CLASS
} // END Namespace
