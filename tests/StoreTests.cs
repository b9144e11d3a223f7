/*
 * Builds a store through TestWorker, loads seven ticks and checks the tokens of the price, volume
 * and value rankings per instrument page. It covers the default methods, whose list sizes come
 * from the BusinessConstant singleton, and the overloads that filter by series and price range.
 */
using System.Linq;
using Business.Interface;
using Business.Store;
using Xunit;

namespace Tests
{
	public class StoreTests
	{
		private IBusinessStore m_Store = new TestWorker().Store;

		public StoreTests()
		{
			// 1001 arrives twice, so its later price 105 has to replace 90. 1003 is the only
			// series 2 token.
			foreach (string line in new[] { "1001,1,1,90,100,100,9000", "1001,1,1,105,100,500,52500", "1002,1,1,98,100,800,78400",
				"1003,1,2,103,100,300,90000", "1004,1,1,99,100,0,0", "2001,1,1,60,50,900,54000", "9999,1,1,10,5,7,70" })
				m_Store.Process(TestWorker.Tick(line));
		}

		private static string Tokens(IFlowMessage msg)
		{
			RankingMessage ranking = (RankingMessage)msg;
			return ranking.MessageCode + " " + ranking.Series + " " + string.Join(",", ranking.Records.Take(ranking.FirstCount).Select(r => r.Token))
				+ "|" + string.Join(",", ranking.Records.Skip(ranking.FirstCount).Take(ranking.SecondCount).Select(r => r.Token));
		}

		[Fact]
		public void DefaultRankingsKeepTheLatestTickOfEachTokenUpToTheConfiguredCounts()
		{
			// These counts stay set on the shared singleton after this test.
			BusinessConstant constant = BusinessConstant.Instance;
			constant.TOP_GAINERS_PRICE_PERCENT_COUNT = 1;
			constant.TOP_LOSERS_PRICE_PERCENT_COUNT = 2;
			constant.TOP_GAINERS_VOLUME_COUNT = 3;
			constant.TOP_GAINERS_VALUE_COUNT = 3;
			IInstrumentPage page = m_Store.GetInstrumentPage(1);

			// 1001 (+5%) beats 1003 (+3%) for the one gainer slot, and 1002 (-2%) ranks ahead of
			// 1004 (-1%) as a loser.
			Assert.Equal("7021 -1 1001|1002,1004", Tokens(page.GetTopGainersAndLosersByPrice()));
			Assert.Equal("7022 -1 1002,1001,1003|1003,1002,1001", Tokens(page.GetMostActiveVolumeValue()));
			Assert.Equal("7021 -1 2001|", Tokens(m_Store.GetInstrumentPage(2).GetTopGainersAndLosersByPrice()));
		}

		[Fact]
		public void RankingsWithArgumentsKeepToTheSeriesAndThePriceRange()
		{
			IInstrumentPage page = m_Store.GetInstrumentPage(1);

			// Code 9 and series 1 come back in the message. Within the 99-104 price range, only
			// 1004 at 99 is left and it is a loser.
			Assert.Equal("9 1 |1004", Tokens(page.GetTopGainersAndLosersByPrice(5, 99, 104, 9, 1)));
			Assert.Equal("8 2 1003|1003", Tokens(page.GetMostActiveVolumeValue(5, 0, 1000, 8, 2)));
			// With 1 as the first argument, each list holds only the top series 1 token, 1002 (800
			// volume, 78400 value).
			Assert.Equal("8 1 1002|1002", Tokens(page.GetMostActiveVolumeValue(1, 0, 1000, 8, 1)));
		}
	}
}
