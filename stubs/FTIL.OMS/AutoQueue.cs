// Stand-in for the FTIL.OMS.Common auto queues (not available here): one background thread hands each
// item to the registered handlers, higher priority first and in arrival order within a priority.
using System;
using System.Collections.Generic;
using System.Threading;

namespace FTIL.OMS.Common
{
	public delegate bool AutoQueueEventHandler(object sender, PRIORITY ePriority, object obj);

	public class AutoQueue : IDisposable
	{
		public enum QueueUseCount { SINGLE, MULTIPLE }

		public enum ThreadUseCount { SINGLE }

		public event AutoQueueEventHandler RegisterEvent;

		public bool Enabled = true;

		private string m_Name;
		private Queue<object>[] m_Queues;
		private Thread m_Thread;
		private bool m_Disposed;

		public AutoQueue(string name)
		{
			m_Name = name;
			m_Queues = new Queue<object>[Enum.GetValues(typeof(PRIORITY)).Length];
			for (int index = 0; index < m_Queues.Length; index++)
			{
				m_Queues[index] = new Queue<object>();
			}
		}

		internal bool IsDisposed
		{
			get { return m_Disposed; }
		}

		public void Add(object obj, PRIORITY ePriority)
		{
			lock (m_Queues)
			{
				if (!Enabled || m_Disposed)
					return;
				m_Queues[(int)ePriority].Enqueue(obj);
				Monitor.Pulse(m_Queues);
			}
		}

		public void StartThread()
		{
			lock (m_Queues)
			{
				if (m_Thread != null || m_Disposed)
					return;
				m_Thread = new Thread(Run);
				m_Thread.Name = m_Name;
				m_Thread.IsBackground = true;
				m_Thread.Start();
			}
		}

		/// <summary>
		/// Hands out what was queued before Dispose, then ends.
		/// </summary>
		private void Run()
		{
			while (true)
			{
				object obj = null;
				int priority = -1;
				lock (m_Queues)
				{
					while (priority < 0)
					{
						for (int index = m_Queues.Length - 1; index >= 0 && priority < 0; index--)
						{
							if (m_Queues[index].Count > 0)
							{
								priority = index;
								obj = m_Queues[index].Dequeue();
							}
						}
						if (priority < 0)
						{
							if (m_Disposed)
								return;
							Monitor.Wait(m_Queues);
						}
					}
				}
				AutoQueueEventHandler handler = RegisterEvent;
				try
				{
					if (handler != null)
						handler(this, (PRIORITY)priority, obj);
				}
				catch (Exception e)
				{
					Console.WriteLine(OMSException.Format(e));
				}
			}
		}

		public void Dispose()
		{
			Thread thread;
			lock (m_Queues)
			{
				m_Disposed = true;
				Monitor.PulseAll(m_Queues);
				thread = m_Thread;
			}
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join();
		}
	}

	/// <summary>
	/// Keeps one queue for each name.
	/// </summary>
	public class AutoQueueHolder : IDisposable
	{
		public static AutoQueueHolder Instance = new AutoQueueHolder();

		private Dictionary<string, AutoQueue> m_Queues = new Dictionary<string, AutoQueue>();

		public AutoQueue Get(string name, AutoQueue.QueueUseCount eQueueUseCount, AutoQueue.ThreadUseCount eThreadUseCount)
		{
			lock (m_Queues)
			{
				AutoQueue queue;
				if (!m_Queues.TryGetValue(name, out queue) || queue.IsDisposed)
				{
					queue = new AutoQueue(name);
					m_Queues[name] = queue;
				}
				return queue;
			}
		}

		public void Dispose()
		{
			lock (m_Queues)
			{
				foreach (AutoQueue queue in m_Queues.Values)
				{
					queue.Dispose();
				}
				m_Queues.Clear();
			}
		}
	}
}
