/*
 * Key wrapping an OMSComponentID; hash, equality and text all come from that id, so two MISKeys
 * with the same id match in hashed lookups.
 */
using FTIL.OMS.DataTypes;

namespace Business.Interface
{
	#region MISKey
	
	public class MISKey
	{
		private OMSComponentID m_AppKey;
		public OMSComponentID AppKey
		{
			get { return m_AppKey ; }
		}
		public MISKey(OMSComponentID remoteAppId ) 
		{
			m_AppKey = remoteAppId;
		}
		
		public override int GetHashCode()
		{
			return (int)AppKey;
		}

		public override bool Equals(object obj)
		{
			if( obj == null || !(obj is MISKey) )
				return false;

			return this.AppKey == ((MISKey)obj).AppKey;
		}
		
		public override string ToString()
		{
			return this.AppKey.ToString();
		}
	}
	
	#endregion

}
