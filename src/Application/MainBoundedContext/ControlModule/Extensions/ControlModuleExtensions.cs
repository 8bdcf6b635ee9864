/*
 * Fills an asset finance order's blank document reference number by rendering a Razor template
 * file from the configured field value templates folder, using the order's padded serial number
 * and creation date parts as the model. If the template file is missing, rendering throws, or the
 * output is blank, the padded serial number is used instead. A reference number that is already
 * set is left alone, and a null DTO is ignored.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using RazorEngine;
using RazorEngine.Templating;
using System.Collections.Generic;
using System.IO;

namespace Application.MainBoundedContext.ControlModule.Extensions
{
    public static class ControlModuleExtensions
    {
        public static void GenerateDocumentReferenceNumber(this AssetFinanceOrderDTO assetFinanceOrderDTO, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            if (assetFinanceOrderDTO != null)
            {
                // Only a null, empty or whitespace reference number is generated, so calling this
                // again on an order that already has one changes nothing.
                if (string.IsNullOrWhiteSpace(assetFinanceOrderDTO.DocumentReferenceNumber))
                {
                    // Settings are looked up with the caller's service header, and their
                    // FieldValueTemplatesPath is the folder searched for the fixed template file
                    // name.
                    var serviceBrokerSettings = serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader);

                    var documentReferenceNumberTemplateFile = Path.Combine(serviceBrokerSettings.FieldValueTemplatesPath,
                                                                           @"AssetFinanceOrder_DocumentReferenceNumber.cshtml");
                    if (File.Exists(documentReferenceNumberTemplateFile))
                    {
                        try
                        {
                            dynamic documentReferenceNumberDynamicModel = new System.Dynamic.ExpandoObject();
                            // ExpandoObject implements IDictionary<string, object>, so each key
                            // added through this view becomes a dynamic property that the template
                            // can read from its model.
                            IDictionary<string, object> documentReferenceNumberDynamicModelAsIDictionary = documentReferenceNumberDynamicModel as IDictionary<string, object>;
                            documentReferenceNumberDynamicModelAsIDictionary.Add("PaddedSerialNumber", assetFinanceOrderDTO.PaddedSerialNumber);
                            // These are custom format strings. For example, a creation day of 5
                            // gives CreatedDateDay "05", and yy keeps only the last two digits of
                            // the year for CreatedDateYear.
                            documentReferenceNumberDynamicModelAsIDictionary.Add("CreatedDate", assetFinanceOrderDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                            documentReferenceNumberDynamicModelAsIDictionary.Add("CreatedDateDay", assetFinanceOrderDTO.CreatedDate.ToString("dd"));
                            documentReferenceNumberDynamicModelAsIDictionary.Add("CreatedDateMonth", assetFinanceOrderDTO.CreatedDate.ToString("MM"));
                            documentReferenceNumberDynamicModelAsIDictionary.Add("CreatedDateYear", assetFinanceOrderDTO.CreatedDate.ToString("yy"));

                            // The template text is read from disk on every call, even when a
                            // compiled copy is already cached under the same key.
                            var templateContent = File.ReadAllText(documentReferenceNumberTemplateFile);
                            // RunCompile caches the compiled template under its path. Later
                            // calls with the same key can therefore reuse the cached compile.
                            assetFinanceOrderDTO.DocumentReferenceNumber = Engine.Razor.RunCompile(templateContent, documentReferenceNumberTemplateFile, null, documentReferenceNumberDynamicModelAsIDictionary);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The finally block runs after a successful render and after an
                            // exception swallowed by the empty catch, so both a failed render and
                            // blank output fall back to the serial number.
                            if (string.IsNullOrWhiteSpace(assetFinanceOrderDTO.DocumentReferenceNumber))
                            {
                                assetFinanceOrderDTO.DocumentReferenceNumber = assetFinanceOrderDTO.PaddedSerialNumber;
                            }
                        }
                    }
                    else
                    {
                        // With no template file there is nothing to render, so the padded serial
                        // number becomes the reference number directly.
                        assetFinanceOrderDTO.DocumentReferenceNumber = assetFinanceOrderDTO.PaddedSerialNumber;
                    }
                }
            }
        }
    }
}
