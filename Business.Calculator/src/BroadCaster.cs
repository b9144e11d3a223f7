/*
 * Runs a background thread that wakes every m_IntervalSeconds seconds, fetches its instrument
 * name's page from the worker's store and, when ticks are present, hands two ranking messages to
 * BusinessCalculator.PublishToManager and records the time. StopProcess sets the event that both
 * cuts the wait short and ends the loop, then joins the thread.
 */
using System;
using System.Threading;
using Business.Interface;
using Business.Store;
using FTIL.OMS.DataTypes;

namespace Business.Calculator
{
	/// <summary>
	/// At each interval publishes the rankings of its instrument name's page, when the page has ticks.
	/// </summary>
	public class BroadCaster : IBroadCaster
	{
		private BusinessCalculator m_Calculator;
		private IWorker m_Worker;
		private InstrumentNameKey m_Key;
		private int m_IntervalSeconds;
		private Thread m_Thread;
		private ManualResetEvent m_StopEvent = new ManualResetEvent(false);
		private OMSTimeStamp m_ThreadTime;

		public BroadCaster(BusinessCalculator calculator, IWorker worker, InstrumentNameKey key, int intervalSeconds)
		{
			m_Calculator = calculator;
			m_Worker = worker;
			m_Key = key;
			m_IntervalSeconds = intervalSeconds;
		}

		public OMSTimeStamp ThreadTime
		{
			get { return m_ThreadTime; }
			set { m_ThreadTime = value; }
		}

		public void StartProcess()
		{
			m_StopEvent.Reset();
			m_Thread = new Thread(Run);
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public void StopProcess()
		{
			m_StopEvent.Set();
			if (m_Thread != null)
				m_Thread.Join();
		}

		private void Run()
		{
			// The first broadcast comes one full interval after start: 5 seconds waits 5000 ms.
			while (!m_StopEvent.WaitOne(m_IntervalSeconds * 1000))
			{
				InstrumentPage page = m_Worker.Store.GetInstrumentPage(m_Key) as InstrumentPage;
				if (page != null && page.Count > 0)
				{
					m_Calculator.PublishToManager(page.GetTopGainersAndLosersByPrice());
					m_Calculator.PublishToManager(page.GetMostActiveVolumeValue());
					// Set only after both messages were handed on.
					ThreadTime = DateTime.Now;
				}
			}
		}
	}
}
