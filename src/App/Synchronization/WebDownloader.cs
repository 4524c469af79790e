/*
 * Performs HTTP GET and POST transfers with HttpWebRequest and wraps each outcome in a
 * DownloadResult. Every public transfer can also run on a background thread that raises
 * DownloadCompleted. Both request builders resolve the URL against BaseAddress and apply the user
 * agent, headers and timeout, and the POST builder uploads the body in BufferSize chunks that
 * Abort can stop. A response is either discarded, buffered into a rewound MemoryStream, or copied
 * into a caller's stream, raising ProgressChanged per chunk and obeying Pause, Resume and Cancel
 * through one shared gate. The cancel and abort flags persist across calls on an instance, since
 * no member clears them.
 */
using DownloadResult = TormeBex.API.Args.DownloadCompletedEventArgs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace App.Synchronization
{
	internal class WebDownloader
	{
		private const string GoogleHost = "www.google.com";

		private string baseAddress;

		/// <summary>
		/// Set by Cancel and checked between response chunks; once true, every later copy on this
		/// instance stops before writing any data.
		/// </summary>
		private bool isCancelled = false;

		/// <summary>
		/// Set by Abort and checked only on the POST path, before each upload chunk and before a
		/// response is requested.
		/// </summary>
		private bool isAborted = false;

		private string userAgent = WebDownloader.defaultUserAgent;

		private string contentType = "5.2.2182";

		private Dictionary<string, string> headers = new Dictionary<string, string>();

		/// <summary>
		/// Converted to whole milliseconds for both the connect timeout and the read/write timeout,
		/// so the 30000 default gives 30 seconds to each.
		/// </summary>
		private TimeSpan timeout = TimeSpan.FromMilliseconds(30000);

		/// <summary>
		/// Size of each upload chunk, of the response read buffer and of the initial MemoryStream
		/// capacity.
		/// </summary>
		private int bufferSize = 24576;

		/// <summary>
		/// Shared by the pause, resume and cancel members and by CopyResponse, which waits on it
		/// before each write.
		/// </summary>
		private Gate pauseGate = new Gate();

		private static string defaultUserAgent = "";

		public WebDownloader()
		{
			this.UserAgent = WebDownloader.DefaultUserAgent;
			this.Headers = new RequestHeaders("").Headers;
		}

		/// <summary>
		/// Reports true if a TCP connection on port 80 succeeds to the first host or to a second
		/// host. If both fail, it still reports true when the default proxy would not bypass either
		/// host, and false otherwise, including when the proxy check throws.
		/// </summary>
		public static bool IsOnline
		{
			get
			{
				try
				{
					TcpClient client = new TcpClient(GoogleHost, 80);
					client.Close();
					return true;
				}
				catch
				{
					string alternateHost = "";
					try
					{
						TcpClient alternateClient = new TcpClient(alternateHost, 80);
						alternateClient.Close();
						return true;
					}
					catch
					{
						try
						{
							IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
							// A proxy that does not bypass these hosts is taken as a possible
							// route out, so direct-connect failures alone do not mean offline.
							if (!defaultProxy.IsBypassed(new Uri("http://" + GoogleHost)) || !defaultProxy.IsBypassed(new Uri("http://" + alternateHost)))
							{
								return true;
							}
						}
						catch
						{
							return false;
						}
						return false;
					}
				}
			}
		}

		public static string DefaultUserAgent
		{
			get
			{
				return WebDownloader.defaultUserAgent;
			}
			set
			{
				WebDownloader.defaultUserAgent = value;
			}
		}

		public string BaseAddress
		{
			get
			{
				return this.baseAddress;
			}
			set
			{
				this.baseAddress = value;
			}
		}

		public string UserAgent
		{
			get
			{
				return this.userAgent;
			}
			set
			{
				this.userAgent = value;
			}
		}

		public string ContentType
		{
			get
			{
				return this.contentType;
			}
			set
			{
				this.contentType = value;
			}
		}

		public Dictionary<string, string> Headers
		{
			get
			{
				return this.headers;
			}
			set
			{
				this.headers = value;
			}
		}

		public TimeSpan Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
			}
		}

		public int BufferSize
		{
			get
			{
				return this.bufferSize;
			}
			set
			{
				this.bufferSize = value;
			}
		}

		/// <summary>
		/// Maps directly onto the gate, so setting true has the same effect as Pause and setting
		/// false the same as Resume.
		/// </summary>
		public bool IsPaused
		{
			get
			{
				return this.pauseGate.IsOpen;
			}
			set
			{
				this.pauseGate.IsOpen = value;
			}
		}

		public void Resume()
		{
			this.pauseGate.IsOpen = false;
		}

		public void Pause()
		{
			this.pauseGate.IsOpen = true;
		}

		public bool IsCancelled
		{
			get
			{
				return this.isCancelled;
			}
		}

		/// <summary>
		/// Closing the gate as well as setting the flag lets a copy loop that is held by Pause
		/// continue, see the flag and stop.
		/// </summary>
		public void Cancel()
		{
			this.isCancelled = true;
			this.pauseGate.IsOpen = false;
		}

		public bool IsAborted
		{
			get
			{
				return this.isAborted;
			}
		}

		/// <summary>
		/// Affects only POST uploads; a GET already running is not interrupted by this flag.
		/// </summary>
		public void Abort()
		{
			this.isAborted = true;
		}

		public void SetContentType(string value)
		{
			this.ContentType = "" + value;
		}

		/// <summary>
		/// Builds a GET request without sending it; the response is only requested by the caller's
		/// GetResponse.
		/// </summary>
		private HttpWebRequest CreateGetRequest(string url)
		{
			// This is a process-wide ServicePointManager setting, so it changes every later
			// request in the process, not only this instance's.
			ServicePointManager.Expect100Continue = false;
			Uri uri;
			if (this.baseAddress != null)
			{
				uri = new Uri(new Uri(this.baseAddress), url);
			}
			else
			{
				uri = new Uri(url);
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Proxy = WebRequest.DefaultWebProxy;
			request.Credentials = CredentialCache.DefaultCredentials;
			request.UserAgent = this.userAgent;
			request.Method = "GET";
			foreach (KeyValuePair<string, string> header in this.Headers)
			{
				request.Headers.Add(header.Key, header.Value);
			}
			// Convert.ToInt32 throws OverflowException when the timeout exceeds int.MaxValue
			// milliseconds, so a very large Timeout fails the request before it is sent.
			int timeoutMilliseconds = Convert.ToInt32(this.timeout.TotalMilliseconds);
			request.Timeout = timeoutMilliseconds;
			request.ReadWriteTimeout = timeoutMilliseconds;
			return request;
		}

		/// <summary>
		/// Builds a POST request and uploads the body in BufferSize chunks. The returned request
		/// has either a closed request stream, ready for GetResponse, or has been aborted when
		/// Abort was called during the upload.
		/// </summary>
		private HttpWebRequest CreatePostRequest(string url, byte[] data)
		{
			ServicePointManager.Expect100Continue = false;
			Uri uri;
			if (this.baseAddress != null)
			{
				uri = new Uri(new Uri(this.baseAddress), url);
			}
			else
			{
				uri = new Uri(url);
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Proxy = WebRequest.DefaultWebProxy;
			request.Credentials = CredentialCache.DefaultCredentials;
			request.UserAgent = this.UserAgent;
			request.Method = "POST";
			int timeoutMilliseconds = Convert.ToInt32(this.timeout.TotalMilliseconds);
			request.Timeout = timeoutMilliseconds;
			request.ReadWriteTimeout = timeoutMilliseconds;
			request.ContentType = this.ContentType;
			// ContentLength is declared up front, so the full data length must be written before
			// the request stream is closed.
			request.ContentLength = data.Length;
			foreach (KeyValuePair<string, string> header in this.Headers)
			{
				request.Headers.Add(header.Key, header.Value);
			}
			Stream requestStream = request.GetRequestStream();
			int written = 0;
			// For example, with 50000 bytes and a buffer of 24576 the chunks are 24576, 24576 and
			// 848; an abort between chunks leaves the loop with fewer bytes written.
			while (!this.isAborted && written != data.Length)
			{
				int chunkSize = Math.Min(data.Length - written, this.BufferSize);
				byte[] chunk = new byte[chunkSize];
				Array.Copy(data, written, chunk, 0, chunkSize);
				if (!this.isAborted)
				{
					try
					{
						requestStream.Write(chunk, 0, chunk.Length);
					}
					catch
					{
						// A failed write leaves the body short, so the request is torn down as on
						// abort.
						request.Abort();
						throw;
					}
					written += chunkSize;
				}
			}
			// Closing the stream after a short upload would send an incomplete body, so an aborted
			// upload tears down the request instead.
			if (!this.isAborted)
			{
				requestStream.Close();
			}
			else
			{
				request.Abort();
			}
			return request;
		}

		private Stream ReadToMemory(HttpWebResponse response)
		{
			// Rewinding after the copy lets the consumer read the buffered body from its start.
			MemoryStream memory = new MemoryStream(this.bufferSize);
			this.CopyResponse(response, memory);
			memory.Seek(0, SeekOrigin.Begin);
			return memory;
		}

		/// <summary>
		/// Streams the response body into target and always closes the response stream and the
		/// response, even when a read or write throws.
		/// </summary>
		private void CopyResponse(HttpWebResponse response, Stream target)
		{
			// HttpWebResponse reports -1 here when the server sends no length, so progress totals
			// can be -1.
			long total = response.ContentLength;
			try
			{
				Stream responseStream = response.GetResponseStream();
				try
				{
					byte[] buffer = new byte[this.bufferSize];
					int read = 0;
					long received = 0;
					this.pauseGate.WaitIfOpen();
					// An initial progress event with zero received is raised before the first
					// read, after any pause is released.
					this.OnProgressChanged(received, total);
					while (!this.isCancelled && (read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						// The wait sits between the read and the write, so a chunk already read is
						// written once the gate releases unless Cancel was called meanwhile.
						this.pauseGate.WaitIfOpen();
						if (!this.isCancelled)
						{
							target.Write(buffer, 0, read);
							received += read;
							this.OnProgressChanged(received, total);
						}
					}
					// On cancel the target is closed and Finished raised, but the method returns
					// normally, so callers still build their success result.
					if (this.isCancelled)
					{
						target.Close();
						this.OnFinished();
					}
				}
				finally
				{
					responseStream.Close();
				}
			}
			finally
			{
				response.Close();
			}
		}

		/// <summary>
		/// With runAsync the probe runs on a background thread, which does not keep the process
		/// alive, and DownloadCompleted is raised on that thread; otherwise it runs on the caller's
		/// thread.
		/// </summary>
		public void ProbeAsync(string url, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.Probe(url)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.Probe(url));
		}

		/// <summary>
		/// Only checks that a GET gets a response; the body is never read, and HttpWebRequest
		/// raises an error status as a WebException, which becomes a failed result.
		/// </summary>
		public DownloadResult Probe(string url)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreateGetRequest(url);
				request.GetResponse().Close();
				result = new DownloadResult(null, true);
			}
			catch (Exception ex)
			{
				result = new DownloadResult(null, ex);
			}
			return result;
		}

		public void FetchAsync(string url, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.Fetch(url)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.Fetch(url));
		}

		/// <summary>
		/// Buffers the whole body in memory, so the result stream holds the entire response.
		/// </summary>
		public DownloadResult Fetch(string url)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreateGetRequest(url);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				Stream stream = this.ReadToMemory(response);
				result = new DownloadResult(stream, true);
			}
			catch (Exception ex)
			{
				result = new DownloadResult(null, ex);
			}
			return result;
		}

		public void FetchToAsync(string url, Stream target, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.FetchTo(url, target)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.FetchTo(url, target));
		}

		/// <summary>
		/// A failed result here still carries the caller's target stream, which may hold part of
		/// the body.
		/// </summary>
		public DownloadResult FetchTo(string url, Stream target)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreateGetRequest(url);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				this.CopyResponse(response, target);
				result = new DownloadResult(target, true);
			}
			catch (Exception ex)
			{
				result = new DownloadResult(target, ex);
			}
			return result;
		}

		public void PostAsync(string url, byte[] data, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.Post(url, data)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.Post(url, data));
		}

		/// <summary>
		/// If Abort stopped the upload, no response is requested and the result is built with false
		/// instead of an exception.
		/// </summary>
		public DownloadResult Post(string url, byte[] data)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreatePostRequest(url, data);
				if (!this.isAborted)
				{
					request.GetResponse().Close();
					result = new DownloadResult(null, true);
				}
				else
				{
					result = new DownloadResult(null, false);
				}
			}
			catch (Exception ex)
			{
				result = new DownloadResult(null, ex);
			}
			return result;
		}

		public void PostForResultAsync(string url, byte[] data, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.PostForResult(url, data)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.PostForResult(url, data));
		}

		/// <summary>
		/// Like Post, but the response body is buffered into memory for the result.
		/// </summary>
		public DownloadResult PostForResult(string url, byte[] data)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreatePostRequest(url, data);
				if (!this.isAborted)
				{
					HttpWebResponse response = (HttpWebResponse)request.GetResponse();
					Stream stream = this.ReadToMemory(response);
					result = new DownloadResult(stream, true);
				}
				else
				{
					result = new DownloadResult(null, false);
				}
			}
			catch (Exception ex)
			{
				result = new DownloadResult(null, ex);
			}
			return result;
		}

		public void PostToAsync(string url, byte[] data, Stream target, bool runAsync = true)
		{
			if (runAsync)
			{
				Thread thread = new Thread(() => this.OnDownloadCompleted(this.PostTo(url, data, target)));
				thread.IsBackground = true;
				thread.Start();
				return;
			}
			this.OnDownloadCompleted(this.PostTo(url, data, target));
		}

		/// <summary>
		/// An aborted upload returns a result without the target stream, while a thrown error
		/// returns one with it.
		/// </summary>
		public DownloadResult PostTo(string url, byte[] data, Stream target)
		{
			DownloadResult result;
			try
			{
				HttpWebRequest request = this.CreatePostRequest(url, data);
				if (!this.isAborted)
				{
					HttpWebResponse response = (HttpWebResponse)request.GetResponse();
					this.CopyResponse(response, target);
					result = new DownloadResult(target, true);
				}
				else
				{
					result = new DownloadResult(null, false);
				}
			}
			catch (Exception ex)
			{
				result = new DownloadResult(target, ex);
			}
			return result;
		}

		/// <summary>
		/// Form-encodes text as UTF-8 bytes, for example "a b/" becomes "a+%2f" and "é" (bytes C3
		/// A9) becomes "%c3%a9".
		/// </summary>
		public static string UrlEncode(string text)
		{
			if (text == null)
			{
				return null;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			return Encoding.ASCII.GetString(WebDownloader.UrlEncodeBytes(bytes, 0, bytes.Length, false));
		}

		public static string UrlEncode(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			return Encoding.ASCII.GetString(WebDownloader.UrlEncodeBytes(bytes, 0, bytes.Length, false));
		}

		/// <summary>
		/// With alwaysCreateNewReturnValue true, an input needing no encoding is cloned so the
		/// caller never gets its own array back; the public overloads pass false.
		/// </summary>
		private static byte[] UrlEncodeBytes(byte[] bytes, int offset, int count, bool alwaysCreateNewReturnValue)
		{
			byte[] encoded = WebDownloader.UrlEncodeBytesInternal(bytes, offset, count);
			if (!alwaysCreateNewReturnValue || encoded == null || encoded != bytes)
			{
				return encoded;
			}
			return (byte[])encoded.Clone();
		}

		/// <summary>
		/// The first pass counts characters: spaces still take one byte as '+', while every other
		/// unsafe byte grows from one byte to three as a percent escape.
		/// </summary>
		private static byte[] UrlEncodeBytesInternal(byte[] bytes, int offset, int count)
		{
			int spaceCount = 0;
			int unsafeCount = 0;
			for (int i = 0; i < count; i++)
			{
				char ch = (char)bytes[offset + i];
				if (ch == ' ')
				{
					spaceCount++;
				}
				else if (!WebDownloader.IsSafe(ch))
				{
					unsafeCount++;
				}
			}
			if (spaceCount == 0 && unsafeCount == 0)
			{
				// With nothing to encode the input array itself is returned, not a copy.
				return bytes;
			}
			// For "a b/" the count is 4 with one unsafe byte, giving 4 + 1 * 2 = 6 bytes.
			byte[] encoded = new byte[count + unsafeCount * 2];
			int position = 0;
			for (int i = 0; i < count; i++)
			{
				byte value = bytes[offset + i];
				char ch = (char)value;
				if (WebDownloader.IsSafe(ch))
				{
					encoded[position++] = value;
				}
				else if (ch == ' ')
				{
					encoded[position++] = (byte)'+';
				}
				else
				{
					encoded[position++] = (byte)'%';
					// The high nibble then the low nibble, so 0x2f gives '2' and 'f'.
					encoded[position++] = (byte)WebDownloader.IntToHex((value >> 4) & 15);
					encoded[position++] = (byte)WebDownloader.IntToHex(value & 15);
				}
			}
			return encoded;
		}

		/// <summary>
		/// Only ASCII letters, digits and these seven punctuation marks pass unchanged; bytes of
		/// 0x80 and above are never safe, so each UTF-8 byte is escaped on its own.
		/// </summary>
		private static bool IsSafe(char ch)
		{
			if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
			{
				return true;
			}
			switch (ch)
			{
				case '-':
				case '_':
				case '.':
				case '!':
				case '*':
				case '(':
				case ')':
					return true;
			}
			return false;
		}

		/// <summary>
		/// Expects 0 to 15 and yields lowercase hex, with 10 to 15 mapping to 'a' to 'f'.
		/// </summary>
		private static char IntToHex(int value)
		{
			if (value <= 9)
			{
				return (char)(value + '0');
			}
			return (char)(value - 10 + 'a');
		}

		/// <summary>
		/// A null array with count zero returns null, while a null array with any other count
		/// throws; offset and count must lie within the array.
		/// </summary>
		private static byte[] UrlEncodeToBytes(byte[] bytes, int offset, int count)
		{
			if (bytes == null && count == 0)
			{
				return null;
			}
			if (bytes == null)
			{
				throw new ArgumentNullException("");
			}
			if (offset < 0 || offset > bytes.Length)
			{
				throw new ArgumentOutOfRangeException("");
			}
			if (count < 0 || offset + count > bytes.Length)
			{
				throw new ArgumentOutOfRangeException("");
			}
			return WebDownloader.UrlEncodeBytes(bytes, offset, count, true);
		}

		public event EventHandler<DownloadResult> DownloadCompleted;

		private void OnDownloadCompleted(DownloadResult result)
		{
			// Copying the delegate first keeps a handler removed on another thread from becoming
			// null between the check and the call.
			EventHandler<DownloadResult> handler = this.DownloadCompleted;
			if (handler != null)
			{
				handler(this, result);
			}
		}

		public event EventHandler<ProgressEventArgs> ProgressChanged;

		/// <summary>
		/// Runs on the thread doing the transfer, so with the async variants handlers run off the
		/// caller's thread.
		/// </summary>
		private void OnProgressChanged(long received, long total)
		{
			EventHandler<ProgressEventArgs> handler = this.ProgressChanged;
			if (handler != null)
			{
				handler(this, new ProgressEventArgs(received, total));
			}
		}

		public event EventHandler<FinishedEventArgs> Finished;

		/// <summary>
		/// Raised only when a response copy stops because of Cancel, not when a transfer completes
		/// normally.
		/// </summary>
		private void OnFinished()
		{
			EventHandler<FinishedEventArgs> handler = this.Finished;
			if (handler != null)
			{
				handler(this, new FinishedEventArgs());
			}
		}
	}
}
