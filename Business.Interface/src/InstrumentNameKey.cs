/*
 * Wraps an int id as a key whose equality, hash, ordering and text all come from that int.
 * Implicit conversions let it stand in for an int or string and be built from an int; Parse turns
 * any failure into an OMSException.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using FTIL.OMS.Common;

namespace Business.Interface
{
	#region InstrumentNameKey
	
	[ StructLayoutAttribute(LayoutKind.Sequential, Pack=1) ]
	[Serializable]
	public class InstrumentNameKey : IComparable, IComparer 
	{
		private int m_InstrumentNameID;
		public int InstrumentNameID 
		{
			get 
			{
				return m_InstrumentNameID;
			}
		}
		public InstrumentNameKey(int instrumentNameID)
		{
			m_InstrumentNameID = instrumentNameID;
		}
		public InstrumentNameKey(InstrumentNameKey key)
		{
			// Reads the id through the implicit int conversion, so a null key throws
			// NullReferenceException.
			this.m_InstrumentNameID = (int)key;
		}
		/// <summary>
		/// Internal, so only this assembly can create a key without an id; the id stays at its
		/// default of 0.
		/// </summary>
		internal InstrumentNameKey()
		{
		}

		public override int GetHashCode()
		{
			return m_InstrumentNameID.GetHashCode();
		}

		/// <summary>
		/// Only another InstrumentNameKey with the same id is equal; a boxed int with the same
		/// number is not.
		/// </summary>
		public override bool Equals(object obj)
		{
			if( obj == null
				|| !(obj is InstrumentNameKey) )
				return false;

			return m_InstrumentNameID == ((InstrumentNameKey)obj).InstrumentNameID;
		}

		public override string ToString()
		{
			return  m_InstrumentNameID.ToString();
		}

		static public implicit operator InstrumentNameKey(int instrumentNameID)
		{
			return new InstrumentNameKey(instrumentNameID);
		}
		static public implicit operator int(InstrumentNameKey key)
		{
			return key.m_InstrumentNameID;
		}
		/// <summary>
		/// Null becomes an empty string here, while the int conversion would throw on null.
		/// </summary>
		static public implicit operator string(InstrumentNameKey key)
		{
			if(key == null )
				return "";
			return key.m_InstrumentNameID.ToString();
		}
		
		public static InstrumentNameKey Parse( string sInstrumentNameID )
		{
			try
			{
				return new InstrumentNameKey( int.Parse(sInstrumentNameID));
			}
			catch
			{
				// Null, non-numeric and out-of-range text such as "abc" all end here, and the
				// inner exception is not kept.
				throw new OMSException("Instrument Name ID Error.");
			}
		}
		
		public int CompareTo(object o )
		{
			// Unchecked cast: a different type throws InvalidCastException and null throws
			// NullReferenceException.
			InstrumentNameKey otherObject = (InstrumentNameKey)o;
			return m_InstrumentNameID.CompareTo(otherObject.InstrumentNameID);
		}

		/// <summary>
		/// Same order as CompareTo but always exactly -1, 0 or 1; ids 5 and 3 give 1.
		/// </summary>
		public int Compare(object x, object y)
		{
			InstrumentNameKey a = (InstrumentNameKey)x;
			InstrumentNameKey b = (InstrumentNameKey)y;
			
			if( a.m_InstrumentNameID > b.m_InstrumentNameID)
				return 1;
			else if( a.m_InstrumentNameID < b.m_InstrumentNameID )
				return -1;
			else
				return 0;
		}
	}
	#endregion

}
