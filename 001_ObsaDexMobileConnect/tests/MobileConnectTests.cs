/*
 * Integration tests that run a real connect server on a fixed loopback port and call it over HTTPS
 * as the phone would. The shared fixture starts the server once, decodes its QR code for the id
 * and key, and pins the client's TLS check to that key. Every event the server raises is queued in
 * Events. Each test first drains that queue and then reads events in order through Next. The tests
 * cover signing, uploads with progress, refused files, cancels, cut-short uploads and a port
 * clash.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObsaDex.MobileConnect;
using Xunit;
using ZXing;

namespace ObsaDex.MobileConnect.Tests
{
	/// <summary>
	/// A SOLVOFENConnect serving on a loopback port, with the certificate that .ci/run makes for that port, and a phone's client.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		/// <summary>
		/// The certificate file is looked up by this port number, so the port and the installed
		/// certificate have to agree.
		/// </summary>
		public const int Port = 47443;
		public readonly string PublicKey;
		public readonly string QrText;
		public readonly string QrId;
		public readonly string Directory = Path.Combine(Path.GetTempPath(), "connect-tests-" + Guid.NewGuid());
		public readonly SOLVOFENConnect Connect;
		public readonly HttpClient Client;
		public readonly BlockingCollection<Tuple<string, EventArgs>> Events = new BlockingCollection<Tuple<string, EventArgs>>();

		public ServerFixture()
		{
			string certificate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener", Port + ".cer");
			PublicKey = Convert.ToBase64String(new X509Certificate2(certificate).PublicKey.EncodedKeyValue.RawData);
			// Camtasia here and in the info assertions, so the applicationId checked below comes
			// from this constructor argument.
			Connect = new SOLVOFENConnect(ApplicationIdentifier.Camtasia, Port, "Desk", PublicKey);
			Connect.CodeScanned += (s, e) => Events.Add(Tuple.Create("CodeScanned", e));
			Connect.TransferStarted += (s, e) =>
			{
				// Redirects each upload into this fixture's own directory with a prefix, which
				// proves the controller honors changes made by handlers.
				e.FileDirectoryPath = Directory;
				e.FileName = "received-" + e.FileName;
				Events.Add(Tuple.Create("TransferStarted", (EventArgs)e));
			};
			Connect.Progress += (s, e) => Events.Add(Tuple.Create("Progress", (EventArgs)e));
			Connect.FileComplete += (s, e) => Events.Add(Tuple.Create("FileComplete", (EventArgs)e));
			Connect.FileCanceled += (s, e) => Events.Add(Tuple.Create("FileCanceled", (EventArgs)e));
			Connect.TransferFaulted += (s, e) => Events.Add(Tuple.Create("TransferFaulted", (EventArgs)e));
			Connect.StartServer();

			using (var image = (Bitmap)Connect.GetQrCodeForConnection(Color.Black))
			{
				QrText = new BarcodeReader { Options = { PureBarcode = true } }.Decode(image).Text;
			}
			// The QR text is colon-separated: version, address, port, id, key. Base64 has no
			// colon, so the key at index 4 comes through whole.
			QrId = QrText.Split(':')[3];
			string qrKey = QrText.Split(':')[4];
			// The phone trusts the server whose public key is the one the QR code carries.
			Client = new HttpClient(new HttpClientHandler
			{
				ServerCertificateCustomValidationCallback = (request, cert, chain, errors) => Convert.ToBase64String(cert.GetPublicKey()) == qrKey
			});
		}

		public void Dispose()
		{
			Client.Dispose();
			// The server is disposed before the directory is deleted, so no open transfer still
			// holds a file in it.
			Connect.Dispose();
			if (System.IO.Directory.Exists(Directory))
			{
				System.IO.Directory.Delete(Directory, true);
			}
		}
	}

	public class MobileConnectTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture _server;

		public MobileConnectTests(ServerFixture server)
		{
			_server = server;
			Tuple<string, EventArgs> stale;
			// The fixture is shared by all tests in the class, so events left by an earlier test
			// are discarded first.
			while (_server.Events.TryTake(out stale)) { }
		}

		[Fact]
		public void QrCodeCarriesVersionAddressPortIdAndKey()
		{
			Assert.Matches("^2:[0-9.]+:" + ServerFixture.Port + ":[0-9a-f-]{36}:" + Regex.Escape(_server.PublicKey) + "$", _server.QrText);
			// The id shown in the QR code has to be known to the identifier repository for signed
			// calls to be accepted.
			Assert.True(new IdentifierRepository().Verify(_server.QrId));
		}

		[Fact]
		public async Task VersionGivesCurrentAndMinimum()
		{
			HttpResponseMessage response = await _server.Client.GetAsync(Url("version"));

			// The version endpoint carries no HttpAuthFilter, so a plain unsigned GET succeeds.
			Assert.Equal("{\"current\":1,\"minimum\":1}", await response.Content.ReadAsStringAsync());
		}

		[Fact]
		public async Task InfoShowsNameAndDimensionSetAfterStart()
		{
			_server.Connect.SetFriendlyName("Renamed desk");
			_server.Connect.SetMaxImageDimension(2048);

			HttpResponseMessage response = await _server.Client.SendAsync(Signed(HttpMethod.Get, "v1/info"));

			string json = await response.Content.ReadAsStringAsync();
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Contains("\"applicationId\":\"camtasia\"", json);
			Assert.Contains("\"friendlyName\":\"Renamed desk\"", json);
			Assert.Contains("\"platform\":\"win\"", json);
			Assert.Contains("\"supportedApplications\":[\"camtasia\"]", json);
			Assert.Contains("\"maxImageDimension\":2048", json);
		}

		[Fact]
		public async Task HandshakeRaisesCodeScanned()
		{
			HttpResponseMessage response = await _server.Client.SendAsync(Signed(HttpMethod.Post, "v1/handshake", new ByteArrayContent(new byte[0])));

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("CodeScanned", Next().Item1);
		}

		/// <summary>
		/// Each case breaks one part of an otherwise valid request: a wrong signature, a missing
		/// timestamp header, a QR id other than the one shown, or a timestamp an hour old.
		/// </summary>
		[Theory]
		[InlineData("0badc0de", 0L, null)]
		[InlineData(null, null, null)]
		[InlineData(null, 0L, "00000000-0000-0000-0000-000000000000")]
		[InlineData(null, 3600L, null)] // a signature seen an hour ago, sent again
		public async Task UnauthorizedCallsAreRefused(string signature, long? age, string qrId)
		{
			string timestamp = age == null ? null : (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - age).ToString();
			var request = new HttpRequestMessage(HttpMethod.Post, Url("v1/handshake")) { Content = new ByteArrayContent(new byte[0]) };
			// With no timestamp, the signature is still made for the current time; only the header
			// is left out.
			request.Headers.Authorization = new AuthenticationHeaderValue("ConnectAuth", signature ?? Sign(timestamp ?? Now()));
			if (timestamp != null)
			{
				request.Headers.Add("X-Request-Timestamp", timestamp);
			}
			request.Headers.Add("X-QRCode-Id", qrId ?? _server.QrId);

			HttpResponseMessage response = await _server.Client.SendAsync(request);

			Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
			// A refused call must not reach the handshake, so no CodeScanned is queued.
			Assert.Empty(_server.Events);
		}

		[Fact]
		public async Task UploadIsWrittenWhereTransferStartedSaysThenCompletes()
		{
			// 2500 KB is 2,560,000 bytes. It passes the 1,048,576 and 2,097,152 thresholds but not
			// 3,145,728, hence exactly two Progress events.
			byte[] photo = new byte[2500 * 1024];
			new Random(5).NextBytes(photo);

			HttpResponseMessage response = await _server.Client.SendAsync(Upload("photo.jpg", "t-1", new ByteArrayContent(photo)));

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			List<Tuple<string, EventArgs>> events = new[] { Next(), Next(), Next(), Next() }.ToList();
			Assert.Equal(new[] { "TransferStarted", "Progress", "Progress", "FileComplete" }, events.Select(e => e.Item1));
			var complete = (FileCompleteEventArgs)events[3].Item2;
			Assert.Equal("t-1", complete.TransferId);
			Assert.Equal(Path.Combine(_server.Directory, "received-photo.jpg"), complete.FilePath);
			Assert.Equal(photo, File.ReadAllBytes(complete.FilePath));

			// An empty upload of the same name replaces it with an empty file.
			response = await _server.Client.SendAsync(Upload("photo.jpg", "t-5", new ByteArrayContent(new byte[0])));

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal(new[] { "TransferStarted", "FileComplete" }, new[] { Next().Item1, Next().Item1 });
			Assert.Empty(File.ReadAllBytes(complete.FilePath));
		}

		[Fact]
		public async Task RefusedFileTypeIsABadRequest()
		{
			// The .exe extension is expected to fail the allow list, which the controller checks
			// before raising any event.
			HttpResponseMessage response = await _server.Client.SendAsync(Upload("tool.exe", "t-2", new ByteArrayContent(new byte[10])));

			Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
			Assert.Empty(_server.Events);
		}

		[Fact]
		public async Task CancelDeletesThePartialFileAndRaisesFileCanceled()
		{
			var gate = new TaskCompletionSource<bool>();
			// The body stalls after 1.5 MB, so the upload is still running when the cancel is
			// sent.
			Task<HttpResponseMessage> upload = _server.Client.SendAsync(Upload("clip.mp4", "t-3", new StalledContent(gate.Task)));
			Assert.Equal("TransferStarted", Next().Item1);
			// 1,572,864 bytes pass the first 1 MiB threshold only, so exactly one Progress comes
			// before the stall.
			Assert.Equal("Progress", Next().Item1);

			// The cancel is a signed DELETE carrying the same transfer id as the upload.
			HttpResponseMessage response = await _server.Client.SendAsync(Signed(HttpMethod.Delete, "v1/files", null, "t-3"));

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			var canceled = (FileCanceledEventArgs)Next().Item2;
			Assert.Equal("t-3", canceled.TransferId);
			Assert.False(File.Exists(canceled.FilePath));
			gate.SetResult(true);
			// Opening the gate makes the body throw on the client side, so the upload call itself
			// fails.
			await Assert.ThrowsAnyAsync<Exception>(() => upload);
			Tuple<string, EventArgs> later;
			// The canceled path must raise neither TransferFaulted nor FileComplete afterwards.
			Assert.False(_server.Events.TryTake(out later, 500));
		}

		[Fact]
		public async Task UploadCutShortDeletesThePartialFileAndRaisesTransferFaulted()
		{
			// The gate is already complete, so the body fails right after its first part and the
			// server's copy breaks mid-stream.
			await Assert.ThrowsAnyAsync<Exception>(() => _server.Client.SendAsync(Upload("cut.jpg", "t-4", new StalledContent(Task.FromResult(0)))));

			Assert.Equal("TransferStarted", Next().Item1);
			Tuple<string, EventArgs> next;
			// Any number of Progress events may come before the fault, so they are skipped.
			while ((next = Next()).Item1 == "Progress") { }
			var faulted = (TransferFaultedEventArgs)next.Item2;
			Assert.Equal("t-4", faulted.TransferId);
			Assert.False(File.Exists(faulted.FilePath));
		}

		[Fact]
		public async Task BusyPortRaisesServerError()
		{
			Exception error = null;
			// A second server on the busy port should report the clash through ServerError.
			// Disposing it must not take down the fixture's server.
			using (var other = new SOLVOFENConnect(ApplicationIdentifier.Snagit, ServerFixture.Port, "Other", _server.PublicKey))
			{
				other.ServerError += (s, e) => error = e.Exception;
				other.StartServer();
			}

			Assert.IsType<AddressAlreadyInUseException>(error);
			// The first server still answers after the clash.
			Assert.Equal(HttpStatusCode.OK, (await _server.Client.GetAsync(Url("version"))).StatusCode);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void IsCertificateInstalledLooksForThePublicKeyInTheMachineStore(bool installed)
		{
			// The false case uses a key that the fixture's certificate does not carry.
			string key = installed ? _server.PublicKey : Convert.ToBase64String(new byte[140]);
			using (var connect = new SOLVOFENConnect(ApplicationIdentifier.Snagit, ServerFixture.Port, "Other", key))
			{
				Assert.Equal(installed, connect.IsCertificateInstalled());
			}
		}

		private Tuple<string, EventArgs> Next()
		{
			Tuple<string, EventArgs> next;
			// Waits up to 10 seconds, so a missing event fails the test instead of hanging it.
			Assert.True(_server.Events.TryTake(out next, 10000), "No event came.");
			return next;
		}

		private static string Url(string path)
		{
			return "https://127.0.0.1:" + ServerFixture.Port + "/solvofen/" + path;
		}

		private static string Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		}

		private static string Sign(string timestamp)
		{
			using (var sha = SHA512.Create())
			{
				// Hashes the timestamp wrapped between two fixed strings with SHA-512, then
				// formats the hash as lowercase hex without dashes for the ConnectAuth header.
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes("SECRET_KEY_PLACEHOLDER__" + timestamp + "__SECRET_KEY_PLACEHOLDER"));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
			}
		}

		private HttpRequestMessage Signed(HttpMethod method, string path, HttpContent content = null, string transferId = null)
		{
			var request = new HttpRequestMessage(method, Url(path)) { Content = content };
			string timestamp = Now();
			// A fresh timestamp per request, so each signature is made for the current time.
			request.Headers.Authorization = new AuthenticationHeaderValue("ConnectAuth", Sign(timestamp));
			request.Headers.Add("X-Request-Timestamp", timestamp);
			request.Headers.Add("X-QRCode-Id", _server.QrId);
			if (transferId != null)
			{
				request.Headers.Add("X-Transfer-Id", transferId);
			}
			return request;
		}

		private HttpRequestMessage Upload(string fileName, string transferId, HttpContent content)
		{
			HttpRequestMessage request = Signed(HttpMethod.Post, "v1/files", content, transferId);
			// The controller reads the file name from this header and builds the target path from
			// it.
			request.Headers.Add("X-File-Name", fileName);
			return request;
		}

		/// <summary>
		/// A body of which the phone sends 1.5 MB of the 4 MB it announces, then stops once the gate opens.
		/// </summary>
		private sealed class StalledContent : HttpContent
		{
			private readonly Task _gate;

			public StalledContent(Task gate)
			{
				_gate = gate;
			}

			/// <summary>
			/// Flushing sends the first part to the server before the wait on the gate. The
			/// exception then aborts the request with the body incomplete.
			/// </summary>
			protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
			{
				byte[] part = new byte[1536 * 1024];
				await stream.WriteAsync(part, 0, part.Length);
				await stream.FlushAsync();
				await _gate;
				throw new IOException("The phone stopped sending.");
			}

			protected override bool TryComputeLength(out long length)
			{
				// Announcing 4 MiB gives the server a content length of 4,194,304, so progress is
				// a fraction of that and the body ends short of it.
				length = 4 * 1024 * 1024;
				return true;
			}
		}
	}
}
