/*
 * Contracts between the HTTP server and the code that hosts it. IConnectServer is the outward
 * face, with events for scans, progress, completion, cancel, faults and errors. The listener
 * interfaces are what the controllers call as requests arrive, and the provider interfaces supply
 * the data the version and info endpoints return. ICustomDependencyResolver is the
 * register-then-resolve store from which the controller activator draws these.
 */
using System;

namespace ObsaDex.MobileConnect.HttpServer
{
	public interface IConnectServer : IDisposable
	{
		event EventHandler<FileCompleteEventArgs> FileComplete;
		event EventHandler<TransferProgressEventArgs> Progress;
		event EventHandler<FileCanceledEventArgs> FileCanceled;
		event EventHandler CodeScanned;
		event EventHandler<ServerErrorEventArgs> ServerError;
		event EventHandler<TransferStartedEventArgs> TransferStarted;
		event EventHandler<TransferFaultedEventArgs> TransferFaulted;

		string CertificatePublicKey { get; }

		string GetConnectionData();
		void SetFriendlyName(string friendlyName);
		void SetMaxImageDimension(int maxDimension);
		bool IsCertificateInstalled();
		void Listen(int port);
		void Close();
	}

	public interface ICallSignature
	{
		bool IsValid(string signature, string requestTimestamp);
	}

	public interface ICustomDependencyResolver
	{
		/// <summary>
		/// An instance has to be registered before anything resolves its type, or controller
		/// creation for that type cannot get it.
		/// </summary>
		void RegisterInstance<T>(T instance);
		T Resolve<T>();
	}

	public interface IFileAllowList
	{
		bool IsValid(string fileName);
	}

	public interface IServiceIdProvider
	{
		string GetServiceId(string applicationId);
	}

	/// <summary>
	/// Follows the file transfers that the phone makes.
	/// </summary>
	public interface IFileTransferListener
	{
		/// <summary>
		/// Called before the target file is opened; changes made to the args' directory and name
		/// decide where the upload is written.
		/// </summary>
		void TransferHasStarted(TransferStartedEventArgs eventArgs);
		/// <summary>
		/// progress is the fraction of the announced content length written so far, reported about
		/// once per mebibyte.
		/// </summary>
		void SetProgress(string outputPath, float progress, string transferId);
		/// <summary>
		/// Called from a separately started task after the file is fully written and closed.
		/// </summary>
		void FileWrittenTo(string path, string transferId);
		/// <summary>
		/// Called from the delete request after the partial file is deleted; path is the full path
		/// of that file.
		/// </summary>
		void Canceled(string path, string transferId);
		/// <summary>
		/// Called after the partial file, if one was opened, has been deleted.
		/// </summary>
		void TransferWasFaulted(TransferFaultedEventArgs eventArgs);
	}

	/// <summary>
	/// Follows the connection events and errors of the server.
	/// </summary>
	public interface IServerEventListener
	{
		void UserScannedCode();
		/// <summary>
		/// Receives failures that the info and handshake controllers catch before they answer with
		/// 500.
		/// </summary>
		void ServerException(Exception exception);
	}

	public interface IServerInfoProvider
	{
		/// <summary>
		/// Settable, so a name or size changed after the server starts shows up in the next info
		/// reply.
		/// </summary>
		string FriendlyName { get; set; }
		int MaxImageDimension { get; set; }

		string GetApplicationId();
		string GetServiceId();
		string GetHostName();
		string GetPlatform();
		string[] GetSupportedApplications();
	}

	public interface IVersionProvider
	{
		int GetCurrent();
		int GetMinimum();
	}
}
