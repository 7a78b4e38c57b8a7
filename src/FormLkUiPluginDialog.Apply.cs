/*
 * Writes the result of a synchronisation back to both sides and keeps three copies of the sync
 * data in step: m_SyncData_Tool, m_SyncData_ETS and m_SyncData_Plugin. doApply stamps a sync time
 * into the ETS base data and calls SendDataToTool; it calls UpdateETS only if sending succeeded,
 * and writes the same time to ETS only after both succeeded. UpdateETS makes three passes over
 * m_Project and m_theDevice: it creates missing main and middle groups, then missing group
 * addresses, and then makes each communication object of the device match m_SyncData_ETS or hides
 * it. SynchronizeData_OLD merges tool and ETS data into the plug-in copy and then copies that copy
 * back over the other two.
 */
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecHawk;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ZALNOVIO.CTxPlugin1
{
	public partial class FormLkUiPluginDialog : Form
	{
		/// <summary>
		/// Device objects come from the tool side only. For group ranges and subgroups the ETS
		/// entries take precedence, and the tool adds only those whose start or value ETS lacks.
		/// </summary>
		private bool SynchronizeData_OLD()
		{
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			bool result = false;
			// The plug-in copy is emptied first, so the merge always starts from nothing. Its
			// project part tree is cleared separately further down.
			m_SyncData_Plugin.BN.Data.DeviceObjects.Clear();
			m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Clear();
			m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Clear();
			foreach (LKKNXObject config_Dev_Obj in m_SyncData_Tool.BN.Data.DeviceObjects)
			{
				m_SyncData_Plugin.BN.Data.DeviceObjects.Add(new LKKNXObject(config_Dev_Obj));
			}
			// Ranges are copied one level deep by hand: each main range and each of its middle
			// ranges is built anew.
			foreach (LKRange etsRange in m_SyncData_ETS.BN.Data.GroupAddressList.Ranges)
			{
				LKRange copyRange = new LKRange(etsRange);
				foreach (LKRange subRange in etsRange.Ranges)
				{
					copyRange.Ranges.Add(new LKRange(subRange));
				}
				m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Add(copyRange);
			}
			foreach (LKSubGroup etsSubGroup in m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups)
			{
				m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(etsSubGroup));
			}
			using (List<LKRange>.Enumerator toolRangeEnum = m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.GetEnumerator())
			{
				while (toolRangeEnum.MoveNext())
				{
					LKRange magr = toolRangeEnum.Current;
					// A tool main range whose RangeStart ETS already has is skipped as a whole,
					// including any middle ranges that only the tool has.
					LKRange existingRange = m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Find((LKRange r) => r.RangeStart == magr.RangeStart);
					if (existingRange == null)
					{
						LKRange newRange = new LKRange(magr);
						using (List<LKRange>.Enumerator middleRangeEnum = magr.Ranges.GetEnumerator())
						{
							while (middleRangeEnum.MoveNext())
							{
								LKRange migr = middleRangeEnum.Current;
								// This looks in the new copy, not in ETS, so a middle range start
								// that the tool lists twice is added once.
								LKRange existingMiddleRange = newRange.Ranges.Find((LKRange r) => r.RangeStart == migr.RangeStart);
								if (existingMiddleRange == null)
								{
									newRange.Ranges.Add(new LKRange(migr));
								}
							}
						}
						m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges.Add(newRange);
					}
				}
			}
			using (List<LKSubGroup>.Enumerator toolSubGroupEnum = m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.GetEnumerator())
			{
				while (toolSubGroupEnum.MoveNext())
				{
					LKSubGroup sgr = toolSubGroupEnum.Current;
					// Subgroups match on the full group address value. When values are equal, the
					// ETS entry copied above is kept.
					LKSubGroup existingSubGroup = m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Find((LKSubGroup sg) => sg.GroupAddress.Value == sgr.GroupAddress.Value);
					if (existingSubGroup == null)
					{
						m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(sgr));
					}
				}
			}
			// The old tree is cleared before its reference is replaced by a clone of the ETS tree.
			DoDeleteProjectParts(m_SyncData_Plugin.BN.Data.ProjectPart);
			m_SyncData_Plugin.BN.Data.ProjectPart = (LKProjectPart)m_SyncData_ETS.BN.Data.ProjectPart.Clone();
			// From here the merged plug-in data is copied over ETS and then over the tool. Each
			// list receives its own newly built objects rather than the plug-in's instances.
			m_SyncData_ETS.BN.Data.DeviceObjects.Clear();
			foreach (LKKNXObject deviceObject in m_SyncData_Plugin.BN.Data.DeviceObjects)
			{
				m_SyncData_ETS.BN.Data.DeviceObjects.Add(new LKKNXObject(deviceObject));
			}
			m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Clear();
			foreach (LKRange pluginRange in m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges)
			{
				LKRange copyRange = new LKRange(pluginRange);
				foreach (LKRange subRange in pluginRange.Ranges)
				{
					copyRange.Ranges.Add(new LKRange(subRange));
				}
				m_SyncData_ETS.BN.Data.GroupAddressList.Ranges.Add(copyRange);
			}
			m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Clear();
			foreach (LKSubGroup subGroup in m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups)
			{
				m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(subGroup));
			}
			m_SyncData_Tool.BN.Data.DeviceObjects.Clear();
			foreach (LKKNXObject deviceObject in m_SyncData_Plugin.BN.Data.DeviceObjects)
			{
				m_SyncData_Tool.BN.Data.DeviceObjects.Add(new LKKNXObject(deviceObject));
			}
			m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Clear();
			foreach (LKRange pluginRange in m_SyncData_Plugin.BN.Data.GroupAddressList.Ranges)
			{
				LKRange copyRange = new LKRange(pluginRange);
				foreach (LKRange subRange in pluginRange.Ranges)
				{
					copyRange.Ranges.Add(new LKRange(subRange));
				}
				m_SyncData_Tool.BN.Data.GroupAddressList.Ranges.Add(copyRange);
			}
			m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Clear();
			foreach (LKSubGroup subGroup in m_SyncData_Plugin.BN.Data.GroupAddressList.SubGroups)
			{
				m_SyncData_Tool.BN.Data.GroupAddressList.SubGroups.Add(new LKSubGroup(subGroup));
			}
			// The tool's tree is cleared and then replaced by a clone of the plug-in tree, which
			// was itself cloned from ETS above.
			DoDeleteProjectParts(m_SyncData_Tool.BN.Data.ProjectPart);
			m_SyncData_Tool.BN.Data.ProjectPart = (LKProjectPart)m_SyncData_Plugin.BN.Data.ProjectPart.Clone();
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Has an event-handler signature but returns whether both the tool and ETS were updated.
		/// </summary>
		public bool doApply(object sender, EventArgs e)
		{
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			DateTime now = DateTime.Now;
			// The timestamp goes into the base data before sending, in the format from
			// LkUiKonstanten. The same now is later passed to WriteSyncTimeToETS, so both carry
			// one instant.
			m_BaseMetaData_ETS.BN.BaseMetaData.BaseData.SyncTimeStamp = now.ToString(LkUiKonstanten.sSyncTimeStampFormat);
			bool flag = SendDataToTool();
			if (flag)
			{
				// ETS is written only after the tool accepted the data. If sending fails, flag
				// stays false and ETS is left untouched.
				flag = UpdateETS();
				if (flag)
				{
					WriteSyncTimeToETS(now);
				}
			}
			// The debug dumps are written next to the plug-in assembly whether or not the apply
			// succeeded.
			if (m_fDebugFileAusgabe)
			{
				string location = GetType().Assembly.Location;
				m_SyncData_Tool.WriteToFile(Path.GetDirectoryName(location) + "\\GesendetSyncDataTool.xml");
				m_SyncData_ETS.WriteToFile(Path.GetDirectoryName(location) + "\\GesendetSyncDataETS.xml");
				m_BaseMetaData_ETS.WriteToFile(Path.GetDirectoryName(location) + "\\SyncBaseMetaDataETS.xml");
			}
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return flag;
		}

		/// <summary>
		/// An exception that is not caught inside a step reaches the outer catch, which shows a
		/// message and makes the method return false. Failures caught inside a step show a message
		/// but leave the result true.
		/// </summary>
		private bool UpdateETS()
		{
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			bool result = true;
			try
			{
				// Pass 1 makes sure there is one main group per main range, numbered by
				// getMainGroup(RangeStart). Each explicit enumerator with Dispose in finally is
				// the expanded form of a foreach over the COM collection.
				foreach (LKRange mainRange in m_SyncData_ETS.BN.Data.GroupAddressList.Ranges)
				{
					bool mainGroupFound = false;
					IEnumerator mainGroupEnum = m_Project.MainGroups.GetEnumerator();
					try
					{
						while (mainGroupEnum.MoveNext())
						{
							IMainGroup mai_Grp = (IMainGroup)mainGroupEnum.Current;
							if (Convert.ToInt32(mai_Grp.Address) == getMainGroup(mainRange.RangeStart))
							{
								mainGroupFound = true;
								break;
							}
						}
					}
					finally
					{
						IDisposable disposable = mainGroupEnum as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					// A failed add is reported and the loop goes on. The middle ranges under it
					// then find no main group and are skipped.
					if (!mainGroupFound)
					{
						try
						{
							m_Project.MainGroups.Add(getMainGroup(mainRange.RangeStart), mainRange.Name);
						}
						catch (Exception ex)
						{
							string message = "Error adding Maingroup: " + Convert.ToString(getMainGroup(mainRange.RangeStart)) + " " + mainRange.Name + " Info: " + ex.Message;
							Log_Error(message);
							MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
					// Each middle range looks up its main group from its own RangeStart, not from
					// the parent range's, and is created only in the first main group with that
					// number.
					foreach (LKRange range in mainRange.Ranges)
					{
						bool middleGroupFound = false;
						IEnumerator rangeMainGroupEnum = m_Project.MainGroups.GetEnumerator();
						try
						{
							while (rangeMainGroupEnum.MoveNext())
							{
								IMainGroup mai_Grp = (IMainGroup)rangeMainGroupEnum.Current;
								Log_Info("Berarbeite ETS MaG " + Convert.ToInt32(mai_Grp.Address) + " " + mai_Grp.Name);
								if (Convert.ToInt32(mai_Grp.Address) == getMainGroup(range.RangeStart))
								{
									IEnumerator middleGroupEnum = mai_Grp.MiddleGroups.GetEnumerator();
									try
									{
										while (middleGroupEnum.MoveNext())
										{
											IMiddleGroup mid_Grp = (IMiddleGroup)middleGroupEnum.Current;
											Log_Info("Berarbeite ETS MiG " + Convert.ToInt32(mid_Grp.Address) + " " + mid_Grp.Name);
											if (Convert.ToInt32(mid_Grp.Address) == getMiddleGroup(range.RangeStart))
											{
												middleGroupFound = true;
												break;
											}
										}
									}
									finally
									{
										IDisposable disposable = middleGroupEnum as IDisposable;
										if (disposable != null)
										{
											disposable.Dispose();
										}
									}
									if (!middleGroupFound)
									{
										Log_Info("Erzeuge Mittelgruppe aus Range:");
										Log_Info("RangeStart: " + range.RangeStart);
										Log_Info("Name:       " + range.Name);
										Log_Info("Entstandene Mittelgruppe: " + getMiddleGroup(range.RangeStart) + " " + range.Name);
										Log_Info("MiG der ETS DB hinzufügen zu MaG" + Convert.ToInt32(mai_Grp.Address) + " " + mai_Grp.Name);
										try
										{
											mai_Grp.MiddleGroups.Add(getMiddleGroup(range.RangeStart), range.Name);
											Log_Info("MiG der ETS DB hinzugefügt");
										}
										catch (Exception ex)
										{
											string message = "Error adding Middlegroup: " + Convert.ToString(getMiddleGroup(range.RangeStart)) + " " + range.Name + " Info: " + ex.Message;
											Log_Error(message);
											MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
										}
									}
									// The matching main group has been handled, so no further main
									// groups are checked.
									break;
								}
							}
						}
						finally
						{
							IDisposable disposable = rangeMainGroupEnum as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
				}
				Log_Info("Starte Gruppenadressaktualisierung");
				// Pass 2 creates a group address only where both its main and middle group exist;
				// otherwise nothing happens beyond the Tool-GA log line. For the value 2565 the
				// path is main 1, middle 2, subgroup 5.
				foreach (LKSubGroup subGroup in m_SyncData_ETS.BN.Data.GroupAddressList.SubGroups)
				{
					bool groupAddressFound = false;
					Log_Info("Tool-GA:" + Convert.ToString(getMainGroup(subGroup.GroupAddress.Value)) + "/" + Convert.ToString(getMiddleGroup(subGroup.GroupAddress.Value)) + "/" + Convert.ToString(getSubGroup(subGroup.GroupAddress.Value)));
					IEnumerator mainGroupEnum = m_Project.MainGroups.GetEnumerator();
					try
					{
						while (mainGroupEnum.MoveNext())
						{
							IMainGroup mai_Grp = (IMainGroup)mainGroupEnum.Current;
							if (Convert.ToInt32(mai_Grp.Address) == getMainGroup(subGroup.GroupAddress.Value))
							{
								IEnumerator middleGroupEnum = mai_Grp.MiddleGroups.GetEnumerator();
								try
								{
									while (middleGroupEnum.MoveNext())
									{
										IMiddleGroup mid_Grp = (IMiddleGroup)middleGroupEnum.Current;
										if (Convert.ToInt32(mid_Grp.Address) == getMiddleGroup(subGroup.GroupAddress.Value))
										{
											IEnumerator groupAddressEnum = mid_Grp.GroupAddresses.GetEnumerator();
											try
											{
												while (groupAddressEnum.MoveNext())
												{
													IGroupAddress grp_Addr = (IGroupAddress)groupAddressEnum.Current;
													if (Convert.ToInt32(grp_Addr.Address) == getSubGroup(subGroup.GroupAddress.Value))
													{
														groupAddressFound = true;
														break;
													}
												}
											}
											finally
											{
												IDisposable disposable = groupAddressEnum as IDisposable;
												if (disposable != null)
												{
													disposable.Dispose();
												}
											}
											if (!groupAddressFound)
											{
												// The value 0, shown as 0/0/0, is never created; it
												// is only logged as an error.
												if (subGroup.GroupAddress.Value != 0)
												{
													Log_Info("Erzeuge GA " + Convert.ToString(getSubGroup(subGroup.GroupAddress.Value)));
													try
													{
														mid_Grp.GroupAddresses.Add(getSubGroup(subGroup.GroupAddress.Value), subGroup.GroupAddress.Name);
													}
													catch (Exception ex)
													{
														string message = "Error adding Subgroup: " + Convert.ToString(getSubGroup(subGroup.GroupAddress.Value)) + " " + subGroup.GroupAddress.Name + " Info: " + ex.Message;
														Log_Error(message);
														MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
													}
												}
												else
												{
													Log_Error("Subgroup 0/0/0 occured, can not be created in ETS-Database");
												}
											}
											break;
										}
									}
								}
								finally
								{
									IDisposable disposable = middleGroupEnum as IDisposable;
									if (disposable != null)
									{
										disposable.Dispose();
									}
								}
								break;
							}
						}
					}
					finally
					{
						IDisposable disposable = mainGroupEnum as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				// Pass 3 walks every communication object of the device and pairs it by number
				// with an entry in m_SyncData_ETS.DeviceObjects.
				UIParameters appPrgUiParms = m_AppPrg.UIParameters;
				IDeviceParameters devPrgProps = m_theDevice.DeviceParameters;
				LKKNXObject config_kObj = null;
				IEnumerator commObjectEnum = m_theDevice.DeviceCommunicationObjects.GetEnumerator();
				try
				{
					while (commObjectEnum.MoveNext())
					{
						IDeviceCommunicationObject2 dev_CO = (IDeviceCommunicationObject2)commObjectEnum.Current;
						config_kObj = m_SyncData_ETS.BN.Data.DeviceObjects.Find((LKKNXObject co) => co.Number == dev_CO.CommunicationObjectNumber);
						if (config_kObj != null)
						{
							// An object found in the sync data must be visible. Its visibility is
							// the device parameter located through the path of the object's parent
							// UI parameter, and it is set to 1 only when it holds some other
							// value.
							if (!dev_CO.Visible)
							{
								IUIParameter param_Obj = dev_CO.CommunicationObject.ParentParameter;
								string param_Path = param_Obj.get_Path(appPrgUiParms);
								IDeviceParameter objVisibility = GetDeviceParameterFromPath(param_Path, devPrgProps);
								try
								{
									if (Convert.ToInt32(objVisibility.Value) != 1)
									{
										objVisibility.Value = 1;
									}
								}
								catch (Exception ex)
								{
									string message = "Object-Visibility could not be set to visible: " + Convert.ToString(dev_CO.CommunicationObjectNumber) + " " + dev_CO.CommunicationObjectName + " Info: " + ex.Message;
									Log_Error(message);
									MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								}
							}
							// Each property is assigned only when it differs from the sync data,
							// so unchanged values are not written.
							if (dev_CO.Description != config_kObj.Description)
							{
								dev_CO.Description = config_kObj.Description;
							}
							if (dev_CO.Name != config_kObj.Name)
							{
								dev_CO.Name = config_kObj.Name;
							}
							if (dev_CO.ReadEnabled != config_kObj.Flags.IsReadEnabled)
							{
								dev_CO.ReadEnabled = config_kObj.Flags.IsReadEnabled;
							}
							if (dev_CO.CommunicationEnabled != config_kObj.Flags.IsCommEnabled)
							{
								dev_CO.CommunicationEnabled = config_kObj.Flags.IsCommEnabled;
							}
							if (dev_CO.TransmissionEnabled != config_kObj.Flags.IsTransmitEnabled)
							{
								dev_CO.TransmissionEnabled = config_kObj.Flags.IsTransmitEnabled;
							}
							if (dev_CO.WriteEnabled != config_kObj.Flags.IsWriteEnabled)
							{
								dev_CO.WriteEnabled = config_kObj.Flags.IsWriteEnabled;
							}
							if (dev_CO.UpdateEnabled != config_kObj.Flags.IsUpdateEnabled)
							{
								dev_CO.UpdateEnabled = config_kObj.Flags.IsUpdateEnabled;
							}
							if (dev_CO.ReadOnInitEnabled != config_kObj.Flags.IsReadOnInitEnabled)
							{
								dev_CO.ReadOnInitEnabled = config_kObj.Flags.IsReadOnInitEnabled;
							}
							// The priority texts are the ones the readers write into the sync
							// data. Any other text falls back to low.
							EtecTransmissionPriority value = EtecTransmissionPriority.prioLow;
							switch (config_kObj.Transmission.Priority)
							{
							case "low":
								value = EtecTransmissionPriority.prioLow;
								break;
							case "high":
								value = EtecTransmissionPriority.prioHigh;
								break;
							case "Alarm":
								value = EtecTransmissionPriority.prioAlarm;
								break;
							case "System":
								value = EtecTransmissionPriority.prioSystem;
								break;
							}
							if (dev_CO.TransmissionPriority != value)
							{
								dev_CO.TransmissionPriority = value;
							}
							// All associations are removed and then rebuilt from the sync data.
							// Deleting from the highest index down keeps the indices still to be
							// visited from shifting.
							int count = dev_CO.Associations.Count;
							if (count > 0)
							{
								for (int i = count; i > 0; i--)
								{
									dev_CO.Associations[i].Delete();
								}
							}
							// Each address in the sync data is matched by value against every
							// group address in the project. An address the project lacks adds
							// nothing, and a failed add is reported and skipped.
							foreach (LKGroupAddress groupAddress in config_kObj.GroupAddresses)
							{
								IEnumerator allGroupAddressEnum = m_Project.GroupAddresses.GetEnumerator();
								try
								{
									while (allGroupAddressEnum.MoveNext())
									{
										IGroupAddress grp_Addr = (IGroupAddress)allGroupAddressEnum.Current;
										if (Convert.ToInt32(grp_Addr.GroupAddress) == groupAddress.Value)
										{
											try
											{
												dev_CO.Associations.Add(grp_Addr);
											}
											catch (Exception ex)
											{
												string message = "Association could not be added: " + Convert.ToString(dev_CO.CommunicationObjectNumber) + " " + dev_CO.CommunicationObjectName + ", " + Convert.ToString(grp_Addr.GroupAddress) + " " + grp_Addr.Name + " Info: " + ex.Message;
												Log_Error(message);
												MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
											}
										}
									}
								}
								finally
								{
									IDisposable disposable = allGroupAddressEnum as IDisposable;
									if (disposable != null)
									{
										disposable.Dispose();
									}
								}
							}
						}
						else
						{
							// For objects missing from the sync data, hidden ones are left alone.
							// Visible ones get back the name, description, flags and priority of
							// their CommunicationObject and are then hidden by setting their
							// visibility parameter to 0. Their associations are not changed.
							if (!dev_CO.Visible)
							{
								continue;
							}
							if (dev_CO.Name != dev_CO.CommunicationObject.Name)
							{
								dev_CO.Name = dev_CO.CommunicationObject.Name;
							}
							if (dev_CO.Description != dev_CO.CommunicationObject.Description)
							{
								dev_CO.Description = dev_CO.CommunicationObject.Description;
							}
							if (dev_CO.ReadEnabled != dev_CO.CommunicationObject.ReadEnabled)
							{
								dev_CO.ReadEnabled = dev_CO.CommunicationObject.ReadEnabled;
							}
							if (dev_CO.CommunicationEnabled != dev_CO.CommunicationObject.CommunicationEnabled)
							{
								dev_CO.CommunicationEnabled = dev_CO.CommunicationObject.CommunicationEnabled;
							}
							if (dev_CO.TransmissionEnabled != dev_CO.CommunicationObject.TransmissionEnabled)
							{
								dev_CO.TransmissionEnabled = dev_CO.CommunicationObject.TransmissionEnabled;
							}
							if (dev_CO.WriteEnabled != dev_CO.CommunicationObject.WriteEnabled)
							{
								dev_CO.WriteEnabled = dev_CO.CommunicationObject.WriteEnabled;
							}
							if (dev_CO.UpdateEnabled != dev_CO.CommunicationObject.UpdateEnabled)
							{
								dev_CO.UpdateEnabled = dev_CO.CommunicationObject.UpdateEnabled;
							}
							if (dev_CO.TransmissionPriority != dev_CO.CommunicationObject.TransmissionPriority)
							{
								dev_CO.TransmissionPriority = dev_CO.CommunicationObject.TransmissionPriority;
							}
							IUIParameter param_Obj = dev_CO.CommunicationObject.ParentParameter;
							string param_Path = param_Obj.get_Path(appPrgUiParms);
							IDeviceParameter objVisibility = GetDeviceParameterFromPath(param_Path, devPrgProps);
							try
							{
								if (Convert.ToInt32(objVisibility.Value) != 0)
								{
									objVisibility.Value = 0;
								}
							}
							catch (Exception ex)
							{
								string message = "Object-Visibility could not be set to invisible: " + Convert.ToString(dev_CO.CommunicationObjectNumber) + " " + dev_CO.CommunicationObjectName + " Info: " + ex.Message;
								Log_Error(message);
								MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
						}
					}
				}
				finally
				{
					IDisposable disposable = commObjectEnum as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				string message = "Error while Updating ETS Database: " + ex.Message;
				Log_Error(message);
				MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				result = false;
			}
			Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}
	}
}
