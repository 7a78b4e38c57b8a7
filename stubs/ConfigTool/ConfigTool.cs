/*
 * Replacement for the configuration tool ("Projektierungstool"), which can't be had here: the peer
 * the plug-in syncs with. It listens on 127.0.0.1 only, on one port for UDP and TCP.
 * UDP: the discovery message is answered with the tool's base data document; SyncOK is answered
 * with SyncReady, or with the rejection when started with --refuse.
 * TCP: each connection gets the tool's sync data at once; all the plug-in sends until it closes
 * the connection (on Apply: the ETS base data and the merged sync data) is written to the output.
 * Usage: ConfigTool.exe [--refuse] PORT BASEDATA.xml SYNCDATA.xml OUTPUT
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZALNOVIO.CTxPlugin1;

namespace ConfigTool
{
	public class Tool
	{
		readonly UdpClient m_udp;
		readonly TcpListener m_tcp;
		readonly string m_baseData, m_syncData, m_output;
		readonly bool m_refuse;

		public Tool(int port, string baseData, string syncData, string output, bool refuse)
		{
			m_baseData = baseData;
			m_syncData = syncData;
			m_output = output;
			m_refuse = refuse;
			m_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			m_tcp = new TcpListener(IPAddress.Loopback, port);
			m_tcp.Start();
			new Thread(Answer) { IsBackground = true }.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public static void Main(string[] args)
		{
			bool refuse = args.Length > 0 && args[0] == "--refuse";
			int i = refuse ? 1 : 0;
			new Tool(int.Parse(args[i]), args[i + 1], args[i + 2], args[i + 3], refuse);
			Console.WriteLine("Listening on 127.0.0.1:" + args[i]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Stop()
		{
			m_udp.Close();
			m_tcp.Stop();
		}

		void Answer()
		{
			while (true)
			{
				IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
				string message = Encoding.UTF8.GetString(m_udp.Receive(ref sender));
				byte[] answer = null;
				if (message == LkUiKonstanten.strAutorize)
				{
					answer = File.ReadAllBytes(m_baseData);
				}
				else if (message == LkUiKonstanten.strAutorizeSelected)
				{
					answer = Encoding.UTF8.GetBytes(m_refuse ? LkUiKonstanten.strAutorizeRejected : LkUiKonstanten.strAutorizeServerAccepted);
				}
				if (answer != null)
				{
					m_udp.Send(answer, answer.Length, sender);
				}
			}
		}

		void Serve()
		{
			while (true)
			{
				TcpClient client = m_tcp.AcceptTcpClient();
				new Thread(() => Receive(client)) { IsBackground = true }.Start();
			}
		}

		void Receive(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				byte[] data = File.ReadAllBytes(m_syncData);
				stream.Write(data, 0, data.Length);
				MemoryStream received = new MemoryStream();
				stream.CopyTo(received);
				if (received.Length > 0)
				{
					File.WriteAllBytes(m_output, received.ToArray());
					Console.WriteLine("Received " + received.Length + " bytes into " + m_output);
				}
			}
		}
	}
}
