/*
 * Builds a byte-packed ranking message from two sequences of ticks. The constructor copies up to
 * 25 ticks from each sequence into one shared record array, with the second list starting right
 * after the first. Magnitude gives how many leading bytes of the marshalled layout hold data, and
 * ToString prints both lists with bars between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Business.Interface;
using FTIL.OMS.Common;

namespace Business.Store
{
	/// <summary>
	/// Pack = 1 leaves no padding, so each record is 4 + 8 + 8 + 8 + 8 = 36 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct RankingRecord
	{
		public int Token;
		public double LastTradedPrice;
		public double PricePercent;
		public long Volume;
		public double Value;
	}

	/// <summary>
	/// One ranking of an instrument name as the MIS reads it: the first list (gainers, or the most
	/// active by volume) and then the second (losers, or the most active by value) fill Records from
	/// the start, so Magnitude cuts the marshalled bytes after the last record.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public class RankingMessage : IFlowMessage, IBufferScale
	{
		public const int MAX_LIST_COUNT = 25;

		public int MessageCode;
		public int InstrumentNameId;
		public short Series;
		public short FirstCount;
		public short SecondCount;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * MAX_LIST_COUNT)]
		public RankingRecord[] Records = new RankingRecord[2 * MAX_LIST_COUNT];

		public RankingMessage(int messageCode, InstrumentNameKey key, short series, IEnumerable<ITicks> first, IEnumerable<ITicks> second)
		{
			MessageCode = messageCode;
			InstrumentNameId = key;
			Series = series;
			FirstCount = Fill(0, first);
			// FirstCount must be set first, because it is the index where the second list starts.
			SecondCount = Fill(FirstCount, second);
		}

		/// <summary>
		/// Copies at most MAX_LIST_COUNT ticks from index start on and returns the count, so two
		/// capped lists fit the 50 slots.
		/// </summary>
		private short Fill(int start, IEnumerable<ITicks> ticks)
		{
			short count = 0;
			foreach (ITicks tick in ticks.Take(MAX_LIST_COUNT))
			{
				RankingRecord record = new RankingRecord();
				record.Token = tick.TokenKey.Token;
				record.LastTradedPrice = tick.LastTradedPrice;
				record.PricePercent = tick.PricePercent;
				record.Volume = tick.Volume;
				record.Value = tick.Value;
				Records[start + count++] = record;
			}
			return count;
		}

		public PRIORITY Priority
		{
			get { return PRIORITY.NORMAL; }
		}

		public int Magnitude
		{
			// The header before Records is 4 + 4 + 2 + 2 + 2 = 14 bytes, so 3 gainers and 2 losers
			// give 14 + 5 * 36 = 194 bytes.
			get { return Marshal.OffsetOf(typeof(RankingMessage), "Records").ToInt32() + (FirstCount + SecondCount) * Marshal.SizeOf(typeof(RankingRecord)); }
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			text.Append("Code " + MessageCode + " Name " + InstrumentNameId + " Series " + Series);
			text.Append(" |");
			for (int index = 0; index < FirstCount + SecondCount; index++)
			{
				RankingRecord record = Records[index];
				// A bar opens the second list and commas separate the other records; an empty
				// second list never reaches this index, so its bar is added below.
				text.Append(index == FirstCount ? " |" : index > 0 ? "," : "");
				text.Append(" " + record.Token + " " + record.LastTradedPrice + " " + record.PricePercent.ToString("0.##") + "% " + record.Volume + " " + record.Value);
			}
			if (SecondCount == 0)
				text.Append(" |");
			return text.ToString();
		}
	}
}
