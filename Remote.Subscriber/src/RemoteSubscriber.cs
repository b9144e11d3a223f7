/*
 * Connects a TCPReceiver to the message flow: the receiver calls DataReceived with each decoded
 * tick, which passes it to the Publish callback when it is an instance of FilterType. Subscribe
 * returns null rather than a callback, and Start and Stop only start and stop the receiver.
 */
using System;
using Business.Interface;

namespace Remote.Subscriber
{
	/// <summary>
	/// Publishes each tick that its receiver takes from the MIS broadcast.
	/// </summary>
	public class RemoteSubscriber : IRemoteSubscriber, IBridge, ICOMPONENT_INFO, IReceiverHandler, IDisposable
	{
		private IFlowMessageCallBack m_Publish;
		private Type m_FilterType = typeof(Ticks);
		private ITCPReceiver m_Receiver;

		public RemoteSubscriber(IWorker worker)
		{
			m_Receiver = new TCPReceiver(worker, this);
		}

		public COMPONENT_NUMBER NUMBER
		{
			get { return COMPONENT_NUMBER.REMOTE_SUBSCRIBER; }
		}

		public IFlowMessageCallBack Publish
		{
			set { m_Publish = value; }
		}

		public IFlowMessageCallBack Subscribe
		{
			get { return null; }
		}

		public Type FilterType
		{
			get { return m_FilterType; }
			set { m_FilterType = value; }
		}

		public void DataReceived(object data)
		{
			if (m_FilterType.IsInstanceOfType(data) && m_Publish != null)
				m_Publish.Process(this, (IFlowMessage)data);
		}

		public void Start()
		{
			m_Receiver.StartComponent();
		}

		public void Stop()
		{
			m_Receiver.StopComponent();
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
