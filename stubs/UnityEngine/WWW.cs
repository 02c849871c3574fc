// Stand-in for Unity's WWW: a real HTTP request, completed before the constructor returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();

		public WWW(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
			foreach (KeyValuePair<string, string> header in headers)
			{
				if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				else
				{
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			Send(request);
		}

		public string text { get; private set; } = "";

		public string error { get; private set; }

		public bool isDone { get; private set; }

		/// <summary>
		/// Reads 1 once the constructor has returned, because the request has finished by then;
		/// Unity's WWW reports fractions while the download runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;

		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		// The response is read and released in the constructor, so there is nothing left to free.
		public void Dispose()
		{
		}

		private void Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = client.Send(request))
				{
					using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
					{
						text = reader.ReadToEnd();
					}
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
					{
						responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (HttpRequestException e)
			{
				error = e.Message;
			}
			isDone = true;
		}
	}
}
