// Stand-in for the RestSharp response that DropNet hands its callers (RawBytes, Content).
namespace RestSharp
{
	public interface IRestResponse
	{
		byte[] RawBytes { get; }
		string Content { get; }
	}

	public class RestResponse : IRestResponse
	{
		public byte[] RawBytes { get; set; }
		public string Content { get; set; }
	}
}
