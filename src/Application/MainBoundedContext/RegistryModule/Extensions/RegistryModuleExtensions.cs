/*
 * Extension methods that fill derived fields on registry DTOs in place. ComputeOverallScore
 * averages two KYC match percentages into one score, either for a single enrollment request or for
 * each request in a list or page; the collection versions delegate to the single-item version. The
 * three GenerateCustomerReference methods fill a blank customer reference by rendering a Razor
 * template named after that field from the configured template folder. They fall back to a fixed
 * customer number when the file is missing, rendering fails or the output is blank. A null DTO or
 * collection is ignored.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using RazorEngine;
using RazorEngine.Templating;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;

namespace Application.MainBoundedContext.RegistryModule.Extensions
{
   public static class RegistryModuleExtensions
   {
      /// <summary>
      /// Computes the overall-score and sets this value on the supplied instance.
      /// </summary>
      /// <param name="enrollmentRequestDTO"></param>
      public static void ComputeOverallScore(this EnrollmentRequestDTO enrollmentRequestDTO)
      {
         if (enrollmentRequestDTO != null)
         {
            // A bypassed check counts as a full 100. Otherwise the stored Levenshtein percentage
            // is used, and a missing percentage counts as 0 instead of being left out of the
            // average.
            var populationRegisterScore = (enrollmentRequestDTO.BypassIprsKYCValidation) ? 100d :
               ((enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage.HasValue) ? enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage.Value : 0);

            var consumerToBusinessScore = (enrollmentRequestDTO.BypassMpesaKYCValidation) ? 100d :
               ((enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.HasValue) ? enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.Value : 0);

            // Plain mean of the two scores. For example, a population register score of 80 and a
            // bypassed consumer-to-business check give (80 + 100) / 2 = 90, while a missing first
            // score and 70 for the second give (0 + 70) / 2 = 35.
            double overallScore = new List<double> { populationRegisterScore, consumerToBusinessScore }.Average();
            enrollmentRequestDTO.OverallScore = overallScore;
         }
      }

      /// <summary>
      /// Computes the overall-score for each individual item in the collection.
      /// </summary>
      /// <param name="pageCollectionInfo"></param>
      public static void ComputeOverallScore(this PageCollectionInfo<EnrollmentRequestDTO> pageCollectionInfo)
      {
         // The guards skip the loop for a null page, a null inner collection or an empty one. Null
         // items inside still reach the single-item method, which ignores them.
         if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
         {
            foreach (var dto in pageCollectionInfo.PageCollection)
            {
               dto.ComputeOverallScore();
            }
         }
      }

      /// <summary>
      /// Computes the overall-score for each individual item in the collection.
      /// </summary>
      /// <param name="enrollmentRequestDTOs"></param>
      public static void ComputeOverallScore(this List<EnrollmentRequestDTO> enrollmentRequestDTOs)
      {
         // Same delegation for a plain list. Because the call is a static extension, a null
         // element is passed in and ignored instead of throwing.
         if (enrollmentRequestDTOs != null && enrollmentRequestDTOs.Any())
         {
            foreach (var dto in enrollmentRequestDTOs)
            {
               dto.ComputeOverallScore();
            }
         }
      }

      /// <summary>
      /// Generates the Reference1 number using either a configured template found
      /// as per config "FieldValueTemplatesPath" or the system-default template.
      /// </summary>
      /// <param name="customerDTO"></param>
      /// <param name="serviceBrokerConfigOptions"></param>
      /// <param name="serviceHeader"></param>
      public static void GenerateCustomerReference1(this CustomerDTO customerDTO, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
      {
         // Only a blank Reference1 is generated, so a value that is already set is kept. The
         // settings lookup and path building sit outside the try, so failures there reach the
         // caller.
         if (customerDTO != null && string.IsNullOrWhiteSpace(customerDTO.Reference1))
         {
            //Use template implementation
            var serviceBrokerFieldValuesFileName = Path.Combine(serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath, "Customer_Reference1.cshtml");
            // Without the template file the render block is skipped and the default below applies.
            if (File.Exists(serviceBrokerFieldValuesFileName))
            {
               try
               {
                  // The ExpandoObject is filled through its dictionary interface, so the template
                  // can read each value as a named member of the view bag.
                  var viewBag = new ExpandoObject();
                  IDictionary<string, object> addedProperties = viewBag as IDictionary<string, object>;
                  addedProperties.Add("PaddedSerialNumber", customerDTO.PaddedSerialNumber);
                  addedProperties.Add("FormattedMemberNumber", customerDTO.FormattedMemberNumber);
                  addedProperties.Add("PaddedAccountNumber", customerDTO.PaddedAccountNumber);
                  addedProperties.Add("PersonalFileNumber", customerDTO.PersonalFileNumber);
                  // Dates are passed in whole and also split into two-digit day, month and year
                  // parts; tt adds the culture's AM/PM designator beside the 24-hour HH.
                  addedProperties.Add("CreatedDate", customerDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                  addedProperties.Add("CreatedDateDay", customerDTO.CreatedDate.ToString("dd"));
                  addedProperties.Add("CreatedDateMonth", customerDTO.CreatedDate.ToString("MM"));
                  addedProperties.Add("CreatedDateYear", customerDTO.CreatedDate.ToString("yy"));

                  var templateSource = File.ReadAllText(serviceBrokerFieldValuesFileName);
                  // The rendered text becomes Reference1, and the finally block still runs before
                  // the return below completes.
                  customerDTO.Reference1 = RazorEngine.Engine.Razor.RunCompile(templateSource, serviceBrokerFieldValuesFileName, null, viewBag);
                  return;
               }
               catch
               {
                  // Any failure while reading or rendering is swallowed. The finally block then
                  // supplies the fallback, so the caller never sees the error.
                  return;
               }
               finally
               {
                  // Runs after either return, so a blank render result and a failure both end with
                  // PaddedSerialNumber. The line after this try is reached only when the file is
                  // missing.
                  if (string.IsNullOrWhiteSpace(customerDTO.Reference1))
                  {
                     customerDTO.Reference1 = customerDTO.PaddedSerialNumber;
                  }
               }
            }

            // Default when no template exists. If PaddedSerialNumber is itself blank, Reference1
            // stays blank and a later call will try again.
            customerDTO.Reference1 = customerDTO.PaddedSerialNumber;
         }
      }
      /// <summary>
      /// Generates the Reference2 number using either a configured template found
      /// as per config "FieldValueTemplatesPath" or the system-default template.
      /// </summary>
      /// <param name="customerDTO"></param>
      /// <param name="serviceBrokerConfigOptions"></param>
      /// <param name="serviceHeader"></param>
      public static void GenerateCustomerReference2(this CustomerDTO customerDTO, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
      {
         // Same flow as Reference1, but it reads Customer_Reference2.cshtml and falls back to
         // FormattedMemberNumber.
         if (customerDTO != null && string.IsNullOrWhiteSpace(customerDTO.Reference2))
         {
            //Use template implementation
            var serviceBrokerFieldValuesFileName = Path.Combine(serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath, "Customer_Reference2.cshtml");
            if (File.Exists(serviceBrokerFieldValuesFileName))
            {
               try
               {
                  var viewBag = new ExpandoObject();
                  IDictionary<string, object> addedProperties = viewBag as IDictionary<string, object>;
                  // The view bag holds the same eight values for every reference field, so each of
                  // the three templates can use any of them.
                  addedProperties.Add("PaddedSerialNumber", customerDTO.PaddedSerialNumber);
                  addedProperties.Add("FormattedMemberNumber", customerDTO.FormattedMemberNumber);
                  addedProperties.Add("PaddedAccountNumber", customerDTO.PaddedAccountNumber);
                  addedProperties.Add("PersonalFileNumber", customerDTO.PersonalFileNumber);
                  addedProperties.Add("CreatedDate", customerDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                  addedProperties.Add("CreatedDateDay", customerDTO.CreatedDate.ToString("dd"));
                  addedProperties.Add("CreatedDateMonth", customerDTO.CreatedDate.ToString("MM"));
                  addedProperties.Add("CreatedDateYear", customerDTO.CreatedDate.ToString("yy"));

                  var templateSource = File.ReadAllText(serviceBrokerFieldValuesFileName);
                  // The template's path passed to the engine works as its cache key, so each
                  // reference field and template folder keeps its own template.
                  customerDTO.Reference2 = RazorEngine.Engine.Razor.RunCompile(templateSource, serviceBrokerFieldValuesFileName, null, viewBag);
                  return;
               }
               catch
               {
                  // Failures are swallowed here too, which leaves the finally block to set
                  // FormattedMemberNumber when nothing usable was rendered.
                  return;
               }
               finally
               {
                  if (string.IsNullOrWhiteSpace(customerDTO.Reference2))
                  {
                     customerDTO.Reference2 = customerDTO.FormattedMemberNumber;
                  }
               }
            }

            // Reached only when the template file does not exist.
            customerDTO.Reference2 = customerDTO.FormattedMemberNumber;
         }
      }
      /// <summary>
      /// Generates the Reference3 number using either a configured template found
      /// as per config "FieldValueTemplatesPath" or the system-default template.
      /// </summary>
      /// <param name="customerDTO"></param>
      /// <param name="serviceBrokerConfigOptions"></param>
      /// <param name="serviceHeader"></param>
      public static void GenerateCustomerReference3(this CustomerDTO customerDTO, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
      {
         // Third variant: it uses the template Customer_Reference3.cshtml and falls back to
         // PersonalFileNumber, and an existing Reference3 is left untouched.
         if (customerDTO != null && string.IsNullOrWhiteSpace(customerDTO.Reference3))
         {
            //Use template implementation
            var serviceBrokerFieldValuesFileName = Path.Combine(serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FieldValueTemplatesPath, "Customer_Reference3.cshtml");
            if (File.Exists(serviceBrokerFieldValuesFileName))
            {
               try
               {
                  var viewBag = new ExpandoObject();
                  IDictionary<string, object> addedProperties = viewBag as IDictionary<string, object>;
                  addedProperties.Add("PaddedSerialNumber", customerDTO.PaddedSerialNumber);
                  addedProperties.Add("FormattedMemberNumber", customerDTO.FormattedMemberNumber);
                  addedProperties.Add("PaddedAccountNumber", customerDTO.PaddedAccountNumber);
                  addedProperties.Add("PersonalFileNumber", customerDTO.PersonalFileNumber);
                  addedProperties.Add("CreatedDate", customerDTO.CreatedDate.ToString("dd/MM/yyyy HH:mm:ss tt"));
                  addedProperties.Add("CreatedDateDay", customerDTO.CreatedDate.ToString("dd"));
                  addedProperties.Add("CreatedDateMonth", customerDTO.CreatedDate.ToString("MM"));
                  addedProperties.Add("CreatedDateYear", customerDTO.CreatedDate.ToString("yy"));

                  var templateSource = File.ReadAllText(serviceBrokerFieldValuesFileName);
                  // As with the other fields, a blank render result is not kept; the finally block
                  // replaces it with PersonalFileNumber.
                  customerDTO.Reference3 = RazorEngine.Engine.Razor.RunCompile(templateSource, serviceBrokerFieldValuesFileName, null, viewBag);
                  return;
               }
               catch
               {
                  return;
               }
               finally
               {
                  if (string.IsNullOrWhiteSpace(customerDTO.Reference3))
                  {
                     customerDTO.Reference3 = customerDTO.PersonalFileNumber;
                  }
               }
            }

            // Default when no template file exists. A blank PersonalFileNumber leaves Reference3
            // blank, so a later call will generate it again.
            customerDTO.Reference3 = customerDTO.PersonalFileNumber;
         }
      }
   }
}
