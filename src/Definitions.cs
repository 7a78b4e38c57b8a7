/*
 * Defines the XML data model exchanged with the configuration tool, plus an entry type for tools
 * found on the network. BMSyncData wraps the tree BN, BaseMetaData, then BaseData and MetaData,
 * which in turn holds Device, ETS and Designer with their host, version and database parts. Its
 * read and write methods serialize only BN, as an LkSyncBaseMetaData root, to or from a file or
 * stream. Fields marked XmlAttribute become attributes and nested objects become child elements,
 * so renaming a public field changes the XML. Each UdpServerListEntry owns one BMSyncData.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace ZALNOVIO.CTxPlugin1
{
	#region " Klasse Hostinformationen eines UDP-Servers "
	/// <summary>
	/// Eintraege fuer die Server-Liste.
	/// </summary>
	[ ComVisible( false ) ]
	public class UdpServerListEntry
	{
		/// <summary>
		/// Server- und Portadresse des Servers.
		/// </summary>
		public IPEndPoint						Server;
		/// <summary>
		/// Client- und Portadresse.
		/// </summary>
		public IPEndPoint						LocalEndpoint;
		/// <summary>
		/// empfangene Daten vom Server
		/// </summary>
		public byte[]							strReceiveData;

		/// <summary>
		/// zur spaeteren allgemeinen Verwendung; derzeit nicht belegt
		/// </summary>
		private bool							m_fActive;
		
		/// <summary>
		/// synchronisierte Basisdaten
		/// </summary>
		public BMSyncData						m_SyncBaseMetaData;

		/// <summary>
		/// Server connectable ?
		/// <value>true/false</value>
		/// </summary>
		public bool	Active
		{
			// Plain flag over m_fActive; both constructors start it at false.
			get
			{
				return( m_fActive );
			}
			set
			{
				m_fActive = value;
			}
		}

		/// <summary>
		/// Konstruktor der Klasse
		/// </summary>
		public UdpServerListEntry()
		{
			Server				= new IPEndPoint( new IPAddress( 0 ), 0 );
			LocalEndpoint		= new IPEndPoint( new IPAddress( 0 ), 0 );
			m_fActive			= false;
			m_SyncBaseMetaData	= new BMSyncData();
		}

		/// <summary>
		/// Konstruktor der Klasse
		/// </summary>
		/// <param name="_server">Serverinfo; Server- und Portadresse</param>
		/// <param name="_localEndpoint">lokaler Host; Client- und Portadresse</param>
		/// <param name="sData">Datenbytes</param>
		public UdpServerListEntry( IPEndPoint _server, IPEndPoint _localEndpoint, byte[] sData )
		{
			// Copies address and port into new IPEndPoint objects, so later changes to the
			// caller's endpoints do not reach this entry. The data array is stored by reference,
			// and a null endpoint throws here.
			Server				= new IPEndPoint( _server.Address, _server.Port );
			LocalEndpoint		= new IPEndPoint( _localEndpoint.Address, _localEndpoint.Port );
			strReceiveData		= sData;
			m_fActive			= false;
			// Every entry starts with its own empty BMSyncData, never null.
			m_SyncBaseMetaData	= new BMSyncData();
		}

		/// <summary>
		/// Destruktor der Klasse
		/// </summary>
		~UdpServerListEntry()
		{}


		#region " Methoden "
		public bool SetBaseMetaData()
		{
			bool	fReturn = true;

			return( fReturn );
		}

		#endregion
	}
	#endregion

	#region " allgemeine Daten bestehender und neuer Geraete "
	/// <summary>
	/// der XML Datenblock LkBaseData
	/// zur Synchronisation
	/// </summary>
	[ ComVisible( false ) ]
	public class LkBaseData : ICloneable
	{
		/// <summary>
		/// Serialisierbares, Standard-Element, Hersteller-ID
		/// </summary>
		[ XmlAttributeAttribute() ]
		public int				KNXManufacturerID;
		/// <summary>
		/// Serialisierbares, Standard-Element, Applikationsnummer
		/// </summary>
		[ XmlAttributeAttribute() ]
		public int				KNXAppNumber;
		/// <summary>
		/// Serialisierbares, Standard-Element, einmalige ID des Geraetes
		/// </summary>
		[ XmlAttributeAttribute() ]
		public string			UnaryDeviceID;
		/// <summary>
		/// Serialisierbares, Standard-Element, Applikationsversion
		/// </summary>
		[ XmlAttributeAttribute() ]
		public int				KNXAppVersion;
		/// <summary>
		/// Serialisierbares, Standard-Element, Timestamp der letzten Sync
		/// </summary>
		[ XmlAttributeAttribute() ]
		public string			SyncTimeStamp;
        
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor while reading. The values set
		/// here remain for any attribute absent from the XML.
		/// </summary>
		public LkBaseData()
		{
			KNXManufacturerID	= 0;
			KNXAppNumber		= 0;
			UnaryDeviceID		= LkUiKonstanten.sEmptyGUID;
			KNXAppVersion		= 0;
            
			// String.Empty ist nicht Serialisierbar; daher hier ein Dummy ...
			SyncTimeStamp		= "2000-01-01 00:00:00";
		}

		/// <summary>
		/// Field-by-field copy. All fields are ints or immutable strings, so the copy is fully
		/// independent; a null argument throws.
		/// </summary>
		public LkBaseData( LkBaseData _baseData )
		{
			KNXManufacturerID	= _baseData.KNXManufacturerID;
			KNXAppNumber		= _baseData.KNXAppNumber;
			UnaryDeviceID		= _baseData.UnaryDeviceID;
			KNXAppVersion		= _baseData.KNXAppVersion;
			SyncTimeStamp		= _baseData.SyncTimeStamp;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			// Gives the same independent copy as the copy constructor, since no field refers to a
			// mutable object.
			return( this.MemberwiseClone() );
		}

		~LkBaseData()
		{}
	}
	#endregion 

	#region " der XML Datenblock  DeviceInfo "
	/// <summary>
	/// der XML Datenblock LkDeviceInfo
	/// der Block
	/// 4. Gerateinformationen  (optional)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkDeviceInfo : ICloneable
	{
		// Serialisierbares, Standard-Element
		[ XmlAttributeAttribute() ]
		public string	Name;
		[ XmlAttributeAttribute() ]
		public string	Description;
		[ XmlAttributeAttribute() ]
		public string	PhysAddress;

		public LkDeviceInfo()
		{
			// Empty strings instead of null: XmlSerializer omits null attributes, so these are
			// still written, with empty values.
			Name			= "";
			Description		= "";
			PhysAddress		= "";
		}

		public LkDeviceInfo( LkDeviceInfo _deviceInfo )
		{
			Name			= _deviceInfo.Name;
			Description		= _deviceInfo.Description;
			PhysAddress		= _deviceInfo.PhysAddress;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone ()
		{
			return( this.MemberwiseClone() );
		}

		~LkDeviceInfo()
		{}
	}
	#endregion 

	#region " der XML Datenblock  HostInfo "
	/// <summary>
	/// der XML Datenblock LkHostInfo
	/// der Block
	/// 1. Vollstaendige Hostinformationen  (optional)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkHostInfo : ICloneable
	{
		// Serialisierbares, Standard-Element
		[ XmlAttributeAttribute() ]
		public string	IPAddress;
		[ XmlAttributeAttribute() ]
		public string	Name;
		[ XmlAttributeAttribute() ]
		public int		Port;

		public LkHostInfo()
		{
			// Host details start empty with port 0 until a read or caller fills them.
			IPAddress			= "";
			Name				= "";
			Port				= 0;
		}

		public LkHostInfo( LkHostInfo _hostInfo )
		{
			IPAddress			= _hostInfo.IPAddress;
			Name				= _hostInfo.Name;
			Port				= _hostInfo.Port;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone ()
		{
			return( this.MemberwiseClone() );
		}

		~LkHostInfo()
		{}
	}
	#endregion 

	#region " der XML Datenblock  VersionInfo "
	/// <summary>
	/// der XML Datenblock LkVersionInfo
	/// der Block
	/// 3. Installierte Versionsinformationen  (optional)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkVersionInfo : ICloneable
	{
		// Serialisierbares, Standard-Element
		[ XmlAttributeAttribute() ]
		public int	Major;
		[ XmlAttributeAttribute() ]
		public int	Minor;
		[ XmlAttributeAttribute() ]
		public int	Revision;
		[ XmlAttributeAttribute() ]
		public int	Build;


		public LkVersionInfo()
		{
			// All four parts start at 0, and they stay 0 when the element is missing from received
			// XML.
			Major					= 0;
			Minor					= 0;
			Revision				= 0;
			Build					= 0;
		}

		public LkVersionInfo( LkVersionInfo _versionInfo )
		{
			Major					= _versionInfo.Major;
			Minor					= _versionInfo.Minor;
			Revision				= _versionInfo.Revision;
			Build					= _versionInfo.Build;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( this.MemberwiseClone() );
		}

		~LkVersionInfo()
		{}
	}
	#endregion

	#region " der XML Datenblock  DatabaseInfo "
	/// <summary>
	/// der XML Datenblock LkDatabaseInfo
	/// der Block
	/// 5. Ettdatenbankinformationen  (optional)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkDatabaseInfo : ICloneable
	{
		// Serialisierbares, Standard-Element
		[ XmlAttributeAttribute() ]
		public string	DatabasePath;
		[ XmlAttributeAttribute() ]
		public string	ProjectName;
		[ XmlAttributeAttribute() ]
		public string	DatabaseName;

		public LkDatabaseInfo()
		{
			DatabasePath		= "";
			ProjectName			= "";
			DatabaseName		= "";
		}

		public LkDatabaseInfo( LkDatabaseInfo _databaseInfo )
		{
			DatabasePath		= _databaseInfo.DatabasePath;
			ProjectName			= _databaseInfo.ProjectName;
			DatabaseName		= _databaseInfo.DatabaseName;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( this.MemberwiseClone() );
		}

		~LkDatabaseInfo()
		{}
	}
	#endregion

	#region " der XML Datenblock  ETSMetaData "
	/// <summary>
	/// der XML Datenblock ETSMetaData
	/// der Block
	/// 2. Hostinformationen der ETS  (optional) 
	/// </summary>
	[ ComVisible( false ) ]
	public class ETSMetaData : ICloneable
	{
		// Serialisierbares, nicht-Standard-Element
		public LkHostInfo		Host;
		public LkVersionInfo	Version;
		public LkDatabaseInfo	Database;

		public ETSMetaData()
		{
			// Builds fresh child objects, so a new or deserialized instance always has Host,
			// Version and Database even when the XML lacks them.
			Host				= new LkHostInfo();
			Version				= new LkVersionInfo();
			Database			= new LkDatabaseInfo();
		}

		public ETSMetaData( ETSMetaData _EtsMetaData )
		{
			// Copies references only: the new object shares Host, Version and Database with the
			// source, and Clone via MemberwiseClone shares them the same way.
			Host				= _EtsMetaData.Host;
			Version				= _EtsMetaData.Version;
			Database			= _EtsMetaData.Database;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( this.MemberwiseClone() );
		}

		~ETSMetaData()
		{}
	}
	#endregion

	#region " der XML Datenblock  LkDesignerMetaData "
	/// <summary>
	/// der XML Datenblock LkDesignerMetaData
	/// der Block
	/// 2. Hostinformationen des Designers  (optional) 
	/// </summary>
	[ ComVisible( false ) ]
	public class LkDesignerMetaData : ICloneable
	{
		// Serialisierbares, nicht-Standard-Element
		public LkHostInfo		Host;
		public LkVersionInfo	Version;

		public LkDesignerMetaData()
		{
			Host				= new LkHostInfo();
			Version				= new LkVersionInfo();
		}
		
		public LkDesignerMetaData( LkDesignerMetaData _designerMetaData )
		{
			// Shares Host and Version with the source, as Clone below does.
			Host				= _designerMetaData.Host;
			Version				= _designerMetaData.Version;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( this.MemberwiseClone() );
		}

		~LkDesignerMetaData()
		{}
	}
	#endregion

	#region " der XML Datenblock  LkMetaData "
	/// <summary>
	/// der XML Datenblock LkMetaData
	/// der Block
	/// Metainformationen
	/// 1. Gerateinformationen   
	/// 2. Hostinformationen des Designers  (optional) 
	/// 3. Installierte Versionsinformationen  (optional)
	/// uvm. s.o.
	/// </summary>
	[ ComVisible( false ) ]
	public class LkMetaData : ICloneable
	{
		// Serialisierbares, nicht-Standard-Element
		public LkDeviceInfo				Device;
		public ETSMetaData				ETS;
		public LkDesignerMetaData		Designer;

		public LkMetaData()
		{
			Device						= new LkDeviceInfo();
			ETS							= new ETSMetaData();
			Designer					= new LkDesignerMetaData();
		}
		
		public LkMetaData( LkMetaData _metaData )
		{
			// Shares Device, ETS and Designer with the source; a change inside one shows in the
			// other.
			Device						= _metaData.Device;
			ETS							= _metaData.ETS;
			Designer					= _metaData.Designer;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( this.MemberwiseClone() );
		}

		~LkMetaData()
		{}
	}
	#endregion

	#region " der XML Datenblock  LkBaseMetaData "
	/// <summary>
	/// der XML Datenblock LkBaseMetaData
	/// der Block
	/// BaseData
	/// MetaData (s.o.)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkBaseMetaData : ICloneable
	{
		// des xmlns per Konvention ( Sonst steht es als ns1: im Result )
		private const string ns = "http://www.zalnovio.example/ETT/ETS/Sync";

		// globale Deklaration
		// Serialisierbares, nicht-Standard-Element
		public LkBaseData					BaseData;
		public LkMetaData					MetaData;

		public LkBaseMetaData()
		{
			BaseData						= new LkBaseData();
			MetaData						= new LkMetaData();
		}

		public LkBaseMetaData( LkBaseMetaData _baseMetaData )
		{
			// Shares BaseData and MetaData with the source; Clone below uses this constructor, so
			// its result shares them too.
			BaseData						= _baseMetaData.BaseData;
			MetaData						= _baseMetaData.MetaData;
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( new LkBaseMetaData( this ) );
		}
	}
	#endregion

	#region " der XML Datenblock  LkSyncBaseMetaData "
	/// <summary>
	/// der XML Datenblock SyncBaseMetaData
	///
	/// der Block
	/// LkBaseMetaData (s.o.)
	/// </summary>
	[ ComVisible( false ) ]
	public class LkSyncBaseMetaData : ICloneable
	{
		// des xmlns per Konvention ( Sonst steht es als ns1: im Result )
		private const string ns = "http://www.zalnovio.example/ETT/ETS/Sync";

		// globale Deklaration
		// Serialisierbares, nicht-Standard-Element
		public LkBaseMetaData				BaseMetaData;

		public LkSyncBaseMetaData()
		{
			BaseMetaData					= new LkBaseMetaData();
		}

		public LkSyncBaseMetaData( LkSyncBaseMetaData _bn )
		{
			// Makes a new LkBaseMetaData, but that object still shares BaseData and MetaData with
			// the source.
			BaseMetaData					= new LkBaseMetaData( _bn.BaseMetaData );
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( new LkSyncBaseMetaData( this ) );
		}
	}
	#endregion

	#region " der XML Datenblock  SyncData "
	/// <summary>
	/// der XML Datenblock SyncData
	///
	/// der Block
	/// SyncBaseMetaData (s.o.)
	/// </summary>
	[ ComVisible( false ) ]
	public class BMSyncData : ICloneable
	{
		// Serialisierbares, nicht-Standard-Element
		public LkSyncBaseMetaData			BN;

		public BMSyncData()
		{
			// Always builds the full empty tree, so a fresh object can be written out before any
			// data is read.
			BN								= new LkSyncBaseMetaData();
		}

		public BMSyncData( BMSyncData _sn )
		{
			// The copy chain creates new LkSyncBaseMetaData and LkBaseMetaData objects, but from
			// BaseData and MetaData down the clone shares the source's objects. Setting
			// KNXAppNumber through the clone's BN.BaseMetaData.BaseData also changes the source.
			BN								= new LkSyncBaseMetaData( _sn.BN );
		}

		/// <summary>
		/// ICloneable Implementation
		/// </summary>
		/// <returns>Clone of object</returns>
		public Object Clone()
		{
			return( new BMSyncData( this ) );
		}

		#region " Einlesen / Ausgeben von Dateien oder Streams "

		/// <summary>
		/// Dateiimport durchfuehren
		/// </summary>
		/// <param name="sDatei">der komplette Dateiname einschl. Pfad</param>
		public void ReadFromFile( string sDatei )
		{
			XmlSerializer Serializer	= null;
			XmlTextReader Reader		= null;

			try
			{
				// The serializer targets LkSyncBaseMetaData, so the document root must be that
				// element, and the result replaces BN, not this object.
				Serializer				= new XmlSerializer( typeof( LkSyncBaseMetaData ) );
				Reader					= new XmlTextReader( sDatei );
				// With a null resolver the reader fetches no external resource the document refers
				// to, such as a DTD or entity.
				Reader.XmlResolver		= null;
				// BN is replaced only when deserialization succeeds; malformed XML throws and
				// leaves the previous BN in place.
				BN						= (LkSyncBaseMetaData)Serializer.Deserialize( Reader );
			}
			finally
			{
				// There is no catch, so exceptions still reach the caller after the reader is
				// closed here.
				Reader.Close( );
			}
		}

		/// <summary>
		/// Streamimport durchfuehren
		/// </summary>
		/// <param name="_stream">der Stream</param>
		public void ReadFromStream( MemoryStream _stream )
		{
			XmlSerializer	Serializer	= null;
			XmlTextReader	Reader		= null;

			try
			{
				Serializer				= new XmlSerializer( typeof( LkSyncBaseMetaData ) );
				// Reading starts at the stream's current Position, so the caller must place it at
				// the start of the XML first.
				Reader					= new System.Xml.XmlTextReader( _stream );
				Reader.XmlResolver		= null;
				BN						= (LkSyncBaseMetaData)Serializer.Deserialize( Reader );
			}
			finally
			{
				// Closing a reader built on a stream also closes that stream, so the caller's
				// MemoryStream cannot be read or repositioned afterwards.
				Reader.Close( );
			}
		}

		/// <summary>
		/// Dateiexport durchfuehren
		/// </summary>
		/// <param name="sDatei">der komplette Dateiname einschl. Pfad</param>
		public void WriteToFile( string sDatei )
		{
			XmlSerializer				Serializer	= null;
			XmlTextWriter				Writer		= null;

			try
			{
				Serializer				= new XmlSerializer( typeof( LkSyncBaseMetaData ) );
				// Creates the file or overwrites an existing one.
				Writer					= new XmlTextWriter( sDatei, System.Text.Encoding.UTF8 );
				XmlSerializerNamespaces	ns = new XmlSerializerNamespaces();
				// An explicit namespace list replaces the xsi and xsd declarations the serializer
				// adds by default, so the root declares only the sXSI prefix.
				ns.Add( "sXSI", LkUiKonstanten.sSchemaNameSpace );

				Writer.Formatting		= System.Xml.Formatting.Indented;
				Serializer.Serialize( Writer, BN, ns );
				Writer.Flush();
			}
			finally
			{
				if ( Writer != null )
					Writer.Close();
			}
		}

		/// <summary>
		/// Streamexport durchfuehren
		/// Als Ziel wird ein bestehender TCP-Stream benutzt
		/// </summary>
		/// <param name="_stream">der Stream</param>
		/// <remarks>Auf dieser Seite wird der wireline-Stram nativ aufgebaut !!</remarks>
		public void WriteToStream ( NetworkStream _stream )
		{
			XmlSerializer				Serializer	= null;
			XmlTextWriter				Writer		= null;
			// sBody receives the serialized XML; sAll holds the bytes finally copied to the
			// network.
			MemoryStream				sBody		= new MemoryStream();
			MemoryStream				sAll		= new MemoryStream();

			try
			{
				Serializer				= new XmlSerializer( typeof( LkSyncBaseMetaData ) );
				// den Body in den MemoryStream schreiben
				Writer					= new XmlTextWriter( sBody, System.Text.Encoding.UTF8 );
				XmlSerializerNamespaces	ns = new XmlSerializerNamespaces();
				ns.Add( "sXSI", LkUiKonstanten.sSchemaNameSpace );

				Writer.Formatting		= System.Xml.Formatting.Indented;
				Serializer.Serialize( Writer, BN, ns );
				// Flush is needed before sBody is read, because the writer can still hold part of
				// the XML in its buffer.
				Writer.Flush();

				// Header in "natives" UTF8 wechseln
				// Postion wegen dem anschliessende Flush() aune schmerzen setzen
				sBody.Position = 0;
				// ToArray copies the whole buffer from offset 0 regardless of Position.
				byte[] a = sBody.ToArray();
				// Decodes the body with the same UTF-8 encoding the writer used; the following
				// step encodes it back to bytes for sAll.
				string s = System.Text.Encoding.UTF8.GetString( a );

				// Konvertierung abschliessen
				a = System.Text.Encoding.UTF8.GetBytes( s );

				//den Header in den Memorystream bringen
				sAll.Write( a, 0, a.Length );
				// Only the XML bytes go into sAll, with no length or delimiter before or after
				// them, so the receiver must find the end of the document itself.
				sAll.Flush();

				// den fertigen Stream rueberschaufeln ...
				sAll.WriteTo( _stream );
				// The network stream stays open for the caller; the finally block closes only the
				// writer, which also closes sBody.
				_stream.Flush();
			}
			finally
			{
				Writer.Close();
			}
		}
		#endregion

	}
	#endregion
}
