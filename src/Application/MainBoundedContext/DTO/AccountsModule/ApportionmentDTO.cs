namespace Application.MainBoundedContext.DTO.AccountsModule
{
    /// <summary>
    /// A part of a request's amount, apportioned to a customer account or a GL account.
    /// </summary>
    public class ApportionmentDTO : BindingModelBase
    {
        public int ApportionTo { get; set; }

        public string CustomerAccountCustomerFullName { get; set; }

        public string FormattedCustomerAccountCustomerMemberNumber { get; set; }

        public string Remarks { get; set; }

        public decimal ApportionedAmount { get; set; }
    }
}
