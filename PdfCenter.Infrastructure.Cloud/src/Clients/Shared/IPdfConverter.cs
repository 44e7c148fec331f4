/*
 * Reads a file by path, returning its raw bytes or Base64 text.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public interface IPdfConverter
    {
        string ConvertToBase64String(string filePath);
        byte[] ConvertToBytes(string filePath);
    }
}
