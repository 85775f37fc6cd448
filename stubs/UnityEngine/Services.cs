// Stand-in for the Unity engine (part 8: WWW, TouchScreenKeyboard, AndroidJavaObject, Social / game services).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// real HTTP request on a background task; a server certificate equal to trustedCertificate is accepted
	public class WWW : CustomYieldInstruction
	{
		public static X509Certificate2 trustedCertificate;
		static HttpClient client;
		static HttpClient Client => client ??= new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (m, cert, chain, err) =>
				err == SslPolicyErrors.None || trustedCertificate != null && cert != null && cert.Thumbprint == trustedCertificate.Thumbprint
		}) { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task task;
		byte[] data = new byte[0];
		string err;
		Dictionary<string, string> headers = new();
		public string url { get; }
		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(Fetch);
			pending.Add(task);
		}
		// Frames run faster than a phone's: a request made in an earlier frame is answered (or timed out) before the next one.
		static readonly List<Task> pending = new();
		internal static void WaitPending()
		{
			if (pending.Count == 0) return;
			Task.WaitAll(pending.ToArray(), 5000);
			pending.RemoveAll(t => t.IsCompleted);
		}
		async Task Fetch()
		{
			try
			{
				var req = new HttpRequestMessage(HttpMethod.Get, url);
				using var resp = await Client.SendAsync(req);
				var h = new Dictionary<string, string> { ["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase };
				foreach (var kv in resp.Headers.Concat(resp.Content.Headers)) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
				data = await resp.Content.ReadAsByteArrayAsync();
				headers = h;
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { err = e.GetBaseException().Message; }
		}
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
		public Dictionary<string, string> responseHeaders => isDone ? headers : new Dictionary<string, string>();
		// a new texture on each access; size from the PNG header (8x8 when the data is not an image, as Unity's "?" texture)
		public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }

		const string escaped = "`@&;:<>=?\"'/\\!#%+$,{}|^[]";
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (var b in Encoding.UTF8.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || escaped.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}

	public enum TouchScreenKeyboardType { Default }
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		/// <summary>
		/// keyboardType, autocorrection, multiline, secure and alert are ignored, and no keyboard
		/// is shown: the text is only printed to the host. Unity passes these to the device's
		/// on-screen keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false)
		{
			open = new TouchScreenKeyboard { text = text ?? "", active = true };
			Application.HostPrint("keyboard: " + text);
			return open;
		}
		// host: the open keyboard gets the text (shown while open, as typing does) and, when close, closes as done
		public static void HostType(string text, bool close = true)
		{
			if (open == null) return;
			open.text = text;
			if (close) { open.done = true; open.active = false; open = null; }
		}
		internal static void Reset() { open = null; }
	}

	// no Java here: calls are recorded as "Class.method(args)"
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> calls = new();
		protected string cls;
		protected AndroidJavaObject() { }
		void Rec(string m, object[] a) => calls.Add(cls + "." + m + "(" + string.Join(",", a ?? new object[0]) + ")");
		/// <summary>
		/// No Java method runs. CallStatic gives default for every type except AndroidJavaObject,
		/// where it gives a new recording object named after the call. Unity returns the Java
		/// method's result.
		/// </summary>
		T Result<T>(string m) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { cls = cls + "." + m } : default;
		public void Call(string m, params object[] args) => Rec(m, args);
		public T CallStatic<T>(string m, params object[] args) { Rec(m, args); return Result<T>(m); }
		/// <summary>
		/// Empty here, whereas Unity releases the Java object reference.
		/// </summary>
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) { cls = className; } }

	// sign-in / game services stand-in: a local player signed in at once, scores and achievements in memory
	public static class Social
	{
		static LocalUser user = new();
		static Dictionary<string, Score> scores = new();
		static Dictionary<string, Achievement> achievements = new();
		public static ILocalUser localUser => user;
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			if (!scores.TryGetValue(board, out var s) || score > s.value) scores[board] = new Score { value = score, userID = user.id, date = DateTime.Now };
			callback?.Invoke(true);
		}
		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			if (!achievements.TryGetValue(id, out var a)) achievements[id] = a = new Achievement { id = id };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			callback?.Invoke(true);
		}
		public static void LoadScores(string board, Action<IScore[]> callback) =>
			callback?.Invoke(scores.TryGetValue(board, out var s) ? new IScore[] { s } : new IScore[0]);
		public static void ShowAchievementsUI() => Application.HostPrint("game services: achievements " + string.Join(", ", achievements.Values.Where(a => a.completed).Select(a => a.id)));
		public static void ShowLeaderboardUI() => Application.HostPrint("game services: leaderboards");
		// stand-in only (Unity's Social has neither: the platform's own services give one board's view and a cloud save)
		public static void ShowLeaderboardUI(string board) => Application.HostPrint("game services: leaderboard " + board);
		public static byte[] cloudSave { get; private set; }
		public static void SaveToCloud(byte[] data) { cloudSave = data; Application.HostPrint("game services: cloud save " + data.Length + " bytes"); }
		// stand-in only (Unity's Social has no sign-out)
		public static void SignOut() { user.authenticated = false; }
		internal static void Reset() { user = new LocalUser(); scores.Clear(); achievements.Clear(); cloudSave = null; }

		class LocalUser : ILocalUser
		{
			public string userName => "Player";
			public string id => "local";
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
		class Score : IScore
		{
			public long value { get; set; }
			public DateTime date { get; set; }
			public string userID { get; set; }
		}
		class Achievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	using System;
	public interface IUserProfile { string userName { get; } string id { get; } }
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
	public interface IScore
	{
		long value { get; set; }
		DateTime date { get; }
		string userID { get; }
	}
}
