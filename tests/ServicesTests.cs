/*
 * Exercises the game's network code against an in-process GameServer: sign-in, highscore upload
 * and leaderboard fetch, ghost download, tracking, and store purchase and restore. xUnit builds a
 * new instance per test, so each test gets its own prefs path, reset statics and started server,
 * which Dispose stops. Work that finishes across frames is awaited with RunUntil.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's server and tracking listener run in-process on the AppSettings ports; the game reaches them through its own code.
public class ServicesTests : IDisposable
{
	readonly GameServer server = new GameServer();

	public ServicesTests()
	{
		Engine.PrefsPath = HostTests.NewPrefs();
		Engine.Reset();
		HostTests.FreshStatics();
		server.Start(GameServer.Port);
	}

	public void Dispose()
	{
		server.Stop();
	}

	// Runs frames, giving the server time, until done (at most 5 s).
	internal static void RunUntil(Func<bool> done)
	{
		// Up to 500 rounds of one frame plus a 10 ms sleep give the roughly 5 s cap, and the final
		// assert fails the test if done never turned true.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.RunFrames(1);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	static BRAVAFENAuthWizard SignIn(string deviceId)
	{
		Engine.Reset();
		// DeviceID is set after the reset and before Instance is read, and the wait ends once a
		// nonzero UserId has been assigned.
		PlayerPrefs.SetString("DeviceID", deviceId);
		BRAVAFENAuthWizard wizard = BRAVAFENAuthWizard.Instance;
		RunUntil(() => wizard.UserId != 0);
		return wizard;
	}

	static List<GlobalHighscores.HighscoreContainer> Leaderboard(GameMode mode)
	{
		List<GlobalHighscores.HighscoreContainer> filled = null;
		GlobalHighscores.TryFill(mode, (m, list) => filled = list);
		RunUntil(() => filled != null);
		return filled;
	}

	[Fact]
	public void SignInGetsATokenAndAUserId()
	{
		BRAVAFENAuthWizard wizard = SignIn("device-a");

		Assert.True(wizard.IsAuthenticated);
		Assert.Equal(wizard.UserId, server.Users.Find(u => u.Token == wizard.AuthToken).UserId);
		Assert.Equal("Lasthuman" + wizard.UserId, wizard.UserName);
	}

	[Fact]
	public void SignInFallsBackOfflineWhenTheServerIsDown()
	{
		server.Stop();
		BRAVAFENAuthWizard wizard = BRAVAFENAuthWizard.Instance;
		RunUntil(() => wizard.UserName != null);

		Assert.False(wizard.IsAuthenticated);
		Assert.Equal(string.Empty, wizard.AuthToken);
		Assert.Equal("Lasthuman0", wizard.UserName);
	}

	[Fact]
	public void SignInWhoseUserInfoFailsKeepsItsTokenAndTakesTheOfflineName()
	{
		// a server that signs the device in and drops every other request, the user info request too
		server.Stop();
		// After the real server stops, this listener takes over the same port, so the game's own
		// client code reaches it unchanged.
		System.Net.Sockets.TcpListener signInOnly = new System.Net.Sockets.TcpListener(IPAddress.Loopback, GameServer.Port);
		signInOnly.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					using (System.Net.Sockets.TcpClient client = signInOnly.AcceptTcpClient())
					{
						byte[] request = new byte[4096];
						// Only the first read of up to 4096 bytes is inspected. A request lacking
						// AuthenticateMobileUser gets no reply, and the using block closes that
						// connection.
						int read = client.GetStream().Read(request, 0, request.Length);
						if (!System.Text.Encoding.ASCII.GetString(request, 0, read).Contains("AuthenticateMobileUser"))
							continue;
						// Content-Length 14 is the exact length of the body {"Token":"t1"}.
						byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 14\r\nConnection: close\r\n\r\n{\"Token\":\"t1\"}");
						client.GetStream().Write(reply, 0, reply.Length);
					}
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();

		BRAVAFENAuthWizard wizard = BRAVAFENAuthWizard.Instance;
		// The listener is stopped in finally so the port is freed even when the wait fails.
		try { RunUntil(() => wizard.UserName != null); }
		finally { signInOnly.Stop(); }
		Assert.Equal("t1", wizard.AuthToken);
		Assert.Equal("Lasthuman0", wizard.UserName);
	}

	[Fact]
	public void UploadedHighscoresComeBackBestFirstOnePerUserAndAreCached()
	{
		long first = SignIn("device-a").UserId;
		HighscoreService.UploadNewHighscore(GameMode.Hard, 7, 1500, "ghost");
		RunUntil(() => server.Highscores.Count == 1);
		long second = SignIn("device-b").UserId;
		HighscoreService.UploadNewHighscore(GameMode.Hard, 8, 2500, "ghost");
		HighscoreService.UploadNewHighscore(GameMode.Hard, 9, 1000, "ghost");
		HighscoreService.UploadNewHighscore(GameMode.Easy, 9, 9000, "ghost");
		RunUntil(() => server.Highscores.Count == 4);

		GlobalHighscores.ClearCached(GameMode.Hard);
		List<GlobalHighscores.HighscoreContainer> board = Leaderboard(GameMode.Hard);
		// Only each user's best Hard run remains, highest first, and Easy is left out. Scores come
		// back divided by 100, so the second user's 2500 shows as 25.0 ahead of the first user's
		// 15.0.
		Assert.Equal(new[] { second, first }, board.Select(h => h.UserId));
		Assert.Equal(new[] { 25.0, 15.0 }, board.Select(h => h.Score));
		Assert.Equal(8, board[0].Seed);

		server.Stop();
		// The server is down, yet the same board comes back, so it is served from the cache filled
		// above.
		Assert.Equal(new[] { 25.0, 15.0 }, Leaderboard(GameMode.Hard).Select(h => h.Score));
	}

	[Fact]
	public void AGhostUploadedWithAHighscoreDownloadsIntoTheTempRecording()
	{
		string recording = "{\"seed\":11,\"suit\":1,\"rocket\":2,\"recording\":[{\"ts\":3,\"t\":2}]}";
		SignIn("device-a");
		HighscoreService.UploadNewHighscore(GameMode.Medium, 11, 4200, OFCIO.ZipRecording(recording));
		RunUntil(() => server.Highscores.Count == 1);
		GlobalHighscores.ClearCached(GameMode.Medium);

		HighscoreService.DownloadGhost(Leaderboard(GameMode.Medium)[0].HighscoreId);
		// The ghost was uploaded zipped, so matching the plain JSON shows the download unzips it.
		RunUntil(() => GhostPlayer.TempRecording == recording);
	}

	[Fact]
	public void ATrackingLineReachesTheListener()
	{
		RealTimeTcpLogger.TrySend("bravafen.1021.test:1|c");

		// The listener should receive the sent line with pc in front of it.
		RunUntil(() => { lock (server.TrackingLines) return server.TrackingLines.Contains("pcbravafen.1021.test:1|c"); });
	}

	[Fact]
	public void APurchaseThroughTheStoreStaysUnowned()
	{
		BRAVAFENStoreWrapper.Init();
		bool called = false;
		BRAVAFENStoreWrapper.PurchaseItem(BRAVAFENProduct.GM_DOOM, (product, success) => called = true);

		// Without IAP.ApproveNextPurchase, the purchase neither calls back nor marks the mode
		// owned.
		Assert.False(called);
		Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Doom));
	}

	[Fact]
	public void RestorePurchasesRestoresWhatTheStoreReportsPurchased()
	{
		BRAVAFENStoreWrapper.Init();
		IAP.ApproveNextPurchase();
		BRAVAFENStoreWrapper.PurchaseItem(BRAVAFENProduct.GM_ZEN);
		PlayerPrefs.DeleteKey("GM_ZEN_purchased");

		BRAVAFENStoreWrapper.RestorePurchases();
		// Ownership still holds after the store's list is cleared, so it comes from what
		// RestorePurchases wrote.
		IAP.androidPurchasedItems.Clear();
		Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Zen));
		Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Doom));
	}
}
