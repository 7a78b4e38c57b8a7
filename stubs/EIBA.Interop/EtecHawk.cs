/*
 * Stand-in for the engineering suite's EtecHawk interop assembly: the types of the download call.
 */
using System;

namespace EIBA.Interop.EtecHawk
{
	/// <summary>
	/// Declares the image-creation call's types, most of them empty, and its progress callback.
	/// </summary>
	public interface IDeviceData { }
	public interface IDeviceDescriptor { }
	public interface IStream { }
	public enum DEVICE_ACCESS_TYPE { }
	public interface HawkProgressGear { }

	public interface IHawkUICallback
	{
		void OnProgress(int current, int total, int flags, string text);
	}

	public struct IMAGE_SEGMENTS
	{
		public uint cSegments;
		public IntPtr pSegments;
	}

	public interface IDeviceCreateImage
	{
		void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
			HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream);
	}
}
