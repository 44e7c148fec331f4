// Stand-in for the diagnosis application's VCTX service: TCP on 127.0.0.1:9204, one request line "SEND:VCTX:<Command>" per
// connection, answered with "RETURN:0:" and the JSON of property <Command> (GetVehicleContext, GetUserContext) of the context
// file the run names (read at each request), then the connection is closed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace VctxService
{
    public class VctxServer : IDisposable
    {
        private readonly string _contextFile;
        private readonly TcpListener _listener;

        public VctxServer(string contextFile, int port = 9204)
        {
            _contextFile = contextFile;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose() => _listener.Stop();

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(client));
            }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { AutoFlush = true })
            {
                var request = reader.ReadLine() ?? "";
                Console.WriteLine("VCTX request: " + request);
                writer.Write(Reply(request));
            }
        }

        private string Reply(string request)
        {
            const string prefix = "SEND:VCTX:";
            if (!request.StartsWith(prefix))
            {
                return "RETURN:1:unknown request";
            }
            using (var document = JsonDocument.Parse(File.ReadAllText(_contextFile)))
            {
                return document.RootElement.TryGetProperty(request.Substring(prefix.Length), out var context)
                    ? "RETURN:0:" + context.GetRawText()
                    : "RETURN:1:unknown command";
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var file = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("VCTX_CONTEXT_FILE");
            using (var server = new VctxServer(file, args.Length > 1 ? int.Parse(args[1]) : 9204))
            {
                server.Start();
                Console.WriteLine($"VCTX stand-in listening on 127.0.0.1, context from {file}.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
