/*
 * A branch with a numeric code, a description, an optional numbering series and an optional
 * company. Unlike Currency or Role, its IsLocked flag has a public setter.
 */
using System;
using Domain.MainBoundedContext.AggregatesModel.CompanyAggregate;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg
{
    public class Branch : Entity
    {
        public int Code { get; set; }

        public string Description { get; set; }

        public Guid? NumberingSeriesId { get; set; }

        public Guid? CompanyId { get; set; }

        public virtual Company Company { get; set; }

        public bool IsLocked { get; set; }
    }
}
