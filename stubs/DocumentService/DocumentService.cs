// Stand-in for the document upload service (can't be had): an HTTP server on 127.0.0.1 that takes the transfer POST
// {host}/{resource} with a GarritecDocInputDto JSON body and a "Bearer <token>" of the sign-in stand-in (EVLELIX_OIDC_TOKEN),
// checks the fields, decodes the file into <folder>/<dealerCode>/<vin>/<documentName> and answers with a StatusDto ({code, message}).
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace DocumentService
{
    public sealed class DocumentServiceHost : IDisposable
    {
        private static readonly string[] Required = { "vin", "dealerCode", "documentType", "documentName", "fileType", "userId", "file" };
        private readonly HttpListener _listener = new();
        private readonly string _path, _token, _folder;

        public DocumentServiceHost(string host, string resource, string token, string folder)
        {
            var uri = new Uri(host.TrimEnd('/') + "/");
            if (!IPAddress.IsLoopback(IPAddress.Parse(uri.Host))) throw new ArgumentException("Only 127.0.0.1 is served: " + host);
            _listener.Prefixes.Add(uri.ToString());
            _path = new Uri(uri, resource.TrimStart('/')).AbsolutePath;
            _token = token;
            _folder = Directory.CreateDirectory(folder).FullName;
            _listener.Start();
            Task.Run(Serve);
        }

        public string Folder => _folder;

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); } catch (Exception) { return; }
                var (status, message) = Handle(context.Request);
                var reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { code = status == 200 ? "0" : status.ToString(), message }));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private (int, string) Handle(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath != _path) return (404, "No such endpoint: " + request.Url.AbsolutePath);
            if (request.Headers["Authorization"] != "Bearer " + _token) return (401, "Missing authentication/authorization");
            JsonElement body;
            try { body = JsonDocument.Parse(new StreamReader(request.InputStream).ReadToEnd()).RootElement; }
            catch (JsonException e) { return (400, "Body is no JSON: " + e.Message); }
            foreach (var name in Required)
            {
                if (!body.TryGetProperty(name, out var value) || value.ValueKind != JsonValueKind.String || string.IsNullOrWhiteSpace(value.GetString()))
                    return (400, name + " is missing");
            }
            byte[] file;
            try { file = Convert.FromBase64String(body.GetProperty("file").GetString()); }
            catch (FormatException) { return (400, "file is not base64"); }
            var fileType = body.GetProperty("fileType").GetString();
            if (fileType.TrimStart('.').Equals("pdf", StringComparison.OrdinalIgnoreCase) && !Encoding.ASCII.GetString(file, 0, Math.Min(5, file.Length)).Equals("%PDF-"))
                return (400, "file is no " + fileType + " document");
            string Part(string name) => Path.GetFileName(body.GetProperty(name).GetString().Trim());
            var target = Path.Combine(Directory.CreateDirectory(Path.Combine(_folder, Part("dealerCode"), Part("vin"))).FullName, Part("documentName"));
            File.WriteAllBytes(target, file);
            Console.WriteLine($"Stored {target} ({file.Length} bytes)");
            return (200, "Your request is successfully processed.");
        }

        public void Dispose() => _listener.Close();

        public static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            using var host = new DocumentServiceHost(settings["GarritecDocumentServiceHost"], settings["Resource"],
                Environment.GetEnvironmentVariable("EVLELIX_OIDC_TOKEN") ?? "stand-in-token", settings["StorageFolder"]);
            Console.WriteLine($"Document service stand-in listening on {settings["GarritecDocumentServiceHost"]}; storing into {host.Folder}. Enter ends it.");
            Console.ReadLine();
        }
    }
}
