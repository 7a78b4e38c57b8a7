/*
 * Opens the plug-in dialog on the example device through the example host and checks what a start
 * does. It covers the files of a first start, the device's sync id and time stamp, the options
 * file, which language file is applied, and the checks on arguments and on the language file's
 * version. Example builds a fresh device from device.xml and project.xml on each call. FirstStart
 * cleans Ui.Dir and runs one start answered with OK, so later tests find options and language
 * files.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using EIBA.Interop.EtecDOM;
using ExampleHost;
using Xunit;
using ZALNOVIO.CTxPlugin1;

namespace CTxPlugin1.Tests
{
	public class OpenDialogTests
	{
		static readonly string Conf = Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1.conf");
		static readonly string Language = Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1_1031.xml");

		internal static DeviceClass Example()
		{
			return Program.Build(Path.Combine(Ui.Dir, "device.xml"), Path.Combine(Ui.Dir, "project.xml"));
		}

		/// <summary>
		/// Reads the value of the device parameter at a backslash-separated path such as
		/// ParameterNode\FirstInit.
		/// </summary>
		internal static object Value(DeviceClass device, string path)
		{
			return ((IDeviceParameter)device.Parameters.GetObject(path)).Value;
		}

		/// <summary>A first start, answered with OK, so the options and language files exist.</summary>
		internal static void FirstStart()
		{
			Ui.Clean();
			Ui.Run(() => Program.Open(Example()),
				Ui.Message(text => Assert.Contains("No Language File Found", text)),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonOk")));
		}

		[Fact]
		public void FirstStartWritesItsFilesGivesTheDeviceASyncIdAndEndsWithOk()
		{
			Ui.Clean();
			DeviceClass device = Example();
			string title = null, result = null;
			// With Ui.Dir emptied, the start first reports the missing language file, then shows
			// the dialog.
			Ui.Run(() => result = Program.Open(device),
				Ui.Message(text => Assert.Contains("No Language File Found", text)),
				Ui.On<FormLkUiPluginDialog>(d => { title = d.Text; Ui.Click(d, "buttonOk"); }));

			Assert.Equal("OK", result);
			Assert.Equal("ZALNOVIO 1.1.5 Panel Wohnzimmer CTx Touch Panel", title);
			// A first start with FirstInit 1 clears FirstInit, gives the device a new UniqueID and
			// writes the smallest DateTime as its time stamp.
			Assert.Equal(0, Value(device, "ParameterNode\\FirstInit"));
			Assert.NotEqual(Guid.Empty, Guid.Parse((string)Value(device, "ParameterNode\\UniqueID")));
			Assert.Equal("0001-01-01, 00:00:00.000", Value(device, "ParameterNode\\SyncTimeStamp"));
			XmlDocument conf = new XmlDocument();
			conf.Load(Conf);
			// Defaults the first start writes: LCID 1031, connection mode 0, port 43434, debug
			// layout off.
			Assert.Equal("1031", conf.SelectSingleNode("/Option/DefaultHelpLanguageLCID/@id").Value);
			Assert.Equal("0", conf.SelectSingleNode("/Option/ConnectionMode/@id").Value);
			Assert.Equal("43434", conf.SelectSingleNode("/Option/Port/@id").Value);
			Assert.Equal("False", conf.SelectSingleNode("/Option/Debugausgabe/@id").Value);
			Sprachen language = new Sprachen();
			language.ReadFromFile(Language);
			Assert.Equal(LkUiStrings.sButtonLookForServersContent_Val, language.GetValue("sButtonLookForServersContent"));
		}

		[Fact]
		public void WithoutFirstInitTheSyncIdStays()
		{
			FirstStart();
			string file = Path.GetTempFileName();
			// FirstInit 0 marks the device as already initialised, so the UniqueID and time stamp
			// from device.xml stay as they are.
			File.WriteAllText(file, File.ReadAllText(Path.Combine(Ui.Dir, "device.xml")).Replace("FirstInit=\"1\"", "FirstInit=\"0\""));
			DeviceClass device = Program.Build(file, Path.Combine(Ui.Dir, "project.xml"));
			Ui.Run(() => Program.Open(device), Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonOk")));
			Assert.Equal(Guid.Empty.ToString(), Value(device, "ParameterNode\\UniqueID"));
			Assert.Equal("2000-01-01 00:00:00", Value(device, "ParameterNode\\SyncTimeStamp"));
		}

		[Fact]
		public void OptionsFileIsReadAndItsDebugLayoutCancelsWithComException()
		{
			FirstStart();
			// Switching Debugausgabe to True shows the Cancel button; Cancel ends the dialog with
			// the COM abort text as result.
			File.WriteAllText(Conf, File.ReadAllText(Conf).Replace("\"False\"", "\"True\""));
			bool cancelVisible = false;
			string result = null;
			Ui.Run(() => result = Program.Open(Example()),
				Ui.On<FormLkUiPluginDialog>(d => { cancelVisible = Ui.Field<Button>(d, "buttonCancel").Visible; Ui.Click(d, "buttonCancel"); }));
			Assert.True(cancelVisible);
			Assert.Equal("COMException 0x80004004: Plugin canceled by User", result);
		}

		[Fact]
		public void LanguageFileOfTheDefaultLcidIsAppliedWhenEtsLanguageHasNone()
		{
			FirstStart();
			Sprachen language = new Sprachen();
			language.ReadFromFile(Language);
			language.Daten.Texte.Find(t => t.Name == "sButtonOKContent").Value = "Close";
			language.Daten.Texte.Find(t => t.Name == "sTextButtonApply").Value = "Apply";
			// The stub framework reports 1031, for which no file exists now, so the default LCID
			// from the options, changed to 1033, picks the 1033 file with the two edited texts.
			File.Delete(Language);
			language.WriteToFile(Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1_1033.xml"));
			File.WriteAllText(Conf, File.ReadAllText(Conf).Replace("\"1031\"", "\"1033\""));
			string ok = null, apply = null;
			Ui.Run(() => Program.Open(Example()), Ui.On<FormLkUiPluginDialog>(d =>
			{
				ok = Ui.Field<Button>(d, "buttonOk").Text;
				apply = Ui.Field<Button>(Ui.Field<FormSync>(d, "m_WindowSync"), "buttonApply").Text;
				Ui.Click(d, "buttonOk");
			}));
			Assert.Equal("Close", ok);
			Assert.Equal("Apply", apply);
		}

		[Fact]
		public void LanguageFileOfAnotherVersionIsRefusedWithItsMismatches()
		{
			FirstStart();
			// Raises the major version and prefixes the codebase, so the message lists these two
			// mismatches and not the minor version.
			File.WriteAllText(Language, File.ReadAllText(Language).Replace("VersionMajor=\"1\"", "VersionMajor=\"9\"").Replace("Codebase=\"", "Codebase=\"x"));
			string message = null;
			Ui.Run(() => Program.Open(Example()),
				Ui.Message(text => message = text),
				Ui.On<FormLkUiPluginDialog>(d => Ui.Click(d, "buttonOk")));
			Assert.Contains("nCodeVersionMajor != nXMLVersionMajor", message);
			Assert.Contains("sCodeCodebase != sXMLCodebase", message);
			Assert.DoesNotContain("nCodeVersionMinor", message);
		}

		[Fact]
		public void SetObjectsRefusesAnythingButOneDevice()
		{
			// The adapter takes exactly one object, and it must be a device. A count of 2 or a
			// non-device object throws ArgumentException, and with no device accepted ShowModal
			// throws InvalidOperationException.
			IDeviceParameterDialog dialog = new LkUiPlugInAdapterSelsatia();
			object device = Example();
			object other = "no device";
			Assert.Throws<ArgumentException>(() => dialog.SetObjects(2, ref device));
			Assert.Throws<ArgumentException>(() => dialog.SetObjects(1, ref other));
			_RemotableHandle owner = new _RemotableHandle();
			Assert.Throws<InvalidOperationException>(() => dialog.ShowModal(ref owner));
		}
	}
}
