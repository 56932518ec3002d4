// Stand-in for the Unity engine (not rebuilt here): WWW (a GET with HttpClient) and WWWForm.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		// Binary parts are dropped: nothing here posts a form that has them (the Facebook upload goes to FB.API).
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null) { }
	}

	public class WWW : CustomYieldInstruction
	{
		volatile HttpReply reply;
		Texture2D loaded;

		public WWW(string url)
		{
			Task.Run(async () => reply = await HttpReply.Fetch(HttpMethod.Get, url, null, CancellationToken.None));
		}

		public override bool keepWaiting { get { return reply == null; } }

		public string error { get { var r = reply; return r == null ? null : r.error; } }

		// Made once from the downloaded bytes; null until a successful download.
		public Texture2D texture
		{
			get
			{
				var r = reply;
				if (r == null || r.error != null) return null;
				if (loaded == null) { loaded = new Texture2D(2, 2); loaded.LoadImage(r.body); }
				return loaded;
			}
		}
	}
}
