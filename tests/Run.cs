// Runs the start command (example's build) and the web service stand-in as the README does, and
// reads what they print.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Build
{
	/// <summary>The checkout's root and this build's configuration, from tests/bin/CONFIG/net10.0/.</summary>
	static readonly DirectoryInfo dirOut = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
	public static readonly string sRoot = dirOut.Parent.Parent.Parent.Parent.FullName;

	public static string Dll(string sProject, string sName)
	{
		return Path.Combine(sRoot, sProject, "bin", dirOut.Parent.Name, dirOut.Name, sName + ".dll");
	}

	public static string NewDevice()
	{
		string s = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(s);
		return s;
	}
}

/// <summary>The web service stand-in on a free loopback port.</summary>
sealed class Service : IDisposable
{
	readonly Process proc;
	readonly StringBuilder sbLog = new StringBuilder();
	public readonly int nPort;

	public Service()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		nPort = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Build.Dll("stubs/FortuneService", "FortuneService") + "\" " + nPort) { RedirectStandardOutput = true };
		proc = Process.Start(psi);
		ManualResetEventSlim ready = new ManualResetEventSlim();
		proc.OutputDataReceived += (s, e) => { lock (sbLog) sbLog.AppendLine(e.Data); if (e.Data != null && e.Data.StartsWith("listening")) ready.Set(); };
		proc.BeginOutputReadLine();
		Assert.True(ready.Wait(30000), "the service did not start");
	}

	public string Log { get { lock (sbLog) return sbLog.ToString(); } }

	public void Dispose() { proc.Kill(); proc.WaitForExit(); }
}

static class Game
{
	/// <summary>Runs the start command on a scene with these commands, one a line, and returns what it printed.</summary>
	public static string Run(int nScene, string sDevice, Service service, params string[] aCommands)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Build.Dll("example", "example") + "\" " + nScene)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		psi.Environment["UNITY_DEVICE_DIR"] = sDevice;
		psi.Environment["http_proxy"] = service == null ? "" : "http://127.0.0.1:" + service.nPort;
		using (Process p = Process.Start(psi))
		{
			System.Threading.Tasks.Task<string> tErr = p.StandardError.ReadToEndAsync();
			System.Threading.Tasks.Task<string> tOut = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", aCommands) + "\n");
			p.StandardInput.Close();
			Assert.True(p.WaitForExit(60000), "the game did not end");
			return tOut.Result + tErr.Result;
		}
	}

	/// <summary>The lines of the last `look` in the output.</summary>
	public static List<string> LastLook(string sOut)
	{
		List<string> l = new List<string>(sOut.Split('\n'));
		List<string> look = new List<string>();
		for (int i = l.LastIndexOf("end look") - 1; i >= 0 && Array.Exists(aLook, s => l[i].StartsWith(s)); i--)
			look.Insert(0, l[i]);
		return look;
	}

	static readonly string[] aLook = { "gui ", "guitext", "object ", "sound ", "prompt ", "alert " };

	/// <summary>Whether the last look holds a line that starts so.</summary>
	public static bool Shows(string sOut, string sStart) { return LastLook(sOut).Exists(s => s.StartsWith(sStart)); }

	public static void NoException(string sOut) { Assert.DoesNotContain("Exception:", sOut); }
}
