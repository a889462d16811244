/*
 * Uploads one local file to a OneDrive folder through a Microsoft Graph upload session and turns
 * the outcome into the host's result info. It opens a session, sends the file in 10 MiB chunks and
 * reports a percentage after each chunk. After the last chunk it requests a view sharing link,
 * whose URL becomes the clipboard data and output location. An empty response or cancellation ends
 * the loop, after which any open session is deleted and Cancelled or Failed is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonManagedRes;
using Newtonsoft.Json.Linq;
using OneDrive.Authentication;
using OneDrive.Utilities;
using PluginCommon.Utils;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace OneDrive
{
    /// <summary>
    /// A new instance is created for each output; its only state is the shared authentication
    /// manager.
    /// </summary>
    internal sealed class Uploader
    {
        #region Constructor

        public Uploader(AuthenticationManager authManager)
        {
            _authManager = authManager;
        }

        #endregion

        #region Public Methods

        public async Task<OutputResultInfo> UploadAsync(string filePath, string uploadFileName, string uploadFolderId, IOutputListener listener, CancellationToken cancelToken)
        {
            var requestHelper = _authManager.GetAuthenticatedRequestHelper();
            var uploadUrl = string.Empty;
            var endpoint = Endpoints.CreateUploadSessionEndpoint(uploadFolderId, uploadFileName);
            var result = await requestHelper.SendPostRequestAsync(endpoint, null);
            // An empty session response skips the whole upload and leads straight to the Failed or
            // Cancelled result.
            if (!string.IsNullOrEmpty(result))
            {
                var json = JObject.Parse(result);
                uploadUrl = json["uploadUrl"].Value<string>();
                // Reads the file a chunk at a time, as PrepareOutputAsync lets files of up to 10 GiB through.
                var numBytes = new FileInfo(filePath).Length;
                var totalReadBytes = 0L;

                using (var stream = File.OpenRead(filePath))
                {
                    // For example, a 25 MiB file gives Ceiling(2.5) = 3 chunks of 10, 10 and 5
                    // MiB; a zero-byte file gives 0 chunks, so nothing is sent and the session is
                    // deleted as a failure.
                    int numChunks = (int)Math.Ceiling(stream.Length / (double)ChunkSize);
                    for (var i = 0; i < numChunks; i++)
                    {
                        // Checked only between chunks, so a chunk already being sent finishes
                        // before cancellation takes effect.
                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Full ChunkSize except for the last chunk, which takes whatever remains.
                        var numBytesToRead = (int)Math.Min(ChunkSize, stream.Length - stream.Position);
                        var buffer = new byte[numBytesToRead];
                        var bytesRead = stream.Read(buffer, 0, numBytesToRead);

                        // The range end is inclusive: the first 10 MiB chunk spans bytes 0 to
                        // 10485759 of the total length.
                        result = await requestHelper.SendPutRequestAsync(uploadUrl, buffer, totalReadBytes, totalReadBytes + bytesRead - 1, numBytes);
                        if (string.IsNullOrEmpty(result))
                        {
                            break;
                        }

                        totalReadBytes += bytesRead;
                        // For a 25 MiB file, the first chunk reports 10/25 × 100 = 40 and the last
                        // reports 100.
                        listener.ReportOutputProgress((int)((double)totalReadBytes / numBytes * 100), 0);

                        // This branch holds the only success return; it runs once the bytes sent
                        // equal the file length.
                        if (totalReadBytes == numBytes) //The last chunk uploaded successfully
                        {
                            json = JObject.Parse(result);
                            var url = json["webUrl"].Value<string>();
                            var id = json["id"].Value<string>();
                            // Personal accounts get a link anyone can open, while other accounts
                            // get one limited to the organization.
                            var privacy = _authManager.IsOneDrivePersonalAccount ? "anonymous" : "organization";

                            var content = new StringContent("{ \"type\": \"view\", \"scope\": \"" + privacy + "\" }", Encoding.UTF8, "application/json");
                            var linkResult = await requestHelper.SendPostRequestAsync(Endpoints.GetCreateLinkEndpoint(id), content);
                            // If the link request returns nothing or its JSON lacks the expected
                            // fields, url keeps the item's own webUrl taken from the last chunk's
                            // response.
                            if (!string.IsNullOrWhiteSpace(linkResult))
                            {
                                try
                                {
                                    json = JObject.Parse(linkResult);
                                    url = json["link"]["webUrl"].ToString();
                                }
                                catch (Exception)
                                {
                                    // SharePoint file save is done.  Don't want failed share to deprive user of upload link.
                                }
                            }

                            return new OutputResultInfo
                            {
                                Result = OutputResult.Succeeded,
                                ClipboardData = url,
                                Message = PluginResources.UploadSuccessful,
                                OutputLocations = new List<string> { url },
                                OpenOutputDestinationAction = () =>
                                {
                                    // UseShellExecute must be true so the URL opens in the default
                                    // browser instead of being started as an executable.
                                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
                                }
                            };
                        }
                    }
                }
            }

            // Reached only after failure or cancellation; deleting the session URL ends the
            // unfinished upload session on the server.
            if (!string.IsNullOrEmpty(uploadUrl))
            {
                await requestHelper.SendDeleteRequestAsync(uploadUrl);
            }

            // Cancellation is reported in preference to failure, even when a failed request also
            // ended the loop.
            if (cancelToken.IsCancellationRequested)
            {
                return new OutputResultInfo { Result = OutputResult.Cancelled };
            }
            else
            {
                return new OutputResultInfo { Result = OutputResult.Failed, Message = PluginResources.OneDrive_ErrorOneDriveCommunication };
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// 10 MiB (10 × 1024 × 1024 bytes), which is 32 × 320 KiB; Graph expects chunk sizes that
        /// are multiples of 320 KiB.
        /// </summary>
        private const long ChunkSize = 10485760;

        private readonly AuthenticationManager _authManager;

        #endregion
    }
}
