namespace Application.MainBoundedContext
{
    /// <summary>
    /// Each value is the file name of a Razor template, named Entity_Field.cshtml, so renaming a
    /// value means renaming the file it points at. Because these are const, the strings are copied
    /// into calling assemblies at compile time, and those assemblies must be rebuilt to pick up a
    /// change.
    /// </summary>
    public static class WellKnownFieldValueTemplates
    {
  
        #region DocumentReferenceNumber

        /// <summary>
        /// The loan case document reference number
        /// </summary>
        public const string LoanCaseDocumentReferenceNumber = "LoanCase_DocumentReferenceNumber.cshtml";
        /// <summary>
        /// The petty cash request_ document reference number
        /// </summary>
        public const string PettyCashRequestDocumentReferenceNumber = "PettyCashRequest_DocumentReferenceNumber.cshtml";
        /// <summary>
        /// The teller cash requisition document reference number
        /// </summary>
        public const string TellerCashRequisitionDocumentReferenceNumber = "TellerCashRequisition_DocumentReferenceNumber.cshtml";
        /// <summary>
        /// The asset finance order document reference number
        /// </summary>
        public const string AssetFinanceOrderDocumentReferenceNumber = "AssetFinanceOrder_DocumentReferenceNumber.cshtml";

        #endregion

        #region Customer

        /// <summary>
        /// The customer reference1
        /// </summary>
        public const string CustomerReference1 = "Customer_Reference1.cshtml";
        /// <summary>
        /// The customer reference2
        /// </summary>
        public const string CustomerReference2 = "Customer_Reference2.cshtml";
        /// <summary>
        /// The customer reference3
        /// </summary>
        public const string CustomerReference3 = "Customer_Reference3.cshtml";

        #endregion
    }
}
