/*
 * Empty marker sent when a sign-in starts, before the login call.
 */
namespace PdfCenter.Infrastructure.SingleSignOn.Messages
{
    public class AuthenticationInProgressMessage
    {
    }
}
