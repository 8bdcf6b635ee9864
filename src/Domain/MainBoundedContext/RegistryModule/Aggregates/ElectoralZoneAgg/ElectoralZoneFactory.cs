/*
 * Creates an ElectoralZone from the given values and assigns it a new identity; a null parentId
 * makes it a top-level zone.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ElectoralZoneAgg
{
    public static class ElectoralZoneFactory
    {
        public static ElectoralZone CreateElectoralZone(Guid? parentId, string description, int type, string remarks)
        {
            var electoralZone = new ElectoralZone { ParentId = parentId, Description = description, Type = type, Remarks = remarks };

            electoralZone.GenerateNewIdentity();

            return electoralZone;
        }
    }
}
