/*
 * Creates a cheque book from the bank linkage id, leaf count, first leaf number and remarks, then
 * calls GenerateNewIdentity on it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeBookAgg
{
    public static class BankersChequeBookFactory
    {
        public static BankersChequeBook CreateBankersChequeBook(Guid bankLinkageId, int numberOfLeaves, int initialLeafNumber, string remarks)
        {
            var bankersChequeBook = new BankersChequeBook
            {
                BankLinkageId = bankLinkageId,
                NumberOfLeaves = numberOfLeaves,
                InitialLeafNumber = initialLeafNumber,
                Remarks = remarks
            };

            // SerialNumber is not assigned here, so it is 0 and PaddedSerialNumber reads 000000;
            // IsLocked starts false.
            bankersChequeBook.GenerateNewIdentity();

            return bankersChequeBook;
        }
    }
}
