// Stand-in for DropNet.Exceptions.DropboxException: a failed call, with the response whose Content says why.
using System;
using RestSharp;

namespace DropNet.Exceptions
{
	public class DropboxException : Exception
	{
		public DropboxException(string message) : base(message)
		{
			Response = new RestResponse { Content = message };
		}

		public IRestResponse Response { get; }

		public System.Net.HttpStatusCode StatusCode { get; set; }
	}
}
