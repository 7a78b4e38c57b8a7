/*
 * Stand-in for the engineering suite's EtecDOM interop assembly, which can't be had here. It holds
 * an in-memory project (one device with its application program, parameters and communication
 * objects, the project's main, middle and sub group addresses, associations, project parts and
 * manufacturers) that the plug-in reads and writes. Collections are 1-based like the suite's.
 * The *Class types are what a host uses to build the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EIBA.Interop.EtecDOM
{
	public interface IDomBase { }

	public struct _RemotableHandle { }

	public interface IDeviceParameterDialog
	{
		void SetObjects(uint cObjects, ref object ppUnk);
		void ShowModal(ref _RemotableHandle hWndOwner);
	}

	public enum EtecTransmissionPriority
	{
		prioSystem = 0, prioHigh = 1, prioAlarm = 2, prioLow = 3,
		SystemPriority = prioSystem, HighPriority = prioHigh, AlarmPriority = prioAlarm, LowPriority = prioLow
	}

	public interface Manufacturer { int ID { get; } string Name { get; } }

	public interface IUIParameter
	{
		string Name { get; }
		int DisplayOrder { get; }
		UIParameters DependentParameters { get; }
		string get_Path(IDomBase parent);
	}
	public interface UIParameter : IUIParameter { }
	public interface UIParameters : IDomBase, IEnumerable { int Count { get; } }

	public interface IApplicationProgram
	{
		string Name { get; }
		int DeviceType { get; }
		int Version { get; }
		Manufacturer Manufacturer { get; }
		UIParameters UIParameters { get; }
		UIParameters TopLevelParameters { get; }
	}

	public interface IDeviceParameter
	{
		object Value { get; set; }
		IUIParameter Parameter { get; }
		string get_Path(IDeviceParameters parent);
	}
	public interface IDeviceParameters : IEnumerable
	{
		int Count { get; }
		IDeviceParameter this[object index] { get; }
		object GetObject(string path);
	}

	public interface ICommunicationObject
	{
		IUIParameter ParentParameter { get; }
		string Name { get; }
		string Description { get; }
		bool ReadEnabled { get; }
		bool CommunicationEnabled { get; }
		bool TransmissionEnabled { get; }
		bool WriteEnabled { get; }
		bool UpdateEnabled { get; }
		EtecTransmissionPriority TransmissionPriority { get; }
	}

	public interface IDeviceCommunicationObject
	{
		ICommunicationObject CommunicationObject { get; }
		IDevice Parent { get; }
	}
	public interface IDeviceCommunicationObject2 : IDeviceCommunicationObject
	{
		int CommunicationObjectNumber { get; }
		string CommunicationObjectName { get; }
		string CommunicationObjectFunction { get; }
		int CommunicationObjectLength { get; }
		bool Visible { get; }
		string Name { get; set; }
		string Description { get; set; }
		bool ReadEnabled { get; set; }
		bool CommunicationEnabled { get; set; }
		bool TransmissionEnabled { get; set; }
		bool WriteEnabled { get; set; }
		bool UpdateEnabled { get; set; }
		bool ReadOnInitEnabled { get; set; }
		EtecTransmissionPriority TransmissionPriority { get; set; }
		IAssociations Associations { get; }
		string get_Path(IDeviceCommunicationObjects parent);
	}
	public interface IDeviceCommunicationObjects : IEnumerable
	{
		int Count { get; }
		IDeviceCommunicationObject2 this[object index] { get; }
	}

	public interface IAssociation
	{
		GroupAddress GroupAddress { get; }
		object _Parent { get; }
		void Delete();
	}
	public interface Association : IAssociation { }
	public interface IAssociations : IEnumerable
	{
		int Count { get; }
		IAssociation this[object index] { get; }
		IAssociation Add(IGroupAddress groupAddress);
	}

	public interface IGroupAddress
	{
		int Address { get; }
		int GroupAddress { get; }
		string Name { get; }
		int CommunicationObjectLength { get; }
		IAssociations Associations { get; }
	}
	public interface GroupAddress : IGroupAddress { }
	public interface IGroupAddresses : IEnumerable { IGroupAddress Add(int address, string name); }
	public interface IAllGroupAddresses : IEnumerable { }

	public interface IMiddleGroup
	{
		int Address { get; }
		int GroupAddress { get; }
		string Name { get; }
		IGroupAddresses GroupAddresses { get; }
	}
	public interface MiddleGroup : IMiddleGroup { }
	public interface IMiddleGroups : IEnumerable { IMiddleGroup Add(int address, string name); }

	public interface IMainGroup
	{
		int Address { get; }
		int GroupAddress { get; }
		string Name { get; }
		IMiddleGroups MiddleGroups { get; }
		IGroupAddresses GroupAddresses { get; }
	}
	public interface MainGroup : IMainGroup { }
	public interface IMainGroups : IEnumerable { IMainGroup Add(int address, string name); }

	public interface ProjectPart { string Name { get; } string PartType { get; } ProjectParts ProjectParts { get; } }
	public interface ProjectParts : IEnumerable { }

	public interface IProject
	{
		string Name { get; }
		IMainGroups MainGroups { get; }
		IAllGroupAddresses GroupAddresses { get; }
		ProjectParts ProjectParts { get; }
	}

	public interface IDevice : IDomBase
	{
		string Name { get; }
		string Description { get; }
		int IndividualAddress { get; }
		string IndividualAddressText { get; }
		IApplicationProgram ApplicationProgram { get; }
		IDeviceParameters DeviceParameters { get; }
		IDeviceCommunicationObjects DeviceCommunicationObjects { get; }
		IProject Project { get; }
		DomRoot DomRoot { get; }
	}

	public class DomRoot
	{
		public List<Manufacturer> Manufacturers = new List<Manufacturer>();
	}

	/// <summary>1-based list; enumerates a snapshot, so items may be removed while it runs.</summary>
	public class DomCollection<T> : IEnumerable
	{
		public List<T> Items = new List<T>();
		public int Count { get { return Items.Count; } }
		public T this[object index] { get { return Items[Convert.ToInt32(index) - 1]; } }
		public IEnumerator GetEnumerator() { return new List<T>(Items).GetEnumerator(); }
	}

	public class ManufacturerClass : Manufacturer
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}

	public class UIParameterClass : DomCollection<UIParameter>, UIParameter, UIParameters
	{
		public string Name { get; set; }
		public string Path { get; set; }
		public int DisplayOrder { get; set; }
		public UIParameters DependentParameters { get { return this; } }
		public string get_Path(IDomBase parent) { return Path; }
	}

	public class ApplicationProgramClass : IApplicationProgram
	{
		public string Name { get; set; }
		public int DeviceType { get; set; }
		public int Version { get; set; }
		public Manufacturer Manufacturer { get; set; }
		public UIParameterClass All = new UIParameterClass();
		public UIParameterClass TopLevel = new UIParameterClass();
		public UIParameters UIParameters { get { return All; } }
		public UIParameters TopLevelParameters { get { return TopLevel; } }
	}

	public class DeviceParameterClass : IDeviceParameter
	{
		public object Value { get; set; }
		public IUIParameter Parameter { get; set; }
		public string get_Path(IDeviceParameters parent) { return Parameter.get_Path(null); }
	}

	public class DeviceParametersClass : DomCollection<IDeviceParameter>, IDeviceParameters
	{
		public object GetObject(string path)
		{
			foreach (IDeviceParameter p in Items)
			{
				if (string.Equals(p.get_Path(this), path, StringComparison.OrdinalIgnoreCase))
				{
					return p;
				}
			}
			throw new ArgumentException("no parameter at " + path, "path");
		}
	}

	public class CommunicationObjectClass : ICommunicationObject
	{
		public IUIParameter ParentParameter { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool ReadEnabled { get; set; }
		public bool CommunicationEnabled { get; set; }
		public bool TransmissionEnabled { get; set; }
		public bool WriteEnabled { get; set; }
		public bool UpdateEnabled { get; set; }
		public EtecTransmissionPriority TransmissionPriority { get; set; }
	}

	public class DeviceCommunicationObjectClass : IDeviceCommunicationObject2
	{
		public DeviceCommunicationObjectClass() { Associations = new AssociationsClass(this); }
		public ICommunicationObject CommunicationObject { get; set; }
		public IDevice Parent { get; set; }
		public int CommunicationObjectNumber { get; set; }
		public string CommunicationObjectName { get { return CommunicationObject.Name; } }
		public string CommunicationObjectFunction { get; set; }
		public int CommunicationObjectLength { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool ReadEnabled { get; set; }
		public bool CommunicationEnabled { get; set; }
		public bool TransmissionEnabled { get; set; }
		public bool WriteEnabled { get; set; }
		public bool UpdateEnabled { get; set; }
		public bool ReadOnInitEnabled { get; set; }
		public EtecTransmissionPriority TransmissionPriority { get; set; }
		public IAssociations Associations { get; private set; }
		public string get_Path(IDeviceCommunicationObjects parent) { return "Object\\" + CommunicationObjectNumber; }

		/// <summary>Follows the value of the device parameter behind CommunicationObject.ParentParameter.</summary>
		public bool Visible
		{
			get
			{
				foreach (IDeviceParameter p in Parent.DeviceParameters)
				{
					if (p.Parameter == CommunicationObject.ParentParameter)
					{
						return Convert.ToInt32(p.Value) != 0;
					}
				}
				return true;
			}
		}
	}

	public class DeviceCommunicationObjectsClass : DomCollection<IDeviceCommunicationObject2>, IDeviceCommunicationObjects { }

	public class AssociationClass : Association
	{
		public DeviceCommunicationObjectClass Object;
		public GroupAddressClass Address;
		public GroupAddress GroupAddress { get { return Address; } }
		public object _Parent { get { return Object; } }
		public void Delete()
		{
			((AssociationsClass)Object.Associations).Items.Remove(this);
			Address.AssociationList.Items.Remove(this);
		}
	}

	public class AssociationsClass : DomCollection<IAssociation>, IAssociations
	{
		DeviceCommunicationObjectClass m_owner;
		public AssociationsClass(DeviceCommunicationObjectClass owner) { m_owner = owner; }
		public IAssociation Add(IGroupAddress groupAddress)
		{
			AssociationClass a = new AssociationClass();
			a.Object = m_owner;
			a.Address = (GroupAddressClass)groupAddress;
			Items.Add(a);
			a.Address.AssociationList.Items.Add(a);
			return a;
		}
	}

	public class GroupAddressClass : GroupAddress
	{
		public int Address { get; set; }
		public int GroupAddress { get; set; }
		public string Name { get; set; }
		public int CommunicationObjectLength { get; set; }
		public AssociationsClass AssociationList = new AssociationsClass(null);
		public IAssociations Associations { get { return AssociationList; } }
	}

	public class GroupAddressesClass : DomCollection<IGroupAddress>, IGroupAddresses, IAllGroupAddresses
	{
		public int Base;
		public IGroupAddress Add(int address, string name)
		{
			GroupAddressClass ga = new GroupAddressClass();
			ga.Address = address;
			ga.GroupAddress = Base | address;
			ga.Name = name;
			ga.CommunicationObjectLength = -1;
			Items.Add(ga);
			return ga;
		}
	}

	public class MiddleGroupClass : MiddleGroup
	{
		public int Address { get; set; }
		public string Name { get; set; }
		public GroupAddressesClass Addresses = new GroupAddressesClass();
		/// <summary>The lowest valid address in the group (0/0/0 is none).</summary>
		public int GroupAddress { get { return Math.Max(Addresses.Base, 1); } }
		public IGroupAddresses GroupAddresses { get { return Addresses; } }
	}

	public class MiddleGroupsClass : DomCollection<IMiddleGroup>, IMiddleGroups
	{
		public int Base;
		public IMiddleGroup Add(int address, string name)
		{
			MiddleGroupClass mg = new MiddleGroupClass();
			mg.Address = address;
			mg.Name = name;
			mg.Addresses.Base = Base | (address << 8);
			Items.Add(mg);
			return mg;
		}
	}

	public class MainGroupClass : MainGroup
	{
		public int Address { get; set; }
		public string Name { get; set; }
		public MiddleGroupsClass Middles = new MiddleGroupsClass();
		public int GroupAddress { get { return Math.Max(Middles.Base, 1); } }
		public IMiddleGroups MiddleGroups { get { return Middles; } }

		/// <summary>All addresses of the main group, as the two-level view lists them.</summary>
		public IGroupAddresses GroupAddresses
		{
			get
			{
				GroupAddressesClass all = new GroupAddressesClass();
				foreach (MiddleGroupClass mg in Middles.Items)
				{
					all.Items.AddRange(mg.Addresses.Items);
				}
				return all;
			}
		}
	}

	public class MainGroupsClass : DomCollection<IMainGroup>, IMainGroups
	{
		public IMainGroup Add(int address, string name)
		{
			MainGroupClass mg = new MainGroupClass();
			mg.Address = address;
			mg.Name = name;
			mg.Middles.Base = address << 11;
			Items.Add(mg);
			return mg;
		}
	}

	public class ProjectPartClass : DomCollection<ProjectPart>, ProjectPart, ProjectParts
	{
		public string Name { get; set; }
		public string PartType { get; set; }
		public ProjectParts ProjectParts { get { return this; } }
	}

	public class ProjectClass : IProject
	{
		public string Name { get; set; }
		public MainGroupsClass Mains = new MainGroupsClass();
		public ProjectPartClass Parts = new ProjectPartClass();
		public IMainGroups MainGroups { get { return Mains; } }
		public ProjectParts ProjectParts { get { return Parts; } }

		public IAllGroupAddresses GroupAddresses
		{
			get
			{
				GroupAddressesClass all = new GroupAddressesClass();
				foreach (MainGroupClass mg in Mains.Items)
				{
					foreach (IGroupAddress ga in mg.GroupAddresses)
					{
						all.Items.Add(ga);
					}
				}
				return all;
			}
		}
	}

	public class DeviceClass : IDevice
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public int IndividualAddress { get; set; }
		/// <summary>Area.line.device, from the 16-bit individual address.</summary>
		public string IndividualAddressText
		{
			get { return (IndividualAddress >> 12) + "." + ((IndividualAddress >> 8) & 0xF) + "." + (IndividualAddress & 0xFF); }
		}
		public IApplicationProgram ApplicationProgram { get; set; }
		public DeviceParametersClass Parameters = new DeviceParametersClass();
		public DeviceCommunicationObjectsClass Objects = new DeviceCommunicationObjectsClass();
		public IDeviceParameters DeviceParameters { get { return Parameters; } }
		public IDeviceCommunicationObjects DeviceCommunicationObjects { get { return Objects; } }
		public IProject Project { get; set; }
		public DomRoot DomRoot { get; set; }
	}
}
