/*
 * Serves the desktop side of a phone-to-desktop file transfer as a self-hosted HTTPS Web API.
 * HttpConnectServer fills a type-keyed container with collaborators, publishes it through
 * GlobalDependencyResolver, and on Listen maps four controller routes whose instances are built
 * from that container. HttpAuthFilter takes its repository and signature checker from the same
 * global resolver, so a server must be constructed before any request is authorized. Callbacks
 * from controllers come back through the listener interfaces and are re-raised as the server's
 * public events. Per-application service ids and scanned QR identifiers are persisted as files
 * under the user's application-data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Filters;
using System.Web.Http.SelfHost;
using ObsaDex.MobileConnect.HttpServer.Controllers;

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// This class handles the validation of an HTTP call's signature.
	/// It makes sure that the timestamp (Unix seconds) is within five minutes of the server's clock,
	/// so that a captured signature can't be sent again later, and that the signature
	/// is valid from the server's persepective for that timestamp.
	/// </summary>
	public class CallSignature : ICallSignature
	{
		private const string _secretKey = "SECRET_KEY_PLACEHOLDER";
		/// <summary>
		/// Width of the accepted window on either side of the server clock, in seconds.
		/// </summary>
		private const long _maxTimestampSkewSeconds = 300;

		public bool IsValid(string signature, string requestTimestamp)
		{
			if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(requestTimestamp))
			{
				return false;
			}

			long seconds;
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// With now = 1000, timestamps 700 through 1300 pass; 699, 1301 or a non-numeric value
			// such as "12a" are rejected before any hashing happens.
			if (!long.TryParse(requestTimestamp, out seconds) || seconds < now - _maxTimestampSkewSeconds || seconds > now + _maxTimestampSkewSeconds)
			{
				return false;
			}

			// The hash is built from the raw header text, not the parsed number, so "0100" and
			// "100" pass the window check alike but yield different signatures.
			string expectedSignature = CalculateSignature(requestTimestamp);
			// Compared in constant time, so the response time tells nothing of how much of it matched.
			int difference = signature.Length ^ expectedSignature.Length;
			// The length XOR makes unequal lengths fail even when the shorter string is a prefix:
			// "ab" against "abc" starts with 2^3 = 1, and the loop only covers the shared two
			// characters.
			for (int i = 0; i < signature.Length && i < expectedSignature.Length; i++)
			{
				difference |= signature[i] ^ expectedSignature[i];
			}
			return difference == 0;
		}

		private static string CalculateSignature(string requestTimestamp)
		{
			// The secret appears on both sides of the timestamp, separated by double underscores.
			var rawData = string.Format("{0}__{1}__{0}", _secretKey, requestTimestamp);
			using (var hasher = new SHA512Managed())
			{
				// ReSharper disable once AssignNullToNotNullAttribute
				var bytes = Encoding.UTF8.GetBytes(rawData);
				// BitConverter yields dash-separated uppercase pairs; removing dashes and lowering
				// gives 128 lowercase hex characters for the 64-byte SHA-512 digest, which callers
				// must match exactly.
				return BitConverter.ToString(hasher.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
			}
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	[ExcludeFromCodeCoverage]
	public class CustomDependencyContainer : ICustomDependencyResolver
	{
		/// <summary>
		/// Keyed by the compile-time type argument, not the runtime type, so an instance is only
		/// found by resolving the same T it was registered under.
		/// </summary>
		private readonly Dictionary<Type, object> _container = new Dictionary<Type, object>();

		/// <summary>
		/// A second registration for the same T silently replaces the first.
		/// </summary>
		public void RegisterInstance<T>(T instance)
		{
			_container[typeof(T)] = instance;
		}

		/// <summary>
		/// Throws rather than returning default so a missing registration surfaces at construction
		/// of the consumer.
		/// </summary>
		public T Resolve<T>()
		{
			object instance;
			if (_container.TryGetValue(typeof(T), out instance))
			{
				return (T)instance;
			}

			throw new InvalidOperationException("Type " + typeof(T).FullName + " could not be resolved. Ensure all dependencies are registered!");
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	public class FileAllowList : IFileAllowList
	{
		// This prevents a crash by forcing during class initialization, rather than on first instance method call
		private static readonly string[] _validFileTypes = GetValidFileTypes();

		/// <summary>
		/// Extensions are stored lowercase with the leading dot, matching the form
		/// Path.GetExtension returns.
		/// </summary>
		private static string[] GetValidFileTypes()
		{
			return new[] { ".jpg", ".jpeg", ".png", ".mov", ".mp4", ".m4v" };
		}

		public bool IsValid(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			// "PHOTO.JPG" becomes ".jpg" and passes; a name without an extension yields an empty
			// string and fails.
			var fileExt = Path.GetExtension(fileName).ToLower();
			return _validFileTypes.Any(ext => ext == fileExt);
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	public class FileServiceIdProvider : IServiceIdProvider
	{
		/// <summary>
		/// The first call for an application id creates and stores a new GUID; later calls,
		/// including after a restart, return the stored text.
		/// </summary>
		public string GetServiceId(string applicationId)
		{
			string serviceId;
			if(!TryGetServiceId(applicationId, out serviceId))
			{
				serviceId = GenerateServiceId(applicationId);
			}

			return serviceId;
		}

		/// <summary>
		/// Only reads; no directory is created here because File.Exists just returns false when the
		/// folder is absent.
		/// </summary>
		private static bool TryGetServiceId(string appId, out string serviceId)
		{
			var fileName = Path.Combine(
			   Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			   @"ObsaDex\SOLVOFENConnect");

			fileName = Path.Combine(fileName, "SOLVOFENConnect_" + appId);

			if(File.Exists(fileName))
			{
				serviceId = File.ReadAllText(fileName);
				return true;
			}

			serviceId = null;
			return false;
		}

		/// <summary>
		/// Creates the folder when needed, then writes the GUID to the per-application file so
		/// TryGetServiceId finds it next time.
		/// </summary>
		private static string GenerateServiceId(string appId)
		{
			var serviceId = Guid.NewGuid().ToString();

			var fileName = Path.Combine(
			   Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			   @"ObsaDex\SOLVOFENConnect");

			if(!Directory.Exists(fileName))
			{
				Directory.CreateDirectory(fileName);
			}

			fileName = Path.Combine(fileName, "SOLVOFENConnect_" + appId);

			File.WriteAllText(fileName, serviceId);

			return serviceId;
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// Assigned by each HttpConnectServer constructor, so the most recently constructed server's
	/// container is the one every filter resolves from.
	/// </summary>
	public static class GlobalDependencyResolver
	{
		public static ICustomDependencyResolver Instance { get; set; }
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	public sealed class HttpAuthFilter : AuthorizationFilterAttribute
	{
		private readonly IIdentifierRepository _identifierRepository;
		private readonly ICallSignature _callSignature;

		public static string AuthorizationScheme { get { return "ConnectAuth"; } }

		/// <summary>
		/// The parameterless form is what attribute usage invokes; it dereferences the global
		/// resolver, which is null until a server has been constructed.
		/// </summary>
		public HttpAuthFilter() : this(GlobalDependencyResolver.Instance.Resolve<IIdentifierRepository>(),
			GlobalDependencyResolver.Instance.Resolve<ICallSignature>()) { }

		internal HttpAuthFilter(IIdentifierRepository identifierRepository, ICallSignature callSignature)
		{
			_identifierRepository = identifierRepository;
			_callSignature = callSignature;
		}

		public override void OnAuthorization(HttpActionContext actionContext)
		{
			// Short-circuiting matters: HasValidCallSignature reads Authorization.Parameter and is
			// only reached once the header is known to exist.
			if (!AuthHeaderPresent(actionContext) || !HasValidCallSignature(actionContext))
			{
				actionContext.Response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
			}

			// Runs even when the first check already failed; either failure leaves a 401 response,
			// which stops the action from executing.
			if (!ValidateQRCodeHeader(actionContext))
			{
				actionContext.Response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
			}
		}

		private bool ValidateQRCodeHeader(HttpActionContext actionContext)
		{
			IEnumerable<string> idHeader;
			if (!actionContext.Request.Headers.TryGetValues("X-QRCode-Id", out idHeader))
			{
				return false;
			}

			// Single throws if the header carries more than one value, and the id must have been
			// added to the identifier store when a QR code was generated.
			var id = idHeader.Single();
			return _identifierRepository.Verify(id);
		}

		private static bool AuthHeaderPresent(HttpActionContext actionContext)
		{
			if (actionContext.Request.Headers.Authorization == null)
			{
				return false;
			}

			// A scheme without a parameter is rejected here, since the parameter holds the
			// signature that is checked next.
			if (!string.IsNullOrEmpty(actionContext.Request.Headers.Authorization.Scheme)
				&& string.IsNullOrEmpty(actionContext.Request.Headers.Authorization.Parameter))
			{
				return false;
			}

			// Exact, case-sensitive match against "ConnectAuth".
			if (actionContext.Request.Headers.Authorization.Scheme != AuthorizationScheme)
			{
				return false;
			}

			return true;
		}

		private bool HasValidCallSignature(HttpActionContext actionContext)
		{
			IEnumerable<string> timestampHeader;
			if (!actionContext.Request.Headers.TryGetValues("X-Request-Timestamp", out timestampHeader))
			{
				return false;
			}

			// The Authorization parameter is the hex signature; only the first timestamp value is
			// used if several are sent.
			string signatureHeader = actionContext.Request.Headers.Authorization.Parameter;
			if (!_callSignature.IsValid(signatureHeader, timestampHeader.First()))
			{
				return false;
			}
			return true;
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// Acts as both the server and the listener that controllers call back into; each callback
	/// copies the event delegate to a local before the null check so a concurrent unsubscribe
	/// cannot null it mid-call.
	/// </summary>
	public class HttpConnectServer : IConnectServer, IDisposable, IFileTransferListener, IServerEventListener
	{
		private bool _disposed;
		private HttpSelfHostServer _selfHostServer;
		private HttpSelfHostConfiguration _selfHostConfiguration;
		private readonly CustomDependencyContainer _dependencyContainer;
		private readonly ICertificateLocator _certificateLocator;
		private int _port;
		private readonly IServerInfoProvider _provider;

		public event EventHandler<FileCompleteEventArgs> FileComplete;
		public event EventHandler<TransferProgressEventArgs> Progress;
		public event EventHandler<FileCanceledEventArgs> FileCanceled;
		public event EventHandler CodeScanned;
		public event EventHandler<ServerErrorEventArgs> ServerError;
		public event EventHandler<TransferStartedEventArgs> TransferStarted;
		public event EventHandler<TransferFaultedEventArgs> TransferFaulted;

		public string CertificatePublicKey { get; }

		public HttpConnectServer(string appId, string friendlyName, string certificatePublicKey, int maxImageDimension)
		{
			_dependencyContainer = new CustomDependencyContainer();
			// Must happen before any request arrives, because HttpAuthFilter resolves its
			// dependencies through this global.
			GlobalDependencyResolver.Instance = _dependencyContainer;
			_dependencyContainer.RegisterInstance<IServerEventListener>(this);
			_provider = new ServerInfoProvider(appId, friendlyName, maxImageDimension);
			// T is inferred from the field's declared type, so this registers under
			// IServerInfoProvider.
			_dependencyContainer.RegisterInstance(_provider);
			_dependencyContainer.RegisterInstance<IVersionProvider>(new VersionProvider());
			_dependencyContainer.RegisterInstance<IFileTransferListener>(this);
			_dependencyContainer.RegisterInstance<IFileAllowList>(new FileAllowList());
			_dependencyContainer.RegisterInstance<IIdentifierRepository>(new IdentifierRepository());
			_dependencyContainer.RegisterInstance<ICallSignature>(new CallSignature());
			_dependencyContainer.RegisterInstance<IStreamCopier>(new StreamCopier());

			CertificatePublicKey = certificatePublicKey;
			_certificateLocator = new CertificateLocator();
		}

		public string GetConnectionData()
		{
			IPAddress ip = NetworkAdapter.GetInterNetworkAddress();
			return string.Format("{0}:{1}", ip, _port);
		}

		public void SetFriendlyName(string friendlyName)
		{
			_provider.FriendlyName = friendlyName;
		}

		public void SetMaxImageDimension(int maxDimension)
		{
			_provider.MaxImageDimension = maxDimension;
		}

		public bool IsCertificateInstalled()
		{
			return _certificateLocator.IsFuseCertificateInstalled(CertificatePublicKey);
		}

		/// <summary>
		/// Starts listening on the provided port
		/// </summary>
		/// <param name="port">The listening port</param>
		public void Listen(int port)
		{
			_port = port;
			var serverUri = string.Format("https://{0}:{1}/solvofen", IPAddress.Any, _port);

			_selfHostConfiguration = new HttpSelfHostConfiguration(serverUri);

			// Lets controllers receive constructor dependencies from the container instead of
			// needing parameterless constructors.
			_selfHostConfiguration.Services.Replace(
				typeof(IHttpControllerActivator), 
				new CustomControllerActivator(_dependencyContainer));

			RegisterRouteForController<FileTransferController>("File Transfer API", "v1/files");
			RegisterRouteForController<InfoController>("Information API", "v1/info");
			RegisterRouteForController<HandshakeController>("Handshake API", "v1/handshake");
			RegisterRouteForController<VersionController>("Version API", "version");

			// Startup
			_selfHostConfiguration.MaxConcurrentRequests = 5;
			_selfHostConfiguration.MaxReceivedMessageSize = long.MaxValue; // Fixes an issue where 413 entity too large is generated on large uploads
			// Streams request bodies instead of buffering them, which pairs with the unlimited
			// message size for large video uploads.
			_selfHostConfiguration.TransferMode = TransferMode.Streamed;
			_selfHostServer = new HttpSelfHostServer(_selfHostConfiguration);

			// Due to dotnet issues, DnsPermission are not emitted; thus, catching AddressAccessDeniedException
			// DNS Permission Exception: https://msdn.microsoft.com/en-us/library/system.net.dnspermission.aspx
			try
			{
				// Blocks until the listener is open; failures arrive wrapped in an
				// AggregateException.
				_selfHostServer.OpenAsync().Wait();
			}
			catch (AggregateException e)
			{
				// These three startup failures are reported to ServerError subscribers instead of
				// being thrown; any other inner exception is rethrown to the caller.
				if (e.InnerException is AddressAccessDeniedException ||
					e.InnerException is AddressAlreadyInUseException ||
					e.InnerException is InvalidOperationException)
				{
					ServerException(e.InnerException);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// The route default names the controller without its suffix, so FileTransferController
		/// maps to "FileTransfer".
		/// </summary>
		private void RegisterRouteForController<T>(string routeName, string route) where T : ApiController
		{
			_selfHostConfiguration.Routes.MapHttpRoute(routeName, route, new { controller = typeof(T).Name.Replace("Controller", string.Empty) });
		}

		/// <summary>
		/// Stops listening and cleans up.
		/// </summary>
		public void Close()
		{
			// Listen must have run first, since the server object is only created there.
			_selfHostServer.CloseAsync().Wait();
		}

		/// <summary>
		/// Updates the progress of a given transfer, as identified by its id.
		/// </summary>
		/// <param name="outputPath">The object to update</param>
		/// <param name="progress">The progress to update</param>
		/// <param name="transferId"></param>
		public void SetProgress(string outputPath, float progress, string transferId)
		{
			EventHandler<TransferProgressEventArgs> handler = Progress;
			if (handler != null)
			{
				handler(this, new TransferProgressEventArgs(outputPath, progress, transferId));
			}
		}

		/// <summary>
		/// Indicates a transfer has ended. Lets observers know that the file is complete.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="transferId"></param>
		public void FileWrittenTo(string path, string transferId)
		{
			EventHandler<FileCompleteEventArgs> handler = FileComplete;
			if (handler != null)
			{
				handler(this, new FileCompleteEventArgs(path, transferId));
			}
		}

		/// <summary>
		/// Indicates a transfer was canceled. Lets observers know that the file will not be completed.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="transferId"></param>
		public void Canceled(string path, string transferId)
		{
			EventHandler<FileCanceledEventArgs> handler = FileCanceled;
			if (handler != null)
			{
				handler(this, new FileCanceledEventArgs(path, transferId));
			}
		}

		/// <summary>
		/// Lets observers know that a QR code has been scanned.
		/// </summary>
		public void UserScannedCode()
		{
			EventHandler handler = CodeScanned;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public void ServerException(Exception exception)
		{
			EventHandler<ServerErrorEventArgs> handler = ServerError;
			if (handler != null)
			{
				handler(this, new ServerErrorEventArgs(exception));
			}
		}

		public void TransferHasStarted(TransferStartedEventArgs eventArgs)
		{
			EventHandler<TransferStartedEventArgs> handler = TransferStarted;
			if (handler != null)
			{
				handler(this, eventArgs);
			}
		}

		public void TransferWasFaulted(TransferFaultedEventArgs eventArgs)
		{
			EventHandler<TransferFaultedEventArgs> handler = TransferFaulted;
			if (handler != null)
			{
				handler(this, eventArgs);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The flag makes repeated Dispose calls no-ops; the server is closed before being disposed
		/// so the listener stops first.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Dispose managed resources.
					if (_selfHostServer != null)
					{
						Close();
						_selfHostServer.Dispose();
						_selfHostServer = null;
					}

					if (_selfHostConfiguration != null)
					{
						_selfHostConfiguration.Dispose();
						_selfHostConfiguration = null;
					}
				}

				// Indicate that the instance has been disposed.
				_disposed = true;
			}
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// Supplies the identity and settings the server advertises; FriendlyName and MaxImageDimension
	/// stay settable so changes made after construction are seen by later requests.
	/// </summary>
	public class ServerInfoProvider : IServerInfoProvider
	{
		private const string _platform = "win";
		private readonly string _appId;
		private readonly IServiceIdProvider _serviceIdProvider;

		public string FriendlyName { get; set; }
		public int MaxImageDimension { get; set; }

		/// <summary>
		/// Uses the file-backed id provider; the other constructor accepts any provider.
		/// </summary>
		public ServerInfoProvider(string appId, string friendlyName, int maxImageDimension)
		{
			_appId = appId;
			FriendlyName = friendlyName;
			MaxImageDimension = maxImageDimension;
			_serviceIdProvider = new FileServiceIdProvider();
		}

		public ServerInfoProvider(string appId, string friendlyName, int maxImageDimension, IServiceIdProvider serviceIdProvider)
		{
			_appId = appId;
			FriendlyName = friendlyName;
			MaxImageDimension = maxImageDimension;
			_serviceIdProvider = serviceIdProvider;
		}

		public string GetHostName()
		{
			// Reverse-resolves the same address that GetConnectionData advertises.
			return System.Net.Dns.GetHostEntry(NetworkAdapter.GetInterNetworkAddress()).HostName;
		}

		public string GetServiceId()
		{
			return _serviceIdProvider.GetServiceId(_appId);
		}

		public string[] GetSupportedApplications()
		{
			// Returns a one-element array holding only this instance's application id.
			return new[] { _appId };
		}

		public string GetPlatform()
		{
			return _platform;
		}


		public string GetApplicationId()
		{
			return _appId;
		}
	}
}

namespace ObsaDex.MobileConnect.HttpServer
{
	/// <summary>
	/// Reports protocol version 1 as both current and minimum.
	/// </summary>
	public class VersionProvider : IVersionProvider
	{
		public int GetCurrent()
		{
			return 1;
		}

		public int GetMinimum()
		{
			return 1;
		}
	}
}
