using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;

public class ChatController : Singleton <Settings> {

	public TcpClient Client;
	public Socket mySocket;

	public static bool loading1 = false;

	public string chatsend = string.Empty;

	// Each message of the chat: a copy of this row, under the list.
	public MessageTextChat messagePrefab;
	public Transform messageList;

	public static bool init = false;
	public static bool kickclone = false;
	public static bool ksent = false;

	public string channel = string.Empty;
	public string cc_srv = "[C FF6600FF]";
	public string cc_msg = "[C 33EE66FF]";
	public string cc_privmsg = "[C 33CCDDFF]";
	public string cc_action = "[C CC0011FF]";
	public string cc_myself = "[C 338899FF]";
	public string cc_gm = "[C 9900DDFF]";

	public float startTime;
	public float timer;

	public static int chatstate = 0;
	public static int conn_status = 0; // 0 = disconnected, 1 = connected
	public NetworkStream NwStream;
	public StreamReader Reader;
	public static StreamWriter Writer;

	public static Vector2 scrollViewVector;

	public int tseconds;

	public int wdu;
	public int hdu;
	public int retry = 1;

	public static string mynick = "usr";
	public static string serverip = "203.0.113.10";
	public static int serverport = 6667;

	public static string myString = string.Empty;
	public static string chatLog = string.Empty;

	public static string lolinput = string.Empty;
	public static string chatmethod = "General";

	private Task<string> mNextLine;
	private Task mConnection;

	// The screen is read once the component exists: the engine allows no such call in a field initializer.
	void Awake() {
		wdu = Screen.width / 100;
		hdu = Screen.height / 100;
	}

	public void Init() {
		if (conn_status!=1 && (mConnection == null || mConnection.IsCompleted)) {
			startTime = Time.time;
			myString = "";
			chatLog =  chatLog + "\nTrying to connect...";
			mConnection = Task.Run(ircinit);
			
			channel = "General";
			
			InvokeRepeating("Repeat",0,1);
		}
	}
	
	private void ircinit() {	
		IPAddress ipAd = IPAddress.Parse(serverip);
		
		IPEndPoint csip = new IPEndPoint(ipAd,serverport);

		mySocket = new Socket(csip.AddressFamily,SocketType.Stream, ProtocolType.Tcp);
		mySocket.Connect(csip);
		NwStream=new NetworkStream(mySocket);
		Reader=new StreamReader(NwStream);
		Writer=new StreamWriter(NwStream);
		
		mynick=mynick.Replace('.','n');
		
		Writer.WriteLine ("USER "+mynick+" client client :"+mynick);
		chatLog =  chatLog + "\nInformacion de usuario enviada";
		Writer.Flush();
		
		Writer.WriteLine ("NICK "+mynick);
		chatLog =  chatLog + "\nInformación de Nick enviada";
		Writer.Flush();
		
	}

	// Every second, once connected (off the main thread): the server's lines come in, then what the
	// player typed goes out. A connection that failed ends it; the next Init tries again.
	private void Repeat()
	{
		if (!mConnection.IsCompleted)
		{
			return;
		}
		if (mConnection.IsFaulted)
		{
			Debug.LogError(mConnection.Exception.InnerException);
			CancelInvoke("Repeat");
			return;
		}
		if (mNextLine == null)
		{
			mNextLine = Reader.ReadLineAsync();
		}
		while (mNextLine.IsCompleted && mNextLine.Result != null)
		{
			HandleServerLine(mNextLine.Result);
			mNextLine = Reader.ReadLineAsync();
		}

		if (conn_status == 1 && chatsend != string.Empty)
		{
			SendLine("PRIVMSG #" + channel + " :" + chatsend);
			AddMessage(mynick, chatsend, cc_myself);
			chatsend = string.Empty;
		}
	}

	// A line of the server: its ping answered; once registered, the channel joined; the channel's
	// messages added to the chat.
	private void HandleServerLine(string line)
	{
		string[] words = line.Split(' ');
		if (words[0] == "PING")
		{
			SendLine("PONG " + line.Substring(5));
		}
		else if (words.Length > 1 && words[1] == "001")
		{
			conn_status = 1;
			SendLine("JOIN #" + channel);
		}
		else if (words.Length > 3 && words[1] == "PRIVMSG" && string.Equals(words[2], "#" + channel, StringComparison.OrdinalIgnoreCase))
		{
			string nick = words[0].Substring(1).Split('!')[0];
			AddMessage(nick, line.Substring(line.IndexOf(" :") + 2), cc_msg);
		}
	}

	// A message added to the log and drawn as a row of the list, in the colour's hex (the tag
	// without its brackets: DrawMessage reads the hex after "C ").
	private void AddMessage(string user, string message, string color)
	{
		chatLog = chatLog + "\n" + user + ": " + message;
		MessageTextChat row = Instantiate(messagePrefab);
		row.transform.SetParent(messageList, false);
		row.username = user;
		row.message = message;
		row.color = color.Trim('[', ']');
		row.hour = DateTime.Now.ToString("HH:mm");
		row.DrawMessage();
	}

	// The end of an edit of the chat's input field: what the player typed goes out next.
	public void OnEndEdit(string message)
	{
		chatsend = message;
	}

	// The chat goes with its scene: its connection closes, so that a new chat connects again.
	void OnDestroy()
	{
		if (mySocket != null)
		{
			mySocket.Close();
		}
		conn_status = 0;
	}

	private void SendLine(string line)
	{
		Writer.WriteLine(line);
		Writer.Flush();
	}
}
