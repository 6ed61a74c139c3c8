// Stand-in for the Unity engine (not Unity): the player's storage, device id, application calls and
// web requests. The device folder is the setting UNITY_DEVICE_DIR (default: ./device); two folders
// act as two phones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class SystemInfo
	{
		internal static string sFolder
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_DEVICE_DIR");
				s = string.IsNullOrEmpty(s) ? "device" : s;
				Directory.CreateDirectory(s);
				return s;
			}
		}

		static string sId;
		/// <summary>Made once and kept in the device folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (sId != null) return sId;
				string sFile = Path.Combine(sFolder, "device-id");
				if (!File.Exists(sFile))
					File.WriteAllText(sFile, Guid.NewGuid().ToString("N"));
				sId = File.ReadAllText(sFile).Trim();
				return sId;
			}
		}
	}

	/// <summary>Each value is kept as "i:" or "s:" and its text, so a key holds one kind at a time.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> dPrefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (dPrefs != null) return dPrefs;
				string sFile = Path.Combine(SystemInfo.sFolder, "playerprefs.json");
				dPrefs = File.Exists(sFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(sFile)) : new Dictionary<string, string>();
				return dPrefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = "i:" + value; }
		public static void SetString(string key, string value) { Prefs[key] = "s:" + value; }

		public static int GetInt(string key)
		{
			string s;
			return Prefs.TryGetValue(key, out s) && s.StartsWith("i:") ? int.Parse(s.Substring(2)) : 0;
		}

		public static string GetString(string key)
		{
			string s;
			return Prefs.TryGetValue(key, out s) && s.StartsWith("s:") ? s.Substring(2) : string.Empty;
		}

		public static void Save()
		{
			if (dPrefs != null)
				File.WriteAllText(Path.Combine(SystemInfo.sFolder, "playerprefs.json"), JsonSerializer.Serialize(dPrefs, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}

	public static class Application
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) { EngineHost.nLoadLevel = index; }
		public static void Quit() { EngineHost.bQuit = true; }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> lFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { lFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>
	/// Posts the form over HTTP (the standard http_proxy setting applies) and waits for the answer, so
	/// the request is done before the constructor returns. A failed request leaves empty text.
	/// </summary>
	public class WWW
	{
		static HttpClient client;
		string sText = string.Empty;

		public WWW(string url, WWWForm form)
		{
			if (client == null)
				client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
			try
			{
				HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.lFields)).Result;
				sText = response.Content.ReadAsStringAsync().Result;
			}
			catch (Exception e)
			{
				EngineHost.Out.WriteLine("www: " + url + " failed: " + (e.InnerException ?? e).Message);
			}
		}

		public bool isDone { get { return true; } }
		public string text { get { return sText; } }
	}
}
