// Stand-in for the Unity engine (not rebuilt here): UnityWebRequest makes real HTTP calls with HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	// The outcome of one HTTP call; code 0 and networkError when no response came.
	internal sealed record HttpReply(long code, string error, byte[] body, bool networkError)
	{
		static readonly HttpClient client = new HttpClient();

		internal static async Task<HttpReply> Fetch(HttpMethod method, string url, HttpContent content, CancellationToken token)
		{
			try
			{
				using (var request = new HttpRequestMessage(method, url) { Content = content })
				using (var response = await client.SendAsync(request, token))
				{
					var body = await response.Content.ReadAsByteArrayAsync(token);
					int code = (int)response.StatusCode;
					string error = code >= 400 ? "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase : null;
					return new HttpReply(code, error, body, false);
				}
			}
			catch (Exception e) { return new HttpReply(0, e.Message, new byte[0], true); }
		}
	}

	public class DownloadHandler
	{
		readonly byte[] data;

		internal DownloadHandler(byte[] data) { this.data = data; }

		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public class UnityWebRequest : IDisposable
	{
		readonly string url;
		readonly HttpContent content;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly object gate = new object();
		HttpReply reply;

		UnityWebRequest(string url, HttpContent content) { this.url = url; this.content = content; }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, new FormUrlEncodedContent(formData.fields));
		}

		// The call runs on a task; the returned operation is done (and the results readable) when it ends.
		public AsyncOperation Send()
		{
			var op = new AsyncOperation();
			Task.Run(async () =>
			{
				var r = await HttpReply.Fetch(HttpMethod.Post, url, content, cancel.Token);
				// The operation finishes on a worker thread here, whereas Unity completes it on
				// the main thread during its frame loop.
				lock (gate) { reply = r; op.isDone = true; }
			});
			return op;
		}

		HttpReply Reply { get { lock (gate) return reply; } }

		public bool isNetworkError { get { var r = Reply; return r != null && r.networkError; } }
		public long responseCode { get { var r = Reply; return r == null ? -1 : r.code; } }
		public string error { get { var r = Reply; return r == null ? null : r.error; } }
		public DownloadHandler downloadHandler { get { var r = Reply; return new DownloadHandler(r == null ? new byte[0] : r.body); } }

		public void Dispose() { cancel.Cancel(); }
	}
}
