/*
 * Runs a sign-in synchronously and announces its outcome through messenger messages.
 */
namespace PdfCenter.Infrastructure.SingleSignOn
{
    public interface ILoginFromZeroService
    {
        void LoginFromZero();
    }
}
