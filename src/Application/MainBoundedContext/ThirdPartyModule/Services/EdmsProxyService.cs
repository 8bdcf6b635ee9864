/*
 * Fills in document-viewer links on many kinds of DTOs by setting EdmsUrl and EdmsEnabled on each
 * item in place; nothing is returned. Most BuildEdmsUrl overloads read a provider number from the
 * service broker settings, cast it to EdmsServiceProvider and switch on it. The chosen branch then
 * either builds the link locally with UriBuilder, or, for EnVision, asks a SOAP service for a
 * preview link item by item. Local builds use that provider's host, port and scheme plus a path
 * and query looked up by a key field. The three member-file overloads skip the switch and go
 * straight to one provider. The overloads share only the injected configuration readers and
 * logger, keep no state between calls and need no call order; a disabled, unmatched or unhandled
 * provider leaves the DTOs as they were.
 */
#region Using

using System;
using System.Linq;
using System.Web;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using es2.caltano.Web_Service_WF;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Disposable;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Http;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// Provides services that expose Enterprise Document Management Systems capability (EdmsProxyService)
    /// </summary>
    public class EdmsProxyService : IEdmsProxyService
    {
        #region Private Fields

        /// <summary>
        /// Read at the start of every switching overload; its EdmsServiceProvider number decides
        /// which provider branch runs for that call. The Case 360, EnVision and Alfresco
        /// member-file overloads never consult it.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        /// <summary>
        /// Gives the Case 360 collection (Enabled flag, host, port, scheme) and, by
        /// Case360KeyField, the element whose Path and Query are combined with a DTO identifier.
        /// </summary>
        private readonly ICase360ConfigOptions _case360ConfigOptions;
        /// <summary>
        /// Gives the EnVision Enabled flag and, per service header, the credentials,
        /// DownloadOriginalDoc, LogEnabled and TimeToBeReceived values used to set up and call the
        /// SOAP client.
        /// </summary>
        private readonly IEnVisionConfigOptions _enVisionConfigOptions;
        /// <summary>
        /// Alfresco host data plus per-key elements. The Alfresco branches parse the element's
        /// query and add named parameters, where Case 360 and Coseke append a raw value.
        /// </summary>
        private readonly IAlfrescoConfigOptions _alfrescoConfigOptions;
        /// <summary>
        /// Coseke host data plus per-key elements. The Coseke branches append the identifier
        /// straight onto the element's query, and the employee overload reads two elements for each
        /// item.
        /// </summary>
        private readonly ICosekeConfigOptions _cosekeConfigOptions;
        /// <summary>
        /// SharePoint host data plus per-key elements. The SharePoint branches put the identifier
        /// into the path as the last segment and never set a query.
        /// </summary>
        private readonly ISharePointConfigOptions _sharePointConfigOptions;
        /// <summary>
        /// Receives the EnVision failure messages and is also handed to each
        /// EnVisionInjectInspectorBehavior attached to a newly created SOAP client.
        /// </summary>
        private readonly ILogger _logger;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EdmsProxyService"/> class.
        /// </summary>
        /// <param name="serviceBrokerConfigOptions">The service broker configuration options.</param>
        /// <param name="case360ConfigOptions">The case360 configuration options.</param>
        /// <param name="enVisionConfigOptions">The en vision configuration options.</param>
        /// <param name="alfrescoConfigOptions">The alfresco configuration options.</param>
        /// <param name="cosekeConfigOptions">The cosekee configuration options.</param>
        /// <param name="sharePointConfigOptions">The share point configuration options.</param>
        /// <param name="logger">The logger.</param>
        /// <exception cref="System.ArgumentNullException">
        /// serviceBrokerConfigOptions
        /// or
        /// case360ConfigOptions
        /// or
        /// enVisionConfigOptions
        /// or
        /// alfrescoConfigOptions
        /// or
        /// cosekeConfigOptions
        /// or
        /// sharePointConfigOptions
        /// or
        /// logger
        /// </exception>
        public EdmsProxyService(
            IServiceBrokerConfigOptions serviceBrokerConfigOptions,
            ICase360ConfigOptions case360ConfigOptions,
            IEnVisionConfigOptions enVisionConfigOptions,
            IAlfrescoConfigOptions alfrescoConfigOptions,
            ICosekeConfigOptions cosekeConfigOptions,
            ISharePointConfigOptions sharePointConfigOptions,
            ILogger logger)
        {
            //-- Validate parameters
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");
            // Each dependency is checked before any field is assigned. The overloads therefore
            // dereference these fields freely and never test them for null.
            if (case360ConfigOptions == null) throw new ArgumentNullException("case360ConfigOptions");
            if (enVisionConfigOptions == null) throw new ArgumentNullException("enVisionConfigOptions");
            if (alfrescoConfigOptions == null) throw new ArgumentNullException("alfrescoConfigOptions");
            if (cosekeConfigOptions == null) throw new ArgumentNullException("cosekeConfigOptions");
            if (sharePointConfigOptions == null) throw new ArgumentNullException("sharePointConfigOptions");
            if (logger == null) throw new ArgumentNullException("logger");

            //-- Setup
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            // Assignment happens only after every check has passed. The fields are readonly, so
            // the configuration sources cannot be replaced once the service is built.
            _case360ConfigOptions = case360ConfigOptions;
            _enVisionConfigOptions = enVisionConfigOptions;
            _alfrescoConfigOptions = alfrescoConfigOptions;
            _cosekeConfigOptions = cosekeConfigOptions;
            _sharePointConfigOptions = sharePointConfigOptions;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Customer --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="customerDTOs">The customer dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params CustomerDTO[] customerDTOs)
        {
            //-- Parsing call
            if (customerDTOs == null || !customerDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // The cast does not validate the number. A configured value that matches no
            // EdmsServiceProvider member falls through this switch, which has no default case, so
            // every customer keeps its previous EdmsUrl and EdmsEnabled.
            switch (edmsServiceProvider)
            {
                // Case 360 links are assembled locally with no network call. Each customer gets
                // one URL made from the shared host settings and a path and query chosen for that
                // customer.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Any Enabled value other than exactly 1, such as 0 or 2, skips the branch.
                    // The break leaves the switch, so no customer is touched and no other provider
                    // is tried as a fallback.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerDTO item in customerDTOs)
                    {
                        // The member-documents key is the default. Only the type test on the next
                        // line can move a customer to the business key.
                        Case360KeyField case360KeyField = Case360KeyField.GetMemberDocuments;
                        // When In reports the membership class customer type as 1 or 3, the
                        // business-documents element is used. For example, type 2 keeps
                        // GetMemberDocuments and type 3 switches. The test runs per customer, so
                        // one call can mix both keys.
                        if (item.MembershipClassCustomerType.In(new byte[] { 1, 3 })) case360KeyField = Case360KeyField.GetBusinessDocuments;

                        // The lookup sits inside the loop because the key can differ from one
                        // customer to the next.
                        Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(case360KeyField);

                        // A new builder for each customer keeps one item's path and query from
                        // carrying over into the next URL.
                        UriBuilder f1 = new UriBuilder();
                        {
                            // Host, port and scheme come from the collection-level settings and
                            // are shared by every key. Only path and query vary with the element.
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The member number is concatenated onto the configured query with no
                            // encoding, so that query must end where the value belongs. For
                            // example, query "member=" and number "00042" give "member=00042". A
                            // null number adds nothing, leaving only the configured query.
                            f1.Query = case360Settings.Query + item.FormattedMemberNumber;
                        }

                        // Formatting the builder through the "{0}" pattern turns it into the full
                        // URL text stored on the DTO.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // EdmsEnabled is true only when the stored text is an absolute,
                        // well-formed URI. Otherwise EdmsUrl still keeps the text, but the flag is
                        // false.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    // Ends the Case 360 branch. C# does not allow control to fall into the next
                    // case, so every branch ends in break.
                    break;

                // EnVision is the only provider whose links come from a remote service. Each
                // usable customer costs one SOAP call instead of a local assembly.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (CustomerDTO item in customerDTOs)
                        {
                            // A customer without an origin identifier is skipped before any call
                            // is made, and keeps its previous EdmsUrl and EdmsEnabled.
                            if (string.IsNullOrWhiteSpace(item.OriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // The identifier must parse as a 32-bit integer. " 42 " parses to 42
                            // because surrounding spaces are allowed, while "42a" fails and
                            // "2147483648" overflows. A customer whose identifier fails is skipped
                            // without a call.
                            if (!Int32.TryParse(item.OriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            // DownloadOriginalDoc equal to 1 passes true to the service. Any other
                            // value passes false.
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // Credentials come from the per-header settings. documentMessage
                            // starts empty and is passed by ref, so an empty message after the
                            // call is read as success.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A non-blank message counts as failure whatever link was returned. It
                            // is logged with the document tree id, and the customer is left
                            // unchanged.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("CustomerDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                // continue moves on to the next customer, so one reported failure
                                // does not stop the batch. An exception from the call is not
                                // caught here; it ends the loop, and the using block still
                                // disposes the client.
                                continue;
                            }

                            // The returned link is stored exactly as received. A null or relative
                            // link makes the check below set EdmsEnabled to false.
                            item.EdmsUrl = documentUrl;
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco links carry their values as named query parameters, not as a raw
                // suffix, and they also include the calling user's name from the service header.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // The same Enabled rule applies here: any value but 1 leaves every customer
                    // untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerDTO item in customerDTOs)
                    {
                        // Starts from the member-documents key, as in the Case 360 branch.
                        AlfrescoKeyField alfrescoKeyField = AlfrescoKeyField.GetMemberDocuments;
                        // The same 1-or-3 customer-type test as in Case 360 picks the Alfresco
                        // business key per customer.
                        if (item.MembershipClassCustomerType.In(new byte[] { 1, 3 })) alfrescoKeyField = AlfrescoKeyField.GetBusinessDocuments;

                        // Read per customer because the key may change between iterations.
                        AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(alfrescoKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            // Connection parts are shared by all keys. Only the element supplies
                            // path and query.
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // ParseQueryString splits the configured query into a name/value
                            // collection. The collection's ToString writes the pairs back
                            // URL-encoded, which is why member and user values are added to it
                            // rather than concatenated.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // A null member number becomes an empty string, so the memberId
                            // parameter is always present, as "memberId=" when the number is
                            // missing.
                            queryCollection.Add("memberId", item.FormattedMemberNumber ?? "");
                            // userId comes from the service header, not from the DTO, so every
                            // link in one call carries the same user. serviceHeader must not be
                            // null in this branch.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Formatting the collection yields the encoded query. For example,
                            // configured "view=member" plus member 00042 and user clerk1 give
                            // "view=member&memberId=00042&userId=clerk1".
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // The builder, now holding the encoded query, becomes the stored URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Same absolute-URI test as the other branches.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // For customers, Coseke always uses the member-documents key; unlike Case 360 and
                // Alfresco it ignores the customer type.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Coseke disabled means no customer link is built in this call.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerDTO item in customerDTOs)
                    {
                        // The key is fixed, yet the element is read again on every iteration and
                        // is the same for every customer.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw concatenation as in Case 360. For example, query "id=" and
                            // member "00042" give "id=00042".
                            f1.Query = cosekeSettings.Query + item.FormattedMemberNumber;
                        }

                        // Same formatting into URL text as in the other local branches.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint files documents by folder: the member number becomes the final path
                // segment and no query is set.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerDTO item in customerDTOs)
                    {
                        // Always the member-documents element, read once per customer.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The path joins the element path, "/" and the member number. For
                            // example, "/sites/members" with "00042" gives "/sites/members/00042".
                            // A null number leaves a trailing slash.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // The flag is computed from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    // Ends the last case. No default follows, so an unlisted provider value
                    // changes nothing.
                    break;
            }
        }

        /// <summary>
        /// LoanCase --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="loanCaseDTOs">The loan case dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanCaseDTO[] loanCaseDTOs)
        {
            //-- Parsing call
            if (loanCaseDTOs == null || !loanCaseDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Loan case links are keyed by the loan's DocumentReferenceNumber in Case 360 and
            // Coseke, by member and loan numbers in Alfresco, and by the borrower's member number
            // in SharePoint.
            switch (edmsServiceProvider)
            {
                // Case 360 for loan cases always uses the loan-documents key, with no per-item
                // choice.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // A disabled Case 360 leaves every loan case as it was.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (LoanCaseDTO item in loanCaseDTOs)
                    {
                        // The loan-documents element is read once before the loop because every
                        // loan case uses the same key. Each iteration still gets its own builder.
                        UriBuilder f1 = new UriBuilder();
                        {
                            // Host, port and scheme are the same for every loan case in the call.
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The reference number is appended raw. For example, query "loan=" and
                            // reference "LN-7" give "loan=LN-7". A null reference leaves only the
                            // configured query.
                            f1.Query = case360Settings.Query + item.DocumentReferenceNumber;
                        }

                        // Stores the formatted URL text on the loan case.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // The flag depends only on whether that text is an absolute, well-formed
                        // URI.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Loan cases reuse the customer SOAP flow, keyed by the loan case's own
                // OriginIdentifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (LoanCaseDTO item in loanCaseDTOs)
                        {
                            // Loan cases with a blank origin identifier are skipped, and no
                            // service call is made for them.
                            if (string.IsNullOrWhiteSpace(item.OriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // The identifier must be an Int32. For example, "0017" parses to 17,
                            // while "17.0" fails and is skipped.
                            if (!Int32.TryParse(item.OriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            // Recomputed for each item from the same settings, so it is the same
                            // for every loan case in the call.
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One blocking call per loan case, all through the single client
                            // created above, so a batch of n usable items makes n round trips.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A message from the service means no link is written for this loan
                            // case. Its EdmsUrl and EdmsEnabled stay as they were.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                // The log line carries the type name, the numeric document tree id
                                // and the service's message.
                                _logger.LogInfo("LoanCaseDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // The service's link replaces any previous EdmsUrl only on success.
                            item.EdmsUrl = documentUrl;
                            // A null link from the service makes the flag false.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco loan links carry three added parameters: member number, loan number and
                // user.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves the loan cases untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanCaseDTO item in loanCaseDTOs)
                    {
                        // The Alfresco loan-documents element was read once above the loop and is
                        // shared by all items.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed again for each loan case, so parameters added for one item
                            // never build up in the next item's collection.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The borrower's formatted member number. Null becomes an empty value.
                            queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                            // The loan's reference number travels as loanNo, added after memberId.
                            queryCollection.Add("loanNo", item.DocumentReferenceNumber ?? "");
                            // The order of the Add calls fixes the output order: configured pairs,
                            // then memberId, loanNo and userId.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // The formatted collection becomes the encoded query string.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Same URL formatting as the other branches.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke loan links use the loan-documents element, read once, with the reference
                // number appended raw.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Coseke disabled means no loan case gets a link here.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanCaseDTO item in loanCaseDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // For example, query "ref=" and reference "LN-7" give "ref=LN-7".
                            f1.Query = cosekeSettings.Query + item.DocumentReferenceNumber;
                        }

                        // Stores the assembled URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint for loan cases reads the member-documents element and files the link
                // under the borrower's member number, not the loan reference.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // SharePoint disabled leaves loan cases unchanged.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanCaseDTO item in loanCaseDTOs)
                    {
                        // Path only; this branch never sets a query.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // FormattedCustomerMemberNumber is the last segment, so every loan
                            // case of one member gets the same URL.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Same well-formedness test on the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// LoanDisbursementQueue --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="loanDisbursementQueueDTOs">The loan disbursement queue dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanDisbursementQueueDTO[] loanDisbursementQueueDTOs)
        {
            //-- Parsing call
            if (loanDisbursementQueueDTOs == null || !loanDisbursementQueueDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Queue entries carry flattened loan case fields. Every branch reads the
            // LoanCase-prefixed properties, so the link points at the underlying loan case's
            // documents.
            switch (edmsServiceProvider)
            {
                // Case 360 uses the loan-documents key for every queue entry.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Anything but Enabled == 1 leaves the queue entries as they were.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (LoanDisbursementQueueDTO item in loanDisbursementQueueDTOs)
                    {
                        // One builder per queue entry, sharing the single loan-documents element
                        // read above.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // LoanCaseDocumentReferenceNumber is appended raw, giving the same
                            // Case 360 link the loan case itself would get.
                            f1.Query = case360Settings.Query + item.LoanCaseDocumentReferenceNumber;
                        }

                        // Stores the URL text on the queue entry.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // EdmsEnabled mirrors whether that text is an absolute, well-formed URI.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision for queue entries goes through the same per-item SOAP lookup.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (LoanDisbursementQueueDTO item in loanDisbursementQueueDTOs)
                        {
                            // For queue entries the document tree id comes from
                            // LoanCaseElectronicDocumentId, not from an origin identifier. A blank
                            // id means no call.
                            if (string.IsNullOrWhiteSpace(item.LoanCaseElectronicDocumentId)) continue;

                            int docTreeValue = 0;
                            // Must parse as Int32. For example, "0042" gives 42, and "abc" is
                            // skipped.
                            if (!Int32.TryParse(item.LoanCaseElectronicDocumentId ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            // Same DownloadOriginalDoc == 1 test as the other EnVision loops.
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One service call per queue entry with a valid id, all sharing the
                            // same client.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A non-blank message is logged, and the entry keeps its previous
                            // values.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("LoanDisbursementQueueDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link unchanged.
                            item.EdmsUrl = documentUrl;
                            // The flag is false if the returned link is null or not absolute.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco queue links use the loan-documents element with member, loan and user
                // parameters.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco means no queue entry changes.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementQueueDTO item in loanDisbursementQueueDTOs)
                    {
                        // The element fetched above the loop supplies path and query for every
                        // entry.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // A fresh collection per entry keeps the added parameters from piling
                            // up.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The member number comes from the flattened loan case customer field.
                            queryCollection.Add("memberId", item.FormattedLoanCaseCustomerMemberNumber ?? "");
                            // loanNo carries the loan case reference; null becomes empty.
                            queryCollection.Add("loanNo", item.LoanCaseDocumentReferenceNumber ?? "");
                            // Same user for every entry in the call.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query text from the collection.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Formats the full URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke queue links append the loan case reference to the loan-documents query.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Any Enabled value but 1 skips this branch.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementQueueDTO item in loanDisbursementQueueDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append of the loan case reference.
                            f1.Query = cosekeSettings.Query + item.LoanCaseDocumentReferenceNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint files queue entries under the loan customer's member number, using
                // the member-documents element.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // SharePoint disabled leaves entries untouched.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementQueueDTO item in loanDisbursementQueueDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The loan customer's member number becomes the last path segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedLoanCaseCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// LoanDisbursementBatchEntry --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="loanDisbursementBatchEntryDTOs">The loan disbursement batch entry dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanDisbursementBatchEntryDTO[] loanDisbursementBatchEntryDTOs)
        {
            //-- Parsing call
            if (loanDisbursementBatchEntryDTOs == null || !loanDisbursementBatchEntryDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Batch entries expose the same LoanCase-prefixed properties as queue entries, so both
            // kinds of disbursement record resolve to the loan case's documents in every branch.
            switch (edmsServiceProvider)
            {
                // Case 360 again uses the loan-documents key for all entries.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves every batch entry unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (LoanDisbursementBatchEntryDTO item in loanDisbursementBatchEntryDTOs)
                    {
                        // New builder per entry over the shared loan-documents element.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The loan case reference is appended raw, as for queue entries.
                            f1.Query = case360Settings.Query + item.LoanCaseDocumentReferenceNumber;
                        }

                        // Stores the URL text on the batch entry.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // The absolute-URI test decides EdmsEnabled.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision path for batch entries, one SOAP call per usable entry.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (LoanDisbursementBatchEntryDTO item in loanDisbursementBatchEntryDTOs)
                        {
                            // A blank LoanCaseElectronicDocumentId means the entry is skipped with
                            // no call.
                            if (string.IsNullOrWhiteSpace(item.LoanCaseElectronicDocumentId)) continue;

                            int docTreeValue = 0;
                            // A non-integer or out-of-range id also skips the entry.
                            if (!Int32.TryParse(item.LoanCaseElectronicDocumentId ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            // The original-document flag comes from the per-header settings.
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // The service fills documentMessage by ref when it has something to
                            // report.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // Any non-blank message is treated as failure, and no link is written.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("LoanDisbursementBatchEntryDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Successful lookups store the link as returned.
                            item.EdmsUrl = documentUrl;
                            // A null link gives false here.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco batch links carry memberId, loanNo and userId.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves the batch entries as they are.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementBatchEntryDTO item in loanDisbursementBatchEntryDTOs)
                    {
                        // Each entry gets its own builder and, below, its own parsed query
                        // collection.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsing the element's query per entry keeps each entry's parameters
                            // separate.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The member number is taken from the flattened loan case customer.
                            queryCollection.Add("memberId", item.FormattedLoanCaseCustomerMemberNumber ?? "");
                            // The loan reference goes in loanNo.
                            queryCollection.Add("loanNo", item.LoanCaseDocumentReferenceNumber ?? "");
                            // userId is shared by the whole call.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Becomes the encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke batch links use the loan-documents element with a raw reference suffix.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetLoanDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementBatchEntryDTO item in loanDisbursementBatchEntryDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append, as for queue entries.
                            f1.Query = cosekeSettings.Query + item.LoanCaseDocumentReferenceNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint batch links go under the loan customer's member number folder.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint leaves entries unchanged.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (LoanDisbursementBatchEntryDTO item in loanDisbursementBatchEntryDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The member number is the final path segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedLoanCaseCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// EnrollmentRequest --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="enrollmentRequestDTOs">The enrollment request dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params EnrollmentRequestDTO[] enrollmentRequestDTOs)
        {
            //-- Parsing call
            if (enrollmentRequestDTOs == null || !enrollmentRequestDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Enrollment requests are keyed by IdentificationNumber in the locally built branches
            // and by OriginIdentifier in EnVision.
            switch (edmsServiceProvider)
            {
                // Case 360 enrollment links use the member-enrollment-documents key for every
                // request.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves requests unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetMemberEnrollmentDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (EnrollmentRequestDTO item in enrollmentRequestDTOs)
                    {
                        // The enrollment element read above the loop is shared by all requests.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // IdentificationNumber is appended raw. For example, query "idno=" and
                            // number "12345678" give "idno=12345678".
                            f1.Query = case360Settings.Query + item.IdentificationNumber;
                        }

                        // Stores the URL text on the request.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Same absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision enrollment lookups use the request's OriginIdentifier as the document
                // tree id.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (EnrollmentRequestDTO item in enrollmentRequestDTOs)
                        {
                            // Requests without an origin identifier get no call and keep their
                            // previous values.
                            if (string.IsNullOrWhiteSpace(item.OriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // The identifier must be an Int32; otherwise the request is skipped.
                            if (!Int32.TryParse(item.OriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable request through the shared client.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A message from the service is logged, and the request is skipped.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("EnrollmentRequestDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the returned link.
                            item.EdmsUrl = documentUrl;
                            // False for a null or non-absolute link.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco enrollment links send idNo rather than memberId, plus userId.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves requests untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetMemberEnrollmentDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (EnrollmentRequestDTO item in enrollmentRequestDTOs)
                    {
                        // The enrollment element fetched once above supplies path and query.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // A fresh parse per request keeps the parameters of different requests
                            // apart.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The identification number becomes idNo; null becomes empty.
                            queryCollection.Add("idNo", item.IdentificationNumber ?? "");
                            // The calling user from the header, the same for all requests in the
                            // call.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query string.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke has no enrollment key here: requests use the member-documents element
                // with the identification number appended.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Anything but Enabled == 1 skips Coseke.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (EnrollmentRequestDTO item in enrollmentRequestDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append of IdentificationNumber.
                            f1.Query = cosekeSettings.Query + item.IdentificationNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint files enrollment requests under a folder named by the identification
                // number.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint leaves requests as they were.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (EnrollmentRequestDTO item in enrollmentRequestDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // For example, path "/sites/members" and number "12345678" give
                            // "/sites/members/12345678".
                            f1.Path = sharePointSettings.Path + "/" + item.IdentificationNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// CustomerAccount --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="customerAccountDTOs">The customer account dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params CustomerAccountDTO[] customerAccountDTOs)
        {
            //-- Parsing call
            if (customerAccountDTOs == null || !customerAccountDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // For customer accounts the key follows LoanCaseId. Accounts tied to a loan case get
            // loan documents; all others get member documents.
            switch (edmsServiceProvider)
            {
                // Case 360 picks the key and the identifier per account.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves accounts unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerAccountDTO item in customerAccountDTOs)
                    {
                        // Member documents are the default for accounts with no loan case.
                        Case360KeyField case360KeyField = Case360KeyField.GetMemberDocuments;
                        // A non-null LoanCaseId switches to the loan-documents element. For
                        // example, an account with a LoanCaseId uses the loan key, while one with
                        // null keeps the member key.
                        if (item.LoanCaseId != null) case360KeyField = Case360KeyField.GetLoanDocuments;

                        // Read per account because the key depends on that account's LoanCaseId.
                        Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(case360KeyField);

                        // A fresh builder per account.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The appended value follows the chosen key: the loan reference for
                            // loan documents, the member number otherwise. The value therefore
                            // always matches the element's query.
                            if (case360KeyField == Case360KeyField.GetLoanDocuments)
                            { f1.Query = case360Settings.Query + item.LoanCaseDocumentReferenceNumber; }
                            else { f1.Query = case360Settings.Query + item.FormattedCustomerMemberNumber; }
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Same absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Only loan-linked accounts can get an EnVision link, because the lookup uses the
                // loan case's origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (CustomerAccountDTO item in customerAccountDTOs)
                        {
                            // Accounts with no LoanCaseId, or with a blank
                            // LoanCaseOriginIdentifier, are skipped before any call.
                            if (item.LoanCaseId == null || string.IsNullOrWhiteSpace(item.LoanCaseOriginIdentifier))
                                continue;

                            int docTreeValue = 0;
                            // The loan origin identifier must parse as Int32.
                            if (!Int32.TryParse(item.LoanCaseOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            // Same original-document flag as the other EnVision loops.
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per loan-linked account with a valid id.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the account is left unchanged.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("CustomerAccountDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // False for a null or relative link.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco also switches keys on LoanCaseId and adds loanNo only for loan-linked
                // accounts.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves accounts untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerAccountDTO item in customerAccountDTOs)
                    {
                        // The member key is the default.
                        AlfrescoKeyField alfrescoKeyField = AlfrescoKeyField.GetMemberDocuments;
                        // A non-null LoanCaseId selects the loan-documents element.
                        if (item.LoanCaseId != null) alfrescoKeyField = AlfrescoKeyField.GetLoanDocuments;

                        // Per-account lookup, since the key varies.
                        AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(alfrescoKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed per account so the added parameters stay separate.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The loan variant adds loanNo between memberId and userId. Both
                            // variants always send memberId.
                            if (alfrescoKeyField == AlfrescoKeyField.GetLoanDocuments)
                            {
                                // The customer's member number, null as empty.
                                queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                                // The loan case reference as loanNo.
                                queryCollection.Add("loanNo", item.LoanCaseDocumentReferenceNumber ?? "");
                                // The calling user.
                                queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");
                            }
                            else
                            {
                                // The member variant sends only memberId and userId.
                                queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                                queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");
                            }

                            // Encoded query string.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke follows the same LoanCaseId rule as Case 360.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerAccountDTO item in customerAccountDTOs)
                    {
                        // Member documents by default.
                        CosekeKeyField cosekeKeyField = CosekeKeyField.GetMemberDocuments;
                        // A non-null LoanCaseId selects the loan-documents element.
                        if (item.LoanCaseId != null) cosekeKeyField = CosekeKeyField.GetLoanDocuments;

                        // Looked up per account.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(cosekeKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Loan accounts append the loan reference; others append the member
                            // number.
                            if (cosekeKeyField == CosekeKeyField.GetLoanDocuments)
                            { f1.Query = cosekeSettings.Query + item.LoanCaseDocumentReferenceNumber; }
                            else { f1.Query = cosekeSettings.Query + item.FormattedCustomerMemberNumber; }
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint ignores LoanCaseId and files every account under the customer's
                // member number.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint leaves accounts as they were.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (CustomerAccountDTO item in customerAccountDTOs)
                    {
                        // Always the member-documents element, read per account.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // Every account of one customer therefore gets the same folder URL.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// MicroCreditGroup --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="microCreditGroupDTOs">The micro credit group dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupDTO[] microCreditGroupDTOs)
        {
            //-- Parsing call
            if (microCreditGroupDTOs == null || !microCreditGroupDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Micro credit groups use business documents in Case 360 and Alfresco and member
            // documents in Coseke and SharePoint. Every branch keys on the group customer's member
            // number.
            switch (edmsServiceProvider)
            {
                // Case 360 uses the business-documents key for every group.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves the groups unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetBusinessDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (MicroCreditGroupDTO item in microCreditGroupDTOs)
                    {
                        // The business element read above is shared by all groups.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The group customer's member number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Same absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision lookups for groups use the group customer's origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (MicroCreditGroupDTO item in microCreditGroupDTOs)
                        {
                            // Groups with a blank customer origin identifier are skipped.
                            if (string.IsNullOrWhiteSpace(item.CustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // The identifier must parse as Int32.
                            if (!Int32.TryParse(item.CustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable group.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the group keeps its previous
                            // values.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("EnrollmentRequestDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // False for a null or relative link.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco for groups uses the business-documents element with memberId and
                // userId.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves groups untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetBusinessDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupDTO item in microCreditGroupDTOs)
                    {
                        // One builder per group, sharing the element read above.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // A fresh parse per group.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The group customer's member number as memberId.
                            queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke treats groups like members and uses the member-documents element.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupDTO item in microCreditGroupDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append of the group's member number.
                            f1.Query = cosekeSettings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint files groups under the group customer's member number.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint leaves groups unchanged.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupDTO item in microCreditGroupDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The member number is the last path segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// MicroCreditGroupSummary --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="microCreditGroupSummaryDTOs">The micro credit group summary dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupSummaryDTO[] microCreditGroupSummaryDTOs)
        {
            //-- Parsing call
            if (microCreditGroupSummaryDTOs == null || !microCreditGroupSummaryDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Summary records get the same keys and the same customer fields as full group
            // records, so a group and its summary resolve to the same link.
            switch (edmsServiceProvider)
            {
                // Business documents in Case 360, as for full groups.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves summaries unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetBusinessDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (MicroCreditGroupSummaryDTO item in microCreditGroupSummaryDTOs)
                    {
                        // The shared business element supplies path and query.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The member number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision for summaries uses the customer origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (MicroCreditGroupSummaryDTO item in microCreditGroupSummaryDTOs)
                        {
                            // A blank identifier means no call.
                            if (string.IsNullOrWhiteSpace(item.CustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // A non-integer identifier is skipped.
                            if (!Int32.TryParse(item.CustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable summary.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A message means the summary is logged and skipped.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("EnrollmentRequestDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // Null or relative gives false.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco business-documents element with memberId and userId.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco changes nothing.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetBusinessDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupSummaryDTO item in microCreditGroupSummaryDTOs)
                    {
                        // One builder per summary.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh each time.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // memberId from the summary's customer.
                            queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke member-documents element, as for full groups.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupSummaryDTO item in microCreditGroupSummaryDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append.
                            f1.Query = cosekeSettings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint member folder by customer number.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint changes nothing.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupSummaryDTO item in microCreditGroupSummaryDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // Member number as the last segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// MicroCreditGroupMember --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="microCreditGroupMemberDTOs">The micro credit group member dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupMemberDTO[] microCreditGroupMemberDTOs)
        {
            //-- Parsing call
            if (microCreditGroupMemberDTOs == null || !microCreditGroupMemberDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Group members are individual customers, so every locally built branch uses the
            // member-documents key with the member's customer number.
            switch (edmsServiceProvider)
            {
                // Case 360 member documents for every group member.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves members unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Obtain the case 360 configuration element
                    Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (MicroCreditGroupMemberDTO item in microCreditGroupMemberDTOs)
                    {
                        // The shared member element supplies path and query.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The member's customer number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision lookups use each member's customer origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (MicroCreditGroupMemberDTO item in microCreditGroupMemberDTOs)
                        {
                            // A blank identifier skips the member.
                            if (string.IsNullOrWhiteSpace(item.CustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // It must parse as Int32.
                            if (!Int32.TryParse(item.CustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable member.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the member is skipped.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("EnrollmentRequestDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // False for a null or relative link.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco member-documents element with memberId and userId.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves members untouched.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupMemberDTO item in microCreditGroupMemberDTOs)
                    {
                        // One builder per member.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh per member.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // memberId from the member's customer number.
                            queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke member-documents element.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Obtain the Coseke configuration element
                    CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupMemberDTO item in microCreditGroupMemberDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append.
                            f1.Query = cosekeSettings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint member folder.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint changes nothing.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Obtain the Share Point configuration element
                    SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (MicroCreditGroupMemberDTO item in microCreditGroupMemberDTOs)
                    {
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // Member number as the final segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// WithdrawalNotification --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="withdrawalNotificationDTOs">The withdrawal notification dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params WithdrawalNotificationDTO[] withdrawalNotificationDTOs)
        {
            //-- Parsing call
            if (withdrawalNotificationDTOs == null || !withdrawalNotificationDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Withdrawal notifications follow the customer rule in Case 360 and Alfresco, where
            // type 1 or 3 means business. Coseke uses its own withdrawal-notification element.
            switch (edmsServiceProvider)
            {
                // The Case 360 key is chosen per notification.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves notifications unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalNotificationDTO item in withdrawalNotificationDTOs)
                    {
                        // Member documents by default.
                        Case360KeyField case360KeyField = Case360KeyField.GetMemberDocuments;
                        // When In reports the customer's membership class type as 1 or 3, the
                        // business element is used.
                        if (item.CustomerMembershipClassCustomerType.In(new byte[] { 1, 3 })) case360KeyField = Case360KeyField.GetBusinessDocuments;

                        // Read per notification because the key varies.
                        Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(case360KeyField);

                        // A fresh builder per notification.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The customer's member number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision lookups use the notification customer's origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (WithdrawalNotificationDTO item in withdrawalNotificationDTOs)
                        {
                            // A blank identifier means no call.
                            if (string.IsNullOrWhiteSpace(item.CustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // It must parse as Int32.
                            if (!Int32.TryParse(item.CustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable notification.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the notification is left
                            // unchanged.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("WithdrawalNotificationDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // Null or relative gives false.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco picks the key with the same 1-or-3 type test.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco changes nothing.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalNotificationDTO item in withdrawalNotificationDTOs)
                    {
                        // Member documents by default.
                        AlfrescoKeyField alfrescoKeyField = AlfrescoKeyField.GetMemberDocuments;
                        // Type 1 or 3 selects business documents.
                        if (item.CustomerMembershipClassCustomerType.In(new byte[] { 1, 3 })) alfrescoKeyField = AlfrescoKeyField.GetBusinessDocuments;

                        // Per-notification lookup.
                        AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(alfrescoKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh per notification.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // memberId from the notification's customer.
                            queryCollection.Add("memberId", item.FormattedCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke uses GetMemberWithdrawalNotification, a dedicated element, instead of the
                // member-documents one, whatever the customer type.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalNotificationDTO item in withdrawalNotificationDTOs)
                    {
                        // The key is fixed, but the element is read on every iteration.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberWithdrawalNotification);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // The member number is appended raw to the withdrawal-notification
                            // query.
                            f1.Query = cosekeSettings.Query + item.FormattedCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalNotificationDTO item in withdrawalNotificationDTOs)
                    {
                        // SharePoint uses the member-documents element, read per notification.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The customer's member number is the last path segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// WithdrawalSettlementBatchEntry --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="withdrawalSettlementBatchEntryDTOs">The withdrawal settlement batch entry dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params WithdrawalSettlementBatchEntryDTO[] withdrawalSettlementBatchEntryDTOs)
        {
            //-- Parsing call
            if (withdrawalSettlementBatchEntryDTOs == null || !withdrawalSettlementBatchEntryDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Settlement batch entries reach the customer through WithdrawalNotification-prefixed
            // fields and otherwise follow the withdrawal notification rules.
            switch (edmsServiceProvider)
            {
                // The Case 360 key is chosen per entry.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves the entries unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalSettlementBatchEntryDTO item in withdrawalSettlementBatchEntryDTOs)
                    {
                        // Member documents by default.
                        Case360KeyField case360KeyField = Case360KeyField.GetMemberDocuments;
                        // Here 1 and 3 are supplied as an int array rather than a byte array. Type
                        // 1 or 3 still selects business documents.
                        if (item.WithdrawalNotificationCustomerMembershipClassCustomerType.In(new int[] { 1, 3 })) case360KeyField = Case360KeyField.GetBusinessDocuments;

                        // Per-entry lookup.
                        Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(case360KeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The notification customer's member number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedWithdrawalNotificationCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision lookups use the notification customer's origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (WithdrawalSettlementBatchEntryDTO item in withdrawalSettlementBatchEntryDTOs)
                        {
                            // A blank identifier skips the entry.
                            if (string.IsNullOrWhiteSpace(item.WithdrawalNotificationCustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // It must parse as Int32.
                            if (!Int32.TryParse(item.WithdrawalNotificationCustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable entry.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the entry is skipped.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("WithdrawalSettlementBatchEntryDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // Null or relative gives false.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco key chosen by the same int-array 1-or-3 test.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco changes nothing.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalSettlementBatchEntryDTO item in withdrawalSettlementBatchEntryDTOs)
                    {
                        // Member documents by default.
                        AlfrescoKeyField alfrescoKeyField = AlfrescoKeyField.GetMemberDocuments;
                        // Type 1 or 3 selects business documents.
                        if (item.WithdrawalNotificationCustomerMembershipClassCustomerType.In(new int[] { 1, 3 })) alfrescoKeyField = AlfrescoKeyField.GetBusinessDocuments;

                        // Per-entry lookup.
                        AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(alfrescoKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh per entry.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // memberId from the notification customer.
                            queryCollection.Add("memberId", item.FormattedWithdrawalNotificationCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke reuses the withdrawal-notification element, as for notifications
                // themselves.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalSettlementBatchEntryDTO item in withdrawalSettlementBatchEntryDTOs)
                    {
                        // A fixed key, read per entry.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberWithdrawalNotification);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append of the notification customer's member number.
                            f1.Query = cosekeSettings.Query + item.FormattedWithdrawalNotificationCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint member folder by the notification customer's number.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint changes nothing.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (WithdrawalSettlementBatchEntryDTO item in withdrawalSettlementBatchEntryDTOs)
                    {
                        // Member-documents element, read per entry.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // Member number as the last segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedWithdrawalNotificationCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// AlternateChannel --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="alternateChannelDTOs">The alternate channel dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params AlternateChannelDTO[] alternateChannelDTOs)
        {
            //-- Parsing call
            if (alternateChannelDTOs == null || !alternateChannelDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Alternate channels reach the customer through CustomerAccountCustomer-prefixed
            // fields, so the link targets the owning customer's documents.
            switch (edmsServiceProvider)
            {
                // The Case 360 key is chosen per channel.
                case EdmsServiceProvider.Case360:

                    //-- Obtain the case 360 configuration collection
                    Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

                    // Disabled Case 360 leaves channels unchanged.
                    if (case360ConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (AlternateChannelDTO item in alternateChannelDTOs)
                    {
                        // Member documents by default.
                        Case360KeyField case360KeyField = Case360KeyField.GetMemberDocuments;
                        // Type 1 or 3, given as ints, selects business documents.
                        if (item.CustomerAccountCustomerMembershipClassCustomerType.In(new int[] { 1, 3 })) case360KeyField = Case360KeyField.GetBusinessDocuments;

                        // Per-channel lookup.
                        Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(case360KeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = case360ConfigOptions.Host;
                            f1.Port = case360ConfigOptions.Port;
                            f1.Scheme = case360ConfigOptions.Scheme;
                            f1.Path = case360Settings.Path;
                            // The owning customer's member number is appended raw.
                            f1.Query = case360Settings.Query + item.FormattedCustomerAccountCustomerMemberNumber;
                        }

                        // Stores the URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // EnVision lookups use the owning customer's origin identifier.
                case EdmsServiceProvider.EnVision:

                    //-- Validate EnVision enabled
                    if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) break;

                    //-- Obtain the EnVision configuration
                    var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

                    //-- Setup the EnVison WCF client
                    var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
                    (
                        new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                        enVisionConfig.TimeToBeReceived
                    );

                    //-- Call the web service
                    using (integrationClient)
                    {
                        //-- Building the EdmsUrl from catalog collection
                        foreach (AlternateChannelDTO item in alternateChannelDTOs)
                        {
                            // A blank identifier skips the channel.
                            if (string.IsNullOrWhiteSpace(item.CustomerAccountCustomerOriginIdentifier)) continue;

                            int docTreeValue = 0;
                            // It must parse as Int32.
                            if (!Int32.TryParse(item.CustomerAccountCustomerOriginIdentifier ?? "", out docTreeValue)) continue;

                            //-- Call the web service
                            var documentMessage = string.Empty;
                            bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                            // One call per usable channel.
                            var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                                   docTreeValue, isOriginalDoc,
                                                                                                                   ref documentMessage);

                            // A reported message is logged, and the channel is skipped.
                            if (!string.IsNullOrWhiteSpace(documentMessage))
                            {
                                _logger.LogInfo("AlternateChannelDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                                    .InvariantFormat(docTreeValue, documentMessage));
                                continue;
                            }

                            // Stores the service link.
                            item.EdmsUrl = documentUrl;
                            // Null or relative gives false.
                            item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                        }
                    }

                    break;

                // Alfresco key chosen with the same 1-or-3 test.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco changes nothing.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (AlternateChannelDTO item in alternateChannelDTOs)
                    {
                        // Member documents by default.
                        AlfrescoKeyField alfrescoKeyField = AlfrescoKeyField.GetMemberDocuments;
                        // Type 1 or 3 selects business documents.
                        if (item.CustomerAccountCustomerMembershipClassCustomerType.In(new int[] { 1, 3 })) alfrescoKeyField = AlfrescoKeyField.GetBusinessDocuments;

                        // Per-channel lookup.
                        AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(alfrescoKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh per channel.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // memberId from the owning customer.
                            queryCollection.Add("memberId", item.FormattedCustomerAccountCustomerMemberNumber ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke member-documents element regardless of customer type.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (AlternateChannelDTO item in alternateChannelDTOs)
                    {
                        // A fixed key, read per channel.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // Raw append of the owning customer's member number.
                            f1.Query = cosekeSettings.Query + item.FormattedCustomerAccountCustomerMemberNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint member folder.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the Share Point configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    // Disabled SharePoint changes nothing.
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (AlternateChannelDTO item in alternateChannelDTOs)
                    {
                        // Member-documents element, read per channel.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // Member number as the last segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedCustomerAccountCustomerMemberNumber;
                        }

                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Flag from the path-only URL.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        /// <summary>
        /// Employer --> Builds the Enterprise Document Management System URL. (Implicitly to Alfresco)
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="employerDTOs">The employer dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params EmployerDTO[] employerDTOs)
        {
            //-- Parsing call
            if (employerDTOs == null || !employerDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Employers get links only under Alfresco. The other listed providers are empty
            // breaks, and unlisted values match nothing, so employer DTOs stay unchanged.
            switch (edmsServiceProvider)
            {
                // An explicit no-op so Case 360 configurations leave employers untouched.
                case EdmsServiceProvider.Case360:
                    break;

                // No EnVision lookup exists for employers.
                case EdmsServiceProvider.EnVision:
                    break;

                // Alfresco uses the special-documents element for every employer.
                case EdmsServiceProvider.Alfresco:

                    //-- Obtain the Alfresco configuration collection
                    AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

                    // Disabled Alfresco leaves employers unchanged.
                    if (alfrescoConfigOptions.Enabled != 1) break;

                    //-- Obtain the Alfresco configuration element
                    AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetSpecialDocuments);

                    //-- Building the EdmsUrl from catalog collection
                    foreach (EmployerDTO item in employerDTOs)
                    {
                        // Employers without a company code are skipped and keep their previous
                        // EdmsUrl and EdmsEnabled.
                        if (string.IsNullOrWhiteSpace(item.CompanyCode)) continue;

                        // The special-documents element read above supplies path and query.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = alfrescoConfigOptions.Host;
                            f1.Port = alfrescoConfigOptions.Port;
                            f1.Scheme = alfrescoConfigOptions.Scheme;
                            f1.Path = alfrescoSettings.Path;

                            // Parsed fresh per employer.
                            var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                            // The company code travels as employerNo instead of memberId.
                            queryCollection.Add("employerNo", item.CompanyCode ?? "");
                            // The calling user.
                            queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                            // Encoded query.
                            f1.Query = "{0}".InvariantFormat(queryCollection);
                        }

                        // Full URL text.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // Coseke has no employer link.
                case EdmsServiceProvider.Coseke:
                    break;

                // SharePoint has no employer link either.
                case EdmsServiceProvider.SharePoint:
                    break;
            }
        }

        /// <summary>
        /// Case360MemberFile --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="case360MemberFileDTOs">The case360 member file dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params Case360MemberFileDTO[] case360MemberFileDTOs)
        {
            //-- Parsing call
            if (case360MemberFileDTOs == null || !case360MemberFileDTOs.Any()) return;

            //-- Obtain the case 360 configuration collection
            Case360SettingsCollection case360ConfigOptions = _case360ConfigOptions.GetCase360SettingsItems();

            //-- Validate Case 360 enabled
            if (case360ConfigOptions.Enabled != 1) return;

            //-- Obtain the case 360 configuration element
            Case360SettingsElement case360Settings = _case360ConfigOptions.GetCase360Settings(Case360KeyField.GetMemberEnrollmentDocuments);

            //-- Building the EdmsUrl from catalog collection
            foreach (Case360MemberFileDTO item in case360MemberFileDTOs)
            {
                // This overload does not consult the service broker provider. It builds Case 360
                // links whenever Case 360 itself is enabled, using the member-enrollment element
                // read once before the loop.
                UriBuilder f1 = new UriBuilder();
                {
                    // Shared Case 360 host, port and scheme.
                    f1.Host = case360ConfigOptions.Host;
                    f1.Port = case360ConfigOptions.Port;
                    f1.Scheme = case360ConfigOptions.Scheme;
                    f1.Path = case360Settings.Path;
                    // MW_IDNO is appended raw to the enrollment query. A null value leaves only
                    // the configured query.
                    f1.Query = case360Settings.Query + item.MW_IDNO;
                }

                // Stores the URL text.
                item.EdmsUrl = "{0}".InvariantFormat(f1);
                // Absolute-URI test.
                item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
            }
        }

        /// <summary>
        /// EnVisionMemberFile --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="enVisionMemberFileDTOs">The en vision member file dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params EnVisionMemberFileDTO[] enVisionMemberFileDTOs)
        {
            //-- Parsing call
            if (enVisionMemberFileDTOs == null || !enVisionMemberFileDTOs.Any()) return;

            //-- Validate EnVision enabled
            if (_enVisionConfigOptions.GetEnVisionSettingsItems().Enabled != 1) return;

            //-- Obtain the EnVision configuration
            var enVisionConfig = _enVisionConfigOptions.GetEnVisionSettings(serviceHeader);

            //-- Setup the EnVison WCF client
            var integrationClient = ServiceProxyHelper.SetupServiceProxy<IntegrationSoapClient, IntegrationSoap>
            (
                new EnVisionInjectInspectorBehavior(_logger, enVisionConfig.LogEnabled == 1),
                enVisionConfig.TimeToBeReceived
            );

            //-- Call the web service
            using (integrationClient)
            {
                //-- Building the EdmsUrl from catalog collection
                foreach (EnVisionMemberFileDTO item in enVisionMemberFileDTOs)
                {
                    // This overload ignores the configured provider and needs only EnVision to be
                    // enabled. Its client is created and disposed around the loop even if no item
                    // has a usable id; a blank DocumentTreeId skips the item.
                    if (string.IsNullOrWhiteSpace(item.DocumentTreeId)) continue;

                    int docTreeValue = 0;
                    // DocumentTreeId must parse as Int32. For example, "815" gives 815, and "A815"
                    // is skipped.
                    if (!Int32.TryParse(item.DocumentTreeId ?? "", out docTreeValue)) continue;

                    //-- Call the web service
                    var documentMessage = string.Empty;
                    // Same DownloadOriginalDoc == 1 test.
                    bool isOriginalDoc = (enVisionConfig.DownloadOriginalDoc == 1);
                    // One call per member file with a valid id.
                    var documentUrl = integrationClient.BaseObject.Get_Document_Preview_Link_By_DocTree_Id(enVisionConfig.Username, enVisionConfig.Password,
                                                                                                           docTreeValue, isOriginalDoc,
                                                                                                           ref documentMessage);

                    // A non-blank message is logged, and the file is skipped.
                    if (!string.IsNullOrWhiteSpace(documentMessage))
                    {
                        _logger.LogInfo("EnVisionMemberFileDTO > Get_Document_Preview_Link_By_DocTree_Id({0}) : {1}"
                            .InvariantFormat(docTreeValue, documentMessage));
                        continue;
                    }

                    // Stores the returned link.
                    item.EdmsUrl = documentUrl;
                    // Null or relative gives false.
                    item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                }
            }
        }

        /// <summary>
        /// AlfrescoMemberFile --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="alfrescoMemberFileDTOs">The alfresco member file dt os.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params AlfrescoMemberFileDTO[] alfrescoMemberFileDTOs)
        {
            //-- Parsing call
            if (alfrescoMemberFileDTOs == null || !alfrescoMemberFileDTOs.Any()) return;

            //-- Obtain the Alfresco configuration collection
            AlfrescoSettingsCollection alfrescoConfigOptions = _alfrescoConfigOptions.GetAlfrescoSettingsItems();

            //-- Validate Alferesco enabled
            if (alfrescoConfigOptions.Enabled != 1) return;

            //-- Obtain the Alfresco configuration element
            AlfrescoSettingsElement alfrescoSettings = _alfrescoConfigOptions.GetAlfrescoSettings(AlfrescoKeyField.GetMemberEnrollmentDocuments);

            //-- Building the EdmsUrl from the main catalog collection
            foreach (AlfrescoMemberFileDTO item in alfrescoMemberFileDTOs)
            {
                // This overload is also provider-independent. The enrollment element is read once,
                // and memberId carries MW_IDNO.
                UriBuilder f1 = new UriBuilder();
                {
                    // Shared Alfresco connection parts.
                    f1.Host = alfrescoConfigOptions.Host;
                    f1.Port = alfrescoConfigOptions.Port;
                    f1.Scheme = alfrescoConfigOptions.Scheme;
                    f1.Path = alfrescoSettings.Path;

                    // Parsed fresh per member file.
                    var queryCollection = HttpUtility.ParseQueryString(alfrescoSettings.Query);
                    // MW_IDNO as memberId; null becomes empty.
                    queryCollection.Add("memberId", item.MW_IDNO ?? "");
                    // The calling user.
                    queryCollection.Add("userId", serviceHeader.ApplicationUserName ?? "");

                    // Encoded query.
                    f1.Query = "{0}".InvariantFormat(queryCollection);
                }

                // Full URL text.
                item.EdmsUrl = "{0}".InvariantFormat(f1);
                // Absolute-URI test.
                item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
            }
        }

        /// <summary>
        /// ExpensePayable --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="expensePayableDTOs">The expense payable dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params ExpensePayableDTO[] expensePayableDTOs)
        {
            //-- Parsing call
            if (expensePayableDTOs == null || !expensePayableDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Only Coseke produces links for expense payables. Every other listed provider is an
            // empty break.
            switch (edmsServiceProvider)
            {
                // Case 360, EnVision and Alfresco leave expense payables unchanged.
                case EdmsServiceProvider.Case360:
                    break;

                case EdmsServiceProvider.EnVision:
                    break;

                case EdmsServiceProvider.Alfresco:
                    break;

                // Coseke picks a transactional element per payable based on its Type.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    // Skip unless Enabled is 1.
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (ExpensePayableDTO item in expensePayableDTOs)
                    {
                        // Type 8 or 4 selects the member transactional element; every other type,
                        // including values the code does not list, falls to the business
                        // transactional element. For example, type 4 gives member and type 5 gives
                        // business.
                        CosekeKeyField cosekeKeyField = item.Type.In(new int[] { 8, 4, }) ? CosekeKeyField.GetMemberTransactionalDocuments : CosekeKeyField.GetBusinessTransactionalDocuments;

                        // Per-payable lookup because the key varies.
                        CosekeSettingsElement cosekeSettings = _cosekeConfigOptions.GetCosekeSettings(cosekeKeyField);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettings.Path;
                            // DocumentReferenceNumber is appended raw to the chosen query.
                            f1.Query = cosekeSettings.Query + item.DocumentReferenceNumber;
                        }

                        // Stores the URL.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Absolute-URI test.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint has no expense payable link.
                case EdmsServiceProvider.SharePoint:
                    break;
            }
        }

        /// <summary>
        /// Employee --> Builds the Enterprise Document Management System URL.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="employeeDTOs">The employee dtos.</param>
        public void BuildEdmsUrl(ServiceHeader serviceHeader, params EmployeeDTO[] employeeDTOs)
        {
            //-- Parsing call
            if (employeeDTOs == null || !employeeDTOs.Any()) return;

            //-- Obtain the configuration based in the provider enumeration
            EdmsServiceProvider edmsServiceProvider = (EdmsServiceProvider)_serviceBrokerConfigOptions.GetServiceBrokerSettingsItems().EdmsServiceProvider;

            // Employees get two URLs under Coseke, a personnel file and leave scans, and one
            // shared URL under SharePoint. The other listed providers do nothing.
            switch (edmsServiceProvider)
            {
                // Case 360, EnVision and Alfresco leave employees unchanged.
                case EdmsServiceProvider.Case360:
                    break;

                case EdmsServiceProvider.EnVision:
                    break;

                case EdmsServiceProvider.Alfresco:
                    break;

                // The Coseke branch writes both EdmsUrl and EdmsLeaveScansUrl.
                case EdmsServiceProvider.Coseke:

                    //-- Obtain the Coseke configurationcollection
                    CosekeSettingsCollection cosekeConfigOptions = _cosekeConfigOptions.GetCosekeSettingsItems();

                    //-- Validate Coseke enabled
                    if (cosekeConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (EmployeeDTO item in employeeDTOs)
                    {
                        // The main personnel-file element gives path and query for EdmsUrl.
                        CosekeSettingsElement cosekeSettingsForPersonnelFileMainPlace = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetPersonnelFileMainPlace);
                        // The leave-scan element contributes only its query below.
                        CosekeSettingsElement cosekeSettingsForPersonnelFileLeaveScanPlace = _cosekeConfigOptions.GetCosekeSettings(CosekeKeyField.GetPersonnelFileLeaveScanPlace);

                        // One builder is reused for both URLs of the same employee.
                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = cosekeConfigOptions.Host;
                            f1.Port = cosekeConfigOptions.Port;
                            f1.Scheme = cosekeConfigOptions.Scheme;
                            f1.Path = cosekeSettingsForPersonnelFileMainPlace.Path;
                            // The employee's formatted member number is appended raw to the
                            // main-place query.
                            f1.Query = cosekeSettingsForPersonnelFileMainPlace.Query + item.FormattedMemberNumber;
                        }

                        // Must be captured before the query is replaced below.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);

                        // Only Query changes on the same builder. The leave-scan URL keeps host,
                        // port, scheme and the main-place path, with the leave-scan query and
                        // member number.
                        f1.Query = cosekeSettingsForPersonnelFileLeaveScanPlace.Query + item.FormattedMemberNumber;

                        // Formats the modified builder as the second URL.
                        item.EdmsLeaveScansUrl = "{0}".InvariantFormat(f1);

                        // EdmsEnabled is true if either URL is absolute and well formed, so one
                        // valid link is enough.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute) ||
                                           Uri.IsWellFormedUriString(item.EdmsLeaveScansUrl, UriKind.Absolute);
                    }

                    break;

                // SharePoint gives employees a single member-number folder.
                case EdmsServiceProvider.SharePoint:

                    //-- Obtain the SharePoint configuration collection
                    SharePointSettingsCollection sharePointConfigOptions = _sharePointConfigOptions.GetSharePointSettingsItems();

                    //-- Validate SharePoint enabled
                    if (sharePointConfigOptions.Enabled != 1) break;

                    //-- Building the EdmsUrl from the main catalog collection
                    foreach (EmployeeDTO item in employeeDTOs)
                    {
                        // Member-documents element, read per employee.
                        SharePointSettingsElement sharePointSettings = _sharePointConfigOptions.GetSharePointSettings(SharePointKeyField.GetMemberDocuments);

                        UriBuilder f1 = new UriBuilder();
                        {
                            f1.Host = sharePointConfigOptions.Host;
                            f1.Port = sharePointConfigOptions.Port;
                            f1.Scheme = sharePointConfigOptions.Scheme;
                            // The formatted member number is the last path segment.
                            f1.Path = sharePointSettings.Path + "/" + item.FormattedMemberNumber;
                        }

                        // Both properties receive the same text here.
                        item.EdmsUrl = "{0}".InvariantFormat(f1);
                        // Identical to EdmsUrl, so the OR below reduces to one check.
                        item.EdmsLeaveScansUrl = "{0}".InvariantFormat(f1);

                        // True when the shared folder URL is absolute and well formed.
                        item.EdmsEnabled = Uri.IsWellFormedUriString(item.EdmsUrl, UriKind.Absolute) ||
                                           Uri.IsWellFormedUriString(item.EdmsLeaveScansUrl, UriKind.Absolute);
                    }

                    break;
            }
        }

        #endregion
    }
}
