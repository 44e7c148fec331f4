/*
 * Carries the user read after a successful sign-in to the messenger's subscribers.
 */
namespace PdfCenter.Infrastructure.SingleSignOn.Messages
{
    public class OnAuthenticatedMessage
    {
        public OnAuthenticatedMessage(AuthenticatedUser authenticatedUser) => AuthenticatedUser = authenticatedUser;
        public AuthenticatedUser AuthenticatedUser { get; }
    }
}
