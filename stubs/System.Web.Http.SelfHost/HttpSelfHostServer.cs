// Stands in for HttpSelfHostServer of ASP.NET Web API Self Host (Microsoft.AspNet.WebApi.SelfHost),
// which NuGet does not serve here. It serves through System.Net.HttpListener.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace System.Web.Http.SelfHost
{
	/// <summary>
	/// Listens on the configuration's base address and hands each request to the Web API pipeline.
	/// </summary>
	public sealed class HttpSelfHostServer : HttpServer
	{
		private readonly HttpSelfHostConfiguration _configuration;
		private HttpListener _listener;

		public HttpSelfHostServer(HttpSelfHostConfiguration configuration) : base(configuration)
		{
			_configuration = configuration;
		}

		public Task OpenAsync()
		{
			return Task.Run(() =>
			{
				Uri address = _configuration.BaseAddress;
				// 0.0.0.0 listens on every address
				string host = address.Host == IPAddress.Any.ToString() ? "+" : address.Host;
				var listener = new HttpListener();
				listener.Prefixes.Add(string.Format("{0}://{1}:{2}{3}/", address.Scheme, host, address.Port, address.AbsolutePath.TrimEnd('/')));
				try
				{
					listener.Start();
				}
				catch (Exception e) when (e is HttpListenerException || e is SocketException)
				{
					listener.Close();
					throw ToAddressException(e, address);
				}

				_listener = listener;
				var slots = new SemaphoreSlim(Math.Max(1, _configuration.MaxConcurrentRequests));
				_ = AcceptAsync(listener, slots);
			});
		}

		public Task CloseAsync()
		{
			HttpListener listener = Interlocked.Exchange(ref _listener, null);
			if (listener != null)
			{
				listener.Close();
			}

			return Task.FromResult(0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseAsync();
			}

			base.Dispose(disposing);
		}

		private static Exception ToAddressException(Exception e, Uri address)
		{
			var socketException = e as SocketException;
			int code = socketException != null ? (int)socketException.SocketErrorCode : ((HttpListenerException)e).ErrorCode;
			if (code == (int)SocketError.AccessDenied || code == 5)
			{
				return new AddressAccessDeniedException("Access to " + address + " was denied.", e);
			}

			return new AddressAlreadyInUseException(address + " is already in use.", e);
		}

		private async Task AcceptAsync(HttpListener listener, SemaphoreSlim slots)
		{
			while (true)
			{
				await slots.WaitAsync();
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					// The listener was closed.
					return;
				}

				_ = Task.Run(async () =>
				{
					try
					{
						await ProcessAsync(context);
					}
					finally
					{
						slots.Release();
					}
				});
			}
		}

		private async Task ProcessAsync(HttpListenerContext context)
		{
			try
			{
				using (HttpRequestMessage request = CreateRequest(context.Request))
				{
					HttpResponseMessage response;
					if (request.Content != null && context.Request.ContentLength64 > _configuration.MaxReceivedMessageSize)
					{
						response = new HttpResponseMessage(HttpStatusCode.RequestEntityTooLarge);
					}
					else
					{
						if (request.Content != null && (_configuration.TransferMode == TransferMode.Buffered || _configuration.TransferMode == TransferMode.StreamedResponse))
						{
							await request.Content.LoadIntoBufferAsync(_configuration.MaxReceivedMessageSize);
						}

						response = await SendAsync(request, CancellationToken.None);
					}

					using (response)
					{
						await WriteResponseAsync(response, context.Response);
					}
				}
			}
			catch (Exception)
			{
				context.Response.Abort();
			}
		}

		private static HttpRequestMessage CreateRequest(HttpListenerRequest listenerRequest)
		{
			var request = new HttpRequestMessage(new HttpMethod(listenerRequest.HttpMethod), listenerRequest.Url);
			// Every request has a content, empty when there is no body.
			request.Content = new StreamContent(!listenerRequest.HasEntityBody ? Stream.Null
				: listenerRequest.ContentLength64 > 0
					? new RequestBodyStream(listenerRequest.InputStream, listenerRequest.ContentLength64)
					: listenerRequest.InputStream);

			foreach (string name in listenerRequest.Headers.AllKeys)
			{
				string value = listenerRequest.Headers[name];
				if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
				{
					request.Content.Headers.TryAddWithoutValidation(name, value);
				}
			}

			return request;
		}

		private static async Task WriteResponseAsync(HttpResponseMessage response, HttpListenerResponse listenerResponse)
		{
			listenerResponse.StatusCode = (int)response.StatusCode;
			CopyHeaders(response.Headers, listenerResponse);
			if (response.Content == null)
			{
				listenerResponse.ContentLength64 = 0;
			}
			else
			{
				CopyHeaders(response.Content.Headers, listenerResponse);
				long? length = response.Content.Headers.ContentLength;
				if (length.HasValue)
				{
					listenerResponse.ContentLength64 = length.Value;
				}
				else
				{
					listenerResponse.SendChunked = true;
				}

				await response.Content.CopyToAsync(listenerResponse.OutputStream);
			}

			listenerResponse.Close();
		}

		private static void CopyHeaders(HttpHeaders headers, HttpListenerResponse listenerResponse)
		{
			foreach (KeyValuePair<string, IEnumerable<string>> header in headers)
			{
				if (header.Key != "Content-Length" && header.Key != "Transfer-Encoding" && header.Key != "Keep-Alive")
				{
					listenerResponse.Headers.Add(header.Key, string.Join(", ", header.Value));
				}
			}
		}

		/// <summary>
		/// A request body that fails when the connection ends before its Content-Length came, instead of ending early.
		/// </summary>
		private sealed class RequestBodyStream : Stream
		{
			private readonly Stream _inner;
			private long _remaining;

			public RequestBodyStream(Stream inner, long length)
			{
				_inner = inner;
				_remaining = length;
			}

			public override bool CanRead => true;
			public override bool CanSeek => false;
			public override bool CanWrite => false;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

			public override int Read(byte[] buffer, int offset, int count)
			{
				return Counted(_inner.Read(buffer, offset, count), count);
			}

			public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
			{
				return Counted(await _inner.ReadAsync(buffer, offset, count, cancellationToken), count);
			}

			private int Counted(int read, int count)
			{
				if (read == 0 && count > 0 && _remaining > 0)
				{
					throw new IOException("The connection closed before the whole request body came.");
				}

				_remaining -= read;
				return read;
			}

			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
		}
	}
}
