/*
 * Holds a UdpClient and an IPEndPoint together in one mutable object.
 */
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;

namespace ZALNOVIO.CTxPlugin1
{
    [System.Runtime.InteropServices.ComVisible(false)] 
    class UdpState
    {
        public IPEndPoint e;
        public UdpClient u;
    }
}
