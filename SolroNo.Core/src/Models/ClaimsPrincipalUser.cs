using System;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace SolroNo.Core.Models
{
    public class ClaimsPrincipalUser: ClaimsPrincipal
    {
        /// <summary>
        /// The "name" key that is typically assigned to the claims name.
        /// </summary>
        private const string NameClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier";

        /// <summary>
        /// Gets the current user.
        /// </summary>
        public ClaimsUser User { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimsPrincipalUser" /> class.
        /// </summary>
        /// <param name="user">The current user identity.</param>
        /// <exception cref="System.ArgumentNullException">user</exception>
        public ClaimsPrincipalUser(ClaimsPrincipal user)
            : base(user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // "sub" wins over the nameidentifier claim, and "name" wins over "username". The
            // fallback is read only when the first claim is missing.
            var subClaim = user.Claims.Where(w => w.Type == "sub").FirstOrDefault()?.Value;
            var nameClaim = user.Claims.Where(w => w.Type == "name").FirstOrDefault()?.Value;

            if (subClaim == null)
            {
                subClaim = user.Claims.FirstOrDefault(c => c.Type == ClaimsPrincipalUser.NameClaimType)?.Value;
            }

            if (nameClaim == null)
            {
                nameClaim = user.Claims.FirstOrDefault(c => c.Type == "username")?.Value;
            }

            // Convert.ToInt64 gives 0 when no id claim was found, and throws FormatException for a
            // non-numeric id such as "abc".
            this.User = new ClaimsUser()
            {
                Id = Convert.ToInt64(subClaim),
                UserName = nameClaim
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimsPrincipalUser" /> class.
        /// </summary>
        /// <param name="user">The  user identity.</param>
        /// <exception cref="System.ArgumentNullException">user</exception>
        public ClaimsPrincipalUser(ClaimsUser user)
        {
            // Reads no claims: the user is taken as given and the principal has no identities.
            this.User = user ?? throw new ArgumentNullException("user");
        }

        public ClaimsPrincipalUser(IPrincipal principal, ClaimsUser user)
            : base(principal)
        {
            // Keeps the identities of principal, but the user comes from the argument and not from
            // its claims.
            this.User = user ?? throw new ArgumentNullException("user");
        }   
    }

    public class ClaimsUser
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public string AccessToken { get; set; }
    }
}
