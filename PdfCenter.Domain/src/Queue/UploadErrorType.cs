namespace PdfCenter.Domain.Queue
{
    /// <summary>
    /// Members get default values in declaration order, so RequestTimeout is 0 and Unknown is 3.
    /// </summary>
    public enum UploadErrorType
    {
        RequestTimeout,
        RequiredDataMissingError,
        ApiExceptionDocumentRejected,
        Unknown,
        AuthenticationMissing,
        InsufficientAccessNeedLogout
    }
}
