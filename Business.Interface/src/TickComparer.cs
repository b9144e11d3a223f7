/*
 * Orders ITicks for sorting by a primary field chosen through CompareBy, breaking ties with
 * further fields and finally the token. PricePercent ties fall to Volume, Value, then Token;
 * Volume ties to Value then Token; Value ties to Volume then Token. SortBy flips every step at
 * once: any setting other than Ascending puts larger values first.
 */
using System.Collections;
using System.Collections.Generic;
using FTIL.OMS.DataTypes;

namespace Business.Interface
{
	public enum ComparerTechnique {PricePercent, Volume, Value}
	public enum SortedBy {Ascending, Descending}
	

	#region TickComparer
	/// <summary>
	/// Until set, both settings hold their first enum members, PricePercent and Ascending.
	/// </summary>
	public class TickComparer : IComparer<ITicks>
	{
		private ComparerTechnique m_CompareBy;
		private SortedBy m_SortedBy;
		public ComparerTechnique CompareBy
		{
			get	{return m_CompareBy; }		
			set { m_CompareBy = value;}	
		}

		public SortedBy SortBy
		{
			get	{return m_SortedBy;}		
			set { m_SortedBy = value;}	
		}

		/// <summary>
		/// Returns -1, 0 or 1 and reads fields from both ticks without null checks. Example,
		/// CompareBy Volume and descending: volumes 500 and 300 give -1, so the 500 tick sorts
		/// first; with equal volumes, values 10 and 20 give 1.
		/// </summary>
		public int Compare(ITicks ix, ITicks iy)
		{
			if(this.CompareBy == ComparerTechnique.PricePercent)
			{
				if(ix.PricePercent  > iy.PricePercent)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return -1;
					else
						return 1;
				}
				else if(ix.PricePercent  < iy.PricePercent)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return 1;
					else
						return -1;
				}
				
				// If neither greater nor less holds, the pair is treated as tied and moves to the
				// next field; if this test also fails, control falls to the final return 0.
				if(ix.PricePercent  == iy.PricePercent)
				{
					if(ix.Volume > iy.Volume)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return -1;
						else
							return 1;
					}
					else if(ix.Volume  < iy.Volume)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return 1;
						else
							return -1;
					}
					
					if(ix.Volume == iy.Volume)
					{
						if(ix.Value > iy.Value)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return -1;
							else
								return 1;
						}
						else if(ix.Value  < iy.Value)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return 1;
							else
								return -1;
						}
						
						if(ix.Value  == iy.Value)
						{
							// Token is the last tie-breaker, so ticks with distinct tokens never
							// compare as equal and their order does not depend on input order.
							if(ix.TokenKey.Token > iy.TokenKey.Token)
							{
								if(m_SortedBy != SortedBy.Ascending)
									return -1;
								else
									return 1;
							}
							else if(ix.TokenKey.Token  < iy.TokenKey.Token)
							{
								if(m_SortedBy != SortedBy.Ascending)
									return 1;
								else
									return -1;
							}

							if(ix.TokenKey.Token   == iy.TokenKey.Token )
								return 0;
						}
					}
				}
			}
			else if(this.CompareBy == ComparerTechnique.Volume)
			{
				if(ix.Volume > iy.Volume)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return -1;
					else
						return 1;
				}
				else if(ix.Volume  < iy.Volume)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return 1;
					else
						return -1;
				}
				
				if(ix.Volume == iy.Volume)
				{
					if(ix.Value > iy.Value)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return -1;
						else
							return 1;
					}
					else if(ix.Value  < iy.Value)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return 1;
						else
							return -1;
					}
						
					if(ix.Value  == iy.Value)
					{
						if(ix.TokenKey.Token > iy.TokenKey.Token)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return -1;
							else
								return 1;
						}
						else if(ix.TokenKey.Token  < iy.TokenKey.Token)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return 1;
							else
								return -1;
						}

						if(ix.TokenKey.Token   == iy.TokenKey.Token )
							return 0;
					}
				}
			}
			else if(this.CompareBy == ComparerTechnique.Value)
			{
				if(ix.Value > iy.Value)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return -1;
					else
						return 1;
				}
				else if(ix.Value  < iy.Value)
				{
					if(m_SortedBy != SortedBy.Ascending)
						return 1;
					else
						return -1;
				}
					
				if(ix.Value  == iy.Value)
				{
					if(ix.Volume > iy.Volume)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return -1;
						else
							return 1;
					}
					else if(ix.Volume  < iy.Volume)
					{
						if(m_SortedBy != SortedBy.Ascending)
							return 1;
						else
							return -1;
					}
					
					if(ix.Volume == iy.Volume)
					{
						if(ix.TokenKey.Token > iy.TokenKey.Token)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return -1;
							else
								return 1;
						}
						else if(ix.TokenKey.Token  < iy.TokenKey.Token)
						{
							if(m_SortedBy != SortedBy.Ascending)
								return 1;
							else
								return -1;
						}

						if(ix.TokenKey.Token   == iy.TokenKey.Token )
							return 0;
					}
				}				
			}
			// Reached when CompareBy is outside the three enum members or no comparison in the
			// chosen branch holds; such pairs count as equal.
			return 0;
		}
	}
	
	#endregion

}
