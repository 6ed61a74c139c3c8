// Stand-in for the game's web service (webservice.php): not the real service. It keeps its fortunes
// in memory, starting with a few by other players from fortunes.txt beside it, and answers the
// forms that Server.cs and Gameplay.cs post. It listens on 127.0.0.1 at the port on its command
// line; the game reaches it through http_proxy, so requests may name the host in absolute form.
// Usage: FortuneService PORT [share-link]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Program
{
	class Fortune
	{
		public int nID;
		public string sText;
		public string sDevice;
		public int nLikes, nDislikes, nReports;
		public string Reply() { return sText + "&" + nID + "&" + nLikes + "&" + nDislikes; }
	}

	static List<Fortune> lFortunes = new List<Fortune>();
	static Dictionary<string, List<Fortune>> dGiven = new Dictionary<string, List<Fortune>>();
	static string sLink = "fortune-service.example/share";

	public static void Main(string[] args)
	{
		if (args.Length > 1) sLink = args[1];
		foreach (string s in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "fortunes.txt")))
			if (s.Trim().Length > 0)
				lFortunes.Add(new Fortune { nID = lFortunes.Count + 1, sText = s.Trim(), sDevice = "seed" });
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + args[0]);
		while (true)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				try { Serve(client.GetStream()); }
				catch (Exception e) when (e is IOException || e is FormatException) { Console.WriteLine("bad request: " + e.Message); }
			}
		}
	}

	static void Serve(NetworkStream stream)
	{
		StreamReader reader = new StreamReader(stream, Encoding.UTF8);
		string[] request = reader.ReadLine().Split(' ');
		string sHost = null;
		int nLength = 0;
		string sLine;
		while ((sLine = reader.ReadLine()) != null && sLine.Length > 0)
		{
			int i = sLine.IndexOf(':');
			string sName = sLine.Substring(0, i).Trim().ToLowerInvariant(), sValue = sLine.Substring(i + 1).Trim();
			if (sName == "host") sHost = sValue;
			if (sName == "content-length") nLength = int.Parse(sValue);
		}
		if (request[1].StartsWith("http://"))
			sHost = new Uri(request[1]).Host;
		char[] body = new char[nLength];
		int nRead = 0;
		while (nRead < nLength)
			nRead += reader.Read(body, nRead, nLength - nRead);
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=');
			form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
		}
		string sReply = Answer(form, sHost != null && sHost.StartsWith("fortune-server."));
		Console.WriteLine(request[0] + " " + sHost + " " + string.Join(",", form.Keys) + " -> " + sReply);
		byte[] data = Encoding.UTF8.GetBytes(sReply);
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(head, 0, head.Length);
		stream.Write(data, 0, data.Length);
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		string s;
		return form.TryGetValue(name, out s) ? s : string.Empty;
	}

	static List<Fortune> Given(string sDevice)
	{
		if (!dGiven.ContainsKey(sDevice)) dGiven[sDevice] = new List<Fortune>();
		return dGiven[sDevice];
	}

	/// <summary>The newest fortune that the device neither wrote nor was given, or null.</summary>
	static Fortune Next(string sDevice)
	{
		return lFortunes.LastOrDefault(f => f.sDevice != sDevice && !Given(sDevice).Contains(f));
	}

	static Fortune HandOut(string sDevice)
	{
		Fortune f = Next(sDevice);
		if (f != null) Given(sDevice).Add(f);
		return f;
	}

	/// <summary>"id&likes&dislikes;" for each fortune from start, at most count.</summary>
	static string List(IEnumerable<Fortune> l, Dictionary<string, string> form)
	{
		int nStart, nCount;
		int.TryParse(Field(form, "start"), out nStart);
		if (!int.TryParse(Field(form, "count"), out nCount)) nCount = int.MaxValue;
		return string.Concat(l.Skip(nStart).Take(nCount).Select(f => f.nID + "&" + f.nLikes + "&" + f.nDislikes + ";"));
	}

	static string Answer(Dictionary<string, string> form, bool bPrototype)
	{
		string sDevice = Field(form, "id");
		if (form.ContainsKey("getRedirectLink"))
			return sLink;
		if (form.ContainsKey("getFirstFortune") || form.ContainsKey("getFortune"))
		{
			Fortune f = HandOut(sDevice);
			return f == null ? string.Empty : f.Reply();
		}
		if (form.ContainsKey("postMsg"))
		{
			string sText = Field(form, "msg");
			if (sText.Length == 0 || lFortunes.Any(f => f.sText == sText) || Next(sDevice) == null)
				return bPrototype ? ",-1" : "0";
			Fortune fNew = new Fortune { nID = lFortunes.Count + 1, sText = sText, sDevice = sDevice };
			lFortunes.Add(fNew);
			Fortune fGiven = HandOut(sDevice);
			return bPrototype ? fGiven.sText + "," + fGiven.nID : "1&" + fNew.nID + "&" + fGiven.sText + "&" + fGiven.nID;
		}
		if (form.ContainsKey("like"))
		{
			Fortune f = lFortunes.FirstOrDefault(x => x.nID.ToString() == Field(form, "fortuneId"));
			if (f == null) return "0";
			string sVote = Field(form, "isLiked");
			if (sVote == "1") f.nLikes++;
			else if (sVote == "0") f.nDislikes++;
			else if (sVote == "2") f.nReports++;
			Console.WriteLine("fortune " + f.nID + ": likes " + f.nLikes + ", dislikes " + f.nDislikes + ", reports " + f.nReports);
			return "1";
		}
		if (form.ContainsKey("getKarma"))
		{
			List<Fortune> l = lFortunes.Where(f => f.sDevice == sDevice).ToList();
			return l.Sum(f => f.nLikes) + "&" + l.Sum(f => f.nDislikes);
		}
		if (form.ContainsKey("getUserPostedFortunes"))
			return List(lFortunes.Where(f => f.sDevice == sDevice), form);
		if (form.ContainsKey("getReceivedFortunes"))
			return List(Given(sDevice), form);
		if (form.ContainsKey("getFortuneById"))
		{
			Fortune f = lFortunes.FirstOrDefault(x => x.nID.ToString() == Field(form, "fortuneId"));
			return f == null ? string.Empty : f.Reply();
		}
		return string.Empty;
	}
}
