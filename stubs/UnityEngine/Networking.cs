// Stands in for the Unity engine: web requests (UnityWebRequest, WWW, WWWForm) doing real HTTP through
// .NET's HttpClient. A request's async operation is done when the HTTP task has finished.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes;

		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

		internal virtual void Received() { }

		public void Dispose() { }
	}

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		internal Texture2D texture;

		internal override void Received() { texture = Png.Decode(bytes); }

		public static Texture2D GetContent(UnityWebRequest www)
		{
			if (!(www.downloadHandler is DownloadHandlerTexture d)) throw new InvalidOperationException("The UnityWebRequest has no DownloadHandlerTexture.");
			return d.texture;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest request;

		internal override bool Poll() { return request.isDone; }
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Every request here gives up after 30 seconds and reports "Request timeout". Unity's
		/// UnityWebRequest has no time limit unless its timeout property is set.
		/// </summary>
		internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string url;
		readonly HttpMethod method;
		readonly HttpContent content;
		Task<HttpResponseMessage> task;
		bool finished;
		long responseCode;
		string errorText;
		bool networkError;

		internal UnityWebRequest(string url, HttpMethod method, HttpContent content = null)
		{
			this.url = url;
			this.method = method;
			this.content = content;
			downloadHandler = new DownloadHandler();
		}

		public DownloadHandler downloadHandler { get; set; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, HttpMethod.Get); }

		public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, HttpMethod.Post, formData?.Content()); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second call starts nothing and returns a new operation on the same request. Unity
			// throws InvalidOperationException when a request is sent twice.
			if (task == null && !finished)
			{
				try
				{
					HttpRequestMessage message = new HttpRequestMessage(method, url) { Content = content };
					task = client.SendAsync(message);
				}
				catch (Exception e)
				{
					Fail(e);
				}
			}
			return new UnityWebRequestAsyncOperation { request = this };
		}

		public AsyncOperation Send() { return SendWebRequest(); }

		void Fail(Exception e)
		{
			finished = true;
			networkError = true;
			errorText = e is TaskCanceledException ? "Request timeout" : e is HttpRequestException h && h.InnerException != null ? h.InnerException.Message : e.Message;
		}

		public bool isDone
		{
			get
			{
				if (finished) return true;
				if (task == null || !task.IsCompleted) return false;
				if (task.IsFaulted || task.IsCanceled) Fail(task.Exception?.InnerException ?? new TaskCanceledException());
				else
				{
					HttpResponseMessage r = task.Result;
					responseCode = (long)r.StatusCode;
					try
					{
						if (downloadHandler != null)
						{
							downloadHandler.bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
							downloadHandler.Received();
						}
						if (responseCode >= 400) errorText = "HTTP/1.1 " + responseCode + " " + r.ReasonPhrase;
					}
					catch (Exception e) { Fail(e); }
					finished = true;
				}
				return true;
			}
		}

		public bool isNetworkError { get { return isDone && networkError; } }

		public bool isHttpError { get { return isDone && !networkError && responseCode >= 400; } }

		public string error { get { return isDone ? errorText : null; } }

		public void Dispose() { downloadHandler?.Dispose(); }
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
		{
			UnityWebRequest r = UnityWebRequest.Get(uri);
			r.downloadHandler = new DownloadHandlerTexture();
			return r;
		}
	}

	/// <summary>Reads PNG bytes into a Texture2D (8-bit grey, grey+alpha, RGB, RGBA and palette images, not interlaced).</summary>
	static class Png
	{
		internal static Texture2D Decode(byte[] data)
		{
			try { return DecodeOrThrow(data); }
			catch (Exception) { return new Texture2D(8, 8, TextureFormat.RGBA32, false); }
		}

		static int Be(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		static Texture2D DecodeOrThrow(byte[] d)
		{
			if (d == null || d.Length < 8 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') throw new FormatException();
			int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
			byte[] palette = null, alpha = null;
			var idat = new System.IO.MemoryStream();
			for (int i = 8; i + 8 <= d.Length;)
			{
				int len = Be(d, i);
				string type = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
				int at = i + 8;
				if (type == "IHDR") { w = Be(d, at); h = Be(d, at + 4); depth = d[at + 8]; colorType = d[at + 9]; interlace = d[at + 12]; }
				else if (type == "PLTE") palette = d.AsSpan(at, len).ToArray();
				else if (type == "tRNS") alpha = d.AsSpan(at, len).ToArray();
				else if (type == "IDAT") idat.Write(d, at, len);
				else if (type == "IEND") break;
				i = at + len + 4;
			}
			if (depth != 8 || interlace != 0) throw new FormatException();
			int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => throw new FormatException() };
			idat.Position = 0;
			var raw = new System.IO.MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(idat, System.IO.Compression.CompressionMode.Decompress)) z.CopyTo(raw);
			byte[] src = raw.ToArray();
			int stride = w * channels;
			byte[] cur = new byte[stride], prev = new byte[stride];
			Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
			for (int y = 0, p = 0; y < h; y++)
			{
				int filter = src[p++];
				for (int x = 0; x < stride; x++)
				{
					int a = x >= channels ? cur[x - channels] : 0, b = prev[x], c = x >= channels ? prev[x - channels] : 0;
					int v = src[p++];
					switch (filter)
					{
						case 1: v += a; break;
						case 2: v += b; break;
						case 3: v += (a + b) / 2; break;
						case 4:
							int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
							v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
							break;
					}
					cur[x] = (byte)v;
				}
				for (int x = 0; x < w; x++)
				{
					int o = x * channels;
					Color32 k = colorType switch
					{
						0 => new Color32(cur[o], cur[o], cur[o], 255),
						2 => new Color32(cur[o], cur[o + 1], cur[o + 2], 255),
						3 => new Color32(palette[cur[o] * 3], palette[cur[o] * 3 + 1], palette[cur[o] * 3 + 2], alpha != null && cur[o] < alpha.Length ? alpha[cur[o]] : (byte)255),
						4 => new Color32(cur[o], cur[o], cur[o], cur[o + 1]),
						_ => new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]),
					};
					tex.SetPixel(x, h - 1 - y, k);
				}
				(cur, prev) = (prev, cur);
			}
			tex.Apply();
			return tex;
		}
	}
}

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
	}

	/// <summary>The old web request: a GET started at construction.</summary>
	public class WWW : IDisposable
	{
		readonly UnityWebRequest request;

		public WWW(string url)
		{
			request = UnityWebRequest.Get(url);
			request.SendWebRequest();
		}

		public bool isDone { get { return request.isDone; } }

		public string text { get { return request.isDone ? request.downloadHandler.text : ""; } }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		public void Dispose() { request.Dispose(); }
	}
}
