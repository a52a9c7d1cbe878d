// Plain stand-in of the game's backend: an HTTP server on 127.0.0.1. It answers each builder's
// POST at the base URL plus the builder's relative URL in the envelope that Backend and
// Combats.BackEnd read ({"res": "OK"|"KO", "tx", "code", "content", "t": server time in epoch
// seconds}), and GETs of /data/<name> with the configuration document of that name. Start it on a
// port (the command line's, or a free one inside a test) and point Combats.JSONBuilder.BaseURL at
// BaseURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		private static readonly string DATA_PATH = "/data/";
		private static readonly string OK = "OK";
		private static readonly string KO = "KO";

		private World mWorld;
		private GameStatusSettings mStatus = new GameStatusSettings();
		private Dictionary<string, Func<JsonObject, JsonNode>> mRoutes = new Dictionary<string, Func<JsonObject, JsonNode>>();
		private HttpListener mListener;
		private int mPort;

		/// <summary>
		/// A server on the documents copied beside it (data/).
		/// </summary>
		public Server() : this(Path.Combine(AppContext.BaseDirectory, "data"))
		{
		}

		public Server(string dataFolder)
		{
			mWorld = new World(new Documents(dataFolder));
			new VillageHandlers(mWorld, mStatus).Register(mRoutes);
			new CombatHandlers(mWorld).Register(mRoutes);
		}

		/// <summary>
		/// The game status that /status/get answers: a test may change it at any time.
		/// </summary>
		public GameStatusSettings Status { get { return mStatus; } }

		/// <summary>
		/// The users and their villages: a test may arrange a user before the game asks for it.
		/// </summary>
		public World World { get { return mWorld; } }

		public int Port { get { return mPort; } }

		/// <summary>
		/// What Combats.JSONBuilder.BaseURL is set to.
		/// </summary>
		public string BaseURL { get { return "http://127.0.0.1:" + mPort; } }

		/// <summary>
		/// Listens on the port given, or on a free one when it is 0.
		/// </summary>
		public void Start(int port = 0)
		{
			mPort = (port != 0) ? port : FreePort();
			mListener = new HttpListener();
			mListener.Prefixes.Add(BaseURL + "/");
			mListener.Start();

			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start(mListener);
		}

		public void Stop()
		{
			if (mListener != null)
			{
				mListener.Close();
				mListener = null;
			}
		}

		private void Listen(object listener)
		{
			HttpListener httpListener = (HttpListener)listener;
			while (httpListener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = httpListener.GetContext();
				}
				catch (Exception)
				{
					// Stopped
					break;
				}
				ThreadPool.QueueUserWorkItem(state => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			try
			{
				string path = context.Request.Url.AbsolutePath;
				Func<JsonObject, JsonNode> handler;
				if (context.Request.HttpMethod == "GET" && path.StartsWith(DATA_PATH))
				{
					string text = mWorld.Documents.GetText(path.Substring(DATA_PATH.Length));
					Write(context, (text != null) ? 200 : 404, "application/xml", text ?? string.Empty);
				}
				else if (context.Request.HttpMethod == "POST" && mRoutes.TryGetValue(path, out handler))
				{
					string body;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					{
						body = reader.ReadToEnd();
					}
					Write(context, 200, "application/json", Envelope(handler, body).ToJsonString());
				}
				else
				{
					Write(context, 404, "text/plain", "No " + context.Request.HttpMethod + " " + path);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				try
				{
					Write(context, 500, "text/plain", e.Message);
				}
				catch (Exception)
				{
					// Stopped, or the client gone: nobody waits for the answer
				}
			}
		}

		// One request at a time changes the users' state
		private JsonObject Envelope(Func<JsonObject, JsonNode> handler, string body)
		{
			JsonObject envelope;
			lock (mWorld)
			{
				try
				{
					JsonObject request;
					try
					{
						request = JsonNode.Parse(body) as JsonObject;
					}
					catch (JsonException)
					{
						request = null;
					}
					if (request == null)
					{
						throw new GameError(GameError.BAD_REQUEST, "The body is no JSON object");
					}

					envelope = new JsonObject { ["res"] = OK, ["tx"] = string.Empty, ["code"] = 0, ["content"] = handler(request) };
				}
				catch (GameError error)
				{
					envelope = new JsonObject { ["res"] = KO, ["tx"] = error.Message, ["code"] = error.Code, ["content"] = string.Empty };
				}
			}
			envelope["t"] = World.Now();
			return envelope;
		}

		private static void Write(HttpListenerContext context, int status, string contentType, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType + "; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.OutputStream.Close();
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}
}
