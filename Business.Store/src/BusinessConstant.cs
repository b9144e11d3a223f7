/*
 * Shared settings for the store: the procedure that loads the instrument master, how many ticks
 * each ranking list keeps, the codes of the two ranking messages, and ALL_SERIES, which makes Rank
 * skip the series filter.
 */
namespace Business.Store
{
	public class BusinessConstant
	{
		public static BusinessConstant Instance = new BusinessConstant();

		public bool LOG_ENABLE_TOFILE = true;

		public bool ENABLE_PRICEFACTOR = false;

		public bool OMS_VIRSION_IOB = false;

		public bool RECONNECT_ENABLE = false;

		public bool ISRational = false;

		public int ENABLE_IRD_CHANGES = 0;

		public string STP_INSTRUMENT_ID = "";

		public string STP_INSTRUMENT_MASTER = "stp_GetInstrumentMaster";

		public int TOP_GAINERS_PRICE_PERCENT_COUNT = 10;

		public int TOP_LOSERS_PRICE_PERCENT_COUNT = 10;

		public int TOP_GAINERS_VOLUME_COUNT = 10;

		public int TOP_GAINERS_VALUE_COUNT = 10;

		public int TOP_GAINERS_LOSERS_MESSAGE_CODE = 7021;

		public int MOST_ACTIVE_MESSAGE_CODE = 7022;

		public short ALL_SERIES = -1;
	}
}
