// Stand-in for the pomelo Unity client: JSON lines over TCP (requests answered by id, pushes by route), callbacks run on the main loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJson;
using UnityEngine;

namespace pomeloUnityClient
{
	public class PomeloClient
	{
		readonly string host;
		readonly int port;
		readonly Dictionary<int, Action<JsonObject>> replies = new Dictionary<int, Action<JsonObject>>();
		readonly Dictionary<string, List<Action<JsonObject>>> events = new Dictionary<string, List<Action<JsonObject>>>();
		TcpClient socket;
		StreamWriter writer;
		int lastId;
		volatile bool closedByUs;

		/// <summary>
		/// url is "host:port", with or without an http:// in front.
		/// </summary>
		public PomeloClient(string url)
		{
			int scheme = url.IndexOf("://");
			if (scheme >= 0)
				url = url.Substring(scheme + 3);
			url = url.TrimEnd('/');
			int colon = url.LastIndexOf(':');
			host = url.Substring(0, colon);
			port = int.Parse(url.Substring(colon + 1));
		}

		/// <summary>
		/// Connects now (throws SocketException when it cannot) and starts reading what the server sends.
		/// </summary>
		public void init()
		{
			socket = new TcpClient();
			socket.Connect(host, port);
			NetworkStream stream = socket.GetStream();
			writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
			StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
			Thread thread = new Thread(() => Read(reader)) { IsBackground = true, Name = "pomelo " + host + ":" + port };
			thread.Start();
		}

		public void request(string route, JsonObject msg, Action<JsonObject> cb)
		{
			int id = Interlocked.Increment(ref lastId);
			lock (replies)
				replies[id] = cb;
			Send(id, route, msg);
		}

		/// <summary>
		/// cb runs for every push on that route; "disconnect" when the server closes the connection.
		/// </summary>
		public void on(string eventName, Action<JsonObject> cb)
		{
			lock (events)
			{
				if (!events.ContainsKey(eventName))
					events[eventName] = new List<Action<JsonObject>>();
				events[eventName].Add(cb);
			}
		}

		public void disconnect()
		{
			closedByUs = true;
			if (socket != null)
				socket.Close();
		}

		void Send(int id, string route, JsonObject msg)
		{
			JsonObject packet = new JsonObject();
			packet["id"] = id;
			packet["route"] = route;
			packet["body"] = msg ?? new JsonObject();
			lock (writer)
			{
				try
				{
					writer.WriteLine(packet.ToString());
					writer.Flush();
				}
				catch (IOException)
				{
					// The connection is gone; the reader reports it as "disconnect".
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		void Read(StreamReader reader)
		{
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0)
						continue;
					JsonObject packet = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(line);
					object body;
					packet.TryGetValue("body", out body);
					object id;
					if (packet.TryGetValue("id", out id) && Convert.ToInt32(id) != 0)
						Answer(Convert.ToInt32(id), body as JsonObject);
					else
						Fire(packet["route"].ToString(), body as JsonObject);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			if (!closedByUs)
				Fire("disconnect", new JsonObject());
		}

		void Answer(int id, JsonObject body)
		{
			Action<JsonObject> cb;
			lock (replies)
			{
				if (!replies.TryGetValue(id, out cb))
					return;
				replies.Remove(id);
			}
			if (cb != null)
				EngineHost.Post(() => cb(body));
		}

		/// <summary>
		/// Runs, on the main loop, the handlers registered for eventName by then.
		/// </summary>
		void Fire(string eventName, JsonObject body)
		{
			EngineHost.Post(() =>
			{
				List<Action<JsonObject>> handlers;
				lock (events)
				{
					if (!events.TryGetValue(eventName, out handlers))
						return;
					handlers = new List<Action<JsonObject>>(handlers);
				}
				foreach (Action<JsonObject> handler in handlers)
					handler(body);
			});
		}
	}
}
