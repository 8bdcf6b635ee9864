/*
 * A single predicate that selects the roles belonging to a given temporary access control entry by
 * matching its id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlRoleAgg
{
    public static class TemporaryAccessControlRoleSpecifications
    {
        public static Specification<TemporaryAccessControlRole> TemporaryAccessControlRoleWithTemporaryAccessControlId(Guid temporaryAccessControlId)
        {
            return new DirectSpecification<TemporaryAccessControlRole>(r => r.TemporaryAccessControlId == temporaryAccessControlId);
        }
    }
}
