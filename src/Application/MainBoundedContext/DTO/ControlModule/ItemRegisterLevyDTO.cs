/*
 * Links an item register entry to a levy and copies in the levy's description, lock flag, fixed
 * amount and percentage. The percentage is a double while the fixed amount is a decimal.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class ItemRegisterLevyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid LevyId { get; set; }

        public string LevyDescription { get; set; }

        public bool LevyIsLocked { get; set; }

        public decimal LevyChargeFixedAmount { get; set; }

        public double LevyChargePercentage { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
