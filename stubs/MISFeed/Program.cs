// Stand-in for the MIS server's exchange broadcast (no MIS server runs here). Sends each line of standard
// input, "token,marketSegmentId,series,lastTradedPrice,closePrice,volume,value", as one 44-byte tick
// record: "tcp PORT" to the subscriber that connects to 127.0.0.1:PORT, or "udp GROUP PORT" as
// multicast datagrams sent out over 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace MISFeed
{
	public class Program
	{
		public const short TICK_MESSAGE_CODE = 101;

		public static void Main(string[] args)
		{
			string line;
			if (args[0] == "tcp")
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
				listener.Start();
				using (TcpClient client = listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					while ((line = Console.ReadLine()) != null)
					{
						byte[] record = Record(line, TICK_MESSAGE_CODE);
						stream.Write(record, 0, record.Length);
					}
				}
				listener.Stop();
			}
			else
			{
				Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
				IPEndPoint group = new IPEndPoint(IPAddress.Parse(args[1]), int.Parse(args[2]));
				while ((line = Console.ReadLine()) != null)
					socket.SendTo(Record(line, TICK_MESSAGE_CODE), group);
				socket.Close();
			}
		}

		public static byte[] Record(string line, short code)
		{
			string[] fields = line.Split(',');
			MemoryStream record = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(record);
			writer.Write(code);
			writer.Write(int.Parse(fields[0]));
			writer.Write(int.Parse(fields[1]));
			writer.Write(short.Parse(fields[2]));
			writer.Write(double.Parse(fields[3], CultureInfo.InvariantCulture));
			writer.Write(double.Parse(fields[4], CultureInfo.InvariantCulture));
			writer.Write(long.Parse(fields[5]));
			writer.Write(double.Parse(fields[6], CultureInfo.InvariantCulture));
			return record.ToArray();
		}
	}
}
