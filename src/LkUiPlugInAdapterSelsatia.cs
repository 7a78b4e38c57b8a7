using System;
using System.Runtime.InteropServices;

using EIBA.Interop.EtecDOM;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace ZALNOVIO.CTxPlugin1
{
	[Guid("F4FA03F2-9698-49B6-9B84-DF4127796A3D")]
	[ClassInterface(ClassInterfaceType.None)]
	public class LkUiPlugInAdapterSelsatia : IDeviceParameterDialog
	{
		private IDevice _theDevice = null;
		static private bool _pluginOpen = false;
		/// <summary>
		/// constructs a new instance of LkUiPlugInAdapterSelsatia
		/// </summary>
		public LkUiPlugInAdapterSelsatia()
		{
			CultureInfo ci = new CultureInfo((int)Ets3Helper.CurrentRunningEts3Language);
			Thread.CurrentThread.CurrentUICulture = ci;
			Thread.CurrentThread.CurrentCulture = ci;
			Application.CurrentCulture = ci;
			InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(ci);
			//ETS3 language code is different from culture name format
		}

		#region IDeviceParameterDialog Members

		/// <summary>
		/// To be Called by ETS 3 to inform the plugin on which device it has been started
		/// </summary>
		/// <param name="cObjects">has to be 1</param>
		/// <param name="theDevice">has to implement IDevice</param>
		public void SetObjects([In] uint cObjects, ref object theDevice)
		{
			try
			{
				if (cObjects != 1)
				{
					throw new ArgumentException("cObjects must be exactly 1", "cObjects");
				}
				else if (!(theDevice is IDevice))
				{
					throw new ArgumentException("the ppUnk object must implement IDevice ", "ppUnk");
				}
				this._theDevice = theDevice as IDevice;
			}
			catch (Exception ex)
			{
				Debug.Fail(ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Displays a Dilaogbox WIndows Form with Applications to modify a knxproduction entity
		/// </summary>
		/// <param name="hWndOwner">handle of the owner window</param>
		public void ShowModal(ref _RemotableHandle hWndOwner)
		{
			try
			{
				_pluginOpen = true;
				if (this._theDevice == null)
				{
					throw new InvalidOperationException("SetObjects() has not been called! This must be done by ETS 3 previous to this call");
				}
				FormLkUiPluginDialog dlg = null;
				bool retry = false;
				try
				{
					dlg =
						new FormLkUiPluginDialog();
				}
				catch (ArithmeticException eae)
				{
					retry = true;
					Trace.WriteLine(eae.Message);
				}
				if (retry)
				{
					try
					{
						dlg =
							new FormLkUiPluginDialog();
					}
					catch (ArithmeticException eae)
					{
						Trace.WriteLine(eae.Message);
						throw;
					}
				}
				DialogResult rslt = dlg.StartForThisDevice(this._theDevice);
				int hresult = unchecked((int)0x80004004);
				switch (rslt)
				{
					case DialogResult.Cancel:
						throw new COMException("Plugin canceled by User", hresult);
					case DialogResult.OK:
						break;
					default:
						throw new COMException("Plugin canceled by Error", hresult);
				}
			}
			catch (COMException comex)
			{
				Trace.WriteLine(comex.Message);
				throw;
			}
			catch (Exception ex)
			{
				Debug.Fail(ex.Message);
				throw;
			}
			finally
			{
				_pluginOpen = false;
				//just to be sure that the COM interop environment is correct
				GC.Collect();
				//wait for forms to be collected
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}
		#endregion
	}
}
