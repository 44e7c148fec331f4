/*
 * Exposes the soft logout as a task the caller awaits.
 */
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.SingleSignOn
{
    public interface ILogoutService
    {
        Task SoftLogout();
    }
}
