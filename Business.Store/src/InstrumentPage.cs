/*
 * Keeps ticks in a dictionary guarded by locking on itself and builds ranking messages from a copy
 * taken under that lock. All four public ranking methods go through Rank: the parameterless ones
 * take counts and codes from BusinessConstant with the full price range and every series, and the
 * overloads take one count for both lists plus the range, code and series from the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Business.Interface;

namespace Business.Store
{
	/// <summary>
	/// Keeps the latest tick of each token of one instrument name and ranks them.
	/// </summary>
	public class InstrumentPage : IInstrumentPage
	{
		private InstrumentNameKey m_Key;
		private Dictionary<TokenKey, ITicks> m_Ticks = new Dictionary<TokenKey, ITicks>();

		public InstrumentPage(InstrumentNameKey key)
		{
			m_Key = key;
		}

		public InstrumentNameKey Key
		{
			get { return m_Key; }
		}

		public int Count
		{
			get
			{
				lock (m_Ticks)
				{
					return m_Ticks.Count;
				}
			}
		}

		public void Add(ITicks ticks)
		{
			lock (m_Ticks)
			{
				m_Ticks[ticks.TokenKey] = ticks;
			}
		}

		public IFlowMessage GetTopGainersAndLosersByPrice()
		{
			BusinessConstant constant = BusinessConstant.Instance;
			return Rank(false, constant.TOP_GAINERS_PRICE_PERCENT_COUNT, constant.TOP_LOSERS_PRICE_PERCENT_COUNT,
				double.MinValue, double.MaxValue, constant.TOP_GAINERS_LOSERS_MESSAGE_CODE, constant.ALL_SERIES);
		}

		public IFlowMessage GetMostActiveVolumeValue()
		{
			BusinessConstant constant = BusinessConstant.Instance;
			return Rank(true, constant.TOP_GAINERS_VOLUME_COUNT, constant.TOP_GAINERS_VALUE_COUNT,
				double.MinValue, double.MaxValue, constant.MOST_ACTIVE_MESSAGE_CODE, constant.ALL_SERIES);
		}

		public IFlowMessage GetTopGainersAndLosersByPrice(short Count, double range1, double range2, int MessagCode, short Series)
		{
			return Rank(false, Count, Count, range1, range2, MessagCode, Series);
		}

		public IFlowMessage GetMostActiveVolumeValue(short Count, double range1, double range2, int MessagCode, short Series)
		{
			return Rank(true, Count, Count, range1, range2, MessagCode, Series);
		}

		/// <summary>
		/// Gainers and losers by price percent, or the most active by volume and by value, among the
		/// ticks of the series whose last traded price lies in [range1, range2].
		/// </summary>
		private IFlowMessage Rank(bool mostActive, int firstCount, int secondCount, double range1, double range2, int messageCode, short series)
		{
			List<ITicks> ticks;
			lock (m_Ticks)
			{
				// ToList copies the matching ticks under the lock, so sorting works on this copy
				// while Add keeps changing the dictionary. Bounds are inclusive, and
				// double.MinValue to double.MaxValue admits every finite price.
				ticks = m_Ticks.Values.Where(t => (series == BusinessConstant.Instance.ALL_SERIES || t.Series == series)
					&& t.LastTradedPrice >= range1 && t.LastTradedPrice <= range2 && (!mostActive || t.VolumeExists())).ToList();
			}
			IEnumerable<ITicks> first, second;
			if (mostActive)
			{
				first = Sort(ticks, ComparerTechnique.Volume, SortedBy.Descending);
				second = Sort(ticks, ComparerTechnique.Value, SortedBy.Descending);
			}
			else
			{
				// A price percent of exactly zero is in neither list. Example: +3, -1, 0 and +5
				// percent give gainers 5, 3 and losers -1.
				first = Sort(ticks.Where(t => t.PricePercent > 0), ComparerTechnique.PricePercent, SortedBy.Descending);
				second = Sort(ticks.Where(t => t.PricePercent < 0), ComparerTechnique.PricePercent, SortedBy.Ascending);
			}
			// Take gives fewer ticks when fewer qualify, and none for a count of zero or less.
			return new RankingMessage(messageCode, m_Key, series, first.Take(firstCount), second.Take(secondCount));
		}

		private static IEnumerable<ITicks> Sort(IEnumerable<ITicks> ticks, ComparerTechnique technique, SortedBy sortedBy)
		{
			TickComparer comparer = new TickComparer();
			comparer.CompareBy = technique;
			comparer.SortBy = sortedBy;
			// OrderBy is stable, so ties keep the copy's order.
			return ticks.OrderBy(t => t, comparer);
		}
	}
}
