/*
 * Plain data holder for the signed-in user's identifier, first name and last name.
 */
namespace PdfCenter.Infrastructure.SingleSignOn
{
    public class AuthenticatedUser
    {
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
