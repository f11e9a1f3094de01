// Stands in for the game's web servers (track host, ratings and times, licence and carrier-billing servers).
// One HttpListener on http://127.0.0.1:<port>/ only; requests are routed by path, the host name is ignored
// (the game's WWW sends every host here through MOTORBIKE_SERVER). Ratings and times live in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
	const string TrackFolderPath = "/Motorbike/Tracks/";
	const string LicenceFolderPath = "/pppelmfhustyeurmnv/";

	readonly string tracksFolder;
	readonly Dictionary<string, List<float>> ratings = new Dictionary<string, List<float>>();
	readonly Dictionary<string, List<float>> times = new Dictionary<string, List<float>>();
	HttpListener listener;
	Thread thread;

	public int Port;
	public string Url;

	public GameServer(int port, string tracksFolder)
	{
		Port = port;
		this.tracksFolder = tracksFolder;
	}

	public GameServer(int port) : this(port, Path.Combine(AppContext.BaseDirectory, "Tracks")) { }

	// Port 0 takes a free port.
	public void Start()
	{
		for (int attempt = 0; ; attempt++)
		{
			int port = Port != 0 ? Port : FreePort();
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try { l.Start(); }
			catch (HttpListenerException) when (Port == 0 && attempt < 10) { l.Close(); continue; }
			listener = l;
			Port = port;
			break;
		}
		Url = "http://127.0.0.1:" + Port;
		thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop()
	{
		if (listener == null) return;
		listener.Close();
		listener = null;
		thread.Join(2000);
	}

	static int FreePort()
	{
		var t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int port = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return port;
	}

	void Loop()
	{
		var l = listener;
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		try
		{
			int status = 200;
			byte[] body = Answer(ctx.Request, ref status);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}
		catch (Exception) { try { ctx.Response.Abort(); } catch (Exception) { } }
	}

	byte[] Answer(HttpListenerRequest req, ref int status)
	{
		string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
		string file = path.Substring(path.LastIndexOf('/') + 1);
		string track = req.QueryString["Track"] ?? "";

		if (path == TrackFolderPath + "tracksurl.txt")
			return Text("http://" + req.Url.Authority + TrackFolderPath);
		if (path.StartsWith(TrackFolderPath) && (file == "tracks.txt" || file.EndsWith(".trk"))
			&& path.IndexOf('/', TrackFolderPath.Length) < 0 && !file.Contains("..") && !file.Contains('\\'))
		{
			string f = Path.Combine(tracksFolder, file);
			if (File.Exists(f)) return File.ReadAllBytes(f);
		}
		else if (file.Equals("GetRating.php", StringComparison.OrdinalIgnoreCase))
			lock (ratings) return Text(Format(Mean(ratings, track)));
		else if (file.Equals("SetRating.php", StringComparison.OrdinalIgnoreCase))
		{
			float r;
			lock (ratings)
			{
				if (Parse(req.QueryString["Rating"], out r) && r >= 0 && r <= 5) Add(ratings, track, r);
				return Text(Format(Mean(ratings, track)));
			}
		}
		else if (file.Equals("GetTime.php", StringComparison.OrdinalIgnoreCase))
		{
			float t;
			lock (times)
			{
				if (Parse(req.QueryString["Time"], out t) && t > 0) Add(times, track, t);
				List<float> all;
				return Text(Format(times.TryGetValue(track, out all) ? all.Min() : 6000f));
			}
		}
		// Licence servers (subscription MSSCheck, registration MSSMod, pay-per-play and key checks): refused.
		else if (file.Equals("MSSCheck.php", StringComparison.OrdinalIgnoreCase)
			|| file.Equals("MSSMod.php", StringComparison.OrdinalIgnoreCase)
			|| path.StartsWith(LicenceFolderPath, StringComparison.OrdinalIgnoreCase))
			return new byte[0];
		// Carrier billing partner API: never "Process Successful", i.e. unpaid.
		else if (file.Equals("api.php", StringComparison.OrdinalIgnoreCase))
			return Text("{\"status\":\"ERROR\",\"message\":\"Process Failed\"}");

		status = 404;
		return Text("Not Found");
	}

	static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

	static string Format(float f) { return f.ToString(CultureInfo.InvariantCulture); }

	static bool Parse(string s, out float f)
	{
		f = 0;
		return s != null && float.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out f)
			&& !float.IsNaN(f) && !float.IsInfinity(f);
	}

	static void Add(Dictionary<string, List<float>> d, string key, float v)
	{
		List<float> l;
		if (!d.TryGetValue(key, out l)) d[key] = l = new List<float>();
		l.Add(v);
	}

	static float Mean(Dictionary<string, List<float>> d, string key)
	{
		List<float> l;
		return d.TryGetValue(key, out l) ? (float)l.Average() : 0f;
	}
}

static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8765;
		var server = new GameServer(port);
		server.Start();
		Console.WriteLine("GameServer listening on " + server.Url + "/ (tracks from " + Path.Combine(AppContext.BaseDirectory, "Tracks") + ")");
		var done = new ManualResetEventSlim();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
		done.Wait();
		server.Stop();
		return 0;
	}
}
