using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job 25: the chat button connects the chat to the chat server, Debian's ngircd on this machine
// (.ci/run starts it), which pings each new client and registers it only once it answers; the chat
// then joins its channel, shows the channel's messages and sends what the player types.
public class ChatTests
{
	static readonly string CHANNEL = "#General";

	#region Helpers

	// Another user of the chat server, on a connection of its own, registered; the lines it gets
	// are kept.
	class Friend : IDisposable
	{
		readonly TcpClient mClient;
		readonly StreamWriter mWriter;
		readonly List<string> mLines = new List<string>();

		public string Nick { get; private set; }

		public Friend(string nick)
		{
			Nick = nick;
			mClient = new TcpClient(ChatController.serverip, ChatController.serverport);
			StreamReader reader = new StreamReader(mClient.GetStream());
			mWriter = new StreamWriter(mClient.GetStream()) { AutoFlush = true };
			Task.Run(() =>
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("PING "))
					{
						Send("PONG " + line.Substring(5));
					}
					lock (mLines)
					{
						mLines.Add(line);
					}
				}
			});
			Send("NICK " + nick);
			Send("USER " + nick + " 0 * :" + nick);
			Assert.True(GameHarness.Pump(() => Got(" 001 " + nick + " ")));
		}

		public void Send(string line)
		{
			lock (mWriter)
			{
				mWriter.WriteLine(line);
			}
		}

		// A line with all the parts has come.
		public bool Got(params string[] parts)
		{
			lock (mLines)
			{
				return mLines.Exists(x => Array.TrueForAll(parts, x.Contains));
			}
		}

		// The lines with all the parts that have come.
		public int Count(params string[] parts)
		{
			lock (mLines)
			{
				return mLines.FindAll(x => Array.TrueForAll(parts, x.Contains)).Count;
			}
		}

		public void Dispose()
		{
			mClient.Dispose();
		}
	}

	// A nick of its own for each connection: the chat server keeps the earlier ones.
	static string NewNick()
	{
		return "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
	}

	// The village, with the chat pointed at the chat server on this machine, not yet connected.
	static ChatController StartChat()
	{
		GameHarness.StartVillage();
		ChatController.serverip = "127.0.0.1";
		ChatController.mynick = NewNick();
		ChatController.conn_status = 0;
		ChatController.chatLog = string.Empty;
		return UnityEngine.Object.FindObjectOfType<ChatController>();
	}

	static Button ChatButton()
	{
		return UnityEngine.Object.FindObjectOfType<ButtonChatController>().GetComponent<Button>();
	}

	// The rows of the chat's message list, in order.
	static MessageTextChat[] Rows(ChatController chat)
	{
		return chat.messageList.GetComponentsInChildren<MessageTextChat>();
	}

	static Sprite Icon()
	{
		return UnityEngine.Object.FindObjectOfType<ButtonChatController>().GetComponentInChildren<Image>().sprite;
	}

	#endregion

	[Fact]
	public void TheChatJoinsItsChannelShowsItsMessagesAndSendsWhatThePlayerTypes()
	{
		ChatController chat = StartChat();
		using (Friend friend = new Friend(NewNick()))
		{
			friend.Send("JOIN " + CHANNEL);
			Assert.True(GameHarness.Pump(() => friend.Got(" 366 ")));

			ChatButton().onClick.Invoke();

			Assert.Equal("Chat opened", Icon().name);
			string me = ChatController.mynick;
			Assert.True(GameHarness.Pump(() => friend.Got(":" + me + "!", " JOIN :" + CHANNEL)));
			friend.Send("PRIVMSG " + CHANNEL + " :Hello, " + me);
			friend.Send("PRIVMSG " + CHANNEL + " :How are you?");
			Assert.True(GameHarness.Pump(() => Rows(chat).Length == 2));
			Assert.Equal(new[] { "Hello, " + me, "How are you?" }, Array.ConvertAll(Rows(chat), x => x.message));
			Assert.Equal("<color=#33EE66FF>" + friend.Nick + " </color> : How are you?", Rows(chat)[1].textMessage.text);
			Assert.Contains("\n" + friend.Nick + ": Hello, " + me, ChatController.chatLog);

			InputField input = chat.GetComponentInChildren<InputField>();
			input.text = "Hi there";
			input.onEndEdit.Invoke(input.text);
			Assert.Equal(string.Empty, input.text);
			Assert.True(GameHarness.Pump(() => friend.Got(":" + me + "!", " PRIVMSG " + CHANNEL + " :Hi there")));
			Assert.EndsWith("\n" + me + ": Hi there", ChatController.chatLog);
			Assert.Equal(string.Empty, chat.chatsend);
			Assert.Equal(3, Rows(chat).Length);
			Assert.Equal("<color=#338899FF>" + me + " </color> : Hi there", Rows(chat)[2].textMessage.text);
			Assert.Matches(@"^\d\d:\d\d$", Rows(chat)[2].hour);

			// The village reloaded from the first scene, as a language change reloads it: its new chat
			// connects again.
			Village village = UnityEngine.Object.FindObjectOfType<Village>();
			SceneManager.LoadScene(Player.Scenes.InitialLoading);
			Assert.True(GameHarness.Pump(() => village == null && GameHarness.VillageShown()));
			chat = UnityEngine.Object.FindObjectOfType<ChatController>();
			ChatButton().onClick.Invoke();
			Assert.True(GameHarness.Pump(() => friend.Count(":" + me + "!", " JOIN :" + CHANNEL) == 2));
			friend.Send("PRIVMSG " + CHANNEL + " :Welcome back");
			Assert.True(GameHarness.Pump(() => Rows(chat).Length == 1 && Rows(chat)[0].message == "Welcome back"));
		}
	}

	// The chat sends nothing before it has joined its channel, where what was typed goes once it
	// has; the button's second click closes the chat without connecting again.
	[Fact]
	public void WhatIsTypedBeforeTheChatHasJoinedGoesOutOnceItHasAndClosingTheChatKeepsItsConnection()
	{
		ChatController chat = StartChat();
		using (Friend friend = new Friend(NewNick()))
		{
			friend.Send("JOIN " + CHANNEL);
			Assert.True(GameHarness.Pump(() => friend.Got(" 366 ")));
			chat.chatsend = "Early";

			ChatButton().onClick.Invoke();
			string me = ChatController.mynick;
			Assert.True(GameHarness.Pump(() => friend.Got(":" + me + "!", " PRIVMSG " + CHANNEL + " :Early")));
			Socket socket = chat.mySocket;
			ChatButton().onClick.Invoke();

			Assert.Equal("Chat closed", Icon().name);
			Assert.Same(socket, chat.mySocket);
		}
	}

	// A chat server that cannot be reached leaves the village running, and the button's next click
	// connects the chat once the server is there.
	[Fact]
	public void AChatServerThatCannotBeReachedLeavesTheNextClickToConnect()
	{
		StartChat();
		int port = ChatController.serverport;
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		ChatController.serverport = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		try
		{
			ChatButton().onClick.Invoke();
			EngineLoop.RunFrames(100);
		}
		finally
		{
			ChatController.serverport = port;
		}

		using (Friend friend = new Friend(NewNick()))
		{
			friend.Send("JOIN " + CHANNEL);
			Assert.True(GameHarness.Pump(() => friend.Got(" 366 ")));
			ChatButton().onClick.Invoke();
			Assert.True(GameHarness.Pump(() => friend.Got(":" + ChatController.mynick + "!", " JOIN :" + CHANNEL)));
		}
	}
}
