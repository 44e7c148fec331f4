/*
 * Fetches the current vehicle context from a local service over TCP, using the same exchange as
 * the user lookup. It connects, sends one command line, reads the full reply, strips the
 * "RETURN:0:" marker and deserializes the rest as a VehicleDto. Errors of any kind are logged with
 * their message, stack trace and inner message. The method then returns the empty VehicleDto
 * created at the start.
 */
using Common.Logging;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class VehicleDataService : IVehicleDataService
    {
        private const string Host = "127.0.0.1";
        private const string Message = "SEND:VCTX:GetVehicleContext";
        private const int Port = 9204;
        /// <summary>
        /// Milliseconds; each blocking read on the stream waits at most 5 seconds for data.
        /// </summary>
        private const int Timeout = 5000;
        
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public async Task<VehicleDto> GetCurrentVehicleData()
        {
            Logger.Trace("enter GetCurrentVehicleData");
            var result = new VehicleDto();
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
                                // AutoFlush pushes the command out when WriteLineAsync completes,
                                // before the blocking read begins; otherwise both sides could wait
                                // on each other.
                                writer.AutoFlush = true;
                                // ReadTimeout applies to synchronous reads only, so the read
                                // below is synchronous and a silent server ends in the fallback.
                                netstream.ReadTimeout = Timeout;
                                Logger.Trace($"Send message {Message} over TCP connection.");
                                await writer.WriteLineAsync(Message);
                                Logger.Trace("Awaiting response...");
                                // Blocks until the server closes its side, or throws once no
                                // data came for ReadTimeout; the whole reply is taken as one string.
                                var response = reader.ReadToEnd();
                                // Logs the raw reply before parsing, so a reply lacking the marker
                                // or holding bad JSON can be inspected.
                                Logger.Info("... Server response: " + response);

                                // The marker may appear anywhere in the reply. For
                                // RETURN:0:{"Vin":"V1"}, the Replace below leaves {"Vin":"V1"},
                                // and the parser accepts a trailing newline as whitespace.
                                if (response.Contains("RETURN:0:"))
                                {
                                    response = response.Replace("RETURN:0:", "");
                                    var options = new JsonSerializerOptions()
                                    {
                                        PropertyNameCaseInsensitive = true
                                    };

                                    // Case-insensitive matching lets a reply key "vin" fill Vin; a
                                    // parse error jumps to the catch with result still the empty
                                    // object.
                                    result = JsonSerializer.Deserialize<VehicleDto>(response, options);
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
            catch (Exception ex)
            {
                Logger.Error($"Could not connect to tcp server {Host}:{Port} or handle response.");
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.InnerException?.Message);
                Logger.Warn("Will return empty VehicleData object.");
            }
            return result;
        }
    }
}
