/*
 * Provides the IWorker services to parts built in-process, over the database named in
 * Config4_6.xml one folder above the build. It records log lines instead of writing them and
 * offers helpers to make tick messages and to poll for a condition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Business.Interface;
using Business.Manager;
using Business.Store;
using FTIL.OMS.Common;
using Remote.Subscriber;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The services that Worker gives the parts, over the database that the settings name, without
	/// Worker's process-wide start.
	/// </summary>
	internal class TestWorker : IWorker
	{
		private DBAccessor m_DbAccessor = new DBAccessor();
		private IBusinessStore m_Store;
		private IParser m_Parser = new MISParser();
		/// <summary>
		/// Locked on every add because the subscriber and manager threads log as well as the test.
		/// </summary>
		public List<string> Lines = new List<string>();

		public TestWorker()
		{
			DBConfig config = new DBConfig();
			config.ReadXML_NetNetGateway(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Config4_6.xml"));
			// A failed connection fails the test at once, before the store loads from the
			// database.
			Assert.True(m_DbAccessor.EstablishConnection(config.DBServer, config.Database, config.UserId, config.Password));
			m_Store = new BusinessStore(this);
			m_Store.DBInitialize();
		}

		public IDBAccessor DbAccessor { get { return m_DbAccessor; } }
		public IBusinessStore Store { get { return m_Store; } }
		public IParser MISParser { get { return m_Parser; } }

		public void Log(IFlowMessage message, string stringMsg) { Log(stringMsg); }
		public void Log(string stringMsg) { lock (Lines) Lines.Add(stringMsg); }
		public void UIAndLog(string stringMsg) { Log(stringMsg); }
		public void SetLogonDealerId(string sUserId) { }
		public string GetLogonDealerId() { return ""; }

		/// <summary>
		/// Builds the same 44-byte code-101 record that the feed stub sends.
		/// </summary>
		public static Ticks Tick(string line)
		{
			return new Ticks(MISFeed.Program.Record(line, MISFeed.Program.TICK_MESSAGE_CODE));
		}

		/// <summary>
		/// Polls up to 100 times at 100 ms, about ten seconds. The final check makes a timeout fail
		/// the test.
		/// </summary>
		public static void WaitFor(Func<bool> condition)
		{
			for (int wait = 0; wait < 100 && !condition(); wait++)
				Thread.Sleep(100);
			Assert.True(condition());
		}
	}
}
