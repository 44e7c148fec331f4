/*
 * Drives received PDF documents through the upload queue into a local document service on a free
 * loopback port. It checks the outcome in the database row and in the service's storage folder.
 * Each test calls Start, raises a received document, waits for its row, then enqueues and runs the
 * queue. The row's UploadState and the stored file show the result. The cases cover a plain
 * automatic upload, asking the user for a missing dealer code, waiting for login after a
 * logged-out attempt, a rejected document and routing through an HTTP proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DocumentService;
using EvlelixOpenIdConnect;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.SingleSignOn;
using PdfCenter.Tests.Documents;
using Xunit;

namespace PdfCenter.Tests.Upload
{
    // The upload chain as the program joins it: received-document event -> ApplicationService row -> UploadQueueServiceProvider
    // -> GarritecDocumentUploadService -> document service stand-in on 127.0.0.1, signed in through the sign-in stand-in.
    [Collection(nameof(DocumentsStart))]
    public class UploadTests : IDisposable
    {
        private const string Vin = "WDB2030461A123456";
        private DocumentServiceHost _service;
        /// <summary>
        /// The token string given to the sign-in service is the same one the document service host
        /// is built with in Start.
        /// </summary>
        private readonly OpenIdConnectServiceFactory _signIn = new(new OpenIdConnectService("upload-token", true, "R0000;;"));
        private DocumentsStart _start;
        /// <summary>
        /// Passed to DocumentsStart as the file repository; Receive raises its FileCopiedEvent.
        /// </summary>
        private readonly ReceivedDocuments _received = new();

        private void Start()
        {
            // Binding port 0 lets the system pick a free port. The listener is stopped at once and
            // only its number is kept for the document service URL.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var host = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
            port.Stop();
            // Auto-upload of received documents is switched on. The callback builds the document
            // service host, which stores files under the service folder.
            _start = new DocumentsStart(settings => settings.IsAutoUploadReceivedDocument = true,
                start => _service = new DocumentServiceHost(host, "documents", "upload-token", Path.Combine(start.Dir, "service")),
                _received, host, _signIn);
        }

        public void Dispose()
        {
            // Both are null-checked because the proxy test never creates a document service host
            // and a test may fail before Start.
            _service?.Dispose();
            _start?.Dispose();
        }

        private byte[] Receive(string dealerCode, string content = "%PDF-1.4\n% upload test\n")
        {
            var path = Path.Combine(_start.Dir, "report.pdf");
            // A fresh GUID is appended so each document's content differs, and the returned bytes
            // are what the stored copy must equal.
            File.WriteAllText(path, content + Guid.NewGuid());
            _received.Raise(new IncomingDocumentModel { Filename = "report.pdf", FileExtension = ".pdf", SourcePath = path, WorkingPath = path,
                ReceivedDate = DateTime.Now, VehicleId = Vin, DealerCode = dealerCode, SourceApplication = DiagnosisFileSourceApplication.DAS });
            return File.ReadAllBytes(path);
        }

        private async Task Upload(Func<BaseFileModel, Task<BaseFileModel>> askUser = null)
        {
            // Waits until the received document has been written as a row with an automatic
            // trigger before the queue is filled.
            await _start.Row(file => file.UploadTrigger == UploadTrigger.Automatic);
            await _start.Upload.UploadEnqueueService.Enqueue();
            // The default question callback throws, so any case that unexpectedly asks the user
            // fails the run.
            await _start.Upload.UploadQueueRunner.Run(askUser ?? (model => throw new InvalidOperationException("no question expected")));
        }

        /// <summary>
        /// The document service stores files under the dealer code, then the vehicle id;
        /// Assert.Single fails when there is no file or more than one.
        /// </summary>
        private string Stored(string dealerCode) => Assert.Single(Directory.GetFiles(Path.Combine(_start.Dir, "service", dealerCode, Vin)));

        [SqliteFact]
        public async Task AutomaticDocumentIsUploaded()
        {
            Start();
            var bytes = Receive("D-1000");
            await Upload();

            await _start.Row(file => file.UploadState == UploadState.Uploaded);
            Assert.Equal(bytes, File.ReadAllBytes(Stored("D-1000")));
        }

        [SqliteFact]
        public async Task MissingDealerCodeIsAskedForAndSent()
        {
            Start();
            Receive(null);
            BaseFileModel asked = null;
            // Answers the question by filling in the dealer code and returning the same model.
            await Upload(model => { asked = model; model.UpdateDealerCode("D-2000"); return Task.FromResult(model); });

            Assert.NotNull(asked);
            Stored("D-2000");
            Assert.Equal("D-2000", (await _start.Row(file => file.UploadState == UploadState.Uploaded)).DealerCode);
        }

        [SqliteFact]
        public async Task LoggedOutUploadWaitsForLoginThenIsUploaded()
        {
            Start();
            // Logging out first makes the upload end with the row in the Unauthorized state.
            await _signIn.Instance.Logout();
            Receive("D-3000");
            await Upload();
            await _start.Row(file => file.UploadState == UploadState.Unauthorized);

            // Signing in again and reporting the solved authentication moves the row to
            // WaitForRetry. A second enqueue and run then upload it.
            new LoginFromZeroService(_signIn, new AuthenticatedUserInfoClient(_signIn)).LoginFromZero();
            _start.App.MissingAuthenticationSolved();
            await _start.Row(file => file.UploadState == UploadState.WaitForRetry);
            await _start.Upload.UploadEnqueueService.Enqueue();
            await _start.Upload.UploadQueueRunner.Run(model => throw new InvalidOperationException());

            await _start.Row(file => file.UploadState == UploadState.Uploaded);
            Stored("D-3000");
        }

        [SqliteFact]
        public async Task RejectedDocumentFailsWithTheStatusInItsIncident()
        {
            Start();
            // Content that is not a PDF is refused by the document service, and the HTTP status
            // name ends up in the row's single incident.
            Receive("D-4000", "no pdf content");
            await Upload();

            var file = await _start.Row(row => row.UploadState == UploadState.Failed);
            Assert.Contains("BadRequest", Assert.Single(file.Incidents).FailureMessage);
        }

        [SqliteFact]
        public async Task UploadGoesThroughTheConfiguredProxy()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var requests = new List<string>();
            // Acts as a minimal proxy. For each connection it records the request line, skips the
            // headers up to the blank line, answers 502 and closes.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    using var connection = await proxy.AcceptTcpClientAsync();
                    var reader = new StreamReader(connection.GetStream());
                    var request = await reader.ReadLineAsync();
                    // The list is locked because this loop runs on a different thread from the
                    // assertion.
                    lock (requests) requests.Add(request);
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    await connection.GetStream().WriteAsync(reply, 0, reply.Length);
                }
            });
            Environment.SetEnvironmentVariable("EVLELIX_PROXY", "127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
            try
            {
                // No document service host is started and the host name is under the reserved
                // .test domain, so the request can only be seen at the proxy.
                _start = new DocumentsStart(settings => settings.IsAutoUploadReceivedDocument = true, null, _received, "http://document-service.test", _signIn);
                Receive("D-5000");
                await Upload();

                // A request sent to a proxy carries the full URL in its request line, which shows
                // that the upload went through it.
                lock (requests) Assert.Contains("POST http://document-service.test/documents HTTP/1.1", requests);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVLELIX_PROXY", null);
                // Stopping the listener ends the accept loop, whose task is not awaited.
                proxy.Stop();
            }
        }

        /// <summary>
        /// Only FileCopiedEvent is used, through Raise; the other members throw
        /// NotSupportedException.
        /// </summary>
        private class ReceivedDocuments : IFileRepository
        {
            public event EventHandler<FileCopiedEventArgs> FileCopiedEvent;
            public event EventHandler<FileCopiedEventArgs> FileSizeErrorEvent;
            public void Raise(IncomingDocumentModel model) => FileCopiedEvent?.Invoke(this, new FileCopiedEventArgs(model));
            public OperationResultProxy<bool> CreateNonExistingDirectory(string description, string path, int timeout) => throw new NotSupportedException();
            public Task EnqueueNewFiles(List<string> allFiles, List<BaseFileModel> knownFiles) => throw new NotSupportedException();
            public void ForceEnqueue(IncomingDocumentModel model) => throw new NotSupportedException();
            public Task<List<string>> GetAllFilesFromWatchingFolders() => throw new NotSupportedException();
            public void RunFileWatcherDequeueOperation() => throw new NotSupportedException();
        }
    }
}
