// Stand-in for the FTIL.OMS.Common message queue channel over a Windows message queue (not available
// here): the queue is the folder named by its path, and each message is one file whose name sorts in
// delivery order.
using System;
using System.IO;
using System.Threading;

namespace FTIL.OMS.Common
{
	public interface IChannel
	{
	}

	public interface IChannelSender
	{
		void XpressSend(byte[] byteArray, PRIORITY ePRIORITY, IOperationResult oResult);
	}

	public class MSMQChannelKey
	{
		private string m_Path;

		public MSMQChannelKey(string path)
		{
			m_Path = path;
		}

		public string Path
		{
			get { return m_Path; }
		}

		public override string ToString()
		{
			return m_Path;
		}
	}

	public class MSMQChannel : IChannel, IChannelSender, IDisposable
	{
		private MSMQChannelKey m_Key;
		private long m_Sequence;

		public MSMQChannel(MSMQChannelKey key)
		{
			m_Key = key;
			Directory.CreateDirectory(m_Key.Path);
		}

		public void XpressSend(byte[] byteArray, PRIORITY ePRIORITY, IOperationResult oResult)
		{
			try
			{
				string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Interlocked.Increment(ref m_Sequence).ToString("D8") + ".msg";
				File.WriteAllBytes(System.IO.Path.Combine(m_Key.Path, name), byteArray);
				oResult.Success = true;
			}
			catch (Exception e)
			{
				oResult.Success = false;
				oResult.Message = e.Message;
			}
		}

		public bool Execute(MSMQ_ACTION action)
		{
			foreach (string file in Directory.GetFiles(m_Key.Path))
			{
				File.Delete(file);
			}
			return true;
		}

		public void Dispose()
		{
		}
	}
}
