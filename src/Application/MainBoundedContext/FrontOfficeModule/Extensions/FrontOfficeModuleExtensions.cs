/*
 * Fills DocumentReferenceNumber on front-office cash DTOs, either by rendering a per-type Razor
 * template from the configured field-value templates folder or by falling back to the padded
 * serial number. For teller cash requisitions and petty cash requests, the code builds a dynamic
 * model of padded serial and voucher numbers, branch codes (and teller codes for tellers) and
 * created-date parts. It then reads the .cshtml file and compiles and runs it through RazorEngine.
 * A reference that is already present is never overwritten, and a missing template, a render
 * failure or a blank result all end in the padded serial number. Petty cash requisitions use no
 * template at all.
 */
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using RazorEngine;
using RazorEngine.Templating;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.IO;

namespace Application.MainBoundedContext.FrontOfficeModule.Extensions
{
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Guaranteed in source")]
    public static class FrontOfficeModuleExtensions
    {
        #region TellerCashRequisition & PettyCashRequest Related Extensions

        public static void GenerateDocumentReferenceNumber(
            this TellerCashRequisitionDTO tellerCashRequisitionDTO,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // A null DTO, or one that already has a reference, returns at once, so repeating the
            // call keeps the first value.
            if (tellerCashRequisitionDTO == null || !string.IsNullOrWhiteSpace(tellerCashRequisitionDTO.DocumentReferenceNumber)) return;

            // The template file name is joined onto FieldValueTemplatesPath from the service
            // broker settings looked up for this service header.
            string backofficeWalkInCustomerTemplate =
                Path.Combine(
                    serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath,
                    "TellerCashRequisition_DocumentReferenceNumber.cshtml");
            // A missing template is not an error: the padded serial number becomes the reference
            // and no rendering is attempted.
            if (!File.Exists(backofficeWalkInCustomerTemplate))
            {
                tellerCashRequisitionDTO.DocumentReferenceNumber = tellerCashRequisitionDTO.PaddedSerialNumber;
                return;
            }

            // PaddedSerialNumber
            // PaddedVoucherNumber
            // PaddedBranchCode
            // PaddedTellerCode
            // BranchCode
            // TellerCode
            // CreatedDateDay
            // CreatedDateMonth
            // CreatedDateYear

            try
            {
                // Using the ExpandoObject through IDictionary lets entries be added by key and
                // then read as dynamic members in the template. Add throws on a repeated key, and
                // the catch below would absorb that.
                IDictionary<string, object> viewData = new ExpandoObject();
                viewData.Add("PaddedSerialNumber", tellerCashRequisitionDTO.PaddedSerialNumber);
                viewData.Add("PaddedVoucherNumber", tellerCashRequisitionDTO.PaddedVoucherNumber);
                viewData.Add("TellerCode", tellerCashRequisitionDTO.TellerCode);
                viewData.Add("PaddedTellerCode", tellerCashRequisitionDTO.PaddedTellerCode);
                viewData.Add("BranchCode", tellerCashRequisitionDTO.BranchCode);
                viewData.Add("PaddedBranchCode", tellerCashRequisitionDTO.PaddedBranchCode);
                // HH gives a 24-hour hour, and tt still appends the AM/PM designator after it.
                viewData.Add("CreatedDate", tellerCashRequisitionDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                // The parts are zero-padded to two digits, so day 5 gives 05, and the yy year
                // keeps only its last two digits.
                viewData.Add("CreatedDateDay", tellerCashRequisitionDTO.CreatedDate.ToString("dd"));
                viewData.Add("CreatedDateMonth", tellerCashRequisitionDTO.CreatedDate.ToString("MM"));
                viewData.Add("CreatedDateYear", tellerCashRequisitionDTO.CreatedDate.ToString("yy"));

                // The template text is read from disk on every call, even when a compiled version
                // is already held under its path key.
                string tileFieldValueExpressionTask = File.ReadAllText(backofficeWalkInCustomerTemplate);
                // The template's path is the key RazorEngine uses for the compiled template. Passing
                // null as the model type makes the model dynamic, so the template reads these
                // entries as Model.PaddedSerialNumber and so on.
                tellerCashRequisitionDTO.DocumentReferenceNumber = Engine.Razor.RunCompile(tileFieldValueExpressionTask,
                    backofficeWalkInCustomerTemplate, null, viewData);
            }
            catch { }
            finally
            {
                // This runs after success and after a swallowed exception alike, so a template
                // that throws or renders only whitespace still leaves the padded serial number as
                // the reference.
                if (string.IsNullOrWhiteSpace(tellerCashRequisitionDTO.DocumentReferenceNumber))
                {
                    tellerCashRequisitionDTO.DocumentReferenceNumber = tellerCashRequisitionDTO.PaddedSerialNumber;
                }
            }
        }

        /// <summary>
        /// Mirrors the teller overload, but it uses its own template file and puts no teller codes
        /// in the model.
        /// </summary>
        public static void GenerateDocumentReferenceNumber(
             this PettyCashRequestDTO pettyCashRequestDTO,
             IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            if (pettyCashRequestDTO == null || !string.IsNullOrWhiteSpace(pettyCashRequestDTO.DocumentReferenceNumber)) return;

            string backofficeWalkInCustomerTemplate =
                Path.Combine(
                    serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath,
                    "PettyCashRequest_DocumentReferenceNumber.cshtml");
            // With no template file, the padded serial number is used directly.
            if (!File.Exists(backofficeWalkInCustomerTemplate))
            {
                pettyCashRequestDTO.DocumentReferenceNumber = pettyCashRequestDTO.PaddedSerialNumber;
                return;
            }

            // PaddedSerialNumber
            // PaddedVoucherNumber
            // PaddedBranchCode
            // BranchCode
            // CreatedDateDay
            // CreatedDateMonth
            // CreatedDateYear

            try
            {
                // The model has the same keys as the teller overload except TellerCode and
                // PaddedTellerCode, so a template reading those members fails and falls back.
                IDictionary<string, object> viewData = new ExpandoObject();
                viewData.Add("PaddedSerialNumber", pettyCashRequestDTO.PaddedSerialNumber);
                viewData.Add("PaddedVoucherNumber", pettyCashRequestDTO.PaddedVoucherNumber);
                viewData.Add("BranchCode", pettyCashRequestDTO.BranchCode);
                viewData.Add("PaddedBranchCode", pettyCashRequestDTO.PaddedBranchCode);
                viewData.Add("CreatedDate", pettyCashRequestDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                viewData.Add("CreatedDateDay", pettyCashRequestDTO.CreatedDate.ToString("dd"));
                viewData.Add("CreatedDateMonth", pettyCashRequestDTO.CreatedDate.ToString("MM"));
                viewData.Add("CreatedDateYear", pettyCashRequestDTO.CreatedDate.ToString("yy"));

                string tileFieldValueExpressionTask = File.ReadAllText(backofficeWalkInCustomerTemplate);
                // The dynamic model is passed with a null model type and the template path as the
                // cache key, as in the teller overload.
                pettyCashRequestDTO.DocumentReferenceNumber = Engine.Razor.RunCompile(tileFieldValueExpressionTask,
                    backofficeWalkInCustomerTemplate, null, viewData);
            }
            catch { }
            finally
            {
                // A blank render result or a swallowed failure restores the padded serial number
                // here.
                if (string.IsNullOrWhiteSpace(pettyCashRequestDTO.DocumentReferenceNumber))
                {
                    pettyCashRequestDTO.DocumentReferenceNumber = pettyCashRequestDTO.PaddedSerialNumber;
                }
            }
        }

        /// <summary>
        /// A requisition has no template: its reference is its padded serial number, set once.
        /// </summary>
        public static void GenerateDocumentReferenceNumber(
             this PettyCashRequisitionDTO pettyCashRequisitionDTO,
             IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // A null DTO or an existing reference leaves everything unchanged, and the config
            // options and service header are never read.
            if (pettyCashRequisitionDTO != null && string.IsNullOrWhiteSpace(pettyCashRequisitionDTO.DocumentReferenceNumber))
                pettyCashRequisitionDTO.DocumentReferenceNumber = pettyCashRequisitionDTO.PaddedSerialNumber;
        }

        #endregion TellerCashRequisition & PettyCashRequest Related Extensions
    }
}
