/*
 * Reads the device and its project out of the ETS database into m_SyncData_ETS, turns stored group
 * address values into text, and writes conflict reports. GetDataFromETS sets the address style and
 * then calls four readers in turn: the device's visible communication objects, then the main,
 * middle and group addresses, then the objects of other devices associated with the project's
 * addresses, and finally the project part tree. Each reader clears its part of m_SyncData_ETS
 * first, so a second call replaces the data instead of appending to it. SaveConflicts collects the
 * objects and group addresses marked fConflict into a text file chosen by the user, formatting
 * each address in the style recorded in groupstyle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using EIBA.Interop.EtecDOM;
using System.IO;
using System.Text;
namespace ZALNOVIO.CTxPlugin1
{
    public partial class FormLkUiPluginDialog : Form
    {
        /// <summary>
        /// Builds the report as a list of lines in two sections, objects first and group addresses
        /// second, and writes nothing if no line was collected and the user still saves an empty
        /// file.
        /// </summary>
        public void SaveConflicts()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            // idxConflictLine is where the group address heading is inserted. It is 0 when no
            // object has a conflict, and otherwise it points just past the blank line that ends
            // the object section.
            int idxConflictLine = 0;
            List<string> sl = new List<string>();
            sl.Clear();
            foreach (LKKNXObject knx in m_SyncData_ETS.BN.Data.DeviceObjects)
            {
                if (knx.fConflict)
                {
                    String s = "";
                    s = knx.Number + " : " + knx.Name + "\r\n";
                    sl.Add(s);
                    foreach (LKGroupAddress ga in knx.GroupAddresses)
                    {
                        s = "";
                        String sgaddr = "";
                        // An unknown or invalid style falls back to the plain number and shows a
                        // message box for every such address, not once per report.
                        switch ((LkTEnumGroupAddressStyle)m_SyncData_ETS.BN.Data.groupstyle)
                        {
                            case LkTEnumGroupAddressStyle.gasThreeLevel:
                                sgaddr = getGroupAddressString3St(ga.Value);
                                break;
                            case LkTEnumGroupAddressStyle.gasTwoLevel:
                                sgaddr = getGroupAddressString2St(ga.Value);
                                break;
                            case LkTEnumGroupAddressStyle.gasFree:
                                sgaddr = getGroupAddressStringFree(ga.Value);
                                break;
                            case LkTEnumGroupAddressStyle.gasUnknown:
                                {
                                    String message = "unknown Groupaddressstyle: " + LkTEnumGroupAddressStyle.gasUnknown;
                                    Log_Error(message);
                                    sgaddr = getGroupAddressStringFree(ga.Value);
                                    MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
                                    break;
                                }
                            default:
                                {
                                    String message = "invalid Groupaddressstyle: " + m_SyncData_ETS.BN.Data.groupstyle;
                                    Log_Error(message);
                                    sgaddr = getGroupAddressStringFree(ga.Value);
                                    MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
                                    break;
                                }
                        }
                        s = "    " + sgaddr + " : " + ga.Name + "\r\n";
                        sl.Add(s);
                    }
                }
            }
            // For example, one conflicting object with two addresses gives a heading, the object
            // line, two address lines and a blank line, so idxConflictLine becomes 5.
            if (sl.Count > 0)
            {
                sl.Insert(0, LkUiStrings.sTextObjektKonflikte_Val + "\r\n");
                sl.Add("\r\n");
                idxConflictLine = sl.Count;
            }
            foreach (LKSubGroup g in m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups)
            {
                if (g.GroupAddress.fConflict)
                {
                    String s = "";
                    String sgaddr = "";
                    switch ((LkTEnumGroupAddressStyle)m_SyncData_ETS.BN.Data.groupstyle)
                    {
                        case LkTEnumGroupAddressStyle.gasThreeLevel:
                            sgaddr = getGroupAddressString3St(g.GroupAddress.Value);
                            break;
                        case LkTEnumGroupAddressStyle.gasTwoLevel:
                            sgaddr = getGroupAddressString2St(g.GroupAddress.Value);
                            break;
                        case LkTEnumGroupAddressStyle.gasFree:
                            sgaddr = getGroupAddressStringFree(g.GroupAddress.Value);
                            break;
                        case LkTEnumGroupAddressStyle.gasUnknown:
                            {
                                String message = "unknown Groupaddressstyle: " + LkTEnumGroupAddressStyle.gasUnknown;
                                Log_Error(message);
                                sgaddr = getGroupAddressStringFree(g.GroupAddress.Value);
                                MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
                                break;
                            }
                        default:
                            {
                                String message = "invalid Groupaddressstyle: " + m_SyncData_ETS.BN.Data.groupstyle;
                                Log_Error(message);
                                sgaddr = getGroupAddressStringFree(g.GroupAddress.Value);
                                MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
                                break;
                            }
                    }
                    s = sgaddr + " : " + g.GroupAddress.Name + "   :   " + LkUiStrings.sTextETS_Val + ": " + g.Transport.Type;
                    // Every tool subgroup with the same value appends its transport type, so the
                    // line sets the ETS length beside the tool's. With no tool match, only the ETS
                    // length is shown.
                    foreach (LKSubGroup sgProjectingTool in m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups)
                    {
                        if (g.GroupAddress.Value == sgProjectingTool.GroupAddress.Value)
                        {
                            s = s + "   :   " + LkUiStrings.sTextProjektierungstool_Val + ": " + sgProjectingTool.Transport.Type;
                        }
                    }
                    sl.Add(s + "\r\n");
                }
            }
            // The heading is inserted only if at least one address line follows the object
            // section.
            if (sl.Count > idxConflictLine)
            {
                sl.Insert(idxConflictLine, LkUiStrings.sTextGAKonflikte_Val + "\r\n");
                sl.Add("\r\n");
            }
            //Open Savedialog and store to file
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "txt";
            dlg.Filter = LkUiStrings.sTextFilterTextdateien_Val + " (*.txt)|*.txt|" + LkUiStrings.sTextFilterAlleDateien_Val + " (*.*)|*.*";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Cancelling the dialog writes nothing, and the collected lines are discarded.
            DialogResult bRes = dlg.ShowDialog();
            if (bRes == DialogResult.OK)
            {
                Stream fs = dlg.OpenFile();
                foreach (string s in sl)
                {
                    // GetBytes emits no byte-order mark, so the file starts without one. Each line
                    // already ends in CR LF.
                    Byte[] info = new UTF8Encoding(true).GetBytes(s);
                    fs.Write(info, 0, info.Length);
                }
                fs.Flush();
                fs.Close();
            }
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Takes bits 11 to 14 of the value and masks off bit 15; 2565 (0x0A05) gives main group 1.
        /// </summary>
        private int getMainGroup(int _addr)
        {
            int mg = (_addr & 0x7800) >> 11;
            return mg;
        }
        /// <summary>
        /// Takes bits 8 to 10; 2565 gives middle group 2.
        /// </summary>
        private int getMiddleGroup(int _addr) 
        {
            int mg = (_addr & 0x0700) >> 8;
            return mg;
        }
        /// <summary>
        /// Takes the low byte; 2565 gives subgroup 5.
        /// </summary>
        private int getSubGroup(int _addr)
        {
            int sg = (_addr & 0x00FF);
            return sg;
        }
        /// <summary>
        /// In two-level style the subgroup is the low 11 bits after truncating to 16 bits; 2565
        /// gives 0x205, which is 517.
        /// </summary>
        private int getSubGroup2St(int _addr)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            UInt16 value = (UInt16)_addr;
            int sg = value & 0x07FF;
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return sg;
        }

        /// <summary>
        /// Formats three levels as main/middle/sub; 2565 gives "1/2/5".
        /// </summary>
        private string getGroupAddressString3St(int _addr)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            string s = "";
            int mainGroup = getMainGroup(_addr);
            int midGroup = getMiddleGroup(_addr);
            int subGroup = getSubGroup(_addr);
            s = System.Convert.ToString(mainGroup) + "/" + System.Convert.ToString(midGroup) + "/" + System.Convert.ToString(subGroup);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return s;
        }

        /// <summary>
        /// Formats two levels as main/sub; 2565 gives "1/517".
        /// </summary>
        private string getGroupAddressString2St(int _addr)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            string s = "";
            int mainGroup = getMainGroup(_addr);
            int subGroup = getSubGroup2St(_addr);
            s = System.Convert.ToString(mainGroup) + "/" + System.Convert.ToString(subGroup);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return s;
        }

        /// <summary>
        /// Free style is just the decimal value; 2565 gives "2565".
        /// </summary>
        private string getGroupAddressStringFree(int _addr)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            string s = "";
            s = System.Convert.ToString(_addr);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return s;
        }

        private bool GetDataFromETS()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            bool bGo = true;
            showMsg(LkUiStrings.sTextDatenbankabfragen_Val);
            // The style must be set before ReadGroupAddressesFromETS runs, because that reader
            // chooses between two and three levels by it.
            if (Ets3Helper.UsesTwoLevelGroupaddresses == true)
            {
                m_SyncData_ETS.BN.Data.groupstyle = (int)LkTEnumGroupAddressStyle.gasTwoLevel;

            }
            else
            {
                m_SyncData_ETS.BN.Data.groupstyle = (int)LkTEnumGroupAddressStyle.gasThreeLevel;
            }
            // The results are combined with &=, which does not short-circuit, so every reader runs
            // even after an earlier one has failed.
            bGo = ReadKNXDeviceObjectsFromETS();
            bGo &= ReadGroupAddressesFromETS();
            bGo &= ReadAssociatedObjectsFromETS();
            bGo &= readProjectPartsFromETS();
            showMsg(LkUiStrings.sTextFertig_Val);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return bGo;
        }

        private bool ReadKNXDeviceObjectsFromETS()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            bool bGo = true;
            m_SyncData_ETS.BN.Data.DeviceObjects.Clear();
            showMsg(LkUiStrings.sTextObjekteauswerten_Val);
            Log_Info(LkUiStrings.sTextObjekteauswerten_Val);
            foreach (IDeviceCommunicationObject2 ioc in m_theDevice.DeviceCommunicationObjects)
            {
                // Hidden objects are left out of the list entirely.
                if (ioc.Visible == true)
                {
                    Log_Info("Verarbeite sichtbares Objekt ");
                    LKKNXObject knxObject = new LKKNXObject();
                    knxObject.Name = ioc.Name;
                    knxObject.Number = ioc.CommunicationObjectNumber;
                    knxObject.Description = ioc.Description;
                    knxObject.FunctionText = ioc.CommunicationObjectFunction;

                    // The object's associated addresses are copied with name and value and kept
                    // sorted by value.
                    if (ioc.Associations.Count > 0)
                    {
                        foreach (EIBA.Interop.EtecDOM.Association assoc in ioc.Associations)
                        {
                            LKGroupAddress lkGroupAddress = new LKGroupAddress();
                            lkGroupAddress.Name = assoc.GroupAddress.Name;
                            lkGroupAddress.Value = (int)assoc.GroupAddress.GroupAddress;
                            knxObject.GroupAddresses.Add(lkGroupAddress);
                        }
                        knxObject.GroupAddresses.Sort(LKGroupAddress.CompareByValue);
                    }
                    knxObject.Flags.IsReadEnabled = ioc.ReadEnabled;
                    knxObject.Flags.IsCommEnabled = ioc.CommunicationEnabled;
                    knxObject.Flags.IsTransmitEnabled = ioc.TransmissionEnabled;
                    knxObject.Flags.IsWriteEnabled = ioc.WriteEnabled;
                    knxObject.Flags.IsUpdateEnabled = ioc.UpdateEnabled;
                    knxObject.Flags.IsReadOnInitEnabled = ioc.ReadOnInitEnabled;

                    // Maps the priority to the texts that UpdateETS reads back. An unknown value
                    // flags failure and shows a message, but the object is still added without a
                    // priority set here.
                    switch (ioc.TransmissionPriority)
                    {
                        case EtecTransmissionPriority.AlarmPriority:
                            knxObject.Transmission.Priority = "Alarm";
                            break;
                        case EtecTransmissionPriority.HighPriority:
                            knxObject.Transmission.Priority = "high";
                            break;
                        case EtecTransmissionPriority.LowPriority:
                            knxObject.Transmission.Priority = "low";
                            break;
                        case EtecTransmissionPriority.SystemPriority:
                            knxObject.Transmission.Priority = "System";
                            break;
                        default:
                            bGo = false;
                            MessageBox.Show("Invalid DeviceCommunicationObject Priority");
                            break;
                    }

                    // An unknown length is handled the same way: failure is flagged and a message
                    // shown, but the object is kept.
                    switch ((LkTEnumObjectType)ioc.CommunicationObjectLength)
                    {
                        case LkTEnumObjectType.otNone:
                            knxObject.Transport.Type = "";
                            break;
                        case LkTEnumObjectType.ot1Bit:
                            knxObject.Transport.Type = "1 bit";
                            break;
                        case LkTEnumObjectType.ot2Bit:
                            knxObject.Transport.Type = "2 bit";
                            break;
                        case LkTEnumObjectType.ot3Bit:
                            knxObject.Transport.Type = "3 bit";
                            break;
                        case LkTEnumObjectType.ot4Bit:
                            knxObject.Transport.Type = "4 bit";
                            break;
                        case LkTEnumObjectType.ot5Bit:
                            knxObject.Transport.Type = "5 bit";
                            break;
                        case LkTEnumObjectType.ot6Bit:
                            knxObject.Transport.Type = "6 bit";
                            break;
                        case LkTEnumObjectType.ot7Bit:
                            knxObject.Transport.Type = "7 bit";
                            break;

                        case LkTEnumObjectType.ot1Byte:
                            knxObject.Transport.Type = "1 Byte";
                            break;
                        case LkTEnumObjectType.ot2Byte:
                            knxObject.Transport.Type = "2 Byte";
                            break;
                        case LkTEnumObjectType.ot3Byte:
                            knxObject.Transport.Type = "3 Byte";
                            break;
                        case LkTEnumObjectType.ot4Byte:
                            knxObject.Transport.Type = "4 Byte";
                            break;
                        case LkTEnumObjectType.ot6Byte:
                            knxObject.Transport.Type = "6 Byte";
                            break;
                        case LkTEnumObjectType.ot8Byte:
                            knxObject.Transport.Type = "8 Byte";
                            break;
                        case LkTEnumObjectType.ot10Byte:
                            knxObject.Transport.Type = "10 Byte";
                            break;
                        case LkTEnumObjectType.ot14Byte:
                            knxObject.Transport.Type = "14 Byte";
                            break;
                        case LkTEnumObjectType.otVARDATA:
                            knxObject.Transport.Type = "VARDATA";
                            break;
                        default:
                            bGo = false;
                            MessageBox.Show("Invalid DeviceCommunicationObject Length: " + System.Convert.ToString(ioc.CommunicationObjectLength));
                            break;
                    }
                    // The owning device's name, description and individual address are stored with
                    // the object.
                    IDevice theDevice = ioc.Parent;
                    knxObject.Device.Description = theDevice.Description;
                    knxObject.Device.Name = theDevice.Name;
                    knxObject.Device.PhysAddr = System.Convert.ToInt32(theDevice.IndividualAddress);

                    m_SyncData_ETS.BN.Data.DeviceObjects.Add(knxObject);
                }
            }
            // Sorted by number once all objects are collected, whatever order the device returned
            // them in.
            m_SyncData_ETS.BN.Data.DeviceObjects.Sort(LKKNXObject.CompareByNumber);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return bGo;
        }

        private bool ReadGroupAddressesFromETS()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            bool bGo = true;

            m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Clear();
            m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Clear();
            showMsg(LkUiStrings.sTextGruppenadressenauswerten_Val);
            // Each main group becomes a top-level range keyed by its full group address value.
            foreach (MainGroup mg in m_Project.MainGroups)
            {
                Log_Info("Verarbeite Hauptgruppe " + mg.Name);
                LKRange mgRange = new LKRange();
                mgRange.Name = mg.Name;
                mgRange.RangeStart = (int)mg.GroupAddress;
                // A main range spans 2048 values, so a range starting at 4096 ends at 6143. A
                // start of 1 ends at 2047.
                if (mgRange.RangeStart == 1)
                    mgRange.RangeEnd = 2047;
                else
                    mgRange.RangeEnd = mgRange.RangeStart + 2047;
                // In two-level style the addresses hang directly under the main group, and no
                // middle ranges are recorded.
                if (m_SyncData_ETS.BN.Data.groupstyle == (int)LkTEnumGroupAddressStyle.gasTwoLevel)
                {
                    foreach (GroupAddress GA in mg.GroupAddresses)
                    {
                        bGo &= ProcessGroupAddress(GA);
                    }
                }
                else
                {
                    foreach (MiddleGroup midg in mg.MiddleGroups)
                    {
                        Log_Info("Verarbeite Mittelgruppe " + midg.Name);
                        LKRange midgRange = new LKRange();
                        midgRange.Name = midg.Name;
                        midgRange.RangeStart = (int)midg.GroupAddress;
                        // A middle range spans 256 values, for example 4608 to 4863. A start of 1
                        // ends at 255.
                        if (midgRange.RangeStart == 1)
                            midgRange.RangeEnd = 255;
                        else
                            midgRange.RangeEnd = midgRange.RangeStart + 255;
                        mgRange.Ranges.Add(midgRange);
                        foreach (GroupAddress GA in midg.GroupAddresses)
                        {
                            bGo &= ProcessGroupAddress(GA);
                        }
                    }
                    mgRange.Ranges.Sort(LKRange.CompareByRangeStart);
                }
                m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Add(mgRange);
            }
            // Both lists are sorted once complete, ranges by start and subgroups by value,
            // regardless of the project's order.
            m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Sort(LKRange.CompareByRangeStart);
            m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Sort(LKSubGroup.CompareByValue);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return bGo;
        }
        /// <summary>
        /// Appends one subgroup for a project group address with its name, value and transport
        /// text. An unknown length flags failure and shows a message, but the subgroup is still
        /// added without a transport type set here.
        /// </summary>
        private bool ProcessGroupAddress(GroupAddress GA)
        {
            bool bGo = true;
            Log_Info("Verarbeite Gruppenadresse " + GA.Name);
            LKSubGroup sg = new LKSubGroup();
            sg.GroupAddress.Name = GA.Name;
            sg.GroupAddress.Value = (int)GA.GroupAddress;
            switch ((LkTEnumObjectType)GA.CommunicationObjectLength)
            {
                case LkTEnumObjectType.otNone:
                    sg.Transport.Type = "";
                    break;
                case LkTEnumObjectType.ot1Bit:
                    sg.Transport.Type = "1 bit";
                    break;
                case LkTEnumObjectType.ot2Bit:
                    sg.Transport.Type = "2 bit";
                    break;
                case LkTEnumObjectType.ot3Bit:
                    sg.Transport.Type = "3 bit";
                    break;
                case LkTEnumObjectType.ot4Bit:
                    sg.Transport.Type = "4 bit";
                    break;
                case LkTEnumObjectType.ot5Bit:
                    sg.Transport.Type = "5 bit";
                    break;
                case LkTEnumObjectType.ot6Bit:
                    sg.Transport.Type = "6 bit";
                    break;
                case LkTEnumObjectType.ot7Bit:
                    sg.Transport.Type = "7 bit";
                    break;

                case LkTEnumObjectType.ot1Byte:
                    sg.Transport.Type = "1 Byte";
                    break;
                case LkTEnumObjectType.ot2Byte:
                    sg.Transport.Type = "2 Byte";
                    break;
                case LkTEnumObjectType.ot3Byte:
                    sg.Transport.Type = "3 Byte";
                    break;
                case LkTEnumObjectType.ot4Byte:
                    sg.Transport.Type = "4 Byte";
                    break;
                case LkTEnumObjectType.ot6Byte:
                    sg.Transport.Type = "6 Byte";
                    break;
                case LkTEnumObjectType.ot8Byte:
                    sg.Transport.Type = "8 Byte";
                    break;
                case LkTEnumObjectType.ot10Byte:
                    sg.Transport.Type = "10 Byte";
                    break;
                case LkTEnumObjectType.ot14Byte:
                    sg.Transport.Type = "14 Byte";
                    break;
                case LkTEnumObjectType.otVARDATA:
                    sg.Transport.Type = "VARDATA";
                    break;
                default:
                    bGo = false;
                    MessageBox.Show("Invalid GroupAddress Length: " + System.Convert.ToString(GA.CommunicationObjectLength));
                    break;
            }
            m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Add(sg);
            return bGo;
        }
        private bool ReadAssociatedObjectsFromETS()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            bool bGo = true;
            // reset at start for later update
            foreach (ProjectGroupAddress area in m_SyncData_ETS.BN.Data.ProjectAssociationList)
            {
                area.KnxObjects.Clear();
            }
            m_SyncData_ETS.BN.Data.ProjectAssociationList.Clear();
            showMsg(LkUiStrings.sTextObjekteauswerten_Val);
            foreach (GroupAddress gAddr in m_Project.GroupAddresses)
            {
                // An address gets an entry only if it has associations and at least one associated
                // object belongs to another device.
                if (gAddr.Associations.Count > 0)
                {
                    ProjectGroupAddress pga = new ProjectGroupAddress();
                    pga.Name = gAddr.Name;
                    pga.Value = (int)gAddr.GroupAddress;
                    foreach (EIBA.Interop.EtecDOM.Association assoc in gAddr.Associations)
                    {
                        IDeviceCommunicationObject2 ioc = (IDeviceCommunicationObject2)assoc._Parent;
                        IDevice subDeivce = ioc.Parent;
                        Log_Info("Verarbeite Objekt " + ioc.Name);
                        // Objects of the device being edited are skipped here;
                        // ReadKNXDeviceObjectsFromETS covers that device.
                        if (subDeivce == m_theDevice)
                        {
                            continue;
                        }

                        LKKNXObject knxObject = new LKKNXObject();
                        knxObject.Name = ioc.Name;
                        knxObject.Number = ioc.CommunicationObjectNumber;
                        knxObject.Description = ioc.Description;
                        knxObject.FunctionText = ioc.CommunicationObjectFunction;
                        // Each object carries all of its own associations, so an object linked to
                        // several addresses is stored once per address, each time with the same
                        // list.
                        if (ioc.Associations.Count > 0)
                        {
                            foreach (EIBA.Interop.EtecDOM.Association assoc2 in ioc.Associations)
                            {
                                LKGroupAddress lkGroupAddress = new LKGroupAddress();
                                lkGroupAddress.Name = assoc2.GroupAddress.Name;
                                lkGroupAddress.Value = (int)assoc2.GroupAddress.GroupAddress;
                                knxObject.GroupAddresses.Add(lkGroupAddress);
                            }
                            knxObject.GroupAddresses.Sort(LKGroupAddress.CompareByValue);
                        }
                        knxObject.Flags.IsReadEnabled = ioc.ReadEnabled;
                        knxObject.Flags.IsCommEnabled = ioc.CommunicationEnabled;
                        knxObject.Flags.IsTransmitEnabled = ioc.TransmissionEnabled;
                        knxObject.Flags.IsWriteEnabled = ioc.WriteEnabled;
                        knxObject.Flags.IsUpdateEnabled = ioc.UpdateEnabled;
                        knxObject.Flags.IsReadOnInitEnabled = ioc.ReadOnInitEnabled;

                        switch (ioc.TransmissionPriority)
                        {
                            case EtecTransmissionPriority.AlarmPriority:
                                knxObject.Transmission.Priority = "Alarm";
                                break;
                            case EtecTransmissionPriority.HighPriority:
                                knxObject.Transmission.Priority = "high";
                                break;
                            case EtecTransmissionPriority.LowPriority:
                                knxObject.Transmission.Priority = "low";
                                break;
                            case EtecTransmissionPriority.SystemPriority:
                                knxObject.Transmission.Priority = "System";
                                break;
                            default:
                                bGo = false;
                                MessageBox.Show("Invalid DeviceCommunicationObject Priority");
                                break;
                        }

                        switch ((LkTEnumObjectType)ioc.CommunicationObjectLength)
                        {
                            case LkTEnumObjectType.otNone:
                                knxObject.Transport.Type = "";
                                break;
                            case LkTEnumObjectType.ot1Bit:
                                knxObject.Transport.Type = "1 bit";
                                break;
                            case LkTEnumObjectType.ot2Bit:
                                knxObject.Transport.Type = "2 bit";
                                break;
                            case LkTEnumObjectType.ot3Bit:
                                knxObject.Transport.Type = "3 bit";
                                break;
                            case LkTEnumObjectType.ot4Bit:
                                knxObject.Transport.Type = "4 bit";
                                break;
                            case LkTEnumObjectType.ot5Bit:
                                knxObject.Transport.Type = "5 bit";
                                break;
                            case LkTEnumObjectType.ot6Bit:
                                knxObject.Transport.Type = "6 bit";
                                break;
                            case LkTEnumObjectType.ot7Bit:
                                knxObject.Transport.Type = "7 bit";
                                break;

                            case LkTEnumObjectType.ot1Byte:
                                knxObject.Transport.Type = "1 Byte";
                                break;
                            case LkTEnumObjectType.ot2Byte:
                                knxObject.Transport.Type = "2 Byte";
                                break;
                            case LkTEnumObjectType.ot3Byte:
                                knxObject.Transport.Type = "3 Byte";
                                break;
                            case LkTEnumObjectType.ot4Byte:
                                knxObject.Transport.Type = "4 Byte";
                                break;
                            case LkTEnumObjectType.ot6Byte:
                                knxObject.Transport.Type = "6 Byte";
                                break;
                            case LkTEnumObjectType.ot8Byte:
                                knxObject.Transport.Type = "8 Byte";
                                break;
                            case LkTEnumObjectType.ot10Byte:
                                knxObject.Transport.Type = "10 Byte";
                                break;
                            case LkTEnumObjectType.ot14Byte:
                                knxObject.Transport.Type = "14 Byte";
                                break;
                            case LkTEnumObjectType.otVARDATA:
                                knxObject.Transport.Type = "VARDATA";
                                break;
                            default:
                                bGo = false;
                                MessageBox.Show("Invalid DeviceCommunicationObject Length: " + System.Convert.ToString(ioc.CommunicationObjectLength));
                                break;
                        }
                        IDevice theDevice = ioc.Parent;
                        knxObject.Device.Description = theDevice.Description;
                        knxObject.Device.Name = theDevice.Name;
                        // An individual address that cannot be converted is stored as 0 and
                        // logged, and the object is kept.
                        try
                        {
                            knxObject.Device.PhysAddr = System.Convert.ToInt32(theDevice.IndividualAddress);
                        }
                        catch (Exception e)
                        {
                            knxObject.Device.PhysAddr = 0;
                            Log_Error("invalid individual address: " + theDevice.IndividualAddressText + ", " + e.Message);
                        }
                        pga.KnxObjects.Add(knxObject);
                    }
                    if (pga.KnxObjects.Count > 0)
                    {
                        pga.KnxObjects.Sort(LKKNXObject.CompareByNumber);
                        m_SyncData_ETS.BN.Data.ProjectAssociationList.Add(pga);
                    }
                }
                // Keeps the association list ordered by group address value.
                m_SyncData_ETS.BN.Data.ProjectAssociationList.Sort(LKGroupAddress.CompareByValue);
            }
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return bGo;
        }
        private bool readProjectPartsFromETS()
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            bool bGo = true;
            DoDeleteProjectParts(m_SyncData_ETS.BN.Data.ProjectPart);  // in case we have been here before
            // The root node gets the localised label and an empty parent and type. Only its
            // children come from the project.
            m_SyncData_ETS.BN.Data.ProjectPart.Name = LkUiStrings.sTextTVNodeProjectParts_Val;
            m_SyncData_ETS.BN.Data.ProjectPart.ParentProjectPart = "";
            m_SyncData_ETS.BN.Data.ProjectPart.PartType = "";
            DoReadProjectParts(m_Project.ProjectParts, m_SyncData_ETS.BN.Data.ProjectPart);
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
            return bGo;
        }
        /// <summary>
        /// Builds the tree depth-first, and each child stores its parent's Name as text rather than
        /// a reference.
        /// </summary>
        private void DoReadProjectParts(ProjectParts pps, LKProjectPart lkPp)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            foreach (ProjectPart pp in pps)
            {
                LKProjectPart lkChild = new LKProjectPart();
                lkChild.ParentProjectPart = lkPp.Name;
                lkChild.Name = pp.Name;
                lkChild.PartType = pp.PartType;
                lkPp.ProjectParts.Add(lkChild);
                DoReadProjectParts(pp.ProjectParts, lkChild);
            }
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }

        /// <summary>
        /// Clears the children depth-first before clearing the node's own list. The node itself is
        /// kept with its name and type.
        /// </summary>
        private void DoDeleteProjectParts(LKProjectPart lkPp)
        {
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
            foreach (LKProjectPart lkpp in lkPp.ProjectParts)
            {
                DoDeleteProjectParts(lkpp);
            }
            lkPp.ProjectParts.Clear();
            Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
        }
  }
}
