/*
 * Holds a directory account's full, first and last names, email address, login name and
 * distinguished name as plain strings, with no validation or derived values.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class ActiveDirectoryPrincipalDTO
    {
        public string FullName { get; set; }

        public string EmailAddress { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string LoginName { get; set; }

        public string DistinguishedName { get; set; }
    }
}
