/*
 * Messages arriving at Process go into the worker's store, while broadcasters read that store on
 * their own threads and send rankings back through PublishToManager to the callback last assigned
 * via Publish or PublishDataToManager. Initialize must run before Start, since Start only starts
 * the broadcasters Initialize created, and running Initialize twice adds a second set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Business.Interface;

namespace Business.Calculator
{
	/// <summary>
	/// Puts each incoming message into the store and runs one broadcaster for each instrument name of
	/// the broadcast interval mapping.
	/// </summary>
	public class BusinessCalculator : IBridge, IFlowMessageCallBack, ICOMPONENT_INFO, IBroadcastProcessor, IDisposable
	{
		private IWorker m_Worker;
		private IFlowMessageCallBack m_PublishDataToManager;
		private List<IBroadCaster> m_BroadCasters = new List<IBroadCaster>();

		public BusinessCalculator(IWorker worker)
		{
			m_Worker = worker;
		}

		public COMPONENT_NUMBER NUMBER
		{
			get { return COMPONENT_NUMBER.BUSINESS_CALCULATOR; }
		}

		public IFlowMessageCallBack Subscribe
		{
			get { return this; }
		}

		public IFlowMessageCallBack Publish
		{
			set { m_PublishDataToManager = value; }
		}

		public IFlowMessageCallBack PublishDataToManager
		{
			set { m_PublishDataToManager = value; }
		}

		public void Initialize()
		{
			DataSet mapping = m_Worker.DbAccessor.ExecuteQuery(CalculatorConstant.Instance.STP_BROADCAST_INTERVAL_MAPPING, null);
			foreach (DataRow row in mapping.Tables[0].Rows)
			{
				// Columns are read by position: 0 is the instrument name id and 1 the interval in
				// seconds; a DBNull cell makes Convert.ToInt32 throw.
				m_BroadCasters.Add(new BroadCaster(this, m_Worker, new InstrumentNameKey(Convert.ToInt32(row[0])), Convert.ToInt32(row[1])));
			}
		}

		public void Process(object sender, IFlowMessage msg)
		{
			m_Worker.Store.Process(msg);
		}

		internal void PublishToManager(IFlowMessage msg)
		{
			// With no callback assigned, rankings are dropped.
			if (m_PublishDataToManager != null)
				m_PublishDataToManager.Process(this, msg);
		}

		public void Start()
		{
			foreach (IBroadCaster broadCaster in m_BroadCasters)
				broadCaster.StartProcess();
		}

		public void Stop()
		{
			foreach (IBroadCaster broadCaster in m_BroadCasters)
				broadCaster.StopProcess();
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
