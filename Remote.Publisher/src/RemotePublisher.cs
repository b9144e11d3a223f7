/*
 * Forwards messages to the MIS application: Start marks the application running, Process sends
 * each message only while HasStarted is true, and Dispose marks it stopped. The worker argument is
 * not kept, and Publish discards any callback assigned to it.
 */
using System;
using Business.Interface;
using FTIL.OMS.Common;
using FTIL.OMS.PSC.RemoteAppFramework;

namespace Remote.Publisher
{
	/// <summary>
	/// Sends each message that reaches it to the MIS application while that application runs.
	/// </summary>
	public class RemotePublisher : IBridge, IFlowMessageCallBack, ICOMPONENT_INFO, IDisposable
	{
		private IMISApplication m_MISApplication;

		public RemotePublisher(IWorker worker, IMISApplication misApplication)
		{
			m_MISApplication = misApplication;
		}

		public COMPONENT_NUMBER NUMBER
		{
			get { return COMPONENT_NUMBER.REMOTE_PUBLISHER; }
		}

		public IFlowMessageCallBack Subscribe
		{
			get { return this; }
		}

		public IFlowMessageCallBack Publish
		{
			set { }
		}

		public void Start()
		{
			m_MISApplication.AppState = RemoteAppState.RUNNING;
		}

		public void Process(object sender, IFlowMessage msg)
		{
			if (m_MISApplication.HasStarted)
				m_MISApplication.Send(msg, new OperationResult());
		}

		public void Dispose()
		{
			m_MISApplication.AppState = RemoteAppState.STOPPED;
		}
	}
}
