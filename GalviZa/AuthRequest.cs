/*
 * Carries a user ID, an auth code and a flag; both strings start out empty, not null.
 */
using System.Net.Http.Headers;
using System.Net.Http;

namespace GalviZa
{
   public class AuthRequest
    {
        public string UserID { get; set; } = "";
        public string AuthCode { get; set; } = "";
        public bool AuthTye { get; set; }

    }
}
