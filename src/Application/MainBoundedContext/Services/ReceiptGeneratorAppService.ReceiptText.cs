/*
 * Builds plain-text, fixed-width receipt bodies in a StringBuilder for three kinds of document: a
 * currency-wise cancellation, a bank-to-bank request and a mobile-to-bank request. Each overload
 * creates its own builder and an 18-space indentation, then appends its sections from top to
 * bottom. It hands that same builder back through the out parameter, so callers read it only after
 * the call returns. Amounts are formatted as currency through the shared _nfi format provider, and
 * headline lines are right-aligned to a 40-column width. The cancellation overload writes its
 * header, apportionment, total and user sections only when the cancellation has an id, but writes
 * its tariff block whenever tariffs exist.
 */
using System;
using System.Linq;
using System.Text;
using Application.MainBoundedContext.DTO.LogEntryModule;
using Domain.MainBoundedContext.AggregatesModel.AccountsAggregate;
using Domain.MainBoundedContext.AggregatesModel.CompanyAggregate;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using CancellationEntry = Domain.MainBoundedContext.AggregatesModel.AccountsAggregate.CancellationEntry;
using System.ComponentModel;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.Services
{
    public partial class ReceiptGeneratorAppService : IReceiptGeneratorAppService
    {
        #region Generate text receipt (Used by InRails)

        /// <summary>
        /// When CurrencyWiseCancellationId is null, the only output is the tariff block, and the
        /// builder stays empty if there are no tariffs either.
        /// </summary>
        public void GenerateReceiptText(CurrencyWiseCancellationDTO cancellation, SystemSettings systemSettings,
            Company company, out StringBuilder messageOutput)
        {
            var messageBuilder = new StringBuilder();
            // Eighteen spaces that start every row of the tariff and apportionment lists. Adding
            // this builder to a string calls ToString, so leftIndentation plus 19 more spaces
            // gives a 37-space prefix.
            StringBuilder leftIndentation = new StringBuilder("".PadLeft(18, ' '));
                   

            if (cancellation.CurrencyWiseCancellationId.HasValue)
            {
                #region Show Receipt # and Date/Time

                messageBuilder.AppendLine();
                var receiptNumber = "Receipt # " + cancellation.DocumentNumber;
                // The pad width (40 - Length) + Length is simply 40, so the text is right-aligned
                // in 40 columns: "Receipt # 123" (13 characters) gets 27 leading spaces. A string
                // longer than 40 comes back unchanged rather than cut.
                messageBuilder.Append(receiptNumber.PadLeft((40 - receiptNumber.Length) + receiptNumber.Length, ' '));
                messageBuilder.AppendLine();

                var dateTime = cancellation.CreateDate;
                // Uses the current culture, a 12-hour clock and an AM/PM designator, then
                // right-aligns to 40 columns like the receipt number.
                messageBuilder.Append(string.Format("{0}", dateTime.ToString("dd/MM/yyyy hh:mm:ss tt"))
                    .PadLeft(40, ' '));
                messageBuilder.AppendLine();

                #endregion

                #region Show Company Information (Addresses)

                messageBuilder.AppendLine();

                // Each address line from GetSingleLinePadded receives the 37-space prefix (18 +
                // 19) and is written on its own line.
                var postalAddresses = company.GetPostalAddress().GetSingleLinePadded(leftIndentation + "".PadRight(19, ' '));

                foreach (var postalAddress in postalAddresses)
                {
                    messageBuilder.Append(postalAddress);
                    messageBuilder.AppendLine();
                }

                #endregion
            }

            #region Show Tariff(s) .. repeat for Teller Cashier Page

            // The blank line separating the addresses from the tariffs is written only when the
            // header was printed, so a cancellation without an id does not start with an empty
            // line.
            if (cancellation.CurrencyWiseCancellationId.HasValue)
                messageBuilder.AppendLine();

            // A null or empty tariff list skips the whole block, including its heading, separator
            // and sub-total.
            if (cancellation.Tariffs != null && cancellation.Tariffs.Count > 0)
            {
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ')));
                messageBuilder.Append("Tariffs");
                messageBuilder.AppendLine();

                messageBuilder.Append(leftIndentation);
                // The first row's indentation is appended before the Join, and each later row
                // carries its own, so every row starts after 18 spaces. The amount is
                // right-aligned in 12 characters: a six-character formatted amount gets six
                // leading spaces.
                messageBuilder.Append(string.Join(Environment.NewLine, cancellation.Tariffs.Select((item, index) =>
                    (index == 0 ? "" : string.Format("{0}", leftIndentation)) + item.Description.Limit(18) + ": " +
                    string.Format(_nfi, "{0:C}", item.Amount).PadLeft(12, ' '))));
                messageBuilder.AppendLine();

                // The separator is 20 spaces plus 32 dashes, 52 columns wide, which is wider than
                // the 40-column headline lines.
                messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                           "--------------------------------"));
                messageBuilder.AppendLine();

                // Nineteen spaces, the 11-character label and an amount padded to 21 make a
                // 51-column line, so the sub-total ends one column short of the separator.
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ') + "Sub-Total: " +
                                                           string.Format(_nfi, "{0:C}", cancellation.TariffsAmount)
                                                               .PadLeft(21, ' ')));
                messageBuilder.AppendLine();
            }

            #endregion

            if (cancellation.CurrencyWiseCancellationId.HasValue)
            {
                #region Show Apportionments .. repeat for Teller Cashier Page

                messageBuilder.AppendLine();

                messageBuilder.Append(leftIndentation);
                // Apportionments are written with the same indentation scheme as the tariffs, one
                // row per item, joined by Environment.NewLine.
                messageBuilder.Append(string.Join(Environment.NewLine, cancellation.Apportionments.Select((item, index) =>
                    (index == 0 ? "" : string.Format("{0}", leftIndentation)) + item.ProductDescription.Limit(18) + ": " +
                    string.Format("Apportioned:{0}", string.Format(_nfi, "{0:C}", item.ApportionedAmount)).PadLeft(12, ' '))));
                messageBuilder.AppendLine();

                messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                           "--------------------------------"));
                messageBuilder.AppendLine();

                #endregion
            }

            #region Display Cancellation Amount (Cash or Teller Book)
            
            if (cancellation.CurrencyWiseCancellationId.HasValue)
            {
                messageBuilder.AppendLine();
                // The grand total is the cancellation's own CancellationAmount, not a sum of the
                // tariffs or apportionments listed above it.
                var cancellationAmount =
                    "Grand Total: " + string.Format(_nfi, "{0:C}", (cancellation.CancellationAmount));
                messageBuilder.Append(cancellationAmount.PadLeft((40 - cancellationAmount.Length) + cancellationAmount.Length, ' '));
                messageBuilder.AppendLine();
            }    

            #endregion

            #region Display User & Branch Info

            if (cancellation.CurrencyWiseCancellationId.HasValue)
            {
                messageBuilder.AppendLine();
                // The full name is followed directly by the username in parentheses, with no space
                // between them, and the whole line is right-aligned to 40 columns.
                var canceller = "Cashier: " + cancellation.CancelledByUserFullName +
                                "(" + cancellation.CancelledByUsername + ")";
                messageBuilder.Append(canceller.PadLeft((40 - canceller.Length) + canceller.Length, ' '));
                messageBuilder.AppendLine();

                messageBuilder.AppendLine();
                
                var branch = new StringBuilder();
                branch.Append("Branch: " + systemSettings.DefaultBranchCode + " - " +
                              systemSettings.DefaultBranchName);
                // branch.Length is the builder's character count, which equals the length of the
                // string it produces, so this line is also padded to 40.
                messageBuilder.Append(branch.ToString().PadLeft((40 - branch.Length) + branch.Length, ' '));
                messageBuilder.AppendLine();
            }

            #endregion

            // The caller receives this same builder instance, whose last character is the newline
            // after the branch line or whichever section was written last.
            messageOutput = messageBuilder;

        }

        #endregion

        #region Generate text receipt for Bank To Bank Request (Used by Tellers)

        /// <summary>
        /// Unlike the cancellation overload, this one has no id check and no header, cashier or
        /// branch lines. It always writes the expenses block and a grand total.
        /// </summary>
        public void GenerateReceiptText(BankToBankRequestHeaderDTO bankToBankRequest, SystemSettings systemSettings,
            Company company, out StringBuilder messageOutput)
        {
            var messageBuilder = new StringBuilder();
            StringBuilder leftIndentation = new StringBuilder("".PadLeft(18, ' '));

            #region Show Tariff(s)

            // This leading blank line is written even when there are no tariffs.
            messageBuilder.AppendLine();

            if (bankToBankRequest.Tariffs != null && bankToBankRequest.Tariffs.Count > 0)
            {
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ')));
                messageBuilder.Append("Tariffs");
                messageBuilder.AppendLine();

                messageBuilder.Append(leftIndentation);
                messageBuilder.Append(string.Join(Environment.NewLine, bankToBankRequest.Tariffs.Select((item, index) =>
                    (index == 0 ? "" : string.Format("{0}", leftIndentation)) + item.Description.Limit(18) + ": " +
                    string.Format(_nfi, "{0:C}", item.Amount).PadLeft(12, ' '))));
                messageBuilder.AppendLine();

                messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                           "--------------------------------"));
                messageBuilder.AppendLine();
                
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ') + "Sub-Total: " +
                                                           string.Format(_nfi, "{0:C}", bankToBankRequest.TariffsAmount)
                                                               .PadLeft(21, ' ')));
                messageBuilder.AppendLine();
            }

            #endregion
            
            #region Show Expenses .. repeat for Teller Cashier Page

            messageBuilder.AppendLine();

            messageBuilder.Append(leftIndentation);
            // Each expense becomes one row. The amounts here are not padded, so they follow the
            // text directly instead of lining up in a column.
            messageBuilder.Append(string.Join(Environment.NewLine, bankToBankRequest.Expenses.Select((item, index) =>
            {
                var indentation = index == 0 ? "" : string.Format("{0}", leftIndentation);

                // ApportionTo is cast to the enum. A CustomerAccount row names the customer and
                // the formatted member number before the remarks, and any other value shows only
                // the remarks.
                switch ((ApportionTo)item.ApportionTo)
                {
                    case ApportionTo.CustomerAccount:
                        return indentation + item.CustomerAccountCustomerFullName.Limit(18) + "(Member # " +
                               item.FormattedCustomerAccountCustomerMemberNumber + ") - " + item.Remarks.Limit(18) + ": " +
                               string.Format(_nfi, "{0:C}", item.ApportionedAmount);
                    default:
                        return indentation + item.Remarks.Limit(18) + ": " +
                               string.Format(_nfi, "{0:C}", item.ApportionedAmount);
                }
            })));
            messageBuilder.AppendLine();

            messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                       "--------------------------------"));
            messageBuilder.AppendLine();

            #endregion
            
            #region Display Request Amount (Bank to Bank Request / Refund Cheques & Drafts To Mobile)
            
            messageBuilder.AppendLine();
            // The grand total is TariffsRequestAmount minus ExpensesAmount, for example 1,000.00 -
            // 150.00 = 850.00. It comes out negative when the expenses exceed that amount.
            var requestAmount =
                "Grand Total: " + string.Format(_nfi, "{0:C}",
                    (bankToBankRequest.TariffsRequestAmount - bankToBankRequest.ExpensesAmount));
            messageBuilder.Append(requestAmount.PadLeft((40 - requestAmount.Length) + requestAmount.Length, ' '));
            messageBuilder.AppendLine();
            
            #endregion

            messageOutput = messageBuilder;

        }
        #endregion
        
        #region Generate text receipt for Mobile To Bank Request (Used by Tellers)

        /// <summary>
        /// Uses the same layout as the bank-to-bank overload, except that expense rows never show
        /// customer details.
        /// </summary>
        public void GenerateReceiptText(MobileToBankRequestHeaderDTO mobileToBankRequest, SystemSettings systemSettings,
            Company company, out StringBuilder messageOutput)
        {
            var messageBuilder = new StringBuilder();
            StringBuilder leftIndentation = new StringBuilder("".PadLeft(18, ' '));

            #region Show Tariffs

            messageBuilder.AppendLine();

            if (mobileToBankRequest.Tariffs != null && mobileToBankRequest.Tariffs.Count > 0)
            {
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ')));
                messageBuilder.Append("Tariffs");
                messageBuilder.AppendLine();

                messageBuilder.Append(leftIndentation);
                messageBuilder.Append(string.Join(Environment.NewLine, mobileToBankRequest.Tariffs.Select((item, index) =>
                    (index == 0 ? "" : string.Format("{0}", leftIndentation)) + item.Description.Limit(18) + ": " +
                    string.Format(_nfi, "{0:C}", item.Amount).PadLeft(12, ' '))));
                messageBuilder.AppendLine();

                messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                           "--------------------------------"));
                messageBuilder.AppendLine();
                
                messageBuilder.Append(string.Format("{0}", "".PadRight(19, ' ') + "Sub-Total: " +
                                                           string.Format(_nfi, "{0:C}", mobileToBankRequest.TariffsAmount)
                                                               .PadLeft(21, ' ')));
                messageBuilder.AppendLine();
            }

            #endregion
            
            #region Show Expenses .. repeat for Teller Cashier Page

            messageBuilder.AppendLine();

            messageBuilder.Append(leftIndentation);
            // Every expense row uses only the remarks and an unpadded amount, whatever the
            // expense's apportionment target is.
            messageBuilder.Append(string.Join(Environment.NewLine, mobileToBankRequest.Expenses.Select((item, index) =>
                (index == 0 ? "" : string.Format("{0}", leftIndentation)) + item.Remarks.Limit(18) + ": " +
                string.Format(_nfi, "{0:C}", item.ApportionedAmount))));
            messageBuilder.AppendLine();

            messageBuilder.Append(string.Format("{0}", "".PadRight(20, ' ') +
                                                       "--------------------------------"));
            messageBuilder.AppendLine();

            #endregion
            
            #region Display Request Amount (Bank To Bank Request, Mobile To Bank Request )
            
            messageBuilder.AppendLine();
            // Here ExpensesAmount is subtracted from TariffsTotalAmount, a different property from
            // the TariffsRequestAmount used for bank-to-bank requests. For example, 500.00 -
            // 120.00 prints as 380.00.
            var requestAmount =
                "Grand Total: " + string.Format(_nfi, "{0:C}",
                    (mobileToBankRequest.TariffsTotalAmount - mobileToBankRequest.ExpensesAmount));
            messageBuilder.Append(requestAmount.PadLeft((40 - requestAmount.Length) + requestAmount.Length, ' '));
            messageBuilder.AppendLine();
            
            #endregion

            // The returned builder ends with the newline written after the grand total.
            messageOutput = messageBuilder;

        }
        #endregion
    }
}
