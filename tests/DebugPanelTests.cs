/*
 * Drives the plug-in dialog with the debug layout switched on and checks its extra buttons. These
 * write texts to a tab-separated file and read them back as a language file, clear the message box
 * and toggle the splash form; the test also reads back the XML files a sync writes. Each UI test
 * first runs FirstStart so the options and language files exist, then overwrites the options with
 * Options(true). The steps given to Ui.Run answer the dialog, message boxes and save dialogs in
 * the order they appear.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using ZALNOVIO.CTxPlugin1;

namespace CTxPlugin1.Tests
{
	/// <summary>The debug layout's panel and files (Debugausgabe true in the options file).</summary>
	public class DebugPanelTests
	{
		/// <summary>
		/// Exchange file for both CSV tests; each writes it into Ui.Dir and reads it back.
		/// </summary>
		static readonly string Eta = Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1.eta");

		/// <summary>
		/// Round trip: the texts go out to the CSV and the OK text is changed in the first language
		/// column. Reading that column back writes a new language file, and the next start shows
		/// the new text on the OK buttons of both the dialog and the sync window.
		/// </summary>
		[Fact]
		public void TextsWrittenToCsvComeBackAsALanguageFileThatTheNextStartApplies()
		{
			OpenDialogTests.FirstStart();
			ToolTests.Options(true);
			// Language file for 1031, the LCID the stub framework reports; it is deleted below, so
			// its reappearance marks the end of the save.
			string language = Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1_1031.xml");
			string encoding = null, written = null;
			Ui.Run(() => ExampleHost.Program.Open(OpenDialogTests.Example()),
				Ui.On<FormLkUiPluginDialog>(d =>
				{
					encoding = (string)Ui.Field<ComboBox>(d, "comboBoxEncodings").SelectedItem;
					Ui.Click(d, "buttonWriteCSV");
				}),
				Ui.Message(text => written = text),
				Ui.On<FormLkUiPluginDialog>(d =>
				{
					string[] rows = File.ReadAllLines(Eta);
					for (int i = 0; i < rows.Length; i++)
					{
						string[] fields = rows[i].Split('\t');
						// Columns are LineNumber, Path, TableName, TableColumn, ColumnLength, then
						// one per language, so fields[5] is the 1031 column; names and values stay
						// quoted as written.
						if (fields[1] == "\"sButtonOKContent\"" || fields[1] == "\"sTextButtonOk\"") fields[5] = "\"Zumachen\"";
						rows[i] = string.Join("\t", fields);
					}
					File.WriteAllLines(Eta, rows);
					// Deleting the file first lets the last step wait on File.Exists as the sign
					// that the save dialog was answered and the file written.
					File.Delete(language);
					// Column 1 selects the first language column, fields[5], which holds the
					// edited 1031 texts.
					Ui.Field<NumericUpDown>(d, "numericUpDownCSVColumn").Value = 1;
					Ui.Click(d, "buttonReadCSV");
				}),
				Ui.Save(language),
				Ui.On<FormLkUiPluginDialog>(d => File.Exists(language), d => Ui.Click(d, "buttonOk")));
			// The encoding entry selected by default begins with utf-8 and a semicolon.
			Assert.StartsWith("utf-8;", encoding);
			Assert.Contains(Eta, written);

			string ok = null, syncOk = null;
			// The second start reads the new language file; the sync window is a field of the
			// dialog, so its button is reached through m_WindowSync.
			Ui.Run(() => ExampleHost.Program.Open(OpenDialogTests.Example()), Ui.On<FormLkUiPluginDialog>(d =>
			{
				ok = Ui.Field<Button>(d, "buttonOk").Text;
				syncOk = Ui.Field<Button>(Ui.Field<FormSync>(d, "m_WindowSync"), "buttonOk").Text;
				Ui.Click(d, "buttonOk");
			}));
			Assert.Equal("Zumachen", ok);
			Assert.Equal("Zumachen", syncOk);
		}

		/// <summary>
		/// Writes a Sprachen table directly and reads it back. The output is a header and one row
		/// per text in insertion order, with ColumnLength 50 for the empty text and 100 for the
		/// twenty-character one. A hand-written row then tests the quoting rules.
		/// </summary>
		[Fact]
		public void CsvRowsCarryColumnLengthAndQuotesAreStrippedOnlyFromBothEnds()
		{
			Sprachen texts = new Sprachen();
			texts.AddString("sEmpty", "");
			texts.AddString("sTwenty", "12345678901234567890");
			// A second AddString with a name already present throws, so names are unique in one
			// table.
			Assert.Throws<Exception>(() => texts.AddString("sEmpty", "again"));
			// WriteToCSV shows a message box, so it runs under Ui.Run with a step that answers it.
			Ui.Run(() => texts.WriteToCSV(Eta, "utf-8"), Ui.Message(text => { }));
			string[] lines = File.ReadAllLines(Eta);
			Assert.Equal("\"LineNumber\"\t\"Path\"\t\"TableName\"\t\"TableColumn\"\t\"ColumnLength\"\t\"1031 - Deutsch (Deutschland)\"\t\"1033 - Englisch (USA)\"", lines[0]);
			Assert.Equal("1\t\"sEmpty\"\t\"Plugin\"\t\"Text\"\t50\t\"\"\t\"\"", lines[1]);
			Assert.Equal("2\t\"sTwenty\"\t\"Plugin\"\t\"Text\"\t100\t\"12345678901234567890\"\t\"\"", lines[2]);

			// Extra row with an unquoted name, a column-1 value with only a leading quote and a
			// fully quoted column-2 value.
			File.AppendAllText(Eta, "3\tsPlain\t\"Plugin\"\t\"Text\"\t50\t\"open\t\"English\"\r\n");
			Sprachen read = new Sprachen();
			read.ReadFromCSV(Eta, 1, "utf-8");
			Assert.Equal(new[] { "sEmpty", "sTwenty", "sPlain" }, read.Daten.Texte.ConvertAll(t => t.Name));
			// With no closing quote, the leading quote stays part of the value.
			Assert.Equal("\"open", read.GetValue("sPlain"));
			read = new Sprachen();
			read.ReadFromCSV(Eta, 2, "utf-8");
			// Reading column 2 takes the seventh field and strips both of its quotes.
			Assert.Equal("English", read.GetValue("sPlain"));
		}

		/// <summary>
		/// The search with no tool running fills the message box, and Clear must empty it. The
		/// device description is changed just before Clear, so the ETS metadata held afterwards
		/// shows that Clear also re-reads the device.
		/// </summary>
		[Fact]
		public void ClearEmptiesTheMessagesAndSplashTogglesTheSplash()
		{
			OpenDialogTests.FirstStart();
			ToolTests.Options(true);
			string before = null, after = null, description = null;
			// hidden starts true but is overwritten from the form in its step; shown turns true
			// only if the splash form became visible.
			bool shown = false, hidden = true;
			EIBA.Interop.EtecDOM.DeviceClass device = ToolTests.SyncedDevice();
			Ui.Run(() => ExampleHost.Program.Open(device),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonLookForServers")),
				Ui.Message(text => { }),
				Ui.On<FormLkUiPluginDialog>(d =>
				{
					before = Ui.Field<TextBox>(d, "TextBoxMsg").Text;
					device.Description = "Panel Flur";
					Ui.Click(d, "buttonClear");
				}),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Field<TextBox>(d, "TextBoxMsg").Text != before, d =>
				{
					after = Ui.Field<TextBox>(d, "TextBoxMsg").Text;
					description = Ui.Field<BMSyncData>(d, "m_BaseMetaData_ETS").BN.BaseMetaData.MetaData.Device.Description;
					Ui.Click(d, "buttonSplash");
				}),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Field<FormStart>(d, "m_FormStart").Visible, d =>
				{
					shown = true;
					Ui.Click(d, "buttonSplash");
				}),
				Ui.On<FormLkUiPluginDialog>(d => !Ui.Field<FormStart>(d, "m_FormStart").Visible, d =>
				{
					hidden = !Ui.Field<FormStart>(d, "m_FormStart").Visible;
					Ui.Click(d, "buttonOk");
				}));
			Assert.Contains(LkUiStrings.sTextSucheTool_Val, before);
			Assert.Equal("", after);
			Assert.Equal("Panel Flur", description);
			Assert.True(shown);
			Assert.True(hidden);
		}

		/// <summary>
		/// A debug sync with the conflict removed is merged and applied. It leaves XML files in
		/// Ui.Dir for the metadata of both sides and for the data received and sent, and each is
		/// read back with the class that wrote it.
		/// </summary>
		[Fact]
		public void SyncAndApplyWriteDebugFilesThatReadBack()
		{
			OpenDialogTests.FirstStart();
			// Old sync files are deleted so each file checked below comes from this run.
			foreach (string old in Directory.GetFiles(Ui.Dir, "*Sync*.xml")) File.Delete(old);
			// The tool's transport type for address value 2 becomes 4 bit, as on the ETS side, so
			// Merge and Apply become enabled.
			string sync = ToolTests.Edited("tool-sync.xml", "Value=\"2\" /><Transport Type=\"1 Byte\" />", "Value=\"2\" /><Transport Type=\"4 bit\" />");
			ToolTests.Synchronize(ToolTests.SyncedDevice(), ToolTests.Start(ToolTests.Options(true), null, sync, Path.GetTempFileName()),
				Ui.On<FormSync>(s => Ui.Click(s, "buttonStartSync")),
				Ui.On<FormSync>(s => Ui.Field<Button>(s, "buttonMerge").Enabled, s => Ui.Click(s, "buttonMerge")),
				Ui.On<FormSync>(s => Ui.Field<Button>(s, "buttonApply").Enabled, s => Ui.Click(s, "buttonApply")),
				Ui.Message(text => { }),
				Ui.On<FormSync>(s => Ui.Click(s, "buttonOk")));

			BMSyncData tool = new BMSyncData();
			tool.ReadFromFile(Path.Combine(Ui.Dir, "SyncBaseMetaDataTool_0.xml"));
			Assert.Equal("CTx Touch Panel", tool.BN.BaseMetaData.MetaData.Device.Name);
			BMSyncData ets = new BMSyncData();
			ets.ReadFromFile(Path.Combine(Ui.Dir, "SyncBaseMetaDataETS.xml"));
			// The ETS-side metadata carries the SyncId that SyncedDevice put into the device.
			Assert.Equal(ToolTests.SyncId, ets.BN.BaseMetaData.BaseData.UnaryDeviceID);
			SyncData received = new SyncData();
			received.ReadFromFile(Path.Combine(Ui.Dir, "EmpfangenSyncDataTool.xml"));
			Assert.Equal(3, received.BN.Data.DeviceObjects.Count);
			received.ReadFromFile(Path.Combine(Ui.Dir, "EmpfangenSyncDataETS.xml"));
			Assert.Equal(3, received.BN.Data.DeviceObjects.Count);
			SyncData sent = new SyncData();
			sent.ReadFromFile(Path.Combine(Ui.Dir, "GesendetSyncDataTool.xml"));
			Assert.Equal("Licht schalten", sent.BN.Data.DeviceObjects[0].Name);
			sent.ReadFromFile(Path.Combine(Ui.Dir, "GesendetSyncDataETS.xml"));
			Assert.Equal(3, sent.BN.Data.GroupAddressList.Ranges.Count);
			Assert.True(File.Exists(Path.Combine(Ui.Dir, "ELKAKNXSync2EmpfangenRoh.xml")));
			// WriteToFile creates no missing folder; it throws DirectoryNotFoundException.
			Assert.Throws<DirectoryNotFoundException>(() => tool.WriteToFile(Path.Combine(Ui.Dir, "missing", "SyncBaseMetaDataTool_0.xml")));
		}
	}
}
