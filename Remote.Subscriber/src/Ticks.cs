/*
 * Decodes one record with BitConverter at fixed offsets into the ITicks values that InstrumentPage
 * filters and ranks. BitConverter follows the host's byte order, so the layout is read as intended
 * only on little-endian machines.
 */
using System;
using Business.Interface;
using FTIL.OMS.Common;
using FTIL.OMS.DataTypes;

namespace Remote.Subscriber
{
	/// <summary>
	/// One tick record of the MIS broadcast: code, token, market segment id, series, last traded
	/// price, close price, volume and value, packed little-endian.
	/// </summary>
	public class Ticks : ITicks
	{
		private TokenKey m_TokenKey;
		private int m_MarketSegmentId;
		private short m_Series;
		private OMSPrice m_LastTradedPrice;
		private OMSPrice m_ClosePrice;
		private OMSQuantity m_Volume;
		private OMSValue m_Value;

		public Ticks(byte[] record)
		{
			// Bytes 0 and 1, the code, are not read here; a record shorter than 44 bytes makes the
			// last reads throw.
			m_TokenKey = new TokenKey(BitConverter.ToInt32(record, 2));
			m_MarketSegmentId = BitConverter.ToInt32(record, 6);
			m_Series = BitConverter.ToInt16(record, 10);
			m_LastTradedPrice = BitConverter.ToDouble(record, 12);
			m_ClosePrice = BitConverter.ToDouble(record, 20);
			m_Volume = BitConverter.ToInt64(record, 28);
			m_Value = BitConverter.ToDouble(record, 36);
		}

		public OMSPrice PricePercent
		{
			// Example: close 200 and last 210 give (210 - 200) * 100 / 200 = 5; a close of exactly
			// zero gives 0 instead of dividing.
			get { return m_ClosePrice == 0 ? 0 : (m_LastTradedPrice - m_ClosePrice) * 100 / m_ClosePrice; }
		}

		public OMSPrice LastTradedPrice { get { return m_LastTradedPrice; } }
		public OMSPrice ClosePrice { get { return m_ClosePrice; } }
		public OMSQuantity Volume { get { return m_Volume; } }
		public OMSValue Value { get { return m_Value; } }
		public TokenKey TokenKey { get { return m_TokenKey; } }
		public int MarketSegmentId { get { return m_MarketSegmentId; } }
		public short Series { get { return m_Series; } }
		public PRIORITY Priority { get { return PRIORITY.NORMAL; } }

		public bool VolumeExists()
		{
			return m_Volume > 0;
		}
	}
}
