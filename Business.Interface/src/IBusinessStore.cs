/*
 * Contract for a store that initializes from a database, processes flow messages and returns
 * instrument pages by key.
 */
namespace Business.Interface
{
	public interface IBusinessStore
	{
		void DBInitialize ();
		void Process(IFlowMessage msg); 
		IInstrumentPage GetInstrumentPage(InstrumentNameKey key);
		InstrumentNameKey[] GetInstrumentNameList();
		IInstrumentPage[] GetInstrumentPages();
	}
}
