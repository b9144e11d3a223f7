/*
 * Ties a token key to an instrument name key and a settable base price.
 */
using FTIL.OMS.DataTypes;
using FTIL.OMS.Common;

namespace Business.Interface
{
	public interface ITokenDetails
	{
		TokenKey Key{get;}
		InstrumentNameKey InstrumentNameID{get;}
		OMSPrice BasePrice{get;set;}
	}
}
