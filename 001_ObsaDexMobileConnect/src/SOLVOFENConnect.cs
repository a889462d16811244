using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Filters;
using System.Web.Http.SelfHost;
using System.ServiceModel;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ObsaDex.MobileConnect
{
	/// <summary>
	/// This static class is used to hold a collection of valid identifiers
	/// for SOLVOFEN applications. 
	/// </summary>
	public static class ApplicationIdentifier
	{
		/// <summary>
		/// The camtasia application identifier.
		/// </summary>
		public static readonly string Camtasia = "camtasia";

		/// <summary>
		/// The snagit application identifier.
		/// </summary>
		public static readonly string Snagit = "snagit";
	}

	public class CertificateLocator : ICertificateLocator
	{
		private const string certificateSubjectName = "certificate-host.example";

		public bool IsFuseCertificateInstalled(string publicKey)
		{
			using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
			{
				store.Open(OpenFlags.ReadOnly);
				return store.Certificates.Find(X509FindType.FindBySubjectName, certificateSubjectName, false)
					.Cast<X509Certificate2>()
					.Any(c => Convert.ToBase64String(c.PublicKey.EncodedKeyValue.RawData) == publicKey);
			}
		}
	}

	public class ConnectionQRCodeProvider : IQRCodeProvider
	{
		private const int _qrCodeVersion = 2;
		private readonly IQRCodeCreator _qrCodeCreator;
		private readonly HttpServer.IConnectServer _connectServer;
		private readonly IIdentifierProvider _idProvider;
		private readonly IIdentifierRepository _idRepository;

		public ConnectionQRCodeProvider(HttpServer.IConnectServer connectServer)
		{
			_connectServer = connectServer;
			_qrCodeCreator = new QRCodeCreator();
			_idProvider = new IdentifierProvider();
			_idRepository = new IdentifierRepository();
		}


		public ConnectionQRCodeProvider(HttpServer.IConnectServer connectServer,
			IIdentifierProvider idProvider,
			IQRCodeCreator qrCodeCreator,
			IIdentifierRepository idRepository)
		{
			_connectServer = connectServer;
			_qrCodeCreator = qrCodeCreator;
			_idProvider = idProvider;
			_idRepository = idRepository;
		}

		public Image GetQRImage(Color expectedColor)
		{
			return _qrCodeCreator.GetQRImage(GetDataForQRCode(), expectedColor);
		}

		private string GetDataForQRCode()
		{
			string id = _idProvider.GetId();
			_idRepository.Add(id);

			// Format: [VERSION]:[CONNECTION DATA (IP, PORT)]:[IDENTIFIER]:[PUBLICKEY]
			string connectionData = _connectServer.GetConnectionData();
			string publicKey = _connectServer.CertificatePublicKey;
			return string.Format("{0}:{1}:{2}:{3}", _qrCodeVersion, connectionData, id, publicKey);
		}
	}

	public class FileCanceledEventArgs : EventArgs
	{
		private readonly string _filePath;
		private readonly string _transferId;

		public string FilePath { get { return _filePath; } }
		public string TransferId { get { return _transferId; } }

		public FileCanceledEventArgs(string filePath, string transferId)
		{
			_filePath = filePath;
			_transferId = transferId;
		}
	}

	public class FileCompleteEventArgs : EventArgs
	{
		private readonly string _filePath;
		private readonly string _transferId;

		public string FilePath { get { return _filePath; } }
		public string TransferId { get { return _transferId; } }

		public FileCompleteEventArgs(string filePath, string transferId)
		{
			_filePath = filePath;
			_transferId = transferId;
		}
	}

	public class FileSystem : IFileSystem
	{
		public bool DirectoryExists(string directory)
		{
			return Directory.Exists(directory);
		}

		public void CreateDirectory(string directory)
		{
			Directory.CreateDirectory(directory);
		}

		public void AppendAllText(string fullPath, string text)
		{
			File.AppendAllText(fullPath, text);
		}

		public long GetFileLength(string fullPath)
		{
			return new FileInfo(fullPath).Length;
		}

		public void DeleteFile(string fullPath)
		{
			File.Delete(fullPath);
		}

		public bool FileExists(string fullPath)
		{
			return File.Exists(fullPath);
		}
	}

	public class IdentifierProvider : IIdentifierProvider
	{
		public string GetId()
		{
			return Guid.NewGuid().ToString();
		}
	}

	public class IdentifierRepository : IIdentifierRepository
	{
		public bool Verify(string id)
		{
			var filePath = GetDataStorePath();
			if (!File.Exists(filePath))
			{
				return false;
			}

			return Array.Exists(File.ReadAllLines(filePath), item => item == id);
		}

		public void Add(string id)
		{
			string filePath = GetDataStorePath();
			if (!File.Exists(filePath))
			{
				using (var s = File.CreateText(filePath))
				{
					s.WriteLine(id);
				}
			}
			else
			{
				using (StreamWriter s = File.AppendText(filePath))
				{
					s.WriteLine(id);
				}
			}
		}

		public void ClearAll()
		{
			File.Delete(GetDataStorePath());
		}

		private static string GetDataStorePath()
		{
			string baseLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string programLocation = Path.Combine(baseLocation, "ObsaDex\\SOLVOFENConnect");
			if (!Directory.Exists(programLocation))
			{
				Directory.CreateDirectory(programLocation);
			}

			return Path.Combine(programLocation, "QRCodeIdentifiers.txt");
		}
	}

	public static class NetworkAdapter
	{
		public static IPAddress GetInterNetworkAddress()
		{
			var usedAddress = IPAddress.Loopback;
			IPAddress ethernetAddress = null;
			IPAddress wirelessAddress = null;

			foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				IPInterfaceProperties networkConfig = networkInterface.GetIPProperties();

				// To be used, the address needs:
				// 1. A gateway address (which shows up for local connections and active VPN connections, but
				// not for a disabled VPN client or a virtual machine)
				// 2. An operational state of up (Which removes a disabled VPN client option)
				if (networkConfig.GatewayAddresses.Count == 0 || networkConfig.GatewayAddresses.First().Address.Equals(IPAddress.Any) ||
					networkInterface.OperationalStatus != OperationalStatus.Up)
				{
					continue;
				}

				// If it satisfies those requirements, we CAN use it.
				foreach (UnicastIPAddressInformation address in networkConfig.UnicastAddresses)
				{
					if (address.Address.AddressFamily != AddressFamily.InterNetwork)
					{
						continue;
					}

					usedAddress = address.Address;  // We CAN use it.

					// A wireless address is preferred above all others.
					if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
					{
						wirelessAddress = usedAddress;
					}

					// Without a wireless address, an ethernet address is preferred.
					if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
					{
						ethernetAddress = usedAddress;
					}
				}
			}

			if (wirelessAddress != null)
			{
				return wirelessAddress;
			}
			if (ethernetAddress != null)
			{
				return ethernetAddress;
			}
			return usedAddress;
		}
	}

	public class QRCodeCreator : IQRCodeCreator
	{
		public Image GetQRImage(string dataToEncode, Color expectedColor)
		{
			var writer = new BarcodeWriter
			{
				Format = BarcodeFormat.QR_CODE,
				Options = new EncodingOptions
				{
					Width = 308,
					Height = 308
				},
				Renderer = new BitmapRenderer
				{
					Foreground = expectedColor

				}
			};

			return writer.Write(dataToEncode);
		}
	}

	public class ServerErrorEventArgs : EventArgs
	{
		private readonly Exception _exception;

		public Exception Exception { get { return _exception; } }

		public ServerErrorEventArgs(Exception exception)
		{
			_exception = exception;
		}
	}

	public class StreamCopier : IStreamCopier
	{
		public async Task CopyHttpContentToStreamAsync(HttpContent content, Stream stream)
		{
			await content.CopyToAsync(stream);
		}
	}

	public class TaskFactory : ITaskFactory
	{
		public void StartNew(Action action)
		{
			Task.Factory.StartNew(action);
		}
	}

	public class TransferFaultedEventArgs : EventArgs
	{
		private readonly Exception _exception;
		private readonly string _transferId;
		private readonly string _filePath;

		public Exception Exception
		{
			get { return _exception; }
		}

		public string TransferId
		{
			get { return _transferId; }
		}

		public string FilePath
		{
			get { return _filePath; }
		}

		public TransferFaultedEventArgs(Exception exception, string transferId, string filePath)
		{
			_exception = exception;
			_transferId = transferId;
			_filePath = filePath;
		}
	}

	public class TransferProgressEventArgs : EventArgs
	{
		private readonly string _filePath;
		private readonly string _transferId;
		private readonly float _progress;

		public string FilePath { get { return _filePath; } }
		public float Progress { get { return _progress; } }
		public string TransferId { get { return _transferId; } }

		public TransferProgressEventArgs(string filePath, float progress, string transferId)
		{
			_filePath = filePath;
			_progress = progress;
			_transferId = transferId;
		}
	}


	public class TransferStartedEventArgs : EventArgs
	{
		private readonly string _transferId;
		public string TransferId { get { return _transferId; } }
		public string FileDirectoryPath { get; set; }
		public string FileName { get; set; }
		public string FileExtension { get; set; }

		public TransferStartedEventArgs(string transferId, string fileDirectoryPath, string fileName, string fileExtension)
		{
			_transferId = transferId;
			FileDirectoryPath = fileDirectoryPath;
			FileName = fileName;
			FileExtension = fileExtension;
		}
	}

	/// <summary>
	/// This is the main class through which you will start connections and interact with the library.
	/// Instantiate this class to initiate a connection between an arbitrary SOLVOFEN app and a phone.
	/// You simply need to call GetQrCodeForConnection and scan the result with the SOLVOFENConnect phone app 
	/// to allow that phone to send files to this SOLVOFEN app.
	/// </summary>
	/// <remarks>
	/// This library is Intended to be a client that requests a connection with, and transfer data to or from a SOLVOFEN application.
	/// A QR code that is produced by the main method will allow connections by the client.  When the user scans the code, 
	/// images can be transfered to the client application.
	/// </remarks>
	public class SOLVOFENConnect : IDisposable
	{
		private readonly IQRCodeProvider _qrCodeProvider;
		private readonly HttpServer.IConnectServer _connectServer;
		private readonly int _portToListenOn;

		/// <summary>
		/// Raised when the client has successfully downloaded a file from the remote device, and it is ready.
		/// </summary>
		public event EventHandler<FileCompleteEventArgs> FileComplete;

		/// <summary>
		/// Updated with the progress of an in-progress file transfer. May not be raised if transfer is complete before 
		/// the first ~1MB is completed.
		/// </summary>
		public event EventHandler<TransferProgressEventArgs> Progress;

		/// <summary>
		/// Raised when the transfer has been canceled on the other end.
		/// </summary>
		public event EventHandler<FileCanceledEventArgs> FileCanceled;

		/// <summary>
		/// Raised when the user has scanned the QR code with their device and is about to initiate transfer.
		/// </summary>
		public event EventHandler CodeScanned;

		/// <summary>
		/// Raised when an exception has occurred in the processing of a network or file event.
		/// </summary>
		public event EventHandler<ServerErrorEventArgs> ServerError;

		/// <summary>
		/// Raised when a transfer begins from the remote client.
		/// </summary>
		public event EventHandler<TransferStartedEventArgs> TransferStarted;

		/// <summary>
		/// Raised when a transfer has faulted for some reason.
		/// </summary>
		public event EventHandler<TransferFaultedEventArgs> TransferFaulted;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="applicationId"></param>
		/// <param name="portToListenOn">Port that the connection will attempt to listen for new data on.</param>
		/// <param name="friendlyName">The name displayed on the phone to identify the connection to the user.</param>
		/// <param name="certificatePublicKey">The public key of the fuse certificate to use for secure communication</param>
		/// <param name="maxImageDimension">The maximum dimension (pixels) of images sent from the phone to this desktop app. (0 = no maximum dimension)</param>
		public SOLVOFENConnect(string applicationId, int portToListenOn, string friendlyName, string certificatePublicKey, int maxImageDimension = 0)
		{
			_portToListenOn = portToListenOn;
			_connectServer = new HttpServer.HttpConnectServer(applicationId, friendlyName, certificatePublicKey, maxImageDimension);
			_qrCodeProvider = new ConnectionQRCodeProvider(_connectServer);
			RegisterEvents();
		}
							
		/// <summary>
		/// Constructor for unit tests
		/// </summary>
		/// <param name="connectServer"></param>
		/// <param name="port"></param>
		/// <param name="qrCodeProvider"></param>
		public SOLVOFENConnect(HttpServer.IConnectServer connectServer, int port, IQRCodeProvider qrCodeProvider = null)
		{
			_portToListenOn = port;
			_qrCodeProvider = qrCodeProvider;
			_connectServer = connectServer;
			RegisterEvents();
		}

		private void RegisterEvents()
		{
			_connectServer.FileComplete += ConnectServerOnFileComplete;
			_connectServer.Progress += ConnectServerOnProgress;
			_connectServer.FileCanceled += ConnectServerOnFileCanceled;
			_connectServer.CodeScanned += ConnectedServerOnCodeScanned;
			_connectServer.ServerError += ConnectServerOnServerError;
			_connectServer.TransferStarted += ConnectedServerOnTransferStarted;
			_connectServer.TransferFaulted += ConnectServerOnTransferFaulted;
		}

		/// <summary>
		/// Generate a QR code to allow an iPhone to connect to this installation of the client.
		/// </summary>
		/// <param name="qrColor"></param>
		/// <returns>A bitmap with the QR code for connection, which should then be shown to the user.</returns>
		public Image GetQrCodeForConnection(Color qrColor)
		{
			return _qrCodeProvider.GetQRImage(qrColor);
		}

		/// <summary>
		/// Start the WinPhoneToPC client listener on the port specified in the constructor.
		/// </summary>
		public void StartServer()
		{
			_connectServer.Listen(_portToListenOn);
		}

		/// <summary>
		/// Stop the WinPhoneToPC client listener
		/// </summary>
		public void StopServer()
		{
			_connectServer.Close();
		}

		/// <summary>
		/// Sets the friendly name that is sent in the connection information.  
		/// This helps the user identify the connection on the other device.
		/// </summary>
		/// <param name="expectedFriendlyName"></param>
		public void SetFriendlyName(string expectedFriendlyName)
		{
			_connectServer.SetFriendlyName(expectedFriendlyName);
		}

		/// <summary>
		/// Sets the max dimension (in pixels) of images transferred over the wire. Import dimension is 
		/// taken into account on the other side so images are not larger than necessary.
		/// </summary>
		/// <param name="maxDimension"></param>
		public void SetMaxImageDimension(int maxDimension)
		{
			_connectServer.SetMaxImageDimension(maxDimension);
		}

		/// <summary>
		/// Indicates whether the necessary certificate is installed for secure communication (this is required)
		/// </summary>
		/// <returns></returns>
		public bool IsCertificateInstalled()
		{
			return _connectServer.IsCertificateInstalled();
		}

		protected virtual void ConnectServerOnFileComplete(object sender, FileCompleteEventArgs e)
		{
			EventHandler<FileCompleteEventArgs> handler = FileComplete;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectServerOnProgress(object sender, TransferProgressEventArgs e)
		{
			EventHandler<TransferProgressEventArgs> handler = Progress;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectServerOnFileCanceled(object sender, FileCanceledEventArgs e)
		{
			EventHandler<FileCanceledEventArgs> handler = FileCanceled;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectedServerOnCodeScanned(object sender, EventArgs e)
		{
			EventHandler handler = CodeScanned;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectServerOnServerError(object sender, ServerErrorEventArgs e)
		{
			EventHandler<ServerErrorEventArgs> handler = ServerError;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectedServerOnTransferStarted(object sender, TransferStartedEventArgs e)
		{
			EventHandler<TransferStartedEventArgs> handler = TransferStarted;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected virtual void ConnectServerOnTransferFaulted(object sender, TransferFaultedEventArgs e)
		{
			EventHandler<TransferFaultedEventArgs> handler = TransferFaulted;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_connectServer != null)
				{
					_connectServer.Dispose();
				}
			}
		}
	}
}
