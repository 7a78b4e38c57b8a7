/*
 * Checks the download entry point and the static helper. CreateImage builds no image: it reports
 * the localised text through the progress callback and throws. The helper reads the language, the
 * group-address style and a visibility parameter from the stub framework and the example device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecHawk;
using Xunit;
using ZALNOVIO.CTxPlugin1;

namespace CTxPlugin1.Tests
{
	public class DownloadAndHelperTests
	{
		/// <summary>
		/// Implements both the empty progress interface the call takes and IHawkUICallback, so the
		/// adapter can report through it; each call is kept as current/total and text.
		/// </summary>
		class Progress : HawkProgressGear, IHawkUICallback
		{
			public List<string> Calls = new List<string>();
			public void OnProgress(int current, int total, int flags, string text)
			{
				Calls.Add(current + "/" + total + " " + text);
			}
		}

		[Fact]
		public void DownloadReportsTheLocalisedTextAndAborts()
		{
			OpenDialogTests.FirstStart();
			string file = Path.Combine(Ui.Dir, "ZALNOVIO.CTxPlugin1_1031.xml");
			Sprachen language = new Sprachen();
			language.ReadFromFile(file);
			language.Daten.Texte.Find(t => t.Name == "sTextMsgNoDownload").Value = "Nur mit dem Tool";
			language.WriteToFile(file);
			Progress progress = new Progress();
			IMAGE_SEGMENTS image;
			IStream stream;
			DateTime start = DateTime.Now;
			// The expected 0x80004004 is the COM E_ABORT code; the message comes from the language
			// file edited above.
			COMException e = Assert.Throws<COMException>(() => new LkHawkPluginAdapterSelsatia().CreateImage(null, null, default(DEVICE_ACCESS_TYPE), progress, 0, out image, out stream));
			Assert.Equal(unchecked((int)0x80004004), e.ErrorCode);
			Assert.Equal("Nur mit dem Tool", e.Message);
			Assert.Equal(new[] { "100/100 Nur mit dem Tool" }, progress.Calls);
			Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(5));
		}

		[Fact]
		public void HelperReadsLanguageStyleAndVisibilityParameter()
		{
			DeviceClass device = OpenDialogTests.Example();
			Assert.Equal(1031u, Ets3Helper.CurrentRunningEts3Language);
			try
			{
				// GroupAddressLevels is static and shared by all tests, so finally restores 3 and
				// re-reads it even when an assert fails.
				FormatterParserClass.GroupAddressLevels = 2;
				Ets3Helper.ReadTwoLevelGroupAddresses();
				Assert.True(Ets3Helper.UsesTwoLevelGroupaddresses);
			}
			finally
			{
				FormatterParserClass.GroupAddressLevels = 3;
				Ets3Helper.ReadTwoLevelGroupAddresses();
			}
			Assert.False(Ets3Helper.UsesTwoLevelGroupaddresses);
			IDeviceParameter visibility = Ets3Helper.GetVisibilityParameterFor(device.DeviceCommunicationObjects[3]);
			Assert.Equal("Objects\\2", visibility.get_Path(device.DeviceParameters));
		}
	}
}
