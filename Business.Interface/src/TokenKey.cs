/*
 * Wraps an OMSAssetID as a key whose equality, hash, ordering and text come from that id, with
 * implicit conversion from OMSAssetID and to string, and a Parse that delegates to
 * OMSAssetID.Parse.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using FTIL.OMS.DataTypes;
namespace Business.Interface
{
	#region TokenKey

	[ StructLayoutAttribute(LayoutKind.Sequential, Pack=1) ]
	[Serializable]
	public class TokenKey : IComparable, IComparer 
	{
		private OMSAssetID m_Token;
		public OMSAssetID Token 
		{
			get 
			{
				return m_Token;
			}
		}
		public TokenKey(OMSAssetID token )
		{
			m_Token = token;
		}
		/// <summary>
		/// Internal, so only this assembly can create a key without a token.
		/// </summary>
		internal TokenKey()
		{
		}

		public override int GetHashCode()
		{
			return m_Token.GetHashCode();
		}

		/// <summary>
		/// Only another TokenKey with an equal id matches; a bare OMSAssetID does not.
		/// </summary>
		public override bool Equals(object obj)
		{
			if( obj == null
				|| !(obj is TokenKey) )
				return false;

			return m_Token == ((TokenKey)obj).Token;
		}

		public override string ToString()
		{
			return  m_Token.ToString();
		}
		static public implicit operator TokenKey(OMSAssetID token)
		{
			return new TokenKey(token );
		}
		
		/// <summary>
		/// Null becomes an empty string instead of throwing.
		/// </summary>
		static public implicit operator string(TokenKey tokenKey)
		{
			if(tokenKey == null )
				return "";
			return tokenKey.m_Token.ToString();
		}
		
		/// <summary>
		/// Errors from OMSAssetID.Parse pass through as thrown, unlike InstrumentNameKey.Parse,
		/// which wraps them.
		/// </summary>
		public static TokenKey Parse( string sAssetId )
		{
			return new TokenKey( OMSAssetID.Parse(sAssetId) );
		}

	
		/// <summary>
		/// Unchecked cast: a different type throws InvalidCastException.
		/// </summary>
		public int CompareTo(object o )
		{
			TokenKey otherObject = (TokenKey)o;
			return m_Token.CompareTo(otherObject.Token);
		}

		public int Compare(object x, object y)
		{
			TokenKey a = (TokenKey)x;
			TokenKey b = (TokenKey)y;
			
			if( a.m_Token > b.m_Token)
				return 1;
			else if( a.m_Token < b.m_Token )
				return -1;
			else
				return 0;
		}
	}

	#endregion
}
