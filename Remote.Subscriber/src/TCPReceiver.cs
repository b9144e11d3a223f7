/*
 * Runs one background thread that reads the MIS broadcast from a TCP connection or a UDP multicast
 * group and passes every chunk of bytes to DataReceived, which joins it to the bytes left over
 * last time, cuts fixed-size records and hands ticks to the handler. m_Pending carries those
 * leftover bytes between chunks. StopComponent clears the running flag and closes the sockets so a
 * blocked Read or Receive fails, then joins the thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Business.Interface;
using FTIL.OMS.Common;

namespace Remote.Subscriber
{
	/// <summary>
	/// Receives the MIS broadcast over TCP, or over UDP multicast when DistributorType is not "TCP",
	/// cuts it into tick records and hands each tick to the handler.
	/// </summary>
	public class TCPReceiver : ITCPReceiver, IWinSocketDataHandler
	{
		private IWorker m_Worker;
		private IReceiverHandler m_Handler;
		private Thread m_Thread;
		private volatile bool m_Running;
		private TcpClient m_TcpClient;
		private UdpClient m_UdpClient;
		private byte[] m_Pending = new byte[0];

		public TCPReceiver(IWorker worker, IReceiverHandler handler)
		{
			m_Worker = worker;
			m_Handler = handler;
		}

		public void StartComponent()
		{
			m_Running = true;
			m_Thread = new Thread(Run);
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public void StopComponent()
		{
			m_Running = false;
			if (m_TcpClient != null)
				m_TcpClient.Close();
			if (m_UdpClient != null)
				m_UdpClient.Close();
			if (m_Thread != null)
				m_Thread.Join();
		}

		private void Run()
		{
			// Any DistributorType other than exactly "TCP", compared case-sensitively, selects
			// UDP.
			if (RemoteSubscriberConstants.Instance.DistributorType == "TCP")
				ReceiveTCP();
			else
				ReceiveUDP();
		}

		/// <summary>
		/// Up to MIS_CONNECTION_ATTEMPT failures in a row; connects again after the MIS closes the
		/// connection when MIS_RECONNECT_ON_DISCONNECT.
		/// </summary>
		private void ReceiveTCP()
		{
			RemoteSubscriberConstants constants = RemoteSubscriberConstants.Instance;
			int attempt = 0;
			while (m_Running)
			{
				try
				{
					m_TcpClient = new TcpClient();
					m_TcpClient.Connect(constants.MIS_IP, constants.MIS_PORT);
					// Clearing m_Pending keeps bytes from an earlier connection from joining the
					// new stream.
					attempt = 0;
					m_Pending = new byte[0];
					Connected(this);
					NetworkStream stream = m_TcpClient.GetStream();
					byte[] buffer = new byte[8192];
					int read;
					// Read returns 0 once the MIS closes the connection; each chunk is copied to
					// an exact-size array because DataReceived treats the whole array as data.
					while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						byte[] bytes = new byte[read];
						Buffer.BlockCopy(buffer, 0, bytes, 0, read);
						DataReceived(this, bytes);
					}
					m_TcpClient.Close();
					Close(this);
					if (!constants.MIS_RECONNECT_ON_DISCONNECT)
						return;
				}
				catch (Exception e)
				{
					if (!m_Running)
						return;
					ErrorOccured(this, e);
					// Example: with a limit of 3, failures 1 and 2 wait one second and retry, and
					// failure 3 ends the thread; a limit of 0 or less ends it at the first
					// failure.
					if (++attempt >= constants.MIS_CONNECTION_ATTEMPT)
						return;
					Thread.Sleep(1000);
				}
			}
		}

		private void ReceiveUDP()
		{
			RemoteSubscriberConstants constants = RemoteSubscriberConstants.Instance;
			try
			{
				m_UdpClient = new UdpClient();
				m_UdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				m_UdpClient.Client.Bind(new IPEndPoint(IPAddress.Any, constants.UDP_PORT));
				m_UdpClient.JoinMulticastGroup(IPAddress.Parse(constants.MulticastIp), IPAddress.Parse(constants.LocalIp));
				Connected(this);
				IPEndPoint remote = null;
				while (m_Running)
					DataReceived(this, m_UdpClient.Receive(ref remote));
			}
			catch (Exception e)
			{
				if (m_Running)
					ErrorOccured(this, e);
			}
		}

		public void Connected(object sender)
		{
			m_Worker.UIAndLog("MIS Connected.");
		}

		public void DataSent(object sender)
		{
		}

		/// <summary>
		/// Keeps a partial record until the rest arrives; records with another code are skipped.
		/// </summary>
		public void DataReceived(object sender, byte[] bytes)
		{
			RemoteSubscriberConstants constants = RemoteSubscriberConstants.Instance;
			// Example with 44-byte records: 20 pending bytes plus 100 new make 120; records at
			// offsets 0 and 44 are cut, offset stops at 88, and the last 32 bytes become the new
			// pending.
			byte[] data = new byte[m_Pending.Length + bytes.Length];
			Buffer.BlockCopy(m_Pending, 0, data, 0, m_Pending.Length);
			Buffer.BlockCopy(bytes, 0, data, m_Pending.Length, bytes.Length);
			int offset = 0;
			for (; data.Length - offset >= constants.TICK_RECORD_SIZE; offset += constants.TICK_RECORD_SIZE)
			{
				byte[] record = new byte[constants.TICK_RECORD_SIZE];
				Buffer.BlockCopy(data, offset, record, 0, record.Length);
				// Records of other codes still advance by TICK_RECORD_SIZE, so alignment holds
				// only if records of every code have that size.
				short code = m_Worker.MISParser.GetCode(record);
				if (constants.EnableLogMsgCode)
					m_Worker.Log("MsgCode : " + code);
				if (code == constants.TICK_MESSAGE_CODE)
					m_Handler.DataReceived(new Ticks(record));
			}
			m_Pending = new byte[data.Length - offset];
			Buffer.BlockCopy(data, offset, m_Pending, 0, m_Pending.Length);
		}

		public void Close(object sender)
		{
			m_Worker.UIAndLog("MIS Disconnected.");
		}

		public void ErrorOccured(object sender, Exception e)
		{
			m_Worker.UIAndLog("MIS Error : " + OMSException.Format(e));
		}
	}
}
