// Stand-in for UnityHTTP's Request and Response: one HTTP request done with HttpClient on a worker thread, its callback run on the main loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		public byte[] bytes;

		/// <summary>
		/// The body as UTF-8 text.
		/// </summary>
		public string Text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	public class Request
	{
		static readonly HttpClient client = new HttpClient();

		readonly string method;
		readonly string uri;
		readonly WWWForm form;

		/// <summary>
		/// The answer; stays null when the request failed.
		/// </summary>
		public Response response;

		public Request(string method, string uri) : this(method, uri, null)
		{
		}

		/// <summary>
		/// The form's fields go as a urlencoded body, whatever the method.
		/// </summary>
		public Request(string method, string uri, WWWForm form)
		{
			this.method = method;
			this.uri = uri;
			this.form = form;
		}

		/// <summary>
		/// Starts the request; callback gets this request on the main loop once it has finished or failed.
		/// </summary>
		public void Send(Action<Request> callback)
		{
			Task.Run(async () =>
			{
				Response answer = null;
				try
				{
					using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri))
					{
						if (form != null)
						{
							message.Content = new ByteArrayContent(form.data);
							foreach (KeyValuePair<string, string> header in form.headers)
								message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
						using (HttpResponseMessage reply = await client.SendAsync(message))
						{
							answer = new Response { bytes = await reply.Content.ReadAsByteArrayAsync() };
						}
					}
				}
				catch (Exception)
				{
				}
				EngineHost.Post(() =>
				{
					response = answer;
					if (callback != null)
						callback(this);
				});
			});
		}
	}
}
