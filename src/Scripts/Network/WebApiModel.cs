/*
 * Generic envelopes for web API traffic. GeneralPostParam wraps a request payload of type T
 * together with session and platform fields, and EmptyPostParam fills T for calls without a
 * payload. Responses carry an Api_Res with a code and a message.
 */
namespace Quarotor.Common.Network
{
	public class GeneralJsonClass<T>
	{
		public T gen{ get; set;}
		public string param{ get; set;}
	}

	public class GeneralPostParam<T>
	{
		public string pid{ get; set;}
		public int pf{ get; set;}
		public string ver{ get; set;}
		public string gsid{ get; set;}
		public string hcd{ get; set;}
		public bool sp{ get; set;}
		/// <summary>
		/// param is a public field, while every other member of this class is a property.
		/// </summary>
		public T param;
	}

	public class EmptyPostParam
	{
		
	}

	public class GeneralResponsParam
	{
		public Api_Res api_res{ get; set;}
	}
	public class Api_Res
	{
		public int code{ get; set;}
		public string msg{ get; set;}
	}
}
