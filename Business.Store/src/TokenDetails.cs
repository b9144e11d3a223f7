/*
 * Holds what the instrument master gives for one token: its key, the instrument name it belongs
 * to, and a base price, which alone can be replaced after construction.
 */
using Business.Interface;
using FTIL.OMS.DataTypes;

namespace Business.Store
{
	public class TokenDetails : ITokenDetails
	{
		private TokenKey m_Key;
		private InstrumentNameKey m_InstrumentNameID;
		private OMSPrice m_BasePrice;

		public TokenDetails(TokenKey key, InstrumentNameKey instrumentNameID, OMSPrice basePrice)
		{
			m_Key = key;
			m_InstrumentNameID = instrumentNameID;
			m_BasePrice = basePrice;
		}

		public TokenKey Key
		{
			get { return m_Key; }
		}

		public InstrumentNameKey InstrumentNameID
		{
			get { return m_InstrumentNameID; }
		}

		public OMSPrice BasePrice
		{
			get { return m_BasePrice; }
			set { m_BasePrice = value; }
		}
	}
}
