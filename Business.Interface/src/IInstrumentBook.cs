/*
 * Contract for a collection of instrument pages that takes ticks, looks pages up by instrument
 * name or token, and refreshes its list from a DataSet.
 */
using System.Data;

namespace Business.Interface
{
	public interface IInstrumentBook
	{
		void Add(ITicks ticks);
		IInstrumentPage GetPage(InstrumentNameKey instrumentNameKey);
		IInstrumentPage GetPage(TokenKey tokenKey);
		void UpdateInstrumentList(DataSet dsInstrumentList);
		InstrumentNameKey[] GetInstrumentNameList();
		IInstrumentPage[] GetInstrumentPages();
	}
	
}
