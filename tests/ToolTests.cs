using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ConfigTool;
using EIBA.Interop.EtecDOM;
using ExampleHost;
using Xunit;
using ZALNOVIO.CTxPlugin1;

namespace CTxPlugin1.Tests
{
	/// <summary>The dialog against the configuration tool's replacement on this machine.</summary>
	public class ToolTests
	{
		/// <summary>
		/// Device id used by SyncedDevice and, where edited in, by the tool's base data, so both
		/// sides name the same device.
		/// </summary>
		internal const string SyncId = "5d1c3a6e-0000-4000-8000-00000000abcd";
		/// <summary>
		/// Next port to hand out; each Options call takes one, 43500, then 43501 and so on, so
		/// tests in one run do not share a port.
		/// </summary>
		static int s_port = 43500;

		/// <summary>Options that point discovery at this machine, on a port of its own per test.</summary>
		internal static int Options(bool debug)
		{
			int port = s_port++;
			File.WriteAllText(Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1.conf"),
				"<Option><DefaultHelpLanguageLCID id=\"1031\" /><ConnectionMode id=\"0\" /><Port id=\"" + port
				+ "\" /><Debugausgabe id=\"" + debug + "\" /><DiscoveryAddress id=\"127.0.0.1\" /></Option>");
			return port;
		}

		/// <summary>A copy of an example file with some text replaced.</summary>
		internal static string Edited(string file, params string[] replacements)
		{
			string text = File.ReadAllText(Path.Combine(Ui.Dir, file));
			// Replacements come in pairs, old text then new, each replacing every occurrence; an
			// odd count makes the last index run past the array.
			for (int i = 0; i < replacements.Length; i += 2)
			{
				text = text.Replace(replacements[i], replacements[i + 1]);
			}
			// Each call writes a new GUID-named temp file, so the example files in Ui.Dir stay
			// unchanged.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>The example device, already synced under SyncId.</summary>
		internal static DeviceClass SyncedDevice()
		{
			// FirstInit 0 makes the start keep the UniqueID, which is replaced here by SyncId,
			// instead of writing a new one.
			return Program.Build(Edited("device.xml", "FirstInit=\"1\"", "FirstInit=\"0\"", "00000000-0000-0000-0000-000000000000", SyncId),
				Path.Combine(Ui.Dir, "project.xml"));
		}

		internal static Tool Start(int port, string baseData, string syncData, string output, bool refuse = false)
		{
			// Null base or sync data falls back to the example files in Ui.Dir; refuse is passed
			// on to the tool, and RefusingToolGivesTheRejectedMessageAndNoSyncWindow expects the
			// rejection message with it.
			return new Tool(port, baseData ?? Path.Combine(Ui.Dir, "tool-base.xml"), syncData ?? Path.Combine(Ui.Dir, "tool-sync.xml"), output, refuse);
		}

		static List<string> Texts(Control table)
		{
			List<string> texts = new List<string>();
			foreach (Control c in table.Controls) texts.Add(c.Text);
			return texts;
		}

		/// <summary>
		/// True once the server list has an entry; used to wait for the search and, negated, for
		/// the list being emptied after a sync.
		/// </summary>
		internal static bool Listed(FormLkUiPluginDialog d)
		{
			return Ui.Field<ListView>(d, "listViewServers").Items.Count > 0;
		}

		[Fact]
		public void LookForToolListsTheOneWithTheDevicesIdAndItsTableComparesBothSides()
		{
			OpenDialogTests.FirstStart();
			int port = Options(false);
			// The base data is edited to carry SyncId and manufacturer 255, which the table shows
			// in hex as FF beside the ETS manufacturer name.
			Tool tool = Start(port, Edited("tool-base.xml", "00000000-0000-0000-0000-000000000000", SyncId, "KNXManufacturerID=\"250\"", "KNXManufacturerID=\"255\""), null, Path.GetTempFileName());
			string name = null, info = null;
			bool selected = false;
			List<string> table = null;
			try
			{
				Ui.Run(() => Program.Open(SyncedDevice()),
					Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
					Ui.On<FormLkUiPluginDialog>(Listed, d =>
					{
						ListViewItem item = Ui.Field<ListView>(d, "listViewServers").Items[0];
						name = item.Text;
						info = item.SubItems[1].Text;
						selected = item.Selected;
						table = Texts(Ui.Field<TableLayoutPanel>(d, "tableLayoutPanelProperties"));
						Ui.Click(d, "buttonOk");
					}));
			}
			finally
			{
				tool.Stop();
			}
			Assert.Equal("CTx Touch Panel", name);
			Assert.Equal("1.1.5 Panel Wohnzimmer", info);
			Assert.True(selected);
			// The table reads row by row: an empty corner cell and two headings, then each label
			// followed by the ETS value and the tool value.
			Assert.Equal(new[] { "", "ETS", "Projektierungstool", "Hersteller", "ZALNOVIO", "FF", "Applikationsnummer", "1234", "1234",
				"Applikationsversion", "12", "12", "Geräte ID", SyncId, SyncId }, table.GetRange(0, 15));
			// The project name row is the three cells just before the last cell.
			Assert.Equal(new[] { "ETS Projektname", "Musterhaus", "Musterhaus" }, table.GetRange(table.Count - 4, 3));
		}

		[Fact]
		public void SeveralToolsAreListedAndTheSelectedOneIsAsked()
		{
			OpenDialogTests.FirstStart();
			int port = Options(false);
			byte[] first = File.ReadAllBytes(Edited("tool-base.xml", "CTx Touch Panel", "Zweites Panel"));
			byte[] second = File.ReadAllBytes(Path.Combine(Ui.Dir, "tool-base.xml"));
			byte[] rejected = Encoding.UTF8.GetBytes(LkUiKonstanten.strAutorizeRejected);
			string asked = null;
			List<string> names = new List<string>();
			// One socket listens on the discovery port and the other on a free port, so the
			// plug-in gets answers from two endpoints.
			using (UdpClient discovered = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
			using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				// another tool answers before the one on the discovery port; the first listed is asked to sync
				new Thread(() =>
				{
					// Exceptions, such as those from the sockets being disposed at the end of the
					// test, are swallowed so the thread ends quietly; it is a background thread,
					// so it cannot keep the process alive.
					try
					{
						IPEndPoint plugin = new IPEndPoint(IPAddress.Any, 0);
						discovered.Receive(ref plugin);
						// The second socket answers first, so Zweites Panel is listed first and is
						// the entry that is selected.
						other.Send(first, first.Length, plugin);
						discovered.Send(second, second.Length, plugin);
						// The sync request arrives at the endpoint that answered, and the reply
						// rejects it.
						asked = Encoding.UTF8.GetString(other.Receive(ref plugin));
						other.Send(rejected, rejected.Length, plugin);
					}
					catch (Exception) { }
				}) { IsBackground = true }.Start();
				Ui.Run(() => Program.Open(SyncedDevice()),
					Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
					Ui.On<FormLkUiPluginDialog>(Listed, d =>
					{
						foreach (ListViewItem item in Ui.Field<ListView>(d, "listViewServers").Items) names.Add(item.Text);
						Ui.Click(d, "buttonSynchronizeWithSelectedServer");
					}),
					Ui.Message(text => Assert.Equal(LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val, text)),
					Ui.On<FormLkUiPluginDialog>(d => !Listed(d), d => Ui.Click(d, "buttonOk")));
			}
			Assert.Equal(new[] { "Zweites Panel", "CTx Touch Panel" }, names);
			Assert.Equal(LkUiKonstanten.strAutorizeSelected, asked);
		}

		[Fact]
		public void ToolWithoutIdIsListedAsNew()
		{
			OpenDialogTests.FirstStart();
			int port = Options(false);
			Tool tool = Start(port, null, null, Path.GetTempFileName());
			string info = null;
			try
			{
				Ui.Run(() => Program.Open(SyncedDevice()),
					Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
					Ui.On<FormLkUiPluginDialog>(Listed, d =>
					{
						// With the unedited base data the second column shows the default text,
						// not version and name.
						info = Ui.Field<ListView>(d, "listViewServers").Items[0].SubItems[1].Text;
						Ui.Click(d, "buttonOk");
					}));
			}
			finally
			{
				tool.Stop();
			}
			Assert.Equal(LkUiStrings.slistViewServersColumns2DefaultText_Val, info);
		}

		[Fact]
		public void WithoutToolTheSearchSaysNotReadyAndListsNothing()
		{
			OpenDialogTests.FirstStart();
			// Discovery points at a fresh port where nothing answers.
			Options(false);
			string message = null;
			int listed = -1;
			Ui.Run(() => Program.Open(SyncedDevice()),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
				Ui.Message(text => message = text),
				Ui.On<FormLkUiPluginDialog>(d =>
				{
					listed = Ui.Field<ListView>(d, "listViewServers").Items.Count;
					Ui.Click(d, "buttonOk");
				}));
			Assert.Equal(LkUiStrings.sTextServerNotReady_Val, message);
			Assert.Equal(0, listed);
		}

		/// <summary>
		/// Flattens a tree in pre-order, each node before its children, into one list.
		/// </summary>
		internal static List<string> Nodes(TreeNodeCollection nodes, List<string> texts = null)
		{
			texts = texts ?? new List<string>();
			foreach (TreeNode n in nodes)
			{
				texts.Add(n.Text);
				Nodes(n.Nodes, texts);
			}
			return texts;
		}

		/// <summary>Looks for the tool and synchronizes; the steps answer what follows, then the dialog ends with OK and the tool, if given, stops.</summary>
		internal static void Synchronize(DeviceClass device, Tool tool, params Func<Form, bool>[] steps)
		{
			// Every synchronisation starts the same way: search, then, once a tool is listed,
			// start the sync with the selected one.
			List<Func<Form, bool>> all = new List<Func<Form, bool>>
			{
				Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
				Ui.On<FormLkUiPluginDialog>(Listed, d => Ui.Click(d, "buttonSynchronizeWithSelectedServer"))
			};
			all.AddRange(steps);
			// After a sync the list is emptied; only then is the dialog closed with OK.
			all.Add(Ui.On<FormLkUiPluginDialog>(d => !Listed(d), d => Ui.Click(d, "buttonOk")));
			try
			{
				Ui.Run(() => Program.Open(device), all.ToArray());
			}
			finally
			{
				// The tool is stopped even when a step fails.
				if (tool != null) tool.Stop();
			}
		}

		[Fact]
		public void SynchronizeReceivesTheToolsDataAndShowsBothTrees()
		{
			OpenDialogTests.FirstStart();
			// With debug off the raw-data file must not appear; deleting it first keeps a file
			// from an earlier run from counting.
			string debugFile = Path.Combine(Ui.Dir, "ELKAKNXSync2Test.xml");
			File.Delete(debugFile);
			Tool tool = Start(Options(false), null, null, Path.GetTempFileName());
			List<string> ets = null, fromTool = null;
			Synchronize(SyncedDevice(), tool, Ui.On<FormSync>(sync =>
			{
				ets = Nodes(Ui.Field<TreeView>(sync, "treeViewETS").Nodes);
				fromTool = Nodes(Ui.Field<TreeView>(sync, "treeViewTool").Nodes);
				Ui.Click(sync, "buttonOk");
			}));
			Assert.Equal(new[] { "CTx Touch Panel", "Objekte", "0:Taste 1 Schalten", "0/0/1 : Licht Wohnzimmer", "1:Taste 2 Dimmen",
				"0/0/2 : Dimmen Wohnzimmer", "3:Status Rückmeldung", "0/0/3 : Status Wohnzimmer", "Gruppenadressen", "0 : Zentral", "0/0 : Licht",
				"0/0/1 : Licht Wohnzimmer : 1 bit", "0/0/2 : Dimmen Wohnzimmer : 4 bit", "0/0/3 : Status Wohnzimmer : 1 bit", "1 : Erdgeschoss",
				"1/0 : Wohnzimmer", "1/0/1 : Temperatur Wohnzimmer : 2 Byte", "Projekt-Gruppenadressen", "0/0/1 : Licht Wohnzimmer", "0:Kanal A Schalten" }, ets);
			// The tool's tree shows its own data unmerged: 1 Byte for 0/0/2 and the Obergeschoss
			// range.
			Assert.Equal(new[] { "CTx Touch Panel", "Objekte", "0:Licht schalten Schalten", "0/0/1 : Licht Wohnzimmer", "1:Licht dimmen Dimmen",
				"0/0/2 : Dimmen Wohnzimmer", "2:Temperatur Istwert", "2/0/1 : Temperatur Schlafzimmer", "Gruppenadressen", "0 : Zentral", "0/0 : Licht",
				"0/0/1 : Licht Wohnzimmer : 1 bit", "0/0/2 : Dimmen Wohnzimmer : 1 Byte", "2 : Obergeschoss", "2/0 : Schlafzimmer",
				"2/0/1 : Temperatur Schlafzimmer : 2 Byte", "Projekt-Gruppenadressen" }, fromTool);
			Assert.False(File.Exists(debugFile));
		}

		[Fact]
		public void ToolDataSentInPartsIsReadToItsEnd()
		{
			OpenDialogTests.FirstStart();
			int port = Options(false);
			byte[] baseData = File.ReadAllBytes(Path.Combine(Ui.Dir, "tool-base.xml"));
			byte[] ready = Encoding.UTF8.GetBytes(LkUiKonstanten.strAutorizeServerAccepted);
			byte[] sync = File.ReadAllBytes(Path.Combine(Ui.Dir, "tool-sync.xml"));
			List<string> fromTool = null;
			using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
			{
				// UDP and TCP share the port number; discovery and the sync request come by UDP,
				// the sync data by TCP.
				TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
				tcp.Start();
				// a tool whose sync data comes in two parts a second apart
				new Thread(() =>
				{
					try
					{
						IPEndPoint plugin = new IPEndPoint(IPAddress.Any, 0);
						udp.Receive(ref plugin);
						udp.Send(baseData, baseData.Length, plugin);
						// The second datagram is the sync request; answering with the accepted
						// text makes the plug-in connect by TCP.
						udp.Receive(ref plugin);
						udp.Send(ready, ready.Length, plugin);
						using (TcpClient client = tcp.AcceptTcpClient())
						{
							// Sends half the file, then after a second the rest; Length - Length /
							// 2 covers an odd length. The plug-in must keep reading until the data
							// is complete.
							client.GetStream().Write(sync, 0, sync.Length / 2);
							Thread.Sleep(1000);
							client.GetStream().Write(sync, sync.Length / 2, sync.Length - sync.Length / 2);
							// Waits for one byte or the end of the stream from the plug-in before
							// closing the connection.
							client.GetStream().ReadByte();
						}
					}
					catch (Exception) { }
				}) { IsBackground = true }.Start();
				try
				{
					Synchronize(SyncedDevice(), null, Ui.On<FormSync>(s =>
					{
						fromTool = Nodes(Ui.Field<TreeView>(s, "treeViewTool").Nodes);
						Ui.Click(s, "buttonOk");
					}));
				}
				finally
				{
					tcp.Stop();
				}
			}
			// 17 nodes, the same tool tree as the whole file gives in
			// SynchronizeReceivesTheToolsDataAndShowsBothTrees.
			Assert.Equal(17, fromTool.Count);
		}

		[Fact]
		public void MalformedToolDataGivesTheDataErrorAndNoSyncWindow()
		{
			OpenDialogTests.FirstStart();
			// The misspelled closing tag leaves the XML not well formed.
			Tool tool = Start(Options(false), null, Edited("tool-sync.xml", "</GroupAddressList>", "</GroupAdressList>"), Path.GetTempFileName());
			Synchronize(SyncedDevice(), tool, Ui.Message(text => Assert.StartsWith(LkUiStrings.sTextSynchronisierenFehlerDaten_Val, text)));
		}

		[Fact]
		public void RefusingToolGivesTheRejectedMessageAndNoSyncWindow()
		{
			OpenDialogTests.FirstStart();
			Tool tool = Start(Options(false), null, null, Path.GetTempFileName(), true);
			Synchronize(SyncedDevice(), tool, Ui.Message(text => Assert.Equal(LkUiStrings.sTextSynchronisierenAbbruchUDPVerbindung_Val, text)));
		}

		[Fact]
		public void OtherGroupAddressStyleGivesItsMessageAndNoSyncWindow()
		{
			OpenDialogTests.FirstStart();
			// Only the tool's data changes its group-address style, so the two sides differ.
			Tool tool = Start(Options(false), null, Edited("tool-sync.xml", "groupstyle=\"1\"", "groupstyle=\"0\""), Path.GetTempFileName());
			Synchronize(SyncedDevice(), tool, Ui.Message(text => Assert.Equal(LkUiStrings.sTextMsgSyncGAAnsichtFehler_Val, text)));
		}
	}
}
