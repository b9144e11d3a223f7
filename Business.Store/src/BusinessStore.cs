/*
 * Wraps an InstrumentBook for the worker: DBInitialize fills it from the instrument master
 * procedure, Process keeps only messages that are ITicks, and the getters read pages from it.
 * Tokens are known only after DBInitialize, so ticks arriving earlier are dropped by the book.
 */
using Business.Interface;

namespace Business.Store
{
	/// <summary>
	/// Loads the instrument master into its book and keeps the ticks that reach it.
	/// </summary>
	public class BusinessStore : IBusinessStore
	{
		private IWorker m_Worker;
		private IInstrumentBook m_Book = new InstrumentBook();

		public BusinessStore(IWorker worker)
		{
			m_Worker = worker;
		}

		public void DBInitialize()
		{
			m_Book.UpdateInstrumentList(m_Worker.DbAccessor.ExecuteQuery(BusinessConstant.Instance.STP_INSTRUMENT_MASTER, null));
		}

		public void Process(IFlowMessage msg)
		{
			ITicks ticks = msg as ITicks;
			if (ticks != null)
				m_Book.Add(ticks);
		}

		public IInstrumentPage GetInstrumentPage(InstrumentNameKey key)
		{
			return m_Book.GetPage(key);
		}

		public InstrumentNameKey[] GetInstrumentNameList()
		{
			return m_Book.GetInstrumentNameList();
		}

		public IInstrumentPage[] GetInstrumentPages()
		{
			return m_Book.GetInstrumentPages();
		}
	}
}
