/*
 * Describes how to launch a separate contact-support program. It checks that the executable exists
 * and builds a ProcessStartInfo carrying a component id and, when one is set, an error code. The
 * path and both values are fixed at construction. ToolTipService calls PreconditionsFulFilled
 * before AssembleProcessStartInfo, and this class never starts the process itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.Domain;

namespace PdfCenter.ApplicationServices
{
    public class ContactSupportService : IContactSupportService
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private const string ComponentIdParameterName = "--cid=";
        private const string ErrorCodeParameterName = "--ec=";

        private readonly string _componentId;
        private readonly string _errorCode;
        private readonly string _contactSupportAppPath;
        

        public ContactSupportService(string contactSupportAppPath, string componentId, string errorCode)
        {
            _contactSupportAppPath = contactSupportAppPath;
            _componentId = componentId;
            _errorCode = errorCode;
        }

        public bool PreconditionsFulFilled()
        {
            try
            {
                // File.Exists returns false for a null, empty or invalid path rather than
                // throwing.
                return File.Exists(_contactSupportAppPath);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not find 'contact support app' at given path " + _contactSupportAppPath + ".", ex);
                return false;
            }
        }

        public ProcessStartInfo AssembleProcessStartInfo()
        {
            // Example: componentId 7 and errorCode E12 give --cid=7 --ec=E12; a blank errorCode
            // leaves only --cid=7.
            var arguments = ComponentIdParameterName + _componentId;
            if (!string.IsNullOrWhiteSpace(_errorCode))
            {
                arguments = arguments + " " + ErrorCodeParameterName + _errorCode;
            }
            // GetDirectoryName returns null for a root path such as C:\, which is replaced with an
            // empty string below.
            var workingDirectory = Path.GetDirectoryName(_contactSupportAppPath);

            return new ProcessStartInfo
            {
                FileName = _contactSupportAppPath,
                WorkingDirectory = workingDirectory ?? string.Empty,
                Arguments = arguments
            };
        }
    }
}
