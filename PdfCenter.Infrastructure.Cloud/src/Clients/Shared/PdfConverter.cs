/*
 * Reads a file's bytes through the injected IFile wrapper; the Base64 variant encodes the array
 * returned by ConvertToBytes, so both methods share one read path and the same I/O failures for a
 * missing or unreadable file.
 */
using System;

using SystemInterface.IO;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public class PdfConverter : IPdfConverter
    {
        private readonly IFile _fileWrapper;

        public PdfConverter(IFile fileWrapper)
        {
            this._fileWrapper = fileWrapper;
        }

        public string ConvertToBase64String(string filePath)
        {
            return Convert.ToBase64String(ConvertToBytes(filePath));
        }

        public byte[] ConvertToBytes(string filePath)
        {
            return _fileWrapper.ReadAllBytes(filePath);
        }
    }
}
