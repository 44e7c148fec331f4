/*
 * Writes one Info entry to the "UploadLogger" log describing a prepared request: its HTTP method,
 * the URI the RestClient builds for it, and one line per named parameter. Subclasses decide how
 * the request body is rendered through LogBody; an Authorization parameter is shortened to its
 * first 12 characters, and every other parameter prints as name='value', with NULL for a missing
 * value. Any exception raised while collecting or formatting is caught and logged as a warning
 * instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Logging;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public abstract class RequestDataLogger : IRequestDataLogger
    {
        private static readonly ILog SpecificUploadLogger = LogManager.GetLogger("UploadLogger");

        protected abstract string LogBody(Parameter body);

        public void Log(RestClient restClient, RestRequest restRequest)
        {
            try
            {
                var parameterList = new List<string>();

                foreach (var parameter in restRequest.Parameters)
                {
                    // Parameters without a name are skipped entirely, so an unnamed body never
                    // reaches LogBody.
                    if (parameter.Name != null)
                    {
                        if (parameter.Type == ParameterType.RequestBody)
                        {
                            parameterList.Add(LogBody(parameter));
                        }
                        else if (parameter.Name.Equals("Authorization", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For a null value the null-conditional yields nothing, giving
                            // "Authorization=...".
                            parameterList.Add($"{parameter.Name}={parameter.Value?.ToString().Substring(0, 12)}...");
                        }
                        else
                        {
                            parameterList.Add($@"{parameter.Name}='{parameter.Value ?? "NULL"}'");
                        }
                    }
                }
                var text = string.Join(Environment.NewLine, parameterList.ToArray());

                SpecificUploadLogger.Info($"{Environment.NewLine}***Request prepared:" +
                    $"{Environment.NewLine}{restRequest.Method} {restClient.BuildUri(restRequest)}" +
                    $"{Environment.NewLine}Parameters: {text}");
            }
            catch (Exception ex)
            {
                // Nothing partial is logged on failure; the list is only written after every
                // parameter has been formatted.
                SpecificUploadLogger.Warn($"Could not create RequestDataLogger output!", ex);
            }
        }
    }
}
