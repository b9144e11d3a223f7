/*
 * Contract for a per-instrument page that takes ticks and builds ranked flow messages, either with
 * defaults or with a count, two range bounds, message code and series.
 */
namespace Business.Interface
{
	public interface IInstrumentPage
	{
		void Add(ITicks ticks);
		IFlowMessage GetMostActiveVolumeValue();
		IFlowMessage GetTopGainersAndLosersByPrice();
		IFlowMessage GetTopGainersAndLosersByPrice ( short Count ,double range1, double range2, int MessagCode, short Series);
		IFlowMessage GetMostActiveVolumeValue ( short Count ,double range1, double range2, int MessagCode, short Series);

		InstrumentNameKey Key{get;}
	}
}
