/*
 * Tick contract extending IFlowMessage with price percent, last and close price, volume, value,
 * token, segment and series, plus a volume-present check.
 */
using FTIL.OMS.DataTypes;

namespace Business.Interface
{
	public interface ITicks : IFlowMessage
	{		
		OMSPrice PricePercent{get;}
		OMSPrice LastTradedPrice{get;}
		OMSQuantity Volume{get;}
		OMSValue Value{get;}
		TokenKey TokenKey{get;}
		OMSPrice ClosePrice{get;}
		int MarketSegmentId{get;}
		short Series{get;}
		bool VolumeExists();
	}
}
