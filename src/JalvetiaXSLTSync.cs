/*
 * Defines an XML-serializable data model for sync data and reads and writes it with XmlSerializer.
 * SyncData holds a BaseNode root, whose LKData carries device objects (LKKNXObject with flags,
 * transmission, transport, device and group addresses), a group address list of ranges and
 * subgroups, project-linked group addresses, a project part tree and a group address style.
 * ReadFromFile replaces the whole root from a file, WriteToFile writes it as indented UTF-8, and
 * WriteToStream sends the same XML to a network stream after removing Ranges wrapper tags. Default
 * constructors fill members with empty strings, zeros or new objects so nothing starts null, and
 * copies of list-holding classes generally get new lists holding the same elements. Static Compare
 * methods fit Comparison<T>, and most of them put null objects first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ZALNOVIO.CTxPlugin1
{
    /// <summary>
    /// Six independent switches, each stored as an XML attribute of the Flags element.
    /// </summary>
    [ComVisible(false)] 
    public class LKFlags: ICloneable
    {
        [XmlAttribute]
        public bool IsReadEnabled;
        [XmlAttribute]
        public bool IsCommEnabled;
        [XmlAttribute]
        public bool IsTransmitEnabled;
        [XmlAttribute]
        public bool IsWriteEnabled;
        [XmlAttribute]
        public bool IsUpdateEnabled;
        [XmlAttribute]
        public bool IsReadOnInitEnabled;

        /// <summary>
        /// Everything starts false, so an attribute missing from a deserialized element keeps the
        /// value false.
        /// </summary>
        public LKFlags()
        {
            IsReadEnabled = false;
            IsCommEnabled = false;
            IsTransmitEnabled = false;
            IsWriteEnabled = false;
            IsUpdateEnabled = false;
            IsReadOnInitEnabled = false;
        }

        /// <summary>
        /// Copies each flag one by one; a null argument throws NullReferenceException.
        /// </summary>
        public LKFlags(LKFlags _flags)
        {
            IsReadEnabled = _flags.IsReadEnabled;
            IsCommEnabled = _flags.IsCommEnabled;
            IsTransmitEnabled = _flags.IsTransmitEnabled;
            IsWriteEnabled = _flags.IsWriteEnabled;
            IsUpdateEnabled = _flags.IsUpdateEnabled;
            IsReadOnInitEnabled = _flags.IsReadOnInitEnabled;
        }
        
        /// <summary>
        /// MemberwiseClone is enough here because every field is a bool.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Priority is kept as free text and defaults to an empty string, so the serializer still
    /// writes the attribute; XmlSerializer omits null attributes.
    /// </summary>
    [ComVisible(false)] 
    public class LKTransmission: ICloneable
    {
        [XmlAttribute]
        public String Priority;

        public LKTransmission()
        {
            Priority = "";
        }

        public LKTransmission(LKTransmission _transmission)
        {
            Priority = _transmission.Priority;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Transport type as free text, also defaulting to an empty string so the attribute is always
    /// written.
    /// </summary>
    [ComVisible(false)] 
    public class LKTransport: ICloneable
    {
        [XmlAttribute]
        public String Type;

        public LKTransport()
        {
            Type = "";
        }

        public LKTransport(LKTransport _transport)
        {
            Type = _transport.Type;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// PhysAddr is a plain Int32 that defaults to 0; Name and Description default to empty strings.
    /// </summary>
    [ComVisible(false)] 
    public class LKDevice: ICloneable
    {
        [XmlAttribute]
        public String Name;
        [XmlAttribute]
        public String Description;
        [XmlAttribute]
        public Int32 PhysAddr;

        public LKDevice()
        {
            Name = "";
            Description = "";
            PhysAddr = 0;
        }

        public LKDevice(LKDevice _device)
        {
            Name = _device.Name;
            Description = _device.Description;
            PhysAddr = _device.PhysAddr;
        }

        /// <summary>
        /// The fields are immutable strings or ints, so a memberwise copy is fully independent of
        /// the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Serialized under the XML type name Object. fConflict is XmlIgnore, so it exists only in
    /// memory and is never read from or written to a file.
    /// </summary>
    [XmlTypeAttribute(TypeName = "Object")]
    [ComVisible(false)] 
    public class LKKNXObject: ICloneable
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public Int32 Number;
        [XmlAttribute]
        public string FunctionText;
        [XmlAttribute]
        public string Description;
        [XmlIgnore]
        public bool fConflict;
        
        /// <summary>
        /// XmlSerializer writes this as a GroupAddresses wrapper element containing one child
        /// element per address.
        /// </summary>
        public List<LKGroupAddress> GroupAddresses;

        [XmlElementAttribute(ElementName = "Flags")]
        public LKFlags Flags;

        public LKTransmission Transmission;
        
        public LKTransport Transport;
        
        public LKDevice Device;
        
        /// <summary>
        /// Number defaults to -1, which sorts before any non-negative number under CompareByNumber;
        /// all sub-objects are created so callers can set their fields directly.
        /// </summary>
        public LKKNXObject()
        {
            Name = "";
            Number = -1;
            FunctionText = "";
            Description = "";
            fConflict = false;
            GroupAddresses = new List<LKGroupAddress>();
            Flags = new LKFlags();
            Transmission = new LKTransmission();
            Transport = new LKTransport();
            Device = new LKDevice();
        }

        /// <summary>
        /// Private, and called here only by Clone. It builds a new list and new sub-objects, but
        /// the LKGroupAddress items inside the list remain the same instances as in the source.
        /// </summary>
        private LKKNXObject(string _Name, Int32 _Number, string _FunctionText, string _Description, bool _fConflict, List<LKGroupAddress> _GroupAddresses, LKFlags _Flags, LKTransmission _Transmission, LKTransport _Transport, LKDevice _Device)
        {
            Name = _Name;
            Number = _Number;
            FunctionText = _FunctionText;
            Description = _Description;
            fConflict = _fConflict;
            GroupAddresses = new List<LKGroupAddress>(_GroupAddresses); 
            Flags = new LKFlags(_Flags);
            Transmission = new LKTransmission(_Transmission);
            Transport = new LKTransport(_Transport);
            Device = new LKDevice(_Device);
        }

        /// <summary>
        /// Flags, Transmission, Transport and Device are copied into new objects. GroupAddresses is
        /// a new list holding the same LKGroupAddress instances, so setting fConflict on an address
        /// through the copy also changes it in the source.
        /// </summary>
        public LKKNXObject(LKKNXObject obj)
        {
            Name = obj.Name;
            Number = obj.Number;
            FunctionText = obj.FunctionText;
            Description = obj.Description;
            fConflict = obj.fConflict;
            GroupAddresses = new List<LKGroupAddress>(obj.GroupAddresses); 
            Flags = new LKFlags(obj.Flags);
            Transmission = new LKTransmission(obj.Transmission);
            Transport = new LKTransport(obj.Transport);
            Device = new LKDevice(obj.Device);
        }

        public object Clone()
        {
            return new LKKNXObject(this.Name, this.Number, this.FunctionText, this.Description, this.fConflict, this.GroupAddresses, this.Flags, this.Transmission, this.Transport, this.Device);
        }

        /// <summary>
        /// Null objects sort first, then null names. For example, (null, obj) returns -1; names "A"
        /// and "B" give a negative result from culture-aware String.CompareTo.
        /// </summary>
        public static int CompareByName(LKKNXObject objA, LKKNXObject objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;

            if (objA.Name == null && objB.Name == null)
                return 0;
            else if (objA.Name == null)
                return -1;
            else if (objB.Name == null)
                return 1;
            else
                return objA.Name.CompareTo(objB.Name);
        }

        /// <summary>
        /// Orders by Number only; a default object (-1) against Number 5 returns -1.
        /// </summary>
        public static int CompareByNumber(LKKNXObject objA, LKKNXObject objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.Number.CompareTo(objB.Number);
        }

        /// <summary>
        /// Same null ordering as CompareByName, applied to Description.
        /// </summary>
        public static int CompareByDescription(LKKNXObject objA, LKKNXObject objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;

            if (objA.Description == null && objB.Description == null)
                return 0;
            else if (objA.Description == null)
                return -1;
            else if (objB.Description == null)
                return 1;
            else
                return objA.Description.CompareTo(objB.Description);
        }
    }

    /// <summary>
    /// Value holds the address as a single Int32 and Name is its label; fConflict is not
    /// serialized.
    /// </summary>
    [ComVisible(false)] 
    public class LKGroupAddress: ICloneable
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public Int32 Value;
        [XmlIgnore]
        public bool fConflict;
        
        public LKGroupAddress()
        {
            Name = "";
            Value = 0;
            fConflict = false;
        }

        public LKGroupAddress(LKGroupAddress _GA)
        {
            Name = _GA.Name;
            Value = _GA.Value;
            fConflict = _GA.fConflict;
        }

        /// <summary>
        /// Called on a ProjectGroupAddress through this class or ICloneable, MemberwiseClone still
        /// returns a ProjectGroupAddress, and that copy shares the same KnxObjects list.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Null objects sort first; Name is compared with culture-aware CompareTo.
        /// </summary>
        public static int CompareByName(LKGroupAddress objA, LKGroupAddress objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.Name.CompareTo(objB.Name);
        }

        public static int CompareByValue(LKGroupAddress objA, LKGroupAddress objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.Value.CompareTo(objB.Value);
        }
    }

    /// <summary>
    /// XML type GroupRange: a named span from RangeStart to RangeEnd that can hold nested child
    /// ranges in Ranges. Both bounds default to 0.
    /// </summary>
    [ComVisible(false)] 
    [XmlTypeAttribute(TypeName = "GroupRange")]
    public class LKRange: ICloneable
    {
        [XmlAttribute]
        public String Name;
        [XmlAttribute]
        public Int32 RangeStart;
        [XmlAttribute]
        public Int32 RangeEnd;

        public List<LKRange> Ranges;

        public LKRange()
        {
            Name = "";
            RangeStart = 0;
            RangeEnd = 0;
            Ranges = new List<LKRange>();
        }

        /// <summary>
        /// Copies the name and bounds only. The copy starts with an empty child list, so nested
        /// ranges are not carried over.
        /// </summary>
        public LKRange(LKRange _Rg)
        {
            Name = _Rg.Name;
            RangeStart = _Rg.RangeStart;
            RangeEnd = _Rg.RangeEnd;
            Ranges = new List<LKRange>();
        }

        /// <summary>
        /// Unlike the copy constructor, MemberwiseClone keeps the same Ranges list object, so
        /// adding a child to the clone also adds it to the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public static int CompareByName(LKRange objA, LKRange objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.Name.CompareTo(objB.Name);
        }

        /// <summary>
        /// Each bound comparer looks at a single bound: ranges 0–10 and 0–5 compare equal here, but
        /// CompareByRangeEnd orders 0–5 first.
        /// </summary>
        public static int CompareByRangeStart(LKRange objA, LKRange objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.RangeStart.CompareTo(objB.RangeStart);
        }

        public static int CompareByRangeEnd(LKRange objA, LKRange objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.RangeEnd.CompareTo(objB.RangeEnd);
        }
    }

    /// <summary>
    /// XML type SubGroup: pairs one group address with its transport. Both members are non-null
    /// after either constructor.
    /// </summary>
    [ComVisible(false)] 
    [XmlTypeAttribute(TypeName = "SubGroup")]
    public class LKSubGroup: ICloneable
    {
        public LKGroupAddress GroupAddress;

        public LKTransport Transport;

        public LKSubGroup()
        {
            GroupAddress = new LKGroupAddress();
            Transport = new LKTransport();
        }

        /// <summary>
        /// Both parts are copied into new objects, so the result shares no mutable object with the
        /// source.
        /// </summary>
        public LKSubGroup(LKSubGroup _SG)
        {
            GroupAddress = new LKGroupAddress(_SG.GroupAddress);
            Transport = new LKTransport(_SG.Transport);
        }

        public object Clone()
        {
            return new LKSubGroup(this);
        }

        /// <summary>
        /// Compares the nested address names. GroupAddress is dereferenced without a null check, so
        /// both entries need one; null names sort first.
        /// </summary>
        public static int CompareByName(LKSubGroup objA, LKSubGroup objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;

            if (objA.GroupAddress.Name == null && objB.GroupAddress.Name == null)
                return 0;
            else if (objA.GroupAddress.Name == null)
                return -1;
            else if (objB.GroupAddress.Name == null)
                return 1;
            else
                return objA.GroupAddress.Name.CompareTo(objB.GroupAddress.Name);
        }

        public static int CompareByValue(LKSubGroup objA, LKSubGroup objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;
            else
                return objA.GroupAddress.Value.CompareTo(objB.GroupAddress.Value);
        }
    }

    /// <summary>
    /// Top-level container of ranges and subgroups. The copy constructor and Clone create new lists
    /// that hold the same LKRange and LKSubGroup instances.
    /// </summary>
    [ComVisible(false)] 
    public class LKGroupAddressList: ICloneable
    {
        public List<LKRange> Ranges;
        public List<LKSubGroup> SubGroups;

        public LKGroupAddressList()
        {
            Ranges = new List<LKRange>();
            SubGroups = new List<LKSubGroup>();
        }

        public LKGroupAddressList(LKGroupAddressList _GAL)
        {
            Ranges = new List<LKRange>(_GAL.Ranges);
            SubGroups = new List<LKSubGroup>(_GAL.SubGroups);
        }

        public object Clone()
        {
            return new LKGroupAddressList(this);
        }
    }

    /// <summary>
    /// A group address extended with the list of device objects linked to it; LKData keeps these in
    /// ProjectAssociationList.
    /// </summary>
    [ComVisible(false)] 
    public class ProjectGroupAddress : LKGroupAddress
    {
        public List<LKKNXObject> KnxObjects;

        public ProjectGroupAddress()
        {
            KnxObjects = new List<LKKNXObject>();
        }

        public ProjectGroupAddress(ProjectGroupAddress _PGA) : base(_PGA)
        {
            KnxObjects = new List<LKKNXObject>(_PGA.KnxObjects);
        }

        /// <summary>
        /// The new keyword hides the base Clone. Called through a ProjectGroupAddress-typed
        /// reference, this runs the copy constructor (new KnxObjects list, same items). Called
        /// through LKGroupAddress or ICloneable, the base MemberwiseClone runs instead.
        /// </summary>
        public new object Clone()
        {
            return new ProjectGroupAddress(this);
        }
    }

    /// <summary>
    /// XML type ProjectPart: forms a tree through ProjectParts and also carries a ParentProjectPart
    /// string attribute.
    /// </summary>
    [XmlTypeAttribute(TypeName = "ProjectPart")]
    [ComVisible(false)] 
    public class LKProjectPart: ICloneable 
    {
        public List<LKProjectPart> ProjectParts;
        [XmlAttribute]
        public String ParentProjectPart;
        [XmlAttribute]
        public String Name;
        [XmlAttribute]
        public String PartType;

        public LKProjectPart()
        {
            ProjectParts = new List<LKProjectPart>();
            ParentProjectPart = "";
            Name = "";
            PartType = "";
        }
        /// <summary>
        /// The copy gets a new child list holding the same child instances, so editing a child
        /// through the copy edits the source tree.
        /// </summary>
        public LKProjectPart(LKProjectPart _PP)
        {
            ProjectParts = new List<LKProjectPart>(_PP.ProjectParts);
            ParentProjectPart = _PP.ParentProjectPart;
            Name = _PP.Name;
            PartType = _PP.PartType;
        }

        public object Clone()
        {
            return new LKProjectPart(this);
        }

        /// <summary>
        /// Null parts sort first, then null ParentProjectPart strings.
        /// </summary>
        public static int CompareByParentProjectPart(LKProjectPart objA, LKProjectPart objB)
        {
            if (objA == null && objB == null)
                return 0;
            else if (objA == null)
                return -1;
            else if (objB == null)
                return 1;

            if (objA.ParentProjectPart == null && objB.ParentProjectPart == null)
                return 0;
            else if (objA.ParentProjectPart == null)
                return -1;
            else if (objB.ParentProjectPart == null)
                return 1;
            else
                return objA.ParentProjectPart.CompareTo(objB.ParentProjectPart);
        }

        /// <summary>
        /// Both arguments must be non-null objects because Name is read without a check; null Name
        /// values sort first.
        /// </summary>
        public static int CompareByName(LKProjectPart objA, LKProjectPart objB)
        {
            if (objA.Name == null && objB.Name == null)
                return 0;
            else if (objA.Name == null)
                return -1;
            else if (objB.Name == null)
                return 1;
            else
                return objA.Name.CompareTo(objB.Name);
        }

        public static int CompareByPartType(LKProjectPart objA, LKProjectPart objB)
        {
            if (objA.PartType == null && objB.PartType == null)
                return 0;
            else if (objA.PartType == null)
                return -1;
            else if (objB.PartType == null)
                return 1;
            else
                return objA.PartType.CompareTo(objB.PartType);
        }
    }

    /// <summary>
    /// Payload under the root: device objects, the group address list, project associations, the
    /// project part tree and the numeric group address style.
    /// </summary>
    [ComVisible(false)] 
    public class LKData: ICloneable
    {
        public List<LKKNXObject> DeviceObjects;

        public LKGroupAddressList GroupAddressList;

        public List<ProjectGroupAddress> ProjectAssociationList;

        public LKProjectPart ProjectPart;

        /// <summary>
        /// The style is stored as an Int32 attribute; the default is the numeric value of
        /// LkTEnumGroupAddressStyle.gasThreeLevel.
        /// </summary>
        [XmlAttribute]
        public Int32 groupstyle;

        public LKData()
        {
            DeviceObjects = new List<LKKNXObject>();
            GroupAddressList = new LKGroupAddressList();
            ProjectAssociationList = new List<ProjectGroupAddress>();
            ProjectPart = new LKProjectPart();
            groupstyle = Convert.ToInt32(LkTEnumGroupAddressStyle.gasThreeLevel);
        }

        /// <summary>
        /// The top-level lists are new but share their elements with the source; GroupAddressList
        /// and ProjectPart get their own wrapper objects through their copy constructors.
        /// </summary>
        public LKData(LKData _data)
        {
            DeviceObjects = new List<LKKNXObject>(_data.DeviceObjects);
            GroupAddressList = new LKGroupAddressList(_data.GroupAddressList);
            ProjectAssociationList = new List<ProjectGroupAddress>(_data.ProjectAssociationList);
            ProjectPart = new LKProjectPart(_data.ProjectPart);
            groupstyle = _data.groupstyle;
        }

        public object Clone()
        {
            return new LKData(this);
        }
    }

    /// <summary>
    /// The serializer is built for this type, so this attribute sets the document's root element:
    /// its name comes from LkUiKonstanten.sRootTag, in a fixed namespace.
    /// </summary>
    [ComVisible(false)] 
    [XmlRootAttribute(ElementName=LkUiKonstanten.sRootTag, Namespace="http://www.plugin-vendor.example/ETT/ETS/Sync")]
    public class BaseNode: ICloneable
    {
        public LKData Data;
        const string ns = "http://www.plugin-vendor.example/ETT/ETS/Sync";

        public BaseNode()
        {
            Data = new LKData();
        }

        public BaseNode(BaseNode _bn)
        {
            Data = new LKData(_bn.Data);
        }

        public object Clone()
        {
            return new BaseNode(this);
        }
    }

    /// <summary>
    /// Holds the root node and moves it to and from XML; ReadFromFile replaces BN as a whole.
    /// </summary>
    [ComVisible(false)] 
public class SyncData : ICloneable
    {
        public BaseNode BN;

        public SyncData()
        {
            BN = new BaseNode();
        }

        /// <summary>
        /// Goes through the BaseNode and LKData copy constructors, so the copy has separate lists
        /// that share their items.
        /// </summary>
        public SyncData(SyncData _sn)
        {
            BN= new BaseNode(_sn.BN);
        }

        public object Clone()
        {
            return new SyncData(this);
        }

        /// <summary>
        /// Deserialize runs before BN is assigned, so a missing file or malformed XML throws and
        /// leaves BN unchanged; the reader is closed either way. Setting XmlResolver to null stops
        /// the reader from fetching external resources such as a referenced DTD.
        /// </summary>
        public void ReadFromFile(System.String sDatei)
        {
            System.Xml.Serialization.XmlSerializer xmls = null;
            System.Xml.XmlTextReader xmltr = null;
            try
            {
                xmls = new System.Xml.Serialization.XmlSerializer(typeof(BaseNode));
                xmltr = new System.Xml.XmlTextReader(sDatei);
                xmltr.XmlResolver = null;
                BN = (BaseNode)xmls.Deserialize(xmltr);
            }
            finally
            {
                if (xmltr != null)
                    xmltr.Close();
            }
        }

        /// <summary>
        /// Creates or overwrites sDatei with indented UTF-8 XML and declares the sXSI prefix for
        /// LkUiKonstanten.sSchemaNameSpace. If serialization throws, the writer is still closed and
        /// whatever was already written stays in the file.
        /// </summary>
        public void WriteToFile(System.String sDatei)
        {
            System.Xml.Serialization.XmlSerializer xmls = null;
            System.Xml.XmlTextWriter xmlts = null;

            try
            {
                xmls = new System.Xml.Serialization.XmlSerializer(typeof(BaseNode));
                xmlts = new System.Xml.XmlTextWriter(sDatei, System.Text.Encoding.UTF8);
                System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                ns.Add("sXSI", LkUiKonstanten.sSchemaNameSpace);
                xmlts.Formatting = System.Xml.Formatting.Indented;
                xmls.Serialize(xmlts, BN, ns);
                xmlts.Flush();
            }
            finally
            {
                if (xmlts != null)
                    xmlts.Close();
            }
        }

        /// <summary>
        /// Serializes the same way as WriteToFile, but into memory, so the text can be edited
        /// before it is sent.
        /// </summary>
        public void WriteToStream(System.Net.Sockets.NetworkStream _stream)
        {
            System.Xml.Serialization.XmlSerializer xmls = null;
            System.Xml.XmlTextWriter xmlts = null;

            MemoryStream mst = new MemoryStream();
            MemoryStream stemp = new MemoryStream();

            try
            {
                xmls = new System.Xml.Serialization.XmlSerializer(typeof(BaseNode));
                xmlts = new System.Xml.XmlTextWriter(mst, System.Text.Encoding.UTF8);
                System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                ns.Add("sXSI", LkUiKonstanten.sSchemaNameSpace);
                xmlts.Formatting = System.Xml.Formatting.Indented;
                xmls.Serialize(xmlts, BN, ns);

                // The flush pushes all serialized bytes into mst before ToArray reads them.
                xmlts.Flush();

                mst.Position = 0;

                byte[] bBuffer = mst.ToArray();

                string sXML = System.Text.Encoding.UTF8.GetString(bBuffer);
                // Removes Ranges wrapper tags, only where a tag is followed by CRLF, so GroupRange
                // elements sit directly under their parent. For example, "  <Ranges>\r\n
                // <GroupRange .../>" becomes "      <GroupRange .../>". Empty self-closing Ranges
                // tags are dropped as well.
                sXML = sXML.Replace("<Ranges>\r\n", "");
                sXML = sXML.Replace("</Ranges>\r\n", "");
                sXML = sXML.Replace("<Ranges />\r\n", "");
                sXML = sXML.Replace("<Ranges/>\r\n", "");

                // The edited text is re-encoded and staged in stemp; WriteTo then copies all of
                // its contents to the network stream in one call.
                bBuffer = System.Text.Encoding.UTF8.GetBytes(sXML);

                stemp.Write(bBuffer, 0, bBuffer.Length);
                stemp.Flush();

                stemp.WriteTo(_stream);
                _stream.Flush();
            }
            finally
            {
                // Only the XML writer is closed; _stream stays open for the caller.
                if (xmlts != null)
                    xmlts.Close();
            }
        }

    }
}
