/*
 * Runs the connect server for one session from the command line. It reads the port and a
 * certificate's public key, then starts the server. It saves the connection QR code as a PNG and
 * prints the text that image decodes to. It then logs every server event to the console until
 * Enter is pressed, and stops the server.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;
using ObsaDex.MobileConnect;
using ZXing;

namespace MobileConnectExample
{
	/// <summary>
	/// Serves a phone: shows the connection QR code (as a PNG and its text) and prints each event until Enter is pressed.
	/// Usage: MobileConnectExample.exe PORT CERTIFICATE.cer [QR.png]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// The port and the certificate path are both required; the PNG path falls back to
			// connect-qr.png in the working directory.
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Usage: MobileConnectExample.exe PORT CERTIFICATE.cer [QR.png]");
				// Exit code 2 marks wrong usage, so a script can tell it apart from a normal run,
				// which returns 0.
				return 2;
			}

			int port = int.Parse(args[0]);
			// The key is the Base64 of the certificate's raw public key bytes, the same form the
			// tests compare against the key carried at the end of the QR text.
			string publicKey = Convert.ToBase64String(new X509Certificate2(args[1]).PublicKey.EncodedKeyValue.RawData);
			string pngPath = args.Length > 2 ? args[2] : "connect-qr.png";

			// Disposing the connect object on leaving this block releases the server even if
			// something below throws.
			using (var connect = new SOLVOFENConnect(ApplicationIdentifier.Snagit, port, Environment.MachineName, publicKey))
			{
				connect.CodeScanned += (s, e) => Console.WriteLine("CodeScanned");
				connect.TransferStarted += (s, e) => Console.WriteLine("TransferStarted {0} {1}{2} in {3}", e.TransferId, e.FileName, e.FileExtension, e.FileDirectoryPath);
				connect.Progress += (s, e) => Console.WriteLine("Progress {0} {1:P0} {2}", e.TransferId, e.Progress, e.FilePath);
				connect.FileComplete += (s, e) => Console.WriteLine("FileComplete {0} {1}", e.TransferId, e.FilePath);
				connect.FileCanceled += (s, e) => Console.WriteLine("FileCanceled {0} {1}", e.TransferId, e.FilePath);
				connect.TransferFaulted += (s, e) => Console.WriteLine("TransferFaulted {0} {1}: {2}", e.TransferId, e.FilePath, e.Exception.Message);
				// A port already in use is reported through this event rather than thrown from
				// StartServer.
				connect.ServerError += (s, e) => Console.WriteLine("ServerError {0}", e.Exception.Message);

				Console.WriteLine("Certificate installed: {0}", connect.IsCertificateInstalled());
				// The server is started before the QR code is made and before Enter is awaited, so
				// the phone can call in as soon as the code is shown.
				connect.StartServer();

				using (var image = (Bitmap)connect.GetQrCodeForConnection(Color.Black))
				{
					image.Save(pngPath, ImageFormat.Png);
					Console.WriteLine("QR code written to {0}; it reads:", pngPath);
					// Decoding the image just written shows the exact text the phone will read;
					// PureBarcode tells ZXing the bitmap holds nothing but the code.
					Console.WriteLine(new BarcodeReader { Options = { PureBarcode = true } }.Decode(image).Text);
				}

				Console.WriteLine("Listening on port {0}. Press Enter to stop.", port);
				Console.ReadLine();
				// The process blocks on ReadLine until Enter is pressed, so the server keeps
				// serving until then.
				connect.StopServer();
			}

			return 0;
		}
	}
}
