// Stand-in for Unity's WWW: one HTTP request done with HttpClient in the background; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile float loaded;
		byte[] result;
		string failure;
		Texture2D image;

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>
		/// A GET, or a POST of postData when it is not null, with the given request headers.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null)
						message.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> header in headers)
							if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
								message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					using (Stream stream = await reply.Content.ReadAsStreamAsync(cancel.Token))
					{
						long total = reply.Content.Headers.ContentLength ?? -1;
						MemoryStream body = new MemoryStream();
						byte[] buffer = new byte[81920];
						int read;
						while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
						{
							body.Write(buffer, 0, read);
							if (total > 0)
								loaded = (float)body.Length / total;
						}
						result = body.ToArray();
						if (!reply.IsSuccessStatusCode)
							failure = (int)reply.StatusCode + " " + reply.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			loaded = 1f;
			done = true;
		}

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>
		/// Null while loading and after a successful request.
		/// </summary>
		public string error
		{
			get { return done ? failure : null; }
		}

		public float progress
		{
			get { return loaded; }
		}

		public byte[] bytes
		{
			get { return done ? result : null; }
		}

		public string text
		{
			get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// A placeholder texture holding the downloaded image bytes (nothing is decoded).
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (image == null)
				{
					image = new Texture2D(2, 2);
					image.LoadImage(bytes);
				}
				return image;
			}
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}
	}
}
