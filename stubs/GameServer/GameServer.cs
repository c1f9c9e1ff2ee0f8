// Stand-in of the game's server (the User/ and highscore/ endpoints under the game's endPoint, kept in memory) and of
// its tracking server (a TCP listener that prints each statsd line it gets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Keeps users and highscores in lists and answers each POSTed JSON body by the last two segments
/// of its URL path. An unknown action, a body that is not JSON or a missing sign-in gets status 400
/// with the error message. Start must come before Stop, and both servers run on background tasks
/// until Stop closes their listeners.
/// </summary>
public class GameServer
{
	public class User
	{
		public long UserId;
		public string DeviceId;
		public string Token;
		public string Name;
		public string FacebookId;
		public int Model;
		public int Gear;
	}

	public class Highscore
	{
		public long HighscoreId;
		public User User;
		public int GameMode;
		public int Score;
		public int Seed;
		public DateTime Date;
		public string Ghost;
	}

	public readonly List<User> Users = new List<User>();
	public readonly List<Highscore> Highscores = new List<Highscore>();
	public readonly List<string> TrackingLines = new List<string>();
	HttpListener http;
	TcpListener tracking;

	// The game's AppSettings: the HTTP port is the endPoint's, the tracking port is trackingPort.
	public static readonly JObject Settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AppSettings.json")));

	public static int Port
	{
		get { return new Uri(Settings.Value<string>("endPoint")).Port; }
	}

	public void Start(int port)
	{
		http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		tracking = new TcpListener(IPAddress.Loopback, Settings.Value<int>("trackingPort"));
		tracking.Start();
		Task.Run(Serve);
		Task.Run(Track);
	}

	public void Stop()
	{
		http.Close();
		tracking.Stop();
	}

	// One request at a time, so the store needs no locks.
	async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = await http.GetContextAsync(); }
			catch (Exception) { return; }
			try { Reply(context); }
			catch (Exception e) { Console.WriteLine("No reply sent: " + e.Message); }
		}
	}

	void Reply(HttpListenerContext context)
	{
		string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
		string action = path.Length < 2 ? string.Empty : path[path.Length - 2] + "/" + path[path.Length - 1];
		Console.WriteLine("POST " + action);
		string reply;
		try
		{
			using (StreamReader reader = new StreamReader(context.Request.InputStream))
				reply = Answer(action, JObject.Parse(reader.ReadToEnd())).ToString(Formatting.None);
		}
		catch (Exception e)
		{
			context.Response.StatusCode = 400;
			reply = new JObject { { "Message", e.Message } }.ToString(Formatting.None);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		context.Response.ContentType = "application/json";
		// No connection outlives its reply, so that a client never meets one of a server stopped since (tests restart it)
		context.Response.KeepAlive = false;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	JObject Answer(string action, JObject q)
	{
		int mode = q.Value<int>("GameMode");
		switch (action)
		{
			case "User/AuthenticateMobileUser":
				string deviceId = q.Value<string>("UniqueId");
				User user = Users.Find(u => u.DeviceId == deviceId);
				if (user == null)
				{
					user = new User { UserId = Users.Count + 1, DeviceId = deviceId, Token = Guid.NewGuid().ToString("N") };
					Users.Add(user);
				}
				return new JObject { { "Token", user.Token } };
			case "User/GetUserInfo":
				return new JObject { { "UserId", SignedIn(q).UserId } };
			case "User/SaveUserInfo":
				user = SignedIn(q);
				user.Name = q.Value<string>("Name");
				user.Model = q.Value<int>("Model");
				user.Gear = q.Value<int>("Gear");
				user.FacebookId = q.Value<string>("FacebookId");
				return new JObject();
			case "User/GetFriendsInfoFacebook":
				List<string> ids = q["FriendsId"].Values<string>().ToList();
				return new JObject { { "Friends", new JArray(Users.Where(u => !string.IsNullOrEmpty(u.FacebookId) && ids.Contains(u.FacebookId)).Select(u =>
					new JObject { { "FacebookId", u.FacebookId }, { "Name", NameOf(u) }, { "UserId", u.UserId }, { "Model", u.Model }, { "Gear", u.Gear } })) } };
			case "highscore/NewHighscore":
				Highscores.Add(new Highscore { HighscoreId = Highscores.Count + 1, User = SignedIn(q), GameMode = mode,
					Score = q.Value<int>("Score"), Seed = q.Value<int>("Seed"), Date = DateTime.Now, Ghost = q.Value<string>("Ghost") });
				return new JObject();
			case "highscore/GetUserHighscores":
				user = SignedIn(q);
				return Bests(h => h.User == user);
			case "highscore/GetUserHighscoreByGameMode":
				user = SignedIn(q);
				return Bests(h => h.User == user && h.GameMode == mode);
			case "highscore/GetFriendHighscores":
				return Bests(h => h.User.UserId == q.Value<long>("UserId"));
			case "highscore/GetAllHighscoreByGameMode":
				return Bests(h => h.GameMode == mode);
			case "highscore/GetDailyHighscoreByGameMode":
				return Bests(h => h.GameMode == mode && h.Date.Date == DateTime.Today);
			case "highscore/GetGhostFile":
			case "highscore/GetDailyGhostFile":
				return new JObject { { "Ghost", Highscores.First(h => h.HighscoreId == q.Value<long>("HighscoreId")).Ghost } };
		}
		throw new ArgumentException("Unknown endpoint " + action);
	}

	User SignedIn(JObject q)
	{
		string token = q.Value<string>("Token");
		User user = Users.Find(u => u.Token == token);
		if (user == null)
			throw new ArgumentException("Not signed in");
		return user;
	}

	// A user without a saved name shows as the game's default name.
	static string NameOf(User user)
	{
		return user.Name ?? "Lasthuman" + user.UserId;
	}

	// Each user's best per mode among the matching scores, best first.
	JObject Bests(Func<Highscore, bool> match)
	{
		return new JObject { { "Highscore", new JArray(Highscores.Where(match)
			.GroupBy(h => new { h.User, h.GameMode }).Select(g => g.OrderByDescending(h => h.Score).First())
			.OrderByDescending(h => h.Score).Select(h => new JObject { { "UserId", h.User.UserId }, { "Score", h.Score },
				{ "Date", h.Date.ToString("s") }, { "Seed", h.Seed }, { "HighscoreId", h.HighscoreId }, { "Username", NameOf(h.User) },
				{ "GameMode", h.GameMode } })) } };
	}

	async Task Track()
	{
		while (true)
		{
			TcpClient client;
			try { client = await tracking.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Read(client));
		}
	}

	void Read(TcpClient client)
	{
		using (client)
		using (StreamReader reader = new StreamReader(client.GetStream()))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				Console.WriteLine("tracking " + line);
				lock (TrackingLines)
					TrackingLines.Add(line);
			}
		}
	}
}
