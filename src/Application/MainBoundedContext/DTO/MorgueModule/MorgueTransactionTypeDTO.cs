/*
 * Carries a transaction type of a funeral home, with the home's description beside its id. It also
 * holds the chart of account id, a description, a lock flag and creation time.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorgueTransactionTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid FuneralHomeId { get; set; }

        public string FuneralHomeDescription { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
