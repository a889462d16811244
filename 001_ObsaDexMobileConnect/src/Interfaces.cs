/*
 * Services the connect library needs from its host: finding the certificate, making QR images,
 * ids, file access, copying request bodies, and starting background work. FileTransferController
 * uses IFileSystem, IStreamCopier and ITaskFactory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ObsaDex.MobileConnect
{
	public interface ICertificateLocator
	{
		bool IsFuseCertificateInstalled(string publicKey);
	}

	public interface IQRCodeProvider
	{
		Image GetQRImage(Color expectedColor);
	}

	public interface IQRCodeCreator
	{
		Image GetQRImage(string dataToEncode, Color expectedColor);
	}

	public interface IIdentifierProvider
	{
		string GetId();
	}

	public interface IIdentifierRepository
	{
		bool Verify(string id);
		void Add(string id);
		void ClearAll();
	}

	public interface IFileSystem
	{
		bool DirectoryExists(string directory);
		void CreateDirectory(string directory);
		void AppendAllText(string fullPath, string text);
		long GetFileLength(string fullPath);
		void DeleteFile(string fullPath);
		bool FileExists(string fullPath);
	}

	public interface IStreamCopier
	{
		/// <summary>
		/// Copies the whole request body into the stream, writing through the stream's async write
		/// path.
		/// </summary>
		Task CopyHttpContentToStreamAsync(HttpContent content, Stream stream);
	}

	public interface ITaskFactory
	{
		/// <summary>
		/// Returns no Task, so the caller starts the work and cannot await it or see its failures.
		/// </summary>
		void StartNew(Action action);
	}
}
