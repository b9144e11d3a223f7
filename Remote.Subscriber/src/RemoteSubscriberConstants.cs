/*
 * Settings read by TCPReceiver: the transport choice, the multicast group, port and local
 * interface for UDP, the MIS host, port and retry rules for TCP, and the tick code and record
 * size. TICK_RECORD_SIZE 44 matches Ticks, whose last field ends at byte 44.
 */
namespace Remote.Subscriber
{
	public class RemoteSubscriberConstants
	{
		public static RemoteSubscriberConstants Instance = new RemoteSubscriberConstants();

		public string DistributorType = "TCP";

		public string MulticastIp = "239.255.255.255";

		public int UDP_PORT = 9999;

		public string LocalIp = "0.0.0.0";

		public string UDPIp = "";

		public bool EnableIRDChanges = false;

		public bool EnableLogMsgCode = false;

		public string MIS_IP = "127.0.0.1";

		public int MIS_PORT = 7013;

		public int MIS_CONNECTION_ATTEMPT = 3;

		public bool MIS_RECONNECT_ON_DISCONNECT = false;

		public int TAG_LOGON_RESPONSE_STRUCTURE_SIZE = 0;

		public int HEARTBEAT_IDLE_MIS_POLL_INTERVAL = 0;

		public int HEARTBEAT_INTERVAL = 0;

		public short COMPRESSION_ALGORITHM = 0;

		public short TICK_MESSAGE_CODE = 101;

		public int TICK_RECORD_SIZE = 44;
	}
}
