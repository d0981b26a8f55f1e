// Stand-in for UnityEngine.WWW: the request is made over HttpClient (or read from a file:// path) inside the constructor.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		byte[] m_Bytes = new byte[0];
		Texture2D m_Texture;

		public string url { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Always done in this stub, as the constructor already finished the request; Unity's WWW
		/// loads asynchronously.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public WWW(string url) : this(url, null)
		{
		}

		// GET, or POST when post data is given.
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://"))
				{
					m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				using (HttpResponseMessage response = s_Client.Send(request))
				{
					m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
				m_Bytes = new byte[0];
			}
		}

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public AssetBundle assetBundle
		{
			get { return new AssetBundle(m_Bytes); }
		}

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
					m_Texture = new Texture2D(2, 2) { name = Path.GetFileName(url) };
				return m_Texture;
			}
		}

		public void Dispose()
		{
			m_Bytes = new byte[0];
		}
	}
}
