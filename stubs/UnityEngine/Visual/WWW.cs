// Stands in for the game engine's WWW and WWWForm: an HTTP request (a url-encoded POST when given a form) run with
// HttpClient on a task while the frame loop goes on; the proxy comes from the http_proxy (https_proxy) setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
	}

	// yield return www waits until it is done; error is set on a failure or an HTTP error status.
	public class WWW : CustomYieldInstruction {
		volatile bool done;
		byte[] body = new byte[0];
		string failure;

		public string url { get; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url, WWWForm form) {
			this.url = url;
			byte[] postData = form.data;
			Task.Run(() => Send(postData));
		}

		async Task Send(byte[] postData) {
			try {
				using (HttpClient client = Client()) {
					var content = new ByteArrayContent(postData);
					content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					HttpResponseMessage r = await client.PostAsync(url, content);
					body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.GetBaseException().Message;
			} finally {
				done = true;
			}
		}

		// Reads the proxy setting for each request, so a change to it takes effect at once.
		HttpClient Client() {
			bool https = url.StartsWith("https:", StringComparison.OrdinalIgnoreCase);
			string proxy = Environment.GetEnvironmentVariable(https ? "https_proxy" : "http_proxy")
				?? Environment.GetEnvironmentVariable(https ? "HTTPS_PROXY" : "HTTP_PROXY");
			var handler = new HttpClientHandler();
			if (string.IsNullOrEmpty(proxy)) handler.UseProxy = false;
			else handler.Proxy = new WebProxy(proxy);
			return new HttpClient(handler);
		}
	}
}
