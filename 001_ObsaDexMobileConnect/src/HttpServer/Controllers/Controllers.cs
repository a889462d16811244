/*
 * Web API controllers that answer the phone. The version endpoint needs no authorization, while
 * info, handshake and file transfer carry HttpAuthFilter. An upload in Post raises
 * TransferHasStarted, writes the body through a TransferStream to the directory and name that the
 * listener's handlers leave in the event args, and reports progress about once per mebibyte.
 * Delete cancels a running upload by its transfer id through the static _transfers map, which all
 * controller instances share. The listener then hears FileWrittenTo on success, TransferWasFaulted
 * on failure, or Canceled after a delete.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
	/// <summary>
	/// Tells the phone which versions of the protocol this server speaks.
	/// </summary>
	public class VersionController : ApiController
	{
		private readonly IVersionProvider _versionProvider;

		public VersionController(IVersionProvider versionProvider)
		{
			_versionProvider = versionProvider;
		}

		public HttpResponseMessage Get()
		{
			return Request.CreateResponse(HttpStatusCode.OK, new
			{
				current = _versionProvider.GetCurrent(),
				minimum = _versionProvider.GetMinimum()
			});
		}
	}

	/// <summary>
	/// Tells the phone which application it is connected to.
	/// </summary>
	[HttpAuthFilter]
	public class InfoController : ApiController
	{
		private readonly IServerInfoProvider _infoProvider;
		private readonly IServerEventListener _serverEventListener;

		public InfoController(IServerInfoProvider infoProvider, IServerEventListener serverEventListener)
		{
			_infoProvider = infoProvider;
			_serverEventListener = serverEventListener;
		}

		public HttpResponseMessage Get()
		{
			try
			{
				return Request.CreateResponse(HttpStatusCode.OK, new
				{
					applicationId = _infoProvider.GetApplicationId(),
					serviceId = _infoProvider.GetServiceId(),
					hostName = _infoProvider.GetHostName(),
					friendlyName = _infoProvider.FriendlyName,
					platform = _infoProvider.GetPlatform(),
					supportedApplications = _infoProvider.GetSupportedApplications(),
					maxImageDimension = _infoProvider.MaxImageDimension
				});
			}
			catch (Exception e)
			{
				// Any failure while building the info is passed to the listener and answered with
				// a bare 500, not left to escape the controller.
				_serverEventListener.ServerException(e);
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
		}
	}

	/// <summary>
	/// Called by the phone once it has scanned the QR code.
	/// </summary>
	[HttpAuthFilter]
	public class HandshakeController : ApiController
	{
		private readonly IServerEventListener _serverEventListener;

		public HandshakeController(IServerEventListener serverEventListener)
		{
			_serverEventListener = serverEventListener;
		}

		public HttpResponseMessage Post()
		{
			try
			{
				// The listener call is the whole handshake; the tests see it as the CodeScanned
				// event.
				_serverEventListener.UserScannedCode();
				return Request.CreateResponse(HttpStatusCode.OK);
			}
			catch (Exception e)
			{
				_serverEventListener.ServerException(e);
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
		}
	}

	/// <summary>
	/// Receives the files that the phone sends, and cancels a transfer under way.
	/// </summary>
	[HttpAuthFilter]
	public class FileTransferController : ApiController
	{
		/// <summary>
		/// 1024 * 1024 = 1,048,576 bytes between progress reports.
		/// </summary>
		private const long _progressInterval = 1024 * 1024;
		private static readonly string _receivedFilesDirectory = Path.Combine(Path.GetTempPath(), "SOLVOFENConnect");
		/// <summary>
		/// The map is static because each request gets its own controller instance, and Delete must
		/// find the stream that a separate Post call is writing.
		/// </summary>
		private static readonly ConcurrentDictionary<string, TransferStream> _transfers = new ConcurrentDictionary<string, TransferStream>();

		private readonly IFileTransferListener _transferListener;
		private readonly IFileAllowList _fileAllowList;
		private readonly IStreamCopier _streamCopier;
		private readonly IFileSystem _fileSystem;
		private readonly ITaskFactory _taskFactory;

		public FileTransferController(IFileTransferListener transferListener, IFileAllowList fileAllowList,
			IStreamCopier streamCopier, IFileSystem fileSystem, ITaskFactory taskFactory)
		{
			_transferListener = transferListener;
			_fileAllowList = fileAllowList;
			_streamCopier = streamCopier;
			_fileSystem = fileSystem;
			_taskFactory = taskFactory;
		}

		public async Task<HttpResponseMessage> Post()
		{
			string fileName = GetHeader("X-File-Name");
			string transferId = GetHeader("X-Transfer-Id");
			// A refused name is answered with 400 before any listener call or file work, so a
			// refused upload raises no events at all.
			if (!_fileAllowList.IsValid(fileName))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest);
			}

			string filePath = null;
			TransferStream stream = null;
			try
			{
				var eventArgs = new TransferStartedEventArgs(transferId, _receivedFilesDirectory,
					Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName));
				// Handlers may change the directory and name in eventArgs, and the path below is
				// built from those values after the call. The tests use this to redirect uploads
				// into their own directory with a "received-" prefix.
				_transferListener.TransferHasStarted(eventArgs);

				if (!_fileSystem.DirectoryExists(eventArgs.FileDirectoryPath))
				{
					_fileSystem.CreateDirectory(eventArgs.FileDirectoryPath);
				}

				// For example, photo.jpg in a test directory D, renamed by a handler to
				// received-photo, gives D/received-photo.jpg.
				filePath = Path.Combine(eventArgs.FileDirectoryPath, eventArgs.FileName + eventArgs.FileExtension);
				// ContentLength may be null when the phone does not announce a length;
				// TransferStream then sends no progress.
				using (stream = new TransferStream(filePath, transferId, Request.Content.Headers.ContentLength, _transferListener))
				{
					// The indexer replaces any earlier stream registered under the same id, so
					// Delete reaches the most recent upload with that id.
					_transfers[transferId] = stream;
					await _streamCopier.CopyHttpContentToStreamAsync(Request.Content, stream);
				}
			}
			catch (Exception e) when (stream == null || !stream.IsCanceled)
			{
				// The file is deleted only when this request opened it; if the failure came before
				// the stream existed, no file belongs to this transfer.
				if (stream != null && _fileSystem.FileExists(filePath))
				{
					_fileSystem.DeleteFile(filePath);
				}

				_transferListener.TransferWasFaulted(new TransferFaultedEventArgs(e, transferId, filePath));
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
			catch (Exception)
			{
				// Canceled: the cancel request has deleted the file and told the listener.
			}
			finally
			{
				if (stream != null)
				{
					((ICollection<KeyValuePair<string, TransferStream>>)_transfers).Remove(new KeyValuePair<string, TransferStream>(transferId, stream));
				}
			}

			if (!stream.IsCanceled)
			{
				// The completion call runs on another task, so the 200 response does not wait for
				// the listener.
				_taskFactory.StartNew(() => _transferListener.FileWrittenTo(filePath, transferId));
			}

			return Request.CreateResponse(HttpStatusCode.OK);
		}

		public HttpResponseMessage Delete()
		{
			string transferId = GetHeader("X-Transfer-Id");
			TransferStream stream;
			// A missing header and an unknown or already finished transfer both get 404.
			if (transferId == null || !_transfers.TryRemove(transferId, out stream))
			{
				return Request.CreateResponse(HttpStatusCode.NotFound);
			}

			// Cancel disposes the stream first, which closes the handle before the file is
			// deleted.
			stream.Cancel();
			_fileSystem.DeleteFile(stream.Name);
			_transferListener.Canceled(stream.Name, transferId);
			return Request.CreateResponse(HttpStatusCode.OK);
		}

		private string GetHeader(string name)
		{
			IEnumerable<string> values;
			// Gives the first value of the header, or null when the header is absent.
			return Request.Headers.TryGetValues(name, out values) ? values.FirstOrDefault() : null;
		}

		/// <summary>
		/// The file a transfer is written to: reports the progress about every MB, and stops writing once canceled.
		/// </summary>
		private sealed class TransferStream : FileStream
		{
			private readonly string _transferId;
			private readonly long? _contentLength;
			private readonly IFileTransferListener _transferListener;
			private long _written;
			/// <summary>
			/// Starts one interval in, so the first report comes once 1 MiB has been written.
			/// </summary>
			private long _nextProgress = _progressInterval;

			public bool IsCanceled { get; private set; }

			public TransferStream(string path, string transferId, long? contentLength, IFileTransferListener transferListener)
				: base(path, FileMode.Create, FileAccess.Write)
			{
				_transferId = transferId;
				_contentLength = contentLength;
				_transferListener = transferListener;
			}

			/// <summary>
			/// The lock keeps Cancel from disposing the file in the middle of a write. A write that
			/// comes after Cancel throws, which ends the copy in Post.
			/// </summary>
			public override void Write(byte[] array, int offset, int count)
			{
				lock (this)
				{
					if (IsCanceled)
					{
						throw new OperationCanceledException("The transfer was canceled.");
					}

					base.Write(array, offset, count);
				}

				_written += count;
				// A null or zero content length makes the lifted comparison false, so an empty
				// upload reports no progress. One crossing raises one report, even if a single
				// large write passes two thresholds.
				if (_written >= _nextProgress && _contentLength > 0)
				{
					_nextProgress += _progressInterval;
					// Gives a fraction of the announced length; 1,572,864 written of 4,194,304
					// announced gives 0.375.
					_transferListener.SetProgress(Name, (float)_written / _contentLength.Value, _transferId);
				}
			}

			/// <summary>
			/// Async writes from the copier are routed through Write so that each chunk passes the
			/// cancel check and the progress count.
			/// </summary>
			public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
			{
				Write(buffer, offset, count);
				return Task.FromResult(0);
			}

			public void Cancel()
			{
				lock (this)
				{
					IsCanceled = true;
					Dispose();
				}
			}
		}
	}
}
