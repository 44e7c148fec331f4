/*
 * Names three kinds of property error: zero, null and empty.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Enums
{
    public enum PropertyErrorType
    {
        IsZero,
        IsNull,
        IsEmpty,
    }
}
