/*
 * Shows a synchronization dialog with three side-by-side tree views, each filled from a SyncData
 * object, and drives a step-by-step sync through the owning FormLkUiPluginDialog. The owner calls
 * FillTreeViewETS, FillTreeViewTool and FillTreeViewPlugin, and all three route to FillTreeView.
 * FillTreeView builds the same tree shape for each view, chooses how to print group addresses from
 * the data's group-address style, and paints conflicting entries red. The buttons unlock in
 * sequence: Shown enables only Start; a conflict-free start enables Merge, while a start with
 * conflicts enables Save conflicts instead; Merge then enables Apply. The sync, merge, apply,
 * conflict saving and logging are all done by the owner through m_parent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNOVIO.CTxPlugin1
{
	/// <summary>
	/// Dialog form that holds no sync data in fields of its own; it renders what it is handed and
	/// forwards button actions to the owner.
	/// </summary>
	public class FormSync : Form
	{
		/// <summary>
		/// Owning dialog, set once in the constructor. Every method here uses it for Log_Info or
		/// Log_Error, and the button handlers call its doStartSync, doMerge, doApply and
		/// SaveConflicts.
		/// </summary>
		private FormLkUiPluginDialog m_parent;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panelButtons;

		private Button buttonMerge;

		private Button buttonStartSync;

		private StatusStrip statusStrip1;

		private ToolStripProgressBar ProgressBar1;

		private Button buttonApply;

		private Button buttonCancel;

		private Button buttonOk;

		private Label labelETS;

		private Label labelTool;

		private Label labelPlugin;

		private TreeView treeViewETS;

		private TreeView treeViewTool;

		private TreeView treeViewPlugin;

		/// <summary>
		/// Images shared by all three tree views. FillTreeView and readProjectParts pick icons by
		/// index; the key names are set in InitializeComponent (6 group address, 7 main group, 8
		/// middle group, 10 and 11 objects).
		/// </summary>
		private ImageList imageListTreeView;

		private FlowLayoutPanel flowLayoutPanelBtnCancelOK;

		private FlowLayoutPanel flowLayoutPanelBtnSync;

		private Button buttonSaveConflicts;

		/// <summary>
		/// Container that owns the image list; it is disposed in Dispose.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The passed form must be a FormLkUiPluginDialog, or the cast throws InvalidCastException.
		/// A null parent is stored as-is, and the first logging call then throws a
		/// NullReferenceException.
		/// </summary>
		public FormSync(Form _parent)
		{
			InitializeComponent();
			m_parent = (FormLkUiPluginDialog)_parent;
		}

		/// <summary>
		/// Replaces the designer placeholder texts with localized strings. buttonCancel keeps its
		/// placeholder text because it is created with Visible set to false.
		/// </summary>
		public void LocalizeControls()
		{
			// Every method here logs a Start line and an Ende line. new StackFrame().GetMethod()
			// resolves to the method that creates the frame, so each log line carries the current
			// method name.
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			buttonOk.Text = LkUiStrings.sTextButtonOk_Val;
			buttonStartSync.Text = LkUiStrings.sTextButtonStartSync_Val;
			buttonMerge.Text = LkUiStrings.sTextButtonMerge_Val;
			buttonApply.Text = LkUiStrings.sTextButtonApply_Val;
			buttonSaveConflicts.Text = LkUiStrings.sTextButtonSaveConflicts_Val;
			labelETS.Text = LkUiStrings.sTextLabelETS_Val;
			labelTool.Text = LkUiStrings.sTextLabelTool_Val;
			labelPlugin.Text = LkUiStrings.sTextLabelPlugin_Val;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Empties all three trees at once, whereas FillTreeView clears only the one tree it fills.
		/// </summary>
		public void ClearTreeViews()
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			if (treeViewPlugin.Nodes.Count > 0)
			{
				treeViewPlugin.Nodes.Clear();
			}
			if (treeViewETS.Nodes.Count > 0)
			{
				treeViewETS.Nodes.Clear();
			}
			if (treeViewTool.Nodes.Count > 0)
			{
				treeViewTool.Nodes.Clear();
			}
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// The three public fill methods differ only in the target tree; all layout rules live in
		/// FillTreeView.
		/// </summary>
		public void FillTreeViewPlugin(SyncData _syncData)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			FillTreeView(treeViewPlugin, _syncData);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		public void FillTreeViewETS(SyncData _syncData)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			FillTreeView(treeViewETS, _syncData);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		public void FillTreeViewTool(SyncData _syncData)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			FillTreeView(treeViewTool, _syncData);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Rebuilds one tree from syncData. The root is named after m_parent.m_AppPrg.Name and has
		/// child categories for device objects, group addresses and project group addresses, plus
		/// project parts when enabled. The group-address style decides the address text: 2565 is
		/// shown as 1/2/5 for three levels, 1/517 for two levels, and 2565 for the free style.
		/// </summary>
		private void FillTreeView(TreeView treeView, SyncData syncData)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			bool showProjectParts = false;
			// BeginUpdate, paired with the EndUpdate at the end, suppresses redraws while many
			// nodes are added. Earlier content is cleared, so a repeated call replaces the tree
			// rather than appending to it.
			treeView.BeginUpdate();
			if (treeView.Nodes.Count > 0)
			{
				treeView.Nodes.Clear();
			}
			TreeNode rootNode = new TreeNode(m_parent.m_AppPrg.Name, 4, 4);
			treeView.Nodes.Add(rootNode);
			TreeNode objectsNode = new TreeNode(LkUiStrings.sTextTVNodeObjekte_Val, 9, 9);
			rootNode.Nodes.Add(objectsNode);
			TreeNode groupAddressesNode = new TreeNode(LkUiStrings.sTextTVNodeGAs_Val, 7, 7);
			rootNode.Nodes.Add(groupAddressesNode);
			TreeNode projectGroupAddressesNode = new TreeNode(LkUiStrings.sTextTVNodeProjectGAs_Val, 7, 7);
			rootNode.Nodes.Add(projectGroupAddressesNode);
			// The project-parts category exists only when showProjectParts is true;
			// readProjectParts fills it after the switch.
			TreeNode projectPartsNode = null;
			if (showProjectParts)
			{
				projectPartsNode = new TreeNode(LkUiStrings.sTextTVNodeProjectParts_Val, 1, 1);
				rootNode.Nodes.Add(projectPartsNode);
			}
			int mainGroup = 0;
			int middleGroup = 0;
			string addressText = "";
			string nodeText = "";
			// groupstyle is stored as a number and cast to the enum. Values outside the named
			// cases reach default, which reports the error and leaves the categories empty.
			switch ((LkTEnumGroupAddressStyle)syncData.BN.Data.groupstyle)
			{
			case LkTEnumGroupAddressStyle.gasThreeLevel:
				mainGroup = 0;
				middleGroup = 0;
				addressText = "";
				nodeText = "";
				// Each device object becomes a node listing its group addresses. An object with
				// addresses gets icon 10 and one without gets icon 11; conflicting objects or
				// addresses are painted red.
				foreach (LKKNXObject knxObject in syncData.BN.Data.DeviceObjects)
				{
					int imageIndex = 0;
					if (knxObject.GroupAddresses.Count > 0)
					{
						imageIndex = 10;
					}
					else
					{
						imageIndex = 11;
					}
					nodeText = Convert.ToString(knxObject.Number) + ":" + knxObject.Name + " " + knxObject.FunctionText;
					TreeNode objectNode = new TreeNode(nodeText, imageIndex, imageIndex);
					if (knxObject.GroupAddresses.Count > 0)
					{
						foreach (LKGroupAddress groupAddress in knxObject.GroupAddresses)
						{
							addressText = getGroupAddressString3St(groupAddress.Value);
							nodeText = addressText + " : " + groupAddress.Name;
							TreeNode addressNode = new TreeNode(nodeText, 6, 6);
							if (groupAddress.fConflict)
							{
								addressNode.BackColor = Color.Red;
							}
							objectNode.Nodes.Add(addressNode);
						}
					}
					if (knxObject.fConflict)
					{
						objectNode.BackColor = Color.Red;
					}
					objectsNode.Nodes.Add(objectNode);
				}
				// Main ranges contain middle ranges. The main number shown is taken from
				// RangeStart, so a main range starting at 2048 is labelled 1.
				foreach (LKRange mainRange in syncData.BN.Data.GroupAddressList.Ranges)
				{
					mainGroup = getMainGroup(mainRange.RangeStart);
					addressText = Convert.ToString(mainGroup);
					nodeText = addressText + " : " + mainRange.Name;
					TreeNode mainRangeNode = new TreeNode(nodeText, 7, 7);
					groupAddressesNode.Nodes.Add(mainRangeNode);
					foreach (LKRange middleRange in mainRange.Ranges)
					{
						mainGroup = getMainGroup(middleRange.RangeStart);
						middleGroup = getMiddleGroup(middleRange.RangeStart);
						addressText = Convert.ToString(mainGroup) + "/" + Convert.ToString(middleGroup);
						nodeText = addressText + " : " + middleRange.Name;
						TreeNode middleRangeNode = new TreeNode(nodeText, 8, 8);
						mainRangeNode.Nodes.Add(middleRangeNode);
						// Every subgroup is tested against every middle range with an inclusive
						// RangeStart..RangeEnd check. A subgroup that falls in no middle range is
						// not shown in this section, and one inside overlapping ranges appears
						// under each of them.
						foreach (LKSubGroup subGroup in syncData.BN.Data.GroupAddressList.SubGroups)
						{
							if (subGroup.GroupAddress.Value >= middleRange.RangeStart && subGroup.GroupAddress.Value <= middleRange.RangeEnd)
							{
								addressText = getGroupAddressString3St(subGroup.GroupAddress.Value);
								nodeText = addressText + " : " + subGroup.GroupAddress.Name + " : " + subGroup.Transport.Type;
								TreeNode subGroupNode = new TreeNode(nodeText, 6, 6);
								if (subGroup.GroupAddress.fConflict)
								{
									subGroupNode.BackColor = Color.Red;
								}
								middleRangeNode.Nodes.Add(subGroupNode);
							}
						}
					}
				}
				// Project associations list each project group address with the objects linked to
				// it; these nodes are never painted red here.
				foreach (ProjectGroupAddress projectAddress in syncData.BN.Data.ProjectAssociationList)
				{
					addressText = getGroupAddressString3St(projectAddress.Value);
					string projectNodeText = addressText + " : " + projectAddress.Name;
					TreeNode projectNode = new TreeNode(projectNodeText, 6, 6);
					projectGroupAddressesNode.Nodes.Add(projectNode);
					foreach (LKKNXObject projectObject in projectAddress.KnxObjects)
					{
						nodeText = Convert.ToString(projectObject.Number) + ":" + projectObject.Name + " " + projectObject.FunctionText;
						TreeNode projectObjectNode = new TreeNode(nodeText, 10, 10);
						projectNode.Nodes.Add(projectObjectNode);
					}
				}
				break;
			// The two-level style has no middle ranges. Subgroups are matched directly against
			// each main range, and the second number covers the low 11 bits.
			case LkTEnumGroupAddressStyle.gasTwoLevel:
				mainGroup = 0;
				addressText = "";
				nodeText = "";
				foreach (LKKNXObject knxObject in syncData.BN.Data.DeviceObjects)
				{
					int imageIndex = 0;
					if (knxObject.GroupAddresses.Count > 0)
					{
						imageIndex = 10;
					}
					else
					{
						imageIndex = 11;
					}
					nodeText = Convert.ToString(knxObject.Number) + ":" + knxObject.Name + " " + knxObject.FunctionText;
					TreeNode objectNode = new TreeNode(nodeText, imageIndex, imageIndex);
					if (knxObject.GroupAddresses.Count > 0)
					{
						foreach (LKGroupAddress groupAddress in knxObject.GroupAddresses)
						{
							addressText = getGroupAddressString2St(groupAddress.Value);
							nodeText = addressText + " : " + groupAddress.Name;
							TreeNode addressNode = new TreeNode(nodeText, 6, 6);
							if (groupAddress.fConflict)
							{
								addressNode.BackColor = Color.Red;
							}
							objectNode.Nodes.Add(addressNode);
						}
					}
					if (knxObject.fConflict)
					{
						objectNode.BackColor = Color.Red;
					}
					objectsNode.Nodes.Add(objectNode);
				}
				foreach (LKRange mainRange in syncData.BN.Data.GroupAddressList.Ranges)
				{
					mainGroup = getMainGroup(mainRange.RangeStart);
					addressText = Convert.ToString(mainGroup);
					nodeText = addressText + " : " + mainRange.Name;
					TreeNode mainRangeNode = new TreeNode(nodeText, 7, 7);
					groupAddressesNode.Nodes.Add(mainRangeNode);
					foreach (LKSubGroup subGroup in syncData.BN.Data.GroupAddressList.SubGroups)
					{
						if (subGroup.GroupAddress.Value >= mainRange.RangeStart && subGroup.GroupAddress.Value <= mainRange.RangeEnd)
						{
							addressText = getGroupAddressString2St(subGroup.GroupAddress.Value);
							nodeText = addressText + " : " + subGroup.GroupAddress.Name + " : " + subGroup.Transport.Type;
							TreeNode subGroupNode = new TreeNode(nodeText, 6, 6);
							if (subGroup.GroupAddress.fConflict)
							{
								subGroupNode.BackColor = Color.Red;
							}
							mainRangeNode.Nodes.Add(subGroupNode);
						}
					}
				}
				foreach (ProjectGroupAddress projectAddress in syncData.BN.Data.ProjectAssociationList)
				{
					addressText = getGroupAddressString2St(projectAddress.Value);
					string projectNodeText = addressText + " : " + projectAddress.Name;
					TreeNode projectNode = new TreeNode(projectNodeText, 6, 6);
					projectGroupAddressesNode.Nodes.Add(projectNode);
					foreach (LKKNXObject projectObject in projectAddress.KnxObjects)
					{
						nodeText = Convert.ToString(projectObject.Number) + ":" + projectObject.Name + " " + projectObject.FunctionText;
						TreeNode projectObjectNode = new TreeNode(nodeText, 10, 10);
						projectNode.Nodes.Add(projectObjectNode);
					}
				}
				break;
			// The free style shows range names only and prints addresses as plain decimal numbers.
			// Its subgroup text uses ': ' and a single space instead of the ' : ' separators used
			// by the other styles.
			case LkTEnumGroupAddressStyle.gasFree:
				foreach (LKKNXObject knxObject in syncData.BN.Data.DeviceObjects)
				{
					int imageIndex = 0;
					if (knxObject.GroupAddresses.Count > 0)
					{
						imageIndex = 10;
					}
					else
					{
						imageIndex = 11;
					}
					nodeText = Convert.ToString(knxObject.Number) + ":" + knxObject.Name + " " + knxObject.FunctionText;
					TreeNode objectNode = new TreeNode(nodeText, imageIndex, imageIndex);
					if (knxObject.GroupAddresses.Count > 0)
					{
						foreach (LKGroupAddress groupAddress in knxObject.GroupAddresses)
						{
							addressText = getGroupAddressStringFree(groupAddress.Value);
							nodeText = addressText + " : " + groupAddress.Name;
							TreeNode addressNode = new TreeNode(nodeText, 6, 6);
							if (groupAddress.fConflict)
							{
								addressNode.BackColor = Color.Red;
							}
							objectNode.Nodes.Add(addressNode);
						}
					}
					if (knxObject.fConflict)
					{
						objectNode.BackColor = Color.Red;
					}
					objectsNode.Nodes.Add(objectNode);
				}
				foreach (LKRange mainRange in syncData.BN.Data.GroupAddressList.Ranges)
				{
					nodeText = mainRange.Name;
					TreeNode mainRangeNode = new TreeNode(nodeText, 7, 7);
					groupAddressesNode.Nodes.Add(mainRangeNode);
					foreach (LKRange middleRange in mainRange.Ranges)
					{
						nodeText = middleRange.Name;
						TreeNode middleRangeNode = new TreeNode(nodeText, 8, 8);
						mainRangeNode.Nodes.Add(middleRangeNode);
						foreach (LKSubGroup subGroup in syncData.BN.Data.GroupAddressList.SubGroups)
						{
							if (subGroup.GroupAddress.Value >= middleRange.RangeStart && subGroup.GroupAddress.Value <= middleRange.RangeEnd)
							{
								nodeText = getGroupAddressStringFree(subGroup.GroupAddress.Value) + ": " + subGroup.GroupAddress.Name + " " + subGroup.Transport.Type;
								TreeNode subGroupNode = new TreeNode(nodeText, 6, 6);
								if (subGroup.GroupAddress.fConflict)
								{
									subGroupNode.BackColor = Color.Red;
								}
								middleRangeNode.Nodes.Add(subGroupNode);
							}
						}
					}
				}
				foreach (ProjectGroupAddress projectAddress in syncData.BN.Data.ProjectAssociationList)
				{
					string projectNodeText = getGroupAddressStringFree(projectAddress.Value) + ": " + projectAddress.Name;
					TreeNode projectNode = new TreeNode(projectNodeText, 6, 6);
					projectGroupAddressesNode.Nodes.Add(projectNode);
					foreach (LKKNXObject projectObject in projectAddress.KnxObjects)
					{
						nodeText = Convert.ToString(projectObject.Number) + ":" + projectObject.Name + " " + projectObject.FunctionText;
						TreeNode projectObjectNode = new TreeNode(nodeText, 10, 10);
						projectNode.Nodes.Add(projectObjectNode);
					}
				}
				break;
			// Both error cases log through the owner and show a message box, then continue, so the
			// tree still ends up with its root and empty categories.
			case LkTEnumGroupAddressStyle.gasUnknown:
			{
				string message = "unknown Groupaddressstyle: " + LkTEnumGroupAddressStyle.gasUnknown;
				m_parent.Log_Error(message);
				MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
				break;
			}
			default:
			{
				string message = "invalid Groupaddressstyle: " + syncData.BN.Data.groupstyle;
				m_parent.Log_Error(message);
				MessageBox.Show(message, LkUiStrings.sTextSynchronisierung_Val);
				break;
			}
			}
			if (showProjectParts && projectPartsNode != null)
			{
				readProjectParts(syncData.BN.Data.ProjectPart, projectPartsNode);
			}
			// A depth of 1000 expands every node down to depth 999, which in practice opens the
			// whole tree.
			expandTreeNode(rootNode, 1000);
			treeView.EndUpdate();
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Copies the project-part hierarchy under tn depth-first. Each child gets an icon from its
		/// PartType string (Building 1, BuildingPart 2, Room 15, Cabinet 3, Function 5, anything
		/// else 0) and is then recursed into. Recursion ends at parts with no children.
		/// </summary>
		private void readProjectParts(LKProjectPart lkPp, TreeNode tn)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			int imageIndex = 0;
			foreach (LKProjectPart projectPart in lkPp.ProjectParts)
			{
				switch (projectPart.PartType)
				{
				case "Building":
					imageIndex = 1;
					break;
				case "BuildingPart":
					imageIndex = 2;
					break;
				case "Room":
					imageIndex = 15;
					break;
				case "Cabinet":
					imageIndex = 3;
					break;
				case "Function":
					imageIndex = 5;
					break;
				case "Floor":
					imageIndex = 0;
					break;
				case "Stairway":
					imageIndex = 0;
					break;
				case "Corridor":
					imageIndex = 0;
					break;
				case "DistributionBoard":
					imageIndex = 0;
					break;
				default:
					imageIndex = 0;
					break;
				}
				TreeNode partNode = new TreeNode(projectPart.PartType + " " + projectPart.Name, imageIndex, imageIndex);
				tn.Nodes.Add(partNode);
				readProjectParts(projectPart, partNode);
			}
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Expands tn and recurses into its children with nLevel reduced by one. Traced from 2: tn
		/// expands and the level becomes 1; the children expand and the level becomes 0; the
		/// grandchildren are left as they are.
		/// </summary>
		private void expandTreeNode(TreeNode tn, int nLevel)
		{
			tn.Expand();
			nLevel--;
			if (nLevel > 0)
			{
				foreach (TreeNode node in tn.Nodes)
				{
					expandTreeNode(node, nLevel);
				}
			}
		}

		/// <summary>
		/// First sync step. It disables itself, shows a wait cursor while the owner's doStartSync
		/// runs, and treats the result as "conflicts found". Without conflicts, Merge is unlocked.
		/// With conflicts, the user is warned and only Save conflicts is unlocked, so Merge stays
		/// disabled.
		/// </summary>
		private void buttonStartSync_Click(object sender, EventArgs e)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			buttonStartSync.Enabled = false;
			// The previous cursor is saved here and restored after the owner call returns.
			Cursor cursor = Cursor;
			Cursor = Cursors.WaitCursor;
			bool hasConflicts = m_parent.doStartSync(sender, e);
			if (!hasConflicts)
			{
				buttonMerge.Enabled = true;
			}
			else
			{
				MessageBox.Show(LkUiStrings.sTextMsgSyncKonflikte_Val, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				buttonSaveConflicts.Enabled = true;
			}
			Cursor = cursor;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Second step, reachable only after a conflict-free start. It runs the owner's doMerge and
		/// then unlocks Apply; Merge disables itself first.
		/// </summary>
		private void buttonMerge_Click(object sender, EventArgs e)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			buttonMerge.Enabled = false;
			Cursor cursor = Cursor;
			Cursor = Cursors.WaitCursor;
			m_parent.doMerge(sender, e);
			buttonApply.Enabled = true;
			Cursor = cursor;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Last step: runs doApply and reports its boolean result. The cursor is restored before
		/// the message box, so it does not show as busy while waiting for the user.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			buttonApply.Enabled = false;
			Cursor cursor = Cursor;
			Cursor = Cursors.WaitCursor;
			bool success = m_parent.doApply(sender, e);
			Cursor = cursor;
			if (success)
			{
				MessageBox.Show(LkUiStrings.sTextMsgSyncDatenuebernahme_Val, LkUiStrings.sTextSynchronisierung_Val);
			}
			else
			{
				MessageBox.Show(LkUiStrings.sTextMsgSyncDatenuebernahmeFehler_Val, LkUiStrings.sTextSynchronisierung_Val, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Takes bits 11 to 14 of the low 16 bits, giving 0 to 15. For 0x0A05 (2565), the mask
		/// leaves 0x0800, which shifts down to 1.
		/// </summary>
		private int getMainGroup(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			ushort address = (ushort)_addr;
			int result = (address & 0x7800) >> 11;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Takes bits 8 to 10, giving 0 to 7. For 0x0A05, the mask leaves 0x0200, which shifts down
		/// to 2.
		/// </summary>
		private int getMiddleGroup(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			ushort address = (ushort)_addr;
			int result = (address & 0x700) >> 8;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Takes the low byte, giving 0 to 255; 0x0A05 gives 5.
		/// </summary>
		private int getSubGroup(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			ushort address = (ushort)_addr;
			int result = address & 0xFF;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Takes the low 11 bits, giving 0 to 2047, used as the second part of two-level addresses;
		/// 0x0A05 gives 0x205, which is 517.
		/// </summary>
		private int getSubGroup2St(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			ushort address = (ushort)_addr;
			int result = address & 0x7FF;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Formats main/middle/sub, so 2565 becomes 1/2/5. Bit 15 and all bits above the low 16 are
		/// dropped by the ushort casts in the helpers.
		/// </summary>
		private string getGroupAddressString3St(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			string result = "";
			int mainGroup = getMainGroup(_addr);
			int middleGroup = getMiddleGroup(_addr);
			int subGroup = getSubGroup(_addr);
			result = Convert.ToString(mainGroup) + "/" + Convert.ToString(middleGroup) + "/" + Convert.ToString(subGroup);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// Formats main/sub for the two-level style, so 2565 becomes 1/517.
		/// </summary>
		private string getGroupAddressString2St(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			string result = "";
			int mainGroup = getMainGroup(_addr);
			int subGroup2St = getSubGroup2St(_addr);
			result = Convert.ToString(mainGroup) + "/" + Convert.ToString(subGroup2St);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// The free style prints the raw number in decimal with no masking, so negative or large
		/// values appear unchanged.
		/// </summary>
		private string getGroupAddressStringFree(int _addr)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			string result = "";
			result = Convert.ToString(_addr);
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
			return result;
		}

		/// <summary>
		/// When the form is first displayed, only Start is enabled; Merge, Apply and Save conflicts
		/// wait for the later steps.
		/// </summary>
		private void FormSync_Shown(object sender, EventArgs e)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			buttonStartSync.Enabled = true;
			buttonMerge.Enabled = false;
			buttonApply.Enabled = false;
			buttonSaveConflicts.Enabled = false;
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Enabled only after a start that reported conflicts. The owner does the saving, and this
		/// handler leaves the button enabled, so it can be clicked again.
		/// </summary>
		private void buttonSaveConflicts_Click(object sender, EventArgs e)
		{
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Start");
			m_parent.SaveConflicts();
			m_parent.Log_Info("Function " + new StackFrame().GetMethod().Name + "(...) Ende");
		}

		/// <summary>
		/// Disposes the container that holds imageListTreeView before the base form disposes its
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: a table with a 20-pixel label row, a filling row for the tree views,
		/// and an 87-pixel row for the buttons panel, which spans three columns. The form has no
		/// control box; buttonOk returns DialogResult.OK, and Cancel is created hidden. The Start,
		/// Merge, Apply and Save conflicts buttons start disabled, and their click handlers and the
		/// Shown handler are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormSync));
			tableLayoutPanel1 = new TableLayoutPanel();
			panelButtons = new Panel();
			flowLayoutPanelBtnCancelOK = new FlowLayoutPanel();
			buttonCancel = new Button();
			buttonOk = new Button();
			flowLayoutPanelBtnSync = new FlowLayoutPanel();
			buttonStartSync = new Button();
			buttonMerge = new Button();
			buttonApply = new Button();
			statusStrip1 = new StatusStrip();
			ProgressBar1 = new ToolStripProgressBar();
			labelETS = new Label();
			labelTool = new Label();
			labelPlugin = new Label();
			treeViewETS = new TreeView();
			imageListTreeView = new ImageList(components);
			treeViewTool = new TreeView();
			treeViewPlugin = new TreeView();
			buttonSaveConflicts = new Button();
			tableLayoutPanel1.SuspendLayout();
			panelButtons.SuspendLayout();
			flowLayoutPanelBtnCancelOK.SuspendLayout();
			flowLayoutPanelBtnSync.SuspendLayout();
			statusStrip1.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.34f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.Controls.Add(panelButtons, 0, 2);
			tableLayoutPanel1.Controls.Add(labelETS, 0, 0);
			tableLayoutPanel1.Controls.Add(labelTool, 1, 0);
			tableLayoutPanel1.Controls.Add(labelPlugin, 1, 0);
			tableLayoutPanel1.Controls.Add(treeViewETS, 0, 1);
			tableLayoutPanel1.Controls.Add(treeViewTool, 1, 1);
			tableLayoutPanel1.Controls.Add(treeViewPlugin, 1, 1);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 87f));
			tableLayoutPanel1.Size = new Size(965, 488);
			tableLayoutPanel1.TabIndex = 1;
			tableLayoutPanel1.SetColumnSpan(panelButtons, 3);
			panelButtons.Controls.Add(flowLayoutPanelBtnCancelOK);
			panelButtons.Controls.Add(flowLayoutPanelBtnSync);
			panelButtons.Controls.Add(statusStrip1);
			panelButtons.Dock = DockStyle.Fill;
			panelButtons.Location = new Point(3, 404);
			panelButtons.Name = "panelButtons";
			panelButtons.Size = new Size(959, 81);
			panelButtons.TabIndex = 0;
			flowLayoutPanelBtnCancelOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			flowLayoutPanelBtnCancelOK.AutoSize = true;
			flowLayoutPanelBtnCancelOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanelBtnCancelOK.Controls.Add(buttonCancel);
			flowLayoutPanelBtnCancelOK.Controls.Add(buttonOk);
			flowLayoutPanelBtnCancelOK.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanelBtnCancelOK.Location = new Point(748, 18);
			flowLayoutPanelBtnCancelOK.Name = "flowLayoutPanelBtnCancelOK";
			flowLayoutPanelBtnCancelOK.Size = new Size(202, 29);
			flowLayoutPanelBtnCancelOK.TabIndex = 10;
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonCancel.AutoSize = true;
			buttonCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(104, 3);
			buttonCancel.MinimumSize = new Size(95, 23);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(95, 23);
			buttonCancel.TabIndex = 1;
			buttonCancel.Text = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Visible = false;
			buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonOk.AutoSize = true;
			buttonOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(3, 3);
			buttonOk.MinimumSize = new Size(95, 23);
			buttonOk.Name = "buttonOk";
			buttonOk.Size = new Size(95, 23);
			buttonOk.TabIndex = 0;
			buttonOk.Text = "buttonOk";
			buttonOk.UseVisualStyleBackColor = true;
			flowLayoutPanelBtnSync.AutoSize = true;
			flowLayoutPanelBtnSync.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanelBtnSync.Controls.Add(buttonStartSync);
			flowLayoutPanelBtnSync.Controls.Add(buttonMerge);
			flowLayoutPanelBtnSync.Controls.Add(buttonApply);
			flowLayoutPanelBtnSync.Controls.Add(buttonSaveConflicts);
			flowLayoutPanelBtnSync.Location = new Point(8, 18);
			flowLayoutPanelBtnSync.Name = "flowLayoutPanelBtnSync";
			flowLayoutPanelBtnSync.Size = new Size(421, 29);
			flowLayoutPanelBtnSync.TabIndex = 9;
			buttonStartSync.AutoSize = true;
			buttonStartSync.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonStartSync.Enabled = false;
			buttonStartSync.Location = new Point(3, 3);
			buttonStartSync.MinimumSize = new Size(95, 23);
			buttonStartSync.Name = "buttonStartSync";
			buttonStartSync.Size = new Size(95, 23);
			buttonStartSync.TabIndex = 7;
			buttonStartSync.Text = "buttonStartSync";
			buttonStartSync.UseVisualStyleBackColor = true;
			buttonStartSync.Click += buttonStartSync_Click;
			buttonMerge.AutoSize = true;
			buttonMerge.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonMerge.Enabled = false;
			buttonMerge.Location = new Point(104, 3);
			buttonMerge.MinimumSize = new Size(95, 23);
			buttonMerge.Name = "buttonMerge";
			buttonMerge.Size = new Size(95, 23);
			buttonMerge.TabIndex = 8;
			buttonMerge.Text = "buttonMerge";
			buttonMerge.UseVisualStyleBackColor = true;
			buttonMerge.Click += buttonMerge_Click;
			buttonApply.AutoSize = true;
			buttonApply.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonApply.Enabled = false;
			buttonApply.Location = new Point(205, 3);
			buttonApply.MinimumSize = new Size(95, 23);
			buttonApply.Name = "buttonApply";
			buttonApply.Size = new Size(95, 23);
			buttonApply.TabIndex = 3;
			buttonApply.Text = "buttonApply";
			buttonApply.UseVisualStyleBackColor = true;
			buttonApply.Click += buttonApply_Click;
			statusStrip1.Items.AddRange(new ToolStripItem[1]
			{
				ProgressBar1
			});
			statusStrip1.Location = new Point(0, 59);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new Size(959, 22);
			statusStrip1.SizingGrip = false;
			statusStrip1.TabIndex = 6;
			statusStrip1.Text = "statusStrip1";
			ProgressBar1.Name = "ProgressBar1";
			ProgressBar1.Size = new Size(200, 16);
			ProgressBar1.Step = 5;
			ProgressBar1.Style = ProgressBarStyle.Continuous;
			labelETS.Dock = DockStyle.Fill;
			labelETS.Location = new Point(1, 1);
			labelETS.Margin = new Padding(1);
			labelETS.Name = "labelETS";
			labelETS.Size = new Size(319, 18);
			labelETS.TabIndex = 2;
			labelETS.Text = "labelETS";
			labelETS.TextAlign = ContentAlignment.MiddleCenter;
			labelTool.Dock = DockStyle.Fill;
			labelTool.Location = new Point(322, 1);
			labelTool.Margin = new Padding(1);
			labelTool.Name = "labelTool";
			labelTool.Size = new Size(319, 18);
			labelTool.TabIndex = 3;
			labelTool.Text = "labelTool";
			labelTool.TextAlign = ContentAlignment.MiddleCenter;
			labelPlugin.Dock = DockStyle.Fill;
			labelPlugin.Location = new Point(643, 1);
			labelPlugin.Margin = new Padding(1);
			labelPlugin.Name = "labelPlugin";
			labelPlugin.Size = new Size(321, 18);
			labelPlugin.TabIndex = 4;
			labelPlugin.Text = "labelPlugin";
			labelPlugin.TextAlign = ContentAlignment.MiddleCenter;
			treeViewETS.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			treeViewETS.ImageIndex = 0;
			treeViewETS.ImageList = imageListTreeView;
			treeViewETS.Location = new Point(3, 23);
			treeViewETS.Name = "treeViewETS";
			treeViewETS.SelectedImageIndex = 0;
			treeViewETS.Size = new Size(315, 375);
			treeViewETS.TabIndex = 6;
			imageListTreeView.ImageStream = (ImageListStreamer)componentResourceManager.GetObject("imageListTreeView.ImageStream");
			imageListTreeView.TransparentColor = Color.Transparent;
			imageListTreeView.Images.SetKeyName(0, "0_Icon.png");
			imageListTreeView.Images.SetKeyName(1, "building.png");
			imageListTreeView.Images.SetKeyName(2, "buildingpart.png");
			imageListTreeView.Images.SetKeyName(3, "Cabinet.png");
			imageListTreeView.Images.SetKeyName(4, "Device.png");
			imageListTreeView.Images.SetKeyName(5, "Function.png");
			imageListTreeView.Images.SetKeyName(6, "Gruppenadresse.png");
			imageListTreeView.Images.SetKeyName(7, "Hauptgruppe.png");
			imageListTreeView.Images.SetKeyName(8, "Mittelgruppe.png");
			imageListTreeView.Images.SetKeyName(9, "Objekt.png");
			imageListTreeView.Images.SetKeyName(10, "Objekt_Senden_Empfangen.png");
			imageListTreeView.Images.SetKeyName(11, "Objekt_Senden_Empfangen_Markiert.png");
			imageListTreeView.Images.SetKeyName(12, "ObjektAbfrage.png");
			imageListTreeView.Images.SetKeyName(13, "ObjektHinzu.png");
			imageListTreeView.Images.SetKeyName(14, "ObjektLoeschen.png");
			imageListTreeView.Images.SetKeyName(15, "Room.png");
			treeViewTool.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			treeViewTool.ImageIndex = 0;
			treeViewTool.ImageList = imageListTreeView;
			treeViewTool.Location = new Point(324, 23);
			treeViewTool.Name = "treeViewTool";
			treeViewTool.SelectedImageIndex = 0;
			treeViewTool.Size = new Size(315, 375);
			treeViewTool.TabIndex = 7;
			treeViewPlugin.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			treeViewPlugin.ImageIndex = 0;
			treeViewPlugin.ImageList = imageListTreeView;
			treeViewPlugin.Location = new Point(645, 23);
			treeViewPlugin.Name = "treeViewPlugin";
			treeViewPlugin.SelectedImageIndex = 0;
			treeViewPlugin.Size = new Size(317, 375);
			treeViewPlugin.TabIndex = 8;
			buttonSaveConflicts.AutoSize = true;
			buttonSaveConflicts.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonSaveConflicts.Enabled = false;
			buttonSaveConflicts.Location = new Point(306, 3);
			buttonSaveConflicts.MinimumSize = new Size(95, 23);
			buttonSaveConflicts.Name = "buttonSaveConflicts";
			buttonSaveConflicts.Size = new Size(112, 23);
			buttonSaveConflicts.TabIndex = 9;
			buttonSaveConflicts.Text = "buttonSaveConflicts";
			buttonSaveConflicts.UseVisualStyleBackColor = true;
			buttonSaveConflicts.Click += buttonSaveConflicts_Click;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(965, 488);
			ControlBox = false;
			Controls.Add(tableLayoutPanel1);
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			MinimumSize = new Size(600, 500);
			Name = "FormSync";
			StartPosition = FormStartPosition.CenterParent;
			Shown += FormSync_Shown;
			tableLayoutPanel1.ResumeLayout(false);
			panelButtons.ResumeLayout(false);
			panelButtons.PerformLayout();
			flowLayoutPanelBtnCancelOK.ResumeLayout(false);
			flowLayoutPanelBtnCancelOK.PerformLayout();
			flowLayoutPanelBtnSync.ResumeLayout(false);
			flowLayoutPanelBtnSync.PerformLayout();
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
