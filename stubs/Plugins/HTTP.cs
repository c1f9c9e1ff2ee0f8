// Replacement of the HTTP client plugin: a request whose Hashtable body is sent as JSON (HttpClient, with retries and a
// timeout), its response, and the callback run on the game's main loop.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient client = new HttpClient();
		static Dispatcher dispatcher;

		public int maximumRetryCount;
		public bool isDone;
		public Response response;
		public Exception exception;

		readonly string method;
		readonly string uri;
		readonly Hashtable body;

		public Request(string method, string uri, Hashtable body)
		{
			this.method = method;
			this.uri = uri;
			this.body = body;
		}

		public void Send(Action<Request> onDone, int timeoutMs)
		{
			Task sending = Run(timeoutMs);
			if (!dispatcher)
			{
				dispatcher = new GameObject("HTTP Dispatcher").AddComponent<Dispatcher>();
				UnityEngine.Object.DontDestroyOnLoad(dispatcher.gameObject);
			}
			dispatcher.StartCoroutine(Finish(sending, onDone));
		}

		// Tries once plus maximumRetryCount times while it fails to get an answer; a failure leaves response null.
		async Task Run(int timeoutMs)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					using (CancellationTokenSource timeout = new CancellationTokenSource(timeoutMs))
					using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri))
					{
						message.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
						using (HttpResponseMessage answer = await client.SendAsync(message, timeout.Token))
						{
							response = new Response { Text = await answer.Content.ReadAsStringAsync(timeout.Token), message = answer.ReasonPhrase };
							exception = null;
							return;
						}
					}
				}
				catch (Exception e)
				{
					exception = e;
					if (attempt >= maximumRetryCount)
						return;
				}
			}
		}

		IEnumerator Finish(Task sending, Action<Request> onDone)
		{
			while (!sending.IsCompleted)
				yield return null;
			isDone = true;
			if (onDone != null)
				onDone(this);
		}
	}

	public class Response
	{
		public string Text;
		public string message;
	}

	// The hidden object, kept across scenes, whose coroutines hand finished requests to their callbacks.
	class Dispatcher : MonoBehaviour { }
}
