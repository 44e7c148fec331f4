/*
 * Fetches the current user context from a local service over TCP. It connects, sends one text
 * command line, reads the whole reply until the server closes the connection, and deserializes the
 * JSON that follows the "RETURN:0:" marker. Any failure along the way, whether in the connect, a
 * read timeout or bad JSON, is logged and leaves the result as an empty DiagnosisUserDto. Callers
 * therefore get an object instead of an exception.
 */
using Common.Logging;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class UserDataService : IUserDataService
    {
        private const string Host = "127.0.0.1";
        private const string Message = "SEND:VCTX:GetUserContext";
        private const int Port = 9204;
        /// <summary>
        /// Milliseconds for NetworkStream.ReadTimeout, so each blocking read waits at most 5
        /// seconds for data.
        /// </summary>
        private const int Timeout = 5000;
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public async Task<DiagnosisUserDto> GetCurrentUserData()
        {
            Logger.Trace("enter GetCurrentUserData");
            // Returned unchanged on every failure path, including a reply that lacks the success
            // marker.
            var result = new DiagnosisUserDto();
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    Logger.Trace($"Connecting async to VCTX host:port {Host}:{Port}.");
                    await client.ConnectAsync(Host, Port);

                    using (NetworkStream netstream = client.GetStream())
                    {
                        using (StreamWriter writer = new StreamWriter(netstream))
                        {
                            using (StreamReader reader = new StreamReader(netstream))
                            {
                                // AutoFlush sends the command as soon as WriteLineAsync completes;
                                // without it the line could sit in the writer's buffer while
                                // ReadToEnd waits for a reply that never comes.
                                writer.AutoFlush = true;
                                // ReadTimeout applies to synchronous reads only, so the read
                                // below is synchronous and a silent server ends in the fallback.
                                netstream.ReadTimeout = Timeout;
                                Logger.Trace($"Send message {Message} over TCP connection.");
                                await writer.WriteLineAsync(Message);
                                Logger.Trace("Awaiting response...");
                                // Reads until end of stream, so the reply is complete only once
                                // the server closes its side; everything received becomes one
                                // string.
                                var response = reader.ReadToEnd();

                                if (response.Contains("RETURN:0:"))
                                {
                                    Logger.Info("...response read for deserialization...");
                                    // Removes every occurrence of the marker, so
                                    // RETURN:0:{"UserId":"u1"} becomes {"UserId":"u1"}, ready for
                                    // the deserializer.
                                    response = response.Replace("RETURN:0:", "");
                                    var options = new JsonSerializerOptions()
                                    {
                                        PropertyNameCaseInsensitive = true
                                    };

                                    // A JsonException here is caught below, and result keeps the
                                    // empty object assigned earlier.
                                    result = JsonSerializer.Deserialize<DiagnosisUserDto>(response, options);
                                    Logger.Info($"...response deserialized.");
                                    Logger.Info($"... as JSON: {result}");
                                }
                                else
                                {
                                    Logger.Error($"Error in response detected. Key words not included.");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error($"Could not connect to tcp server {Host}:{Port} or handle response.");
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.InnerException?.Message);
                Logger.Warn("Will return empty UserData object.");
            }
            return result;
        }
    }
}
