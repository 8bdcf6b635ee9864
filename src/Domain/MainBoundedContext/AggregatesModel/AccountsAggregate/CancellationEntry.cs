namespace Domain.MainBoundedContext.AggregatesModel.AccountsAggregate
{
    /// <summary>
    /// The share of a cancelled amount that went back to one product.
    /// </summary>
    public class CancellationEntry
    {
        public string ProductDescription { get; set; }

        public decimal ApportionedAmount { get; set; }
    }
}
