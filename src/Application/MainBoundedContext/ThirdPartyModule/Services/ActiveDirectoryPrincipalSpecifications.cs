/*
 * Builds the free-text filter that narrows the Active Directory principal list before it is paged.
 */
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using System;
using System.Linq.Expressions;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    public static class ActiveDirectoryPrincipalSpecifications
    {
        public static Specification<ActiveDirectoryPrincipalDTO> DefaultSpec(string text)
        {
            // Because the filter starts as an always-true specification, a null, empty or
            // whitespace text leaves every principal matched.
            Specification<ActiveDirectoryPrincipalDTO> filterSpecification = new TrueSpecification<ActiveDirectoryPrincipalDTO>();
            if (!string.IsNullOrWhiteSpace(text))
            {
                var fullNameFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.FullName.Contains(text, StringComparison.OrdinalIgnoreCase));
                var emailFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.EmailAddress.Contains(text, StringComparison.OrdinalIgnoreCase));
                var firstNameFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.FirstName.Contains(text, StringComparison.OrdinalIgnoreCase));
                var lastNameFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.LastName.Contains(text, StringComparison.OrdinalIgnoreCase));
                var loginNameFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.LoginName.Contains(text, StringComparison.OrdinalIgnoreCase));
                var distinguishNameFilterSpec = new DirectSpecification<ActiveDirectoryPrincipalDTO>(c => c.DistinguishedName.Contains(text, StringComparison.OrdinalIgnoreCase));

                // The six substring tests are ORed together and the group is ANDed onto the true
                // base. So text "smi" keeps a principal whose FullName is "John Smith", or whose
                // email, names, login or distinguished name contains "SMI" in any case.
                filterSpecification &= fullNameFilterSpec | emailFilterSpec | firstNameFilterSpec | lastNameFilterSpec | loginNameFilterSpec | distinguishNameFilterSpec;
            }
            return filterSpecification;
        }
    }
}
