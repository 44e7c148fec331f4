/*
 * Serializable snapshot of a REST response for logging: status code, content, headers, URI, error
 * message and success flags come from the response, while Authorization and GarritecDocInput hold
 * request-side values that ResponseDataLogger fills through its abstract hooks before serializing
 * the whole object to JSON.
 */
using System;
using System.Collections.Generic;
using System.Net;

using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Logger;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public class PrintableRestResponse
    {
        public string Authorization { get; set; }
        public string Content { get; set; }
        public string ErrorMessage { get; set; }
        public IReadOnlyCollection<HeaderParameter> Headers { get; set; }
        public bool IsSuccessful { get; set; }
        public bool IsSuccessStatusCode { get; set; }
        public Uri ResponseUri { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public GarritecDocInputAsPrintable GarritecDocInput { get; set; }
    }
}
