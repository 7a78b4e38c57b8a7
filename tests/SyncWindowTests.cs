using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ExampleHost;
using Xunit;
using ZALNOVIO.CTxPlugin1;

namespace CTxPlugin1.Tests
{
	/// <summary>The sync window's buttons, against the configuration tool's replacement.</summary>
	public class SyncWindowTests
	{
		/// <summary>
		/// The example sync file differs from the ETS side in the transport type of address value
		/// 2, 1 Byte against 4 bit, and the first pair makes the two equal. Further replacements
		/// are appended as pairs, old text then new.
		/// </summary>
		static string WithoutConflict(params string[] more)
		{
			List<string> replacements = new List<string> { "Value=\"2\" /><Transport Type=\"1 Byte\" />", "Value=\"2\" /><Transport Type=\"4 bit\" />" };
			replacements.AddRange(more);
			return ToolTests.Edited("tool-sync.xml", replacements.ToArray());
		}

		/// <summary>
		/// A step that clicks a sync-window button once ready holds; without a condition it clicks
		/// at the first chance.
		/// </summary>
		static Func<Form, bool> Click(string button, Func<FormSync, bool> ready = null)
		{
			return Ui.On<FormSync>(ready ?? (s => true), s => Ui.Click(s, button));
		}

		static bool Enabled(FormSync s, string button)
		{
			return Ui.Field<Button>(s, button).Enabled;
		}

		/// <summary>
		/// Back colour of the first node in pre-order over the whole tree whose text matches; if no
		/// node matches it throws ArgumentException carrying the text.
		/// </summary>
		static Color Colour(FormSync s, string tree, string text)
		{
			foreach (TreeNode n in All(Ui.Field<TreeView>(s, tree).Nodes))
			{
				if (n.Text == text) return n.BackColor;
			}
			throw new ArgumentException(text);
		}

		/// <summary>
		/// Yields each node before its children, depth first.
		/// </summary>
		static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				yield return n;
				foreach (TreeNode c in All(n.Nodes)) yield return c;
			}
		}

		/// <summary>
		/// The unedited sync file conflicts on 0/0/2, so Merge stays disabled, Save conflicts is
		/// enabled and the node is red in both trees.
		/// </summary>
		[Fact]
		public void CompareShowsTheMergedResultAndMarksTheConflict()
		{
			OpenDialogTests.FirstStart();
			bool merge = true, save = false;
			Color ets = Color.Empty, tool = Color.Empty;
			List<string> result = null;
			ToolTests.Synchronize(ToolTests.SyncedDevice(), ToolTests.Start(ToolTests.Options(false), null, null, Path.GetTempFileName()),
				Click("buttonStartSync"),
				Ui.Message(text => Assert.Equal(LkUiStrings.sTextMsgSyncKonflikte_Val, text)),
				Ui.On<FormSync>(s =>
				{
					merge = Enabled(s, "buttonMerge");
					save = Enabled(s, "buttonSaveConflicts");
					ets = Colour(s, "treeViewETS", "0/0/2 : Dimmen Wohnzimmer : 4 bit");
					tool = Colour(s, "treeViewTool", "0/0/2 : Dimmen Wohnzimmer : 1 Byte");
					// The result tree already combines both sides: the tool's objects, group
					// ranges from both, and 0/0/2 with its ETS type, 4 bit.
					result = ToolTests.Nodes(Ui.Field<TreeView>(s, "treeViewPlugin").Nodes);
					Ui.Click(s, "buttonOk");
				}));
			Assert.False(merge);
			Assert.True(save);
			Assert.Equal(Color.Red, ets);
			Assert.Equal(Color.Red, tool);
			Assert.Equal(new[] { "CTx Touch Panel", "Objekte", "0:Licht schalten Schalten", "0/0/1 : Licht Wohnzimmer", "1:Licht dimmen Dimmen",
				"0/0/2 : Dimmen Wohnzimmer", "2:Temperatur Istwert", "2/0/1 : Temperatur Schlafzimmer", "Gruppenadressen", "0 : Zentral", "0/0 : Licht",
				"0/0/1 : Licht Wohnzimmer : 1 bit", "0/0/2 : Dimmen Wohnzimmer : 4 bit", "0/0/3 : Status Wohnzimmer : 1 bit", "1 : Erdgeschoss",
				"1/0 : Wohnzimmer", "1/0/1 : Temperatur Wohnzimmer : 2 Byte", "2 : Obergeschoss", "2/0 : Schlafzimmer", "2/0/1 : Temperatur Schlafzimmer : 2 Byte",
				"Projekt-Gruppenadressen", "0/0/1 : Licht Wohnzimmer", "0:Kanal A Schalten" }, result);
		}

		[Fact]
		public void TransportTypeSetOnOneSideOnlyIsNoConflict()
		{
			OpenDialogTests.FirstStart();
			bool merge = false;
			// Every 1 Byte type in the tool's file is emptied, so the type is set on the ETS side
			// only; the step waits until Start is disabled before reading Merge.
			ToolTests.Synchronize(ToolTests.SyncedDevice(),
				ToolTests.Start(ToolTests.Options(false), null, ToolTests.Edited("tool-sync.xml", "Type=\"1 Byte\"", "Type=\"\""), Path.GetTempFileName()),
				Click("buttonStartSync"),
				Ui.On<FormSync>(s => !Enabled(s, "buttonStartSync"), s => { merge = Enabled(s, "buttonMerge"); Ui.Click(s, "buttonOk"); }));
			Assert.True(merge);
		}

		/// <summary>
		/// Without the conflict, Merge gives both trees the result, and Apply becomes enabled
		/// afterwards.
		/// </summary>
		[Fact]
		public void MergeGivesBothSidesTheResult()
		{
			OpenDialogTests.FirstStart();
			List<string> ets = null, tool = null, result = null;
			bool apply = false;
			ToolTests.Synchronize(ToolTests.SyncedDevice(), ToolTests.Start(ToolTests.Options(false), null, WithoutConflict(), Path.GetTempFileName()),
				Click("buttonStartSync"),
				Click("buttonMerge", s => Enabled(s, "buttonMerge")),
				Ui.On<FormSync>(s => Enabled(s, "buttonApply"), s =>
				{
					apply = true;
					ets = ToolTests.Nodes(Ui.Field<TreeView>(s, "treeViewETS").Nodes);
					tool = ToolTests.Nodes(Ui.Field<TreeView>(s, "treeViewTool").Nodes);
					result = ToolTests.Nodes(Ui.Field<TreeView>(s, "treeViewPlugin").Nodes);
					Ui.Click(s, "buttonOk");
				}));
			Assert.True(apply);
			Assert.Contains("2/0/1 : Temperatur Schlafzimmer : 2 Byte", result);
			Assert.Equal(result, ets);
			Assert.Equal(result, tool);
		}

		[Fact]
		public void ApplySendsTheResultToTheToolAndWritesItIntoEts()
		{
			OpenDialogTests.FirstStart();
			string output = Path.GetTempFileName();
			// Adds to the tool's data a range Flur from 256 to 511 and address 257, Licht Flur,
			// with a 1 bit subgroup. In three levels of 5, 3 and 8 bits, 257 is 0/1/1: 257 >> 11 =
			// 0, (257 >> 8) & 7 = 1, 257 & 0xFF = 1. The range is middle group 0/1, and the
			// printed ETS tree shows both after Apply.
			string sync = WithoutConflict(
				"<GroupRange Name=\"Licht\" RangeStart=\"0\" RangeEnd=\"255\" />", "<GroupRange Name=\"Licht\" RangeStart=\"0\" RangeEnd=\"255\" /><GroupRange Name=\"Flur\" RangeStart=\"256\" RangeEnd=\"511\" />",
				"<LKGroupAddress Name=\"Dimmen Wohnzimmer\" Value=\"2\" />", "<LKGroupAddress Name=\"Dimmen Wohnzimmer\" Value=\"2\" /><LKGroupAddress Name=\"Licht Flur\" Value=\"257\" />",
				"<SubGroups>", "<SubGroups><SubGroup><GroupAddress Name=\"Licht Flur\" Value=\"257\" /><Transport Type=\"1 bit\" /></SubGroup>");
			EIBA.Interop.EtecDOM.DeviceClass device = ToolTests.SyncedDevice();
			ToolTests.Synchronize(device, ToolTests.Start(ToolTests.Options(false), null, sync, output),
				Click("buttonStartSync"),
				Click("buttonMerge", s => Enabled(s, "buttonMerge")),
				Click("buttonApply", s => Enabled(s, "buttonApply")),
				Ui.Message(text => Assert.Equal(LkUiStrings.sTextMsgSyncDatenuebernahme_Val, text)),
				Click("buttonOk"));

			// Apply replaces the device's 2000-01-01 stamp, and the same stamp is sent to the tool
			// in the metadata written to the output file.
			string stamp = (string)OpenDialogTests.Value(device, "ParameterNode\\SyncTimeStamp");
			Assert.NotEqual("2000-01-01 00:00:00", stamp);
			string sent = File.ReadAllText(output);
			Assert.Contains("<LkSyncBaseMetaData", sent);
			Assert.Contains("SyncTimeStamp=\"" + stamp + "\"", sent);
			Assert.Contains("<ZALNOVIO.ETT.KNXSync", sent);
			Assert.Contains("Name=\"Obergeschoss\"", sent);
			string ets = Program.Print(device);
			// Object names come from the tool's data; after Apply object 1 links 0/0/2 and 0/1/1,
			// and object 3 stays hidden.
			Assert.Contains("  0 Licht schalten | Deckenlicht | C-WT-- | low | 0/0/1 | visible", ets);
			Assert.Contains("  1 Licht dimmen | Deckenlicht | C--T-- | low | 0/0/2 0/1/1 | visible", ets);
			Assert.Contains("  2 Temperatur | Schlafzimmer | CR-T-- | Alarm | 2/0/1 | visible", ets);
			Assert.Contains("  3 Status | Licht | C-W-U- | high | 0/0/3 | hidden", ets);
			// Carriage returns are removed so the expected lines match whichever line ending Print
			// uses.
			Assert.Contains("    0/1 Flur\n      0/1/1 Licht Flur", ets.Replace("\r", ""));
			Assert.Contains("  2 Obergeschoss\n    2/0 Schlafzimmer\n      2/0/1 Temperatur Schlafzimmer", ets.Replace("\r", ""));
		}

		[Fact]
		public void SaveConflictsWritesThemInTheProjectsThreeLevelStyle()
		{
			OpenDialogTests.FirstStart();
			// A GUID-named file that does not exist yet, so the last step can wait on File.Exists
			// until the save dialog was answered.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			ToolTests.Synchronize(ToolTests.SyncedDevice(), ToolTests.Start(ToolTests.Options(false), null, null, Path.GetTempFileName()),
				Click("buttonStartSync"),
				Ui.Message(text => { }),
				Click("buttonSaveConflicts", s => Enabled(s, "buttonSaveConflicts")),
				Ui.Save(file),
				Click("buttonOk", s => File.Exists(file)));
			// After the heading text, each conflict line gives address, name, the ETS type and the
			// tool's type.
			Assert.Equal(LkUiStrings.sTextGAKonflikte_Val + "\r\n0/0/2 : Dimmen Wohnzimmer   :   ETS: 4 bit   :   Projektierungstool: 1 Byte\r\n\r\n", File.ReadAllText(file));
		}

		[Fact]
		public void SaveConflictsWritesTwoLevelAddressesForATwoLevelProject()
		{
			OpenDialogTests.FirstStart();
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			// Makes the project two-level and edits the device to the synced state, as
			// SyncedDevice does; the tool's data below is made two-level too.
			EIBA.Interop.EtecDOM.DeviceClass device = Program.Build(
				ToolTests.Edited("device.xml", "FirstInit=\"1\"", "FirstInit=\"0\"", "00000000-0000-0000-0000-000000000000", ToolTests.SyncId),
				ToolTests.Edited("project.xml", "groupstyle=\"1\"", "groupstyle=\"0\""));
			ToolTests.Synchronize(device, ToolTests.Start(ToolTests.Options(false), null, ToolTests.Edited("tool-sync.xml", "groupstyle=\"1\"", "groupstyle=\"0\""), Path.GetTempFileName()),
				Click("buttonStartSync"),
				Ui.Message(text => { }),
				Click("buttonSaveConflicts", s => Enabled(s, "buttonSaveConflicts")),
				Ui.Save(file),
				Click("buttonOk", s => File.Exists(file)));
			// In two levels with an 11-bit sub group, value 2 is 0/2: 2 >> 11 = 0, 2 & 0x7FF = 2.
			Assert.Contains("\r\n0/2 : Dimmen Wohnzimmer   :   ETS: 4 bit   :   Projektierungstool: 1 Byte\r\n", File.ReadAllText(file));
		}
	}
}
