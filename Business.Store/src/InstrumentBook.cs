/*
 * Two dictionaries built from the instrument master: token to its details, and instrument name to
 * its page; Add goes through the first to reach the page in the second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Business.Interface;

namespace Business.Store
{
	/// <summary>
	/// One page for each instrument name of the instrument master; a tick whose token the master
	/// lacks is dropped.
	/// </summary>
	public class InstrumentBook : IInstrumentBook
	{
		private Dictionary<TokenKey, ITokenDetails> m_Tokens = new Dictionary<TokenKey, ITokenDetails>();
		private Dictionary<InstrumentNameKey, IInstrumentPage> m_Pages = new Dictionary<InstrumentNameKey, IInstrumentPage>();

		public void UpdateInstrumentList(DataSet dsInstrumentList)
		{
			foreach (DataRow row in dsInstrumentList.Tables[0].Rows)
			{
				// Columns are read by name; a DBNull cell makes its Convert call throw, leaving
				// the rows loaded before it in place.
				TokenDetails details = new TokenDetails(new TokenKey(Convert.ToInt32(row["Token"])),
					new InstrumentNameKey(Convert.ToInt32(row["InstrumentNameId"])), Convert.ToDouble(row["BasePrice"]));
				// A repeated token overwrites its earlier details, while an existing page is kept,
				// so reloading the master does not lose ticks already stored.
				m_Tokens[details.Key] = details;
				if (!m_Pages.ContainsKey(details.InstrumentNameID))
					m_Pages[details.InstrumentNameID] = new InstrumentPage(details.InstrumentNameID);
			}
		}

		public void Add(ITicks ticks)
		{
			IInstrumentPage page = GetPage(ticks.TokenKey);
			if (page != null)
				page.Add(ticks);
		}

		public IInstrumentPage GetPage(InstrumentNameKey instrumentNameKey)
		{
			IInstrumentPage page;
			// An unknown key leaves page null, so callers get null rather than an exception.
			m_Pages.TryGetValue(instrumentNameKey, out page);
			return page;
		}

		public IInstrumentPage GetPage(TokenKey tokenKey)
		{
			ITokenDetails details;
			if (!m_Tokens.TryGetValue(tokenKey, out details))
				return null;
			return GetPage(details.InstrumentNameID);
		}

		public InstrumentNameKey[] GetInstrumentNameList()
		{
			return m_Pages.Keys.ToArray();
		}

		public IInstrumentPage[] GetInstrumentPages()
		{
			return m_Pages.Values.ToArray();
		}
	}
}
