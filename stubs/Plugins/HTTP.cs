// Replacement of the HTTP client plugin: a request with a Hashtable body, sent with a callback, and its response.
using System;
using System.Collections;

namespace HTTP
{
	public class Request
	{
		public int maximumRetryCount;
		public bool isDone;
		public Response response;
		public Exception exception;

		public Request(string method, string uri, Hashtable body) { }

		public void Send(Action<Request> onDone, int timeoutMs) { }
	}

	public class Response
	{
		public string Text;
		public string message;
	}
}
