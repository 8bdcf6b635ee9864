/*
 * An electoral zone that nests in a tree: ParentId and Parent link a zone to the zone above it,
 * and Children holds the zones below. IsLocked has a private setter, so it changes only through
 * Lock and UnLock.
 */
using System;
using System.Collections.Generic;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ElectoralZoneAgg
{
    public class ElectoralZone : Entity
    {
        public Guid? ParentId { get; set; }

        public virtual ElectoralZone Parent { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; private set; }

        public virtual HashSet<ElectoralZone> Children { get; set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
