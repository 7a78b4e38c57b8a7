using System.Xml.Serialization;
using System.Net.Sockets;

namespace ZALNOVIO.CTxPlugin1
{
}
