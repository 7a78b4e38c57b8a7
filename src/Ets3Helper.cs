/*
 * Reads two settings from the engineering suite once, through the EtecFwk and EtecDOM interop
 * classes: the default locale ID, and whether group addresses format with two levels. It also
 * registers a named window message. The settings are cached in static fields behind read-only
 * properties.
 */
using System;
using System.Runtime.InteropServices;

using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk; // for ILocalise

namespace ZALNOVIO.CTxPlugin1
{
	public class Ets3Helper
	{
		// static members
		private static uint s_ets3LCID = 0;
		private static bool s_twoLevelGroups = false;
		private static uint s_windowMessageHotParameter;

		#region "native WinAPI declarations"
		[DllImport("User32.dll", CharSet=CharSet.Ansi, SetLastError=true)]
		static extern int SendMessageA(IntPtr hwnd, int message, int wparam, int lparam);

		[DllImport("User32.dll", CharSet=CharSet.Ansi, SetLastError=true)]
		static extern uint RegisterWindowMessageA(string messageName);
		#endregion

		/// <summary>
		/// Runs once before any static member is used. If a COM call here throws, every later use
		/// of the type fails with TypeInitializationException.
		/// </summary>
		static Ets3Helper()
		{
			ReadLCIDfromEts3();
			ReadTwoLevelGroupAddresses();
			s_windowMessageHotParameter = RegisterWindowMessageA("ETS3:GETAPPPROC");
		}

		#region "public members"
		/// <summary>
		/// the currently used regional setting ETS3 is running in
		/// </summary>
		public static uint CurrentRunningEts3Language
		{
			get { return s_ets3LCID; }
		}

		/// <summary>
		/// Returns the first parameter of the parent device whose Parameter is the same object as
		/// the communication object's ParentParameter, or null when none matches.
		/// </summary>
		public static IDeviceParameter GetVisibilityParameterFor( IDeviceCommunicationObject deviceCommObject )
		{
			IUIParameter uiParameter = deviceCommObject.CommunicationObject.ParentParameter;
			foreach( IDeviceParameter devPar in ((IDevice)deviceCommObject.Parent).DeviceParameters )
			{
				if( devPar.Parameter == uiParameter )
				{
					return devPar;
				}
			}

			return null;
		}

		/// <summary>
		/// flag if the current registry settings project the two level group address style from ETS3
		/// </summary>
		public static bool UsesTwoLevelGroupaddresses
		{
			get{ return s_twoLevelGroups; }
		}
		#endregion

		private static void ReadLCIDfromEts3()
		{
			ILocalise localise = new LocaliseClass();
			uint lcid = 0x0409; // "en-US"
			// Whatever GetDefaultLCID writes through the out parameter becomes the value of
			// CurrentRunningEts3Language.
			localise.GetDefaultLCID( out lcid );
			s_ets3LCID = lcid;
		}

		public static void ReadTwoLevelGroupAddresses()
		{
			FormatterParserClass formatter = new FormatterParserClass();
			string result = formatter.Format( 1, "eteC.GroupAddress", 0 );
			// A formatted address such as 0/1 splits into two parts and sets the flag; 0/0/1
			// splits into three and clears it. Public, so calling it again refreshes the cached
			// flag.
			s_twoLevelGroups = result.Split( '/' ).Length == 2;
		}

		// defines a delegate for ETS3 which is pretty much equal e.g. to Catalog.GetDeviceConnection
		private delegate int GetLifeDeviceConnection( IDevice device, bool localConnection, bool connectionless, uint accessKey, ref Guid riid, out IntPtr deviceManagement );
	}
}
