/*
 * Extension methods that turn loan case and loan request DTOs into one-entry history lists, and
 * that fill in a loan case's document reference number from a Razor template. The history builders
 * copy the DTO's Id and Status, plus the caller's description, remarks and optional amount. The
 * reference number generator reads a template file from the configured field-value templates
 * folder. It renders that template with a dynamic model of the case's serial, branch and
 * creation-date parts. If the file is missing, rendering throws, or the result is blank, it falls
 * back to the padded serial number.
 */
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using RazorEngine;
using RazorEngine.Templating;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;

namespace Application.MainBoundedContext.BackOfficeModule.Extensions
{
    public static class BackOfficeModuleExtensions
    {
        public static List<LoanCaseHistoryDTO> BuildHistory(this LoanCaseDTO loanCaseDTO, string description, string remarks, decimal? amount = null)
        {
            List<LoanCaseHistoryDTO> histories = new List<LoanCaseHistoryDTO>();

            // A null DTO yields an empty list rather than null, so callers can iterate or AddRange
            // the result without a check.
            if (loanCaseDTO != null)
            {
                LoanCaseHistoryDTO history = new LoanCaseHistoryDTO()
                {
                    LoanCaseId = loanCaseDTO.Id,
                    Status = loanCaseDTO.Status,
                    Description = description,
                    Amount = amount,
                    Remarks = remarks
                };

                histories.Add(history);
            }

            return histories;
        }

        public static List<LoanRequestHistoryDTO> BuildHistory(this LoanRequestDTO loanRequestDTO, string description, string remarks, decimal? amount = null)
        {
            List<LoanRequestHistoryDTO> histories = new List<LoanRequestHistoryDTO>();

            if (loanRequestDTO != null)
            {
                LoanRequestHistoryDTO history = new LoanRequestHistoryDTO()
                {
                    LoanRequestId = loanRequestDTO.Id,
                    Status = loanRequestDTO.Status,
                    Description = description,
                    Amount = amount,
                    Remarks = remarks
                };

                histories.Add(history);
            }

            return histories;
        }

        public static void GenerateDocumentReferenceNumber(this LoanCaseDTO loanCaseDTO,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // The method only runs when no reference number is set yet, so an existing value is
            // never overwritten; a null case is ignored.
            if (loanCaseDTO != null && string.IsNullOrWhiteSpace(loanCaseDTO.DocumentReferenceNumber))
            {
                // The fixed file name is joined to the folder taken from the broker settings for
                // this service header.
                string fieldValueTemplateFile = Path.Combine(serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath, "LoanCase_DocumentReferenceNumber.cshtml");

                if (File.Exists(fieldValueTemplateFile))
                {
                    try
                    {
                        IDictionary<string, object> model = new ExpandoObject() as IDictionary<string, object>;

                        model.Add("PaddedSerialNumber", loanCaseDTO.PaddedSerialNumber);
                        model.Add("LoanProductDocumentReferenceNumber", loanCaseDTO.LoanProductDocumentReferenceNumber);
                        model.Add("LoanProductBillReferenceNumber", loanCaseDTO.LoanProductBillReferenceNumber);
                        model.Add("PaddedBranchCode", loanCaseDTO.PaddedBranchCode);
                        // The format mixes 24-hour HH with the tt designator, so an afternoon time
                        // shows both, for example "14" with "PM".
                        model.Add("CreatedDate", loanCaseDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                        model.Add("CreatedDateDay", loanCaseDTO.CreatedDate.ToString("dd"));
                        model.Add("CreatedDateMonth", loanCaseDTO.CreatedDate.ToString("MM"));
                        // "yy" gives a two-digit year, which templates can combine with the day
                        // and month parts.
                        model.Add("CreatedDateYear", loanCaseDTO.CreatedDate.ToString("yy"));

                        string template = File.ReadAllText(fieldValueTemplateFile);

                        // The template's path is the compile cache key, and null passes the model
                        // without a static type.
                        loanCaseDTO.DocumentReferenceNumber = Engine.Razor.RunCompile(template, fieldValueTemplateFile, null, model);
                    }
                    catch { }
                    finally
                    {
                        // Because this sits in finally, it runs after a successful render and
                        // after the empty catch swallows an error, so a failed or blank render
                        // still leaves the padded serial number.
                        if (string.IsNullOrWhiteSpace(loanCaseDTO.DocumentReferenceNumber))
                        {
                            loanCaseDTO.DocumentReferenceNumber = loanCaseDTO.PaddedSerialNumber;
                        }
                    }

                    // Returning here skips the fallback below, which serves only the case where
                    // the template file is missing.
                    return;
                }

                loanCaseDTO.DocumentReferenceNumber = loanCaseDTO.PaddedSerialNumber;
            }
        }
    }
}
