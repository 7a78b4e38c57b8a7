/*
 * Example host: does the engineering suite's part for one device, and no more. It builds the
 * stand-in ETS project from two input files in the plug-in's own formats (the device's base data as
 * LkSyncBaseMetaData, the project as sync data), creates the plug-in's COM class, calls SetObjects
 * and ShowModal (or, with --download, CreateImage) and prints how it ended and the project after.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecHawk;
using ZALNOVIO.CTxPlugin1;

namespace ExampleHost
{
	/// <summary>
	/// Plays the engineering suite's side for one device: Build turns the two input files into DOM
	/// objects, Open hands the device to the plug-in's dialog, and Print dumps what the dialog left
	/// behind. Build and Print both index into the two text tables below, so their order must not
	/// change.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// The index of a text in this table is what gets stored as CommunicationObjectLength, so
		/// "1 Byte" is stored as 7. A transport text that is not in the table gives -1, which Print
		/// shows as an empty column.
		/// </summary>
		static readonly string[] Lengths = { "1 bit", "2 bit", "3 bit", "4 bit", "5 bit", "6 bit", "7 bit", "1 Byte", "2 Byte", "3 Byte", "4 Byte", "6 Byte", "8 Byte", "10 Byte", "14 Byte", "VARDATA" };
		/// <summary>
		/// The index is used as the EtecTransmissionPriority value both ways: NewObject casts the
		/// index to the enum and Print casts the enum back to an index. A priority text that is not
		/// listed is clamped to index 0, so it reads back as "System".
		/// </summary>
		static readonly string[] Priorities = { "System", "high", "Alarm", "low" };

		/// <summary>
		/// The plug-in is a COM class with a Windows Forms dialog, so the main thread must be a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		public static int Main(string[] args)
		{
			// With --download only the image path runs. CreateImage gets no device and no access
			// data, only a Progress callback, and its two outputs are not used. A COMException is
			// printed, and the exit code is 0 either way.
			if (args.Length > 0 && args[0] == "--download")
			{
				IMAGE_SEGMENTS image;
				IStream stream;
				try
				{
					IDeviceCreateImage hawk = new LkHawkPluginAdapterSelsatia();
					hawk.CreateImage(null, null, default(DEVICE_ACCESS_TYPE), new Progress(), 0, out image, out stream);
				}
				catch (COMException e)
				{
					Console.WriteLine("COMException 0x{0:X8}: {1}", e.ErrorCode, e.Message);
				}
				return 0;
			}
			// With no arguments, device.xml and project.xml are read from the working directory.
			DeviceClass device = Build(args.Length > 0 ? args[0] : "device.xml", args.Length > 1 ? args[1] : "project.xml");
			Console.WriteLine(Open(device));
			Console.Write(Print(device));
			return 0;
		}

		/// <summary>Creates the plug-in as the suite does and shows its dialog; returns how it ended.</summary>
		public static string Open(IDevice device)
		{
			try
			{
				IDeviceParameterDialog dialog = new LkUiPlugInAdapterSelsatia();
				object unknown = device;
				// The count 1 matches the single device, which is passed by reference as an
				// object.
				dialog.SetObjects(1, ref unknown);
				// An empty handle is passed as the owner window.
				_RemotableHandle owner = new _RemotableHandle();
				dialog.ShowModal(ref owner);
				// This is reached only if ShowModal returns without throwing. Exceptions other
				// than COMException are not caught and end the program.
				return "OK";
			}
			catch (COMException e)
			{
				return string.Format("COMException 0x{0:X8}: {1}", e.ErrorCode, e.Message);
			}
		}

		/// <summary>
		/// Receives CreateImage's progress reports and writes each one to the console, ignoring the
		/// flags.
		/// </summary>
		class Progress : HawkProgressGear, IHawkUICallback
		{
			public void OnProgress(int current, int total, int flags, string text)
			{
				Console.WriteLine("OnProgress {0}/{1}: {2}", current, total, text);
			}
		}

		/// <summary>
		/// Creates a UI parameter, adds it under parent and to the program's flat All list, and
		/// gives the device a DeviceParameterClass that holds the starting value. DisplayOrder is
		/// All's count before the add, so parameters are numbered 0, 1, 2 in the order they are
		/// created.
		/// </summary>
		static UIParameterClass Parameter(DeviceClass device, UIParameterClass parent, string name, string path, object value)
		{
			ApplicationProgramClass program = (ApplicationProgramClass)device.ApplicationProgram;
			UIParameterClass p = new UIParameterClass { Name = name, Path = path, DisplayOrder = program.All.Count };
			parent.Items.Add(p);
			program.All.Items.Add(p);
			device.Parameters.Items.Add(new DeviceParameterClass { Parameter = p, Value = value });
			return p;
		}

		/// <summary>
		/// Copies one sync-data object into a DeviceCommunicationObjectClass and attaches a
		/// CommunicationObjectClass whose ParentParameter is the visibility parameter. UpdateETS
		/// finds that parameter again through its path. Objects of other devices pass null here,
		/// because they have no visibility parameter.
		/// </summary>
		static DeviceCommunicationObjectClass NewObject(DeviceClass device, LKKNXObject o, IUIParameter visibility)
		{
			DeviceCommunicationObjectClass co = new DeviceCommunicationObjectClass
			{
				Parent = device, CommunicationObjectNumber = o.Number, CommunicationObjectFunction = o.FunctionText,
				CommunicationObjectLength = Array.IndexOf(Lengths, o.Transport.Type),
				Name = o.Name, Description = o.Description, ReadEnabled = o.Flags.IsReadEnabled,
				CommunicationEnabled = o.Flags.IsCommEnabled, TransmissionEnabled = o.Flags.IsTransmitEnabled,
				WriteEnabled = o.Flags.IsWriteEnabled, UpdateEnabled = o.Flags.IsUpdateEnabled,
				ReadOnInitEnabled = o.Flags.IsReadOnInitEnabled,
				TransmissionPriority = (EtecTransmissionPriority)Math.Max(0, Array.IndexOf(Priorities, o.Transmission.Priority))
			};
			co.CommunicationObject = new CommunicationObjectClass
			{
				ParentParameter = visibility, Name = co.Name, Description = co.Description, ReadEnabled = co.ReadEnabled,
				CommunicationEnabled = co.CommunicationEnabled, TransmissionEnabled = co.TransmissionEnabled,
				WriteEnabled = co.WriteEnabled, UpdateEnabled = co.UpdateEnabled, TransmissionPriority = co.TransmissionPriority
			};
			device.Objects.Items.Add(co);
			return co;
		}

		/// <summary>
		/// Scans every group address in the project and associates each one whose value equals
		/// value. If none matches, the object gets no association and no error is raised.
		/// </summary>
		static void Associate(IProject project, DeviceCommunicationObjectClass co, int value)
		{
			foreach (IGroupAddress ga in project.GroupAddresses)
			{
				if (ga.GroupAddress == value)
				{
					co.Associations.Add(ga);
				}
			}
		}

		/// <summary>
		/// Copies the children of part, not part itself, depth-first and recursively, keeping only
		/// Name and PartType.
		/// </summary>
		static void AddParts(ProjectPartClass parent, LKProjectPart part)
		{
			foreach (LKProjectPart child in part.ProjectParts)
			{
				ProjectPartClass p = new ProjectPartClass { Name = child.Name, PartType = child.PartType };
				parent.Items.Add(p);
				AddParts(p, child);
			}
		}

		/// <summary>
		/// Packs area.line.device into one number: area from bit 12 up, line in bits 8 to 11,
		/// device in the low byte. "1.1.5" gives 4096 + 256 + 5 = 4357. Text with fewer than three
		/// parts, or with parts that are not numbers, throws.
		/// </summary>
		static int IndividualAddress(string text)
		{
			string[] parts = text.Split('.');
			return (int.Parse(parts[0]) << 12) | (int.Parse(parts[1]) << 8) | int.Parse(parts[2]);
		}

		/// <summary>
		/// Builds the stand-in project. The device file's root may carry FirstInit, ManufacturerName,
		/// ApplicationName and LCID; an object of the project file may carry Visible="0".
		/// </summary>
		public static DeviceClass Build(string deviceFile, string projectFile)
		{
			// The device file is read twice: once through BMSyncData for the typed base and meta
			// data, and once as plain XML for the extra root attributes used below.
			BMSyncData baseData = new BMSyncData();
			baseData.ReadFromFile(deviceFile);
			LkBaseData bd = baseData.BN.BaseMetaData.BaseData;
			LkMetaData md = baseData.BN.BaseMetaData.MetaData;
			XmlDocument extra = new XmlDocument();
			extra.Load(deviceFile);
			XmlElement root = extra.DocumentElement;
			SyncData sync = new SyncData();
			sync.ReadFromFile(projectFile);
			LKData data = sync.BN.Data;
			XmlDocument projectXml = new XmlDocument();
			projectXml.Load(projectFile);

			// Without an LCID attribute the locale defaults to 1031. A groupstyle of 0 gives two
			// address levels, 3 gives one, and any other value gives three. Both settings are
			// static, and Print's formatter relies on the level count.
			LocaliseClass.DefaultLCID = root.HasAttribute("LCID") ? uint.Parse(root.GetAttribute("LCID")) : 1031;
			FormatterParserClass.GroupAddressLevels = data.groupstyle == 0 ? 2 : data.groupstyle == 3 ? 1 : 3;

			ManufacturerClass manufacturer = new ManufacturerClass { ID = bd.KNXManufacturerID, Name = root.GetAttribute("ManufacturerName") };
			DomRoot domRoot = new DomRoot();
			domRoot.Manufacturers.Add(manufacturer);
			ProjectClass project = new ProjectClass { Name = md.ETS.Database.ProjectName };
			DeviceClass device = new DeviceClass
			{
				Name = md.Device.Name, Description = md.Device.Description, IndividualAddress = IndividualAddress(md.Device.PhysAddress),
				Project = project, DomRoot = domRoot,
				ApplicationProgram = new ApplicationProgramClass
				{
					Name = root.GetAttribute("ApplicationName"), DeviceType = bd.KNXAppNumber, Version = bd.KNXAppVersion, Manufacturer = manufacturer
				}
			};

			UIParameterClass top = ((ApplicationProgramClass)device.ApplicationProgram).TopLevel;
			// ParameterNode gets three children: FirstInit (0 when the attribute is missing) and
			// UniqueID and SyncTimeStamp taken from the base data.
			UIParameterClass node = Parameter(device, top, "ParameterNode", "ParameterNode", 0);
			Parameter(device, node, "FirstInit", "ParameterNode\\FirstInit", root.HasAttribute("FirstInit") ? int.Parse(root.GetAttribute("FirstInit")) : 0);
			Parameter(device, node, "UniqueID", "ParameterNode\\UniqueID", bd.UnaryDeviceID);
			Parameter(device, node, "SyncTimeStamp", "ParameterNode\\SyncTimeStamp", bd.SyncTimeStamp);

			// RangeStart holds a full group address value: bits 11 and up give the main group and
			// bits 8 to 10 give the middle group. A main range starting at 4096 becomes main group
			// 2. A middle range starting at 4608 gives 18 & 7, which is middle group 2.
			foreach (LKRange main in data.GroupAddressList.Ranges)
			{
				IMainGroup mg = project.MainGroups.Add(main.RangeStart >> 11, main.Name);
				foreach (LKRange middle in main.Ranges)
				{
					mg.MiddleGroups.Add((middle.RangeStart >> 8) & 7, middle.Name);
				}
			}
			// Each subgroup goes into the middle group whose main and middle numbers match its
			// value, so 2565 lands in 1/2 as address 5. A value whose main or middle group was not
			// created above is dropped without a message.
			foreach (LKSubGroup sg in data.GroupAddressList.SubGroups)
			{
				int v = sg.GroupAddress.Value;
				foreach (MainGroupClass mg in project.Mains.Items)
				{
					foreach (MiddleGroupClass middle in mg.Middles.Items)
					{
						if (mg.Address == v >> 11 && middle.Address == ((v >> 8) & 7))
						{
							((GroupAddressClass)middle.GroupAddresses.Add(v & 0xFF, sg.GroupAddress.Name)).CommunicationObjectLength = Array.IndexOf(Lengths, sg.Transport.Type);
						}
					}
				}
			}

			// Object elements are paired with DeviceObjects by position, so the XML must list the
			// objects in the same order and number as the sync data. A missing Visible attribute,
			// or any value other than "0", gives visibility 1.
			XmlNodeList objectXml = projectXml.GetElementsByTagName("DeviceObjects")[0].ChildNodes;
			for (int i = 0; i < data.DeviceObjects.Count; i++)
			{
				LKKNXObject o = data.DeviceObjects[i];
				string visible = ((XmlElement)objectXml[i]).GetAttribute("Visible");
				UIParameterClass visibility = Parameter(device, top, "Object" + o.Number, "Objects\\" + o.Number, visible == "0" ? 0 : 1);
				DeviceCommunicationObjectClass co = NewObject(device, o, visibility);
				foreach (LKGroupAddress ga in o.GroupAddresses)
				{
					Associate(project, co, ga.Value);
				}
			}

			// Objects of other devices come from the association list. There is one DeviceClass
			// per individual address and one object per number within it, so an object listed
			// under several group addresses is created once and gets one association for each
			// listing.
			Dictionary<int, DeviceClass> others = new Dictionary<int, DeviceClass>();
			foreach (ProjectGroupAddress pga in data.ProjectAssociationList)
			{
				foreach (LKKNXObject o in pga.KnxObjects)
				{
					DeviceClass other;
					if (!others.TryGetValue(o.Device.PhysAddr, out other))
					{
						other = new DeviceClass { Name = o.Device.Name, Description = o.Device.Description, IndividualAddress = o.Device.PhysAddr, Project = project, DomRoot = domRoot };
						others.Add(o.Device.PhysAddr, other);
					}
					DeviceCommunicationObjectClass co = null;
					foreach (DeviceCommunicationObjectClass existing in other.Objects.Items)
					{
						if (existing.CommunicationObjectNumber == o.Number)
						{
							co = existing;
						}
					}
					// If several existing objects share the number, the last one found is used.
					Associate(project, co ?? NewObject(other, o, null), pga.Value);
				}
			}

			AddParts(project.Parts, data.ProjectPart);
			return device;
		}

		/// <summary>
		/// Six flag letters in the order C R W T U I, with "-" for each flag that is off. An object
		/// with communication, write and transmit set prints "C-WT--".
		/// </summary>
		static string Flags(IDeviceCommunicationObject2 co)
		{
			return (co.CommunicationEnabled ? "C" : "-") + (co.ReadEnabled ? "R" : "-") + (co.WriteEnabled ? "W" : "-")
				+ (co.TransmissionEnabled ? "T" : "-") + (co.UpdateEnabled ? "U" : "-") + (co.ReadOnInitEnabled ? "I" : "-");
		}

		/// <summary>The device's parameters and objects and the project's group addresses.</summary>
		public static string Print(DeviceClass device)
		{
			FormatterParserClass formatter = new FormatterParserClass();
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			s.AppendLine("Parameters:");
			foreach (IDeviceParameter p in device.DeviceParameters)
			{
				s.AppendLine("  " + p.get_Path(device.DeviceParameters) + " = " + p.Value);
			}
			s.AppendLine("Objects:");
			foreach (IDeviceCommunicationObject2 co in device.DeviceCommunicationObjects)
			{
				List<string> addresses = new List<string>();
				foreach (IAssociation a in co.Associations)
				{
					// Addresses are formatted with the level count set in Build.
					addresses.Add(formatter.Format(a.GroupAddress.GroupAddress, "eteC.GroupAddress", 0));
				}
				s.AppendLine(string.Format("  {0} {1} | {2} | {3} | {4} | {5} | {6}", co.CommunicationObjectNumber, co.Name, co.Description,
					Flags(co), Priorities[(int)co.TransmissionPriority], string.Join(" ", addresses), co.Visible ? "visible" : "hidden"));
			}
			s.AppendLine("Group addresses:");
			foreach (IMainGroup mg in device.Project.MainGroups)
			{
				s.AppendLine("  " + mg.Address + " " + mg.Name);
				foreach (IMiddleGroup middle in mg.MiddleGroups)
				{
					s.AppendLine("    " + mg.Address + "/" + middle.Address + " " + middle.Name);
					foreach (IGroupAddress ga in middle.GroupAddresses)
					{
						// A negative length, stored for an unknown transport text, prints an empty
						// column.
						s.AppendLine("      " + formatter.Format(ga.GroupAddress, "eteC.GroupAddress", 0) + " " + ga.Name
							+ " | " + (ga.CommunicationObjectLength < 0 ? "" : Lengths[ga.CommunicationObjectLength]) + " | " + ga.Associations.Count + " associations");
					}
				}
			}
			return s.ToString();
		}
	}
}
