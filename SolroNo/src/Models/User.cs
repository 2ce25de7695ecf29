/*
 * Extends UserDTO with a Password string property.
 */
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class User : UserDTO
    {
        public string Password { get; set; }
    }
}
