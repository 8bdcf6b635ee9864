#pragma warning disable 1591

namespace es2.caltano.Web_Service_WF
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IntegrationSoapClient : System.ServiceModel.ClientBase<es2.caltano.Web_Service_WF.IntegrationSoap>, es2.caltano.Web_Service_WF.IntegrationSoap {
        
        public IntegrationSoapClient() {
        }
        
        public IntegrationSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IntegrationSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IntegrationSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IntegrationSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        es2.caltano.Web_Service_WF.Get_Document_DefinitionsResponse es2.caltano.Web_Service_WF.IntegrationSoap.Get_Document_Definitions(es2.caltano.Web_Service_WF.Get_Document_DefinitionsRequest request) {
            return base.Channel.Get_Document_Definitions(request);
        }
        
        public es2.caltano.Web_Service_WF.stSylarelDocDefObj[] Get_Document_Definitions(string pWebServiceToken, string username_enc, string password_enc, ref string perr_msg) {
            es2.caltano.Web_Service_WF.Get_Document_DefinitionsRequest inValue = new es2.caltano.Web_Service_WF.Get_Document_DefinitionsRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.perr_msg = perr_msg;
            es2.caltano.Web_Service_WF.Get_Document_DefinitionsResponse retVal = ((es2.caltano.Web_Service_WF.IntegrationSoap)(this)).Get_Document_Definitions(inValue);
            perr_msg = retVal.perr_msg;
            return retVal.Get_Document_DefinitionsResult;
        }
        
        public System.Threading.Tasks.Task<es2.caltano.Web_Service_WF.Get_Document_DefinitionsResponse> Get_Document_DefinitionsAsync(es2.caltano.Web_Service_WF.Get_Document_DefinitionsRequest request) {
            return base.Channel.Get_Document_DefinitionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Link_By_DocIdResponse IntegrationSoap.Get_Document_Link_By_DocId(Get_Document_Link_By_DocIdRequest request) {
            return base.Channel.Get_Document_Link_By_DocId(request);
        }
        
        public string Get_Document_Link_By_DocId(string pWebServiceToken, string username_enc, string password_enc, int pDoc_Id, ref string perr_msg, ref System.DateTime pLinkActiveTime) {
            Get_Document_Link_By_DocIdRequest inValue = new Get_Document_Link_By_DocIdRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pDoc_Id = pDoc_Id;
            inValue.perr_msg = perr_msg;
            inValue.pLinkActiveTime = pLinkActiveTime;
            Get_Document_Link_By_DocIdResponse retVal = ((IntegrationSoap)(this)).Get_Document_Link_By_DocId(inValue);
            perr_msg = retVal.perr_msg;
            pLinkActiveTime = retVal.pLinkActiveTime;
            return retVal.Get_Document_Link_By_DocIdResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Link_By_DocIdResponse> Get_Document_Link_By_DocIdAsync(Get_Document_Link_By_DocIdRequest request) {
            return base.Channel.Get_Document_Link_By_DocIdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Meta_By_Ada_ParselResponse IntegrationSoap.Get_Document_Meta_By_Ada_Parsel(Get_Document_Meta_By_Ada_ParselRequest request) {
            return base.Channel.Get_Document_Meta_By_Ada_Parsel(request);
        }
        
        public string[] Get_Document_Meta_By_Ada_Parsel(string pWebServiceToken, string username_enc, string password_enc, string pAda, string pParsel, ref string perr_msg, int pDoc_Def_Id) {
            Get_Document_Meta_By_Ada_ParselRequest inValue = new Get_Document_Meta_By_Ada_ParselRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pAda = pAda;
            inValue.pParsel = pParsel;
            inValue.perr_msg = perr_msg;
            inValue.pDoc_Def_Id = pDoc_Def_Id;
            Get_Document_Meta_By_Ada_ParselResponse retVal = ((IntegrationSoap)(this)).Get_Document_Meta_By_Ada_Parsel(inValue);
            perr_msg = retVal.perr_msg;
            return retVal.Get_Document_Meta_By_Ada_ParselResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Meta_By_Ada_ParselResponse> Get_Document_Meta_By_Ada_ParselAsync(Get_Document_Meta_By_Ada_ParselRequest request) {
            return base.Channel.Get_Document_Meta_By_Ada_ParselAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Cancel_Future_ProxyResponse IntegrationSoap.Cancel_Future_Proxy(Cancel_Future_ProxyRequest request) {
            return base.Channel.Cancel_Future_Proxy(request);
        }
        
        public bool Cancel_Future_Proxy(string pWebServiceToken, int pUser_Id, int pProxyId, ref string prefError) {
            Cancel_Future_ProxyRequest inValue = new Cancel_Future_ProxyRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUser_Id = pUser_Id;
            inValue.pProxyId = pProxyId;
            inValue.prefError = prefError;
            Cancel_Future_ProxyResponse retVal = ((IntegrationSoap)(this)).Cancel_Future_Proxy(inValue);
            prefError = retVal.prefError;
            return retVal.Cancel_Future_ProxyResult;
        }
        
        public System.Threading.Tasks.Task<Cancel_Future_ProxyResponse> Cancel_Future_ProxyAsync(Cancel_Future_ProxyRequest request) {
            return base.Channel.Cancel_Future_ProxyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Cancel_ProxyResponse IntegrationSoap.Cancel_Proxy(Cancel_ProxyRequest request) {
            return base.Channel.Cancel_Proxy(request);
        }
        
        public bool Cancel_Proxy(string username_enc, string password_enc, int pUserID, ref string prefError) {
            Cancel_ProxyRequest inValue = new Cancel_ProxyRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserID = pUserID;
            inValue.prefError = prefError;
            Cancel_ProxyResponse retVal = ((IntegrationSoap)(this)).Cancel_Proxy(inValue);
            prefError = retVal.prefError;
            return retVal.Cancel_ProxyResult;
        }
        
        public System.Threading.Tasks.Task<Cancel_ProxyResponse> Cancel_ProxyAsync(Cancel_ProxyRequest request) {
            return base.Channel.Cancel_ProxyAsync(request);
        }
        
        public bool Cancel_Proxy_By_Proxy_Id(int pProxyID, int pUserID) {
            return base.Channel.Cancel_Proxy_By_Proxy_Id(pProxyID, pUserID);
        }
        
        public System.Threading.Tasks.Task<bool> Cancel_Proxy_By_Proxy_IdAsync(int pProxyID, int pUserID) {
            return base.Channel.Cancel_Proxy_By_Proxy_IdAsync(pProxyID, pUserID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Cancel_Proxy_By_Define_User_IdResponse IntegrationSoap.Cancel_Proxy_By_Define_User_Id(Cancel_Proxy_By_Define_User_IdRequest request) {
            return base.Channel.Cancel_Proxy_By_Define_User_Id(request);
        }
        
        public bool Cancel_Proxy_By_Define_User_Id(string pWebServiceToken, int pCreatedUserID, int pUserID, ref string prefError) {
            Cancel_Proxy_By_Define_User_IdRequest inValue = new Cancel_Proxy_By_Define_User_IdRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pCreatedUserID = pCreatedUserID;
            inValue.pUserID = pUserID;
            inValue.prefError = prefError;
            Cancel_Proxy_By_Define_User_IdResponse retVal = ((IntegrationSoap)(this)).Cancel_Proxy_By_Define_User_Id(inValue);
            prefError = retVal.prefError;
            return retVal.Cancel_Proxy_By_Define_User_IdResult;
        }
        
        public System.Threading.Tasks.Task<Cancel_Proxy_By_Define_User_IdResponse> Cancel_Proxy_By_Define_User_IdAsync(Cancel_Proxy_By_Define_User_IdRequest request) {
            return base.Channel.Cancel_Proxy_By_Define_User_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Cancel_Proxy_By_Define_User_Id_With_ReasonResponse IntegrationSoap.Cancel_Proxy_By_Define_User_Id_With_Reason(Cancel_Proxy_By_Define_User_Id_With_ReasonRequest request) {
            return base.Channel.Cancel_Proxy_By_Define_User_Id_With_Reason(request);
        }
        
        public bool Cancel_Proxy_By_Define_User_Id_With_Reason(string pWebServiceToken, int pCreatedUserID, int pUserID, string pCancelReason, ref string prefError) {
            Cancel_Proxy_By_Define_User_Id_With_ReasonRequest inValue = new Cancel_Proxy_By_Define_User_Id_With_ReasonRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pCreatedUserID = pCreatedUserID;
            inValue.pUserID = pUserID;
            inValue.pCancelReason = pCancelReason;
            inValue.prefError = prefError;
            Cancel_Proxy_By_Define_User_Id_With_ReasonResponse retVal = ((IntegrationSoap)(this)).Cancel_Proxy_By_Define_User_Id_With_Reason(inValue);
            prefError = retVal.prefError;
            return retVal.Cancel_Proxy_By_Define_User_Id_With_ReasonResult;
        }
        
        public System.Threading.Tasks.Task<Cancel_Proxy_By_Define_User_Id_With_ReasonResponse> Cancel_Proxy_By_Define_User_Id_With_ReasonAsync(Cancel_Proxy_By_Define_User_Id_With_ReasonRequest request) {
            return base.Channel.Cancel_Proxy_By_Define_User_Id_With_ReasonAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Check_If_Integration_User_ExistsResponse IntegrationSoap.Check_If_Integration_User_Exists(Check_If_Integration_User_ExistsRequest request) {
            return base.Channel.Check_If_Integration_User_Exists(request);
        }
        
        public bool Check_If_Integration_User_Exists(string pWebServiceToken, string pExternalID, string pUsername, ref string prefErrorMessage) {
            Check_If_Integration_User_ExistsRequest inValue = new Check_If_Integration_User_ExistsRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pExternalID = pExternalID;
            inValue.pUsername = pUsername;
            inValue.prefErrorMessage = prefErrorMessage;
            Check_If_Integration_User_ExistsResponse retVal = ((IntegrationSoap)(this)).Check_If_Integration_User_Exists(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Check_If_Integration_User_ExistsResult;
        }
        
        public System.Threading.Tasks.Task<Check_If_Integration_User_ExistsResponse> Check_If_Integration_User_ExistsAsync(Check_If_Integration_User_ExistsRequest request) {
            return base.Channel.Check_If_Integration_User_ExistsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Company_NewsResponse IntegrationSoap.Create_Company_News(Create_Company_NewsRequest request) {
            return base.Channel.Create_Company_News(request);
        }
        
        public bool Create_Company_News(string username_enc, string password_enc, string pHeader, string pNews, string pCategory, string pURL, bool pIsImportant, System.DateTime pPublishStartDate, System.DateTime pPublishEndDate, bool pIsCompanyNews, bool pIsPopupMessage, string pPublishedUsers, ref int pCompanyNewsID, ref string prefError) {
            Create_Company_NewsRequest inValue = new Create_Company_NewsRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pHeader = pHeader;
            inValue.pNews = pNews;
            inValue.pCategory = pCategory;
            inValue.pURL = pURL;
            inValue.pIsImportant = pIsImportant;
            inValue.pPublishStartDate = pPublishStartDate;
            inValue.pPublishEndDate = pPublishEndDate;
            inValue.pIsCompanyNews = pIsCompanyNews;
            inValue.pIsPopupMessage = pIsPopupMessage;
            inValue.pPublishedUsers = pPublishedUsers;
            inValue.pCompanyNewsID = pCompanyNewsID;
            inValue.prefError = prefError;
            Create_Company_NewsResponse retVal = ((IntegrationSoap)(this)).Create_Company_News(inValue);
            pCompanyNewsID = retVal.pCompanyNewsID;
            prefError = retVal.prefError;
            return retVal.Create_Company_NewsResult;
        }
        
        public System.Threading.Tasks.Task<Create_Company_NewsResponse> Create_Company_NewsAsync(Create_Company_NewsRequest request) {
            return base.Channel.Create_Company_NewsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Integration_UserResponse IntegrationSoap.Create_Integration_User(Create_Integration_UserRequest request) {
            return base.Channel.Create_Integration_User(request);
        }
        
        public bool Create_Integration_User(string pWebServiceToken, string pExternalID, string pUsername, string pPassword, string pFirstName, string pLastName, int pProjectID, ref string prefErrorMessage, ref string prefUsername_Enc, ref string prefPassword_Enc) {
            Create_Integration_UserRequest inValue = new Create_Integration_UserRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pExternalID = pExternalID;
            inValue.pUsername = pUsername;
            inValue.pPassword = pPassword;
            inValue.pFirstName = pFirstName;
            inValue.pLastName = pLastName;
            inValue.pProjectID = pProjectID;
            inValue.prefErrorMessage = prefErrorMessage;
            inValue.prefUsername_Enc = prefUsername_Enc;
            inValue.prefPassword_Enc = prefPassword_Enc;
            Create_Integration_UserResponse retVal = ((IntegrationSoap)(this)).Create_Integration_User(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            prefUsername_Enc = retVal.prefUsername_Enc;
            prefPassword_Enc = retVal.prefPassword_Enc;
            return retVal.Create_Integration_UserResult;
        }
        
        public System.Threading.Tasks.Task<Create_Integration_UserResponse> Create_Integration_UserAsync(Create_Integration_UserRequest request) {
            return base.Channel.Create_Integration_UserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_ProxyResponse IntegrationSoap.Create_Proxy(Create_ProxyRequest request) {
            return base.Channel.Create_Proxy(request);
        }
        
        public bool Create_Proxy(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, ref string prefError) {
            Create_ProxyRequest inValue = new Create_ProxyRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserID = pUserID;
            inValue.pProxyUserID = pProxyUserID;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.prefError = prefError;
            Create_ProxyResponse retVal = ((IntegrationSoap)(this)).Create_Proxy(inValue);
            prefError = retVal.prefError;
            return retVal.Create_ProxyResult;
        }
        
        public System.Threading.Tasks.Task<Create_ProxyResponse> Create_ProxyAsync(Create_ProxyRequest request) {
            return base.Channel.Create_ProxyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Proxy_And_Return_Proxy_IdResponse IntegrationSoap.Create_Proxy_And_Return_Proxy_Id(Create_Proxy_And_Return_Proxy_IdRequest request) {
            return base.Channel.Create_Proxy_And_Return_Proxy_Id(request);
        }
        
        public int Create_Proxy_And_Return_Proxy_Id(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, ref string prefError) {
            Create_Proxy_And_Return_Proxy_IdRequest inValue = new Create_Proxy_And_Return_Proxy_IdRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserID = pUserID;
            inValue.pProxyUserID = pProxyUserID;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.prefError = prefError;
            Create_Proxy_And_Return_Proxy_IdResponse retVal = ((IntegrationSoap)(this)).Create_Proxy_And_Return_Proxy_Id(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Proxy_And_Return_Proxy_IdResult;
        }
        
        public System.Threading.Tasks.Task<Create_Proxy_And_Return_Proxy_IdResponse> Create_Proxy_And_Return_Proxy_IdAsync(Create_Proxy_And_Return_Proxy_IdRequest request) {
            return base.Channel.Create_Proxy_And_Return_Proxy_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse IntegrationSoap.Create_Proxy_With_Previous_Documents_And_Reason_Option(Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest request) {
            return base.Channel.Create_Proxy_With_Previous_Documents_And_Reason_Option(request);
        }
        
        public bool Create_Proxy_With_Previous_Documents_And_Reason_Option(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, bool pAllow_Previous_Documents, bool pAllow_Notes_for_Proxy, string pReason, ref string prefError) {
            Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest inValue = new Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserID = pUserID;
            inValue.pProxyUserID = pProxyUserID;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.pAllow_Previous_Documents = pAllow_Previous_Documents;
            inValue.pAllow_Notes_for_Proxy = pAllow_Notes_for_Proxy;
            inValue.pReason = pReason;
            inValue.prefError = prefError;
            Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse retVal = ((IntegrationSoap)(this)).Create_Proxy_With_Previous_Documents_And_Reason_Option(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Proxy_With_Previous_Documents_And_Reason_OptionResult;
        }
        
        public System.Threading.Tasks.Task<Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse> Create_Proxy_With_Previous_Documents_And_Reason_OptionAsync(Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest request) {
            return base.Channel.Create_Proxy_With_Previous_Documents_And_Reason_OptionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Proxy_With_Previous_Documents_OptionResponse IntegrationSoap.Create_Proxy_With_Previous_Documents_Option(Create_Proxy_With_Previous_Documents_OptionRequest request) {
            return base.Channel.Create_Proxy_With_Previous_Documents_Option(request);
        }
        
        public bool Create_Proxy_With_Previous_Documents_Option(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, bool pAllow_Previous_Documents, bool pAllow_Notes_for_Proxy, ref string prefError) {
            Create_Proxy_With_Previous_Documents_OptionRequest inValue = new Create_Proxy_With_Previous_Documents_OptionRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserID = pUserID;
            inValue.pProxyUserID = pProxyUserID;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.pAllow_Previous_Documents = pAllow_Previous_Documents;
            inValue.pAllow_Notes_for_Proxy = pAllow_Notes_for_Proxy;
            inValue.prefError = prefError;
            Create_Proxy_With_Previous_Documents_OptionResponse retVal = ((IntegrationSoap)(this)).Create_Proxy_With_Previous_Documents_Option(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Proxy_With_Previous_Documents_OptionResult;
        }
        
        public System.Threading.Tasks.Task<Create_Proxy_With_Previous_Documents_OptionResponse> Create_Proxy_With_Previous_Documents_OptionAsync(Create_Proxy_With_Previous_Documents_OptionRequest request) {
            return base.Channel.Create_Proxy_With_Previous_Documents_OptionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Proxy_By_Define_User_IdResponse IntegrationSoap.Create_Proxy_By_Define_User_Id(Create_Proxy_By_Define_User_IdRequest request) {
            return base.Channel.Create_Proxy_By_Define_User_Id(request);
        }
        
        public bool Create_Proxy_By_Define_User_Id(string pWebServiceToken, int pCreatedUserID, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, ref string prefError) {
            Create_Proxy_By_Define_User_IdRequest inValue = new Create_Proxy_By_Define_User_IdRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pCreatedUserID = pCreatedUserID;
            inValue.pUserID = pUserID;
            inValue.pProxyUserID = pProxyUserID;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.prefError = prefError;
            Create_Proxy_By_Define_User_IdResponse retVal = ((IntegrationSoap)(this)).Create_Proxy_By_Define_User_Id(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Proxy_By_Define_User_IdResult;
        }
        
        public System.Threading.Tasks.Task<Create_Proxy_By_Define_User_IdResponse> Create_Proxy_By_Define_User_IdAsync(Create_Proxy_By_Define_User_IdRequest request) {
            return base.Channel.Create_Proxy_By_Define_User_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_TaskResponse IntegrationSoap.Create_Task(Create_TaskRequest request) {
            return base.Channel.Create_Task(request);
        }
        
        public int Create_Task(string pUserIDList, es2.caltano.Web_Service_WF.enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, es2.caltano.Web_Service_WF.enDurationUnits pDurationUnit, es2.caltano.Web_Service_WF.enTaskPriority pPriority, string pURLForTaskDetails, string pReferenceID, int pJobID, ref string prefError) {
            Create_TaskRequest inValue = new Create_TaskRequest();
            inValue.pUserIDList = pUserIDList;
            inValue.pTaskType = pTaskType;
            inValue.pTaskName = pTaskName;
            inValue.pTaskDescription = pTaskDescription;
            inValue.pDuration = pDuration;
            inValue.pDurationUnit = pDurationUnit;
            inValue.pPriority = pPriority;
            inValue.pURLForTaskDetails = pURLForTaskDetails;
            inValue.pReferenceID = pReferenceID;
            inValue.pJobID = pJobID;
            inValue.prefError = prefError;
            Create_TaskResponse retVal = ((IntegrationSoap)(this)).Create_Task(inValue);
            prefError = retVal.prefError;
            return retVal.Create_TaskResult;
        }
        
        public System.Threading.Tasks.Task<Create_TaskResponse> Create_TaskAsync(Create_TaskRequest request) {
            return base.Channel.Create_TaskAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Task2Response IntegrationSoap.Create_Task2(Create_Task2Request request) {
            return base.Channel.Create_Task2(request);
        }
        
        public int Create_Task2(string pUserIDList, es2.caltano.Web_Service_WF.enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, es2.caltano.Web_Service_WF.enDurationUnits pDurationUnit, es2.caltano.Web_Service_WF.enDurationTypes pDurationType, es2.caltano.Web_Service_WF.enTaskPriority pPriority, string pURLForTaskDetails, string pReferenceID, int pJobID, ref string prefError) {
            Create_Task2Request inValue = new Create_Task2Request();
            inValue.pUserIDList = pUserIDList;
            inValue.pTaskType = pTaskType;
            inValue.pTaskName = pTaskName;
            inValue.pTaskDescription = pTaskDescription;
            inValue.pDuration = pDuration;
            inValue.pDurationUnit = pDurationUnit;
            inValue.pDurationType = pDurationType;
            inValue.pPriority = pPriority;
            inValue.pURLForTaskDetails = pURLForTaskDetails;
            inValue.pReferenceID = pReferenceID;
            inValue.pJobID = pJobID;
            inValue.prefError = prefError;
            Create_Task2Response retVal = ((IntegrationSoap)(this)).Create_Task2(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Task2Result;
        }
        
        public System.Threading.Tasks.Task<Create_Task2Response> Create_Task2Async(Create_Task2Request request) {
            return base.Channel.Create_Task2Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Delete_Company_NewsResponse IntegrationSoap.Delete_Company_News(Delete_Company_NewsRequest request) {
            return base.Channel.Delete_Company_News(request);
        }
        
        public bool Delete_Company_News(string username_enc, string password_enc, int pCompanyNewsID, ref string prefError) {
            Delete_Company_NewsRequest inValue = new Delete_Company_NewsRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pCompanyNewsID = pCompanyNewsID;
            inValue.prefError = prefError;
            Delete_Company_NewsResponse retVal = ((IntegrationSoap)(this)).Delete_Company_News(inValue);
            prefError = retVal.prefError;
            return retVal.Delete_Company_NewsResult;
        }
        
        public System.Threading.Tasks.Task<Delete_Company_NewsResponse> Delete_Company_NewsAsync(Delete_Company_NewsRequest request) {
            return base.Channel.Delete_Company_NewsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Delete_Integration_UserResponse IntegrationSoap.Delete_Integration_User(Delete_Integration_UserRequest request) {
            return base.Channel.Delete_Integration_User(request);
        }
        
        public bool Delete_Integration_User(string pWebServiceToken, string pExternalID, string pUsername, ref string prefErrorMessage) {
            Delete_Integration_UserRequest inValue = new Delete_Integration_UserRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pExternalID = pExternalID;
            inValue.pUsername = pUsername;
            inValue.prefErrorMessage = prefErrorMessage;
            Delete_Integration_UserResponse retVal = ((IntegrationSoap)(this)).Delete_Integration_User(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Delete_Integration_UserResult;
        }
        
        public System.Threading.Tasks.Task<Delete_Integration_UserResponse> Delete_Integration_UserAsync(Delete_Integration_UserRequest request) {
            return base.Channel.Delete_Integration_UserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_DocumentResponse IntegrationSoap.Export_Document(Export_DocumentRequest request) {
            return base.Channel.Export_Document(request);
        }
        
        public bool Export_Document(string pOutputPath, ref string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pCreateFoldersByCategories, bool pIncludeDocIDInFilename, ref string err_msg) {
            Export_DocumentRequest inValue = new Export_DocumentRequest();
            inValue.pOutputPath = pOutputPath;
            inValue.filename = filename;
            inValue.doc_id = doc_id;
            inValue.pOnlyMetaXML = pOnlyMetaXML;
            inValue.pCreateMetaXML = pCreateMetaXML;
            inValue.pCreateFoldersByCategories = pCreateFoldersByCategories;
            inValue.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
            inValue.err_msg = err_msg;
            Export_DocumentResponse retVal = ((IntegrationSoap)(this)).Export_Document(inValue);
            filename = retVal.filename;
            err_msg = retVal.err_msg;
            return retVal.Export_DocumentResult;
        }
        
        public System.Threading.Tasks.Task<Export_DocumentResponse> Export_DocumentAsync(Export_DocumentRequest request) {
            return base.Channel.Export_DocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_Document_NewResponse IntegrationSoap.Export_Document_New(Export_Document_NewRequest request) {
            return base.Channel.Export_Document_New(request);
        }
        
        public bool Export_Document_New(string pOutputPath, ref string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pCreateFoldersByCategories, bool pCreateFoldersByClassification, bool pIncludeDocIDInFilename, ref string err_msg) {
            Export_Document_NewRequest inValue = new Export_Document_NewRequest();
            inValue.pOutputPath = pOutputPath;
            inValue.filename = filename;
            inValue.doc_id = doc_id;
            inValue.pOnlyMetaXML = pOnlyMetaXML;
            inValue.pCreateMetaXML = pCreateMetaXML;
            inValue.pCreateFoldersByCategories = pCreateFoldersByCategories;
            inValue.pCreateFoldersByClassification = pCreateFoldersByClassification;
            inValue.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
            inValue.err_msg = err_msg;
            Export_Document_NewResponse retVal = ((IntegrationSoap)(this)).Export_Document_New(inValue);
            filename = retVal.filename;
            err_msg = retVal.err_msg;
            return retVal.Export_Document_NewResult;
        }
        
        public System.Threading.Tasks.Task<Export_Document_NewResponse> Export_Document_NewAsync(Export_Document_NewRequest request) {
            return base.Channel.Export_Document_NewAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_Document_With_Zipped_Signed_ContentResponse IntegrationSoap.Export_Document_With_Zipped_Signed_Content(Export_Document_With_Zipped_Signed_ContentRequest request) {
            return base.Channel.Export_Document_With_Zipped_Signed_Content(request);
        }
        
        public bool Export_Document_With_Zipped_Signed_Content(string pOutputPath, ref string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pZipAll, bool pCreateFoldersByCategories, bool pIncludeDocIDInFilename, ref string err_msg) {
            Export_Document_With_Zipped_Signed_ContentRequest inValue = new Export_Document_With_Zipped_Signed_ContentRequest();
            inValue.pOutputPath = pOutputPath;
            inValue.filename = filename;
            inValue.doc_id = doc_id;
            inValue.pOnlyMetaXML = pOnlyMetaXML;
            inValue.pCreateMetaXML = pCreateMetaXML;
            inValue.pZipAll = pZipAll;
            inValue.pCreateFoldersByCategories = pCreateFoldersByCategories;
            inValue.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
            inValue.err_msg = err_msg;
            Export_Document_With_Zipped_Signed_ContentResponse retVal = ((IntegrationSoap)(this)).Export_Document_With_Zipped_Signed_Content(inValue);
            filename = retVal.filename;
            err_msg = retVal.err_msg;
            return retVal.Export_Document_With_Zipped_Signed_ContentResult;
        }
        
        public System.Threading.Tasks.Task<Export_Document_With_Zipped_Signed_ContentResponse> Export_Document_With_Zipped_Signed_ContentAsync(Export_Document_With_Zipped_Signed_ContentRequest request) {
            return base.Channel.Export_Document_With_Zipped_Signed_ContentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_Document_With_CadesIntegratedSign_ContentResponse IntegrationSoap.Export_Document_With_CadesIntegratedSign_Content(Export_Document_With_CadesIntegratedSign_ContentRequest request) {
            return base.Channel.Export_Document_With_CadesIntegratedSign_Content(request);
        }
        
        public bool Export_Document_With_CadesIntegratedSign_Content(int doc_id, ref byte[] customSignatureFile, int pUserID, string pCustomExtension, ref string err_msg) {
            Export_Document_With_CadesIntegratedSign_ContentRequest inValue = new Export_Document_With_CadesIntegratedSign_ContentRequest();
            inValue.doc_id = doc_id;
            inValue.customSignatureFile = customSignatureFile;
            inValue.pUserID = pUserID;
            inValue.pCustomExtension = pCustomExtension;
            inValue.err_msg = err_msg;
            Export_Document_With_CadesIntegratedSign_ContentResponse retVal = ((IntegrationSoap)(this)).Export_Document_With_CadesIntegratedSign_Content(inValue);
            customSignatureFile = retVal.customSignatureFile;
            err_msg = retVal.err_msg;
            return retVal.Export_Document_With_CadesIntegratedSign_ContentResult;
        }
        
        public System.Threading.Tasks.Task<Export_Document_With_CadesIntegratedSign_ContentResponse> Export_Document_With_CadesIntegratedSign_ContentAsync(Export_Document_With_CadesIntegratedSign_ContentRequest request) {
            return base.Channel.Export_Document_With_CadesIntegratedSign_ContentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_Document_DefinitionResponse IntegrationSoap.Export_Document_Definition(Export_Document_DefinitionRequest request) {
            return base.Channel.Export_Document_Definition(request);
        }
        
        public byte[] Export_Document_Definition(string username_enc, string password_enc, int doc_definition_id, ref string pOutputFileName, ref string prefErrorMessage) {
            Export_Document_DefinitionRequest inValue = new Export_Document_DefinitionRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.doc_definition_id = doc_definition_id;
            inValue.pOutputFileName = pOutputFileName;
            inValue.prefErrorMessage = prefErrorMessage;
            Export_Document_DefinitionResponse retVal = ((IntegrationSoap)(this)).Export_Document_Definition(inValue);
            pOutputFileName = retVal.pOutputFileName;
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Export_Document_DefinitionResult;
        }
        
        public System.Threading.Tasks.Task<Export_Document_DefinitionResponse> Export_Document_DefinitionAsync(Export_Document_DefinitionRequest request) {
            return base.Channel.Export_Document_DefinitionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_EYP_PackageResponse IntegrationSoap.Export_EYP_Package(Export_EYP_PackageRequest request) {
            return base.Channel.Export_EYP_Package(request);
        }
        
        public bool Export_EYP_Package(string username_enc, string password_enc, string pWebServiceToken, int pDoc_Tree_id, ref byte[] pEyp_Package, ref string err_msg) {
            Export_EYP_PackageRequest inValue = new Export_EYP_PackageRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDoc_Tree_id = pDoc_Tree_id;
            inValue.pEyp_Package = pEyp_Package;
            inValue.err_msg = err_msg;
            Export_EYP_PackageResponse retVal = ((IntegrationSoap)(this)).Export_EYP_Package(inValue);
            pEyp_Package = retVal.pEyp_Package;
            err_msg = retVal.err_msg;
            return retVal.Export_EYP_PackageResult;
        }
        
        public System.Threading.Tasks.Task<Export_EYP_PackageResponse> Export_EYP_PackageAsync(Export_EYP_PackageRequest request) {
            return base.Channel.Export_EYP_PackageAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_AddressBook_ListResponse IntegrationSoap.Get_AddressBook_List(Get_AddressBook_ListRequest request) {
            return base.Channel.Get_AddressBook_List(request);
        }
        
        public es2.caltano.Web_Service_WF.AddressBook_Names_With_Abbrv[] Get_AddressBook_List(string username_enc, string password_enc, ref string prefError) {
            Get_AddressBook_ListRequest inValue = new Get_AddressBook_ListRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.prefError = prefError;
            Get_AddressBook_ListResponse retVal = ((IntegrationSoap)(this)).Get_AddressBook_List(inValue);
            prefError = retVal.prefError;
            return retVal.Get_AddressBook_ListResult;
        }
        
        public System.Threading.Tasks.Task<Get_AddressBook_ListResponse> Get_AddressBook_ListAsync(Get_AddressBook_ListRequest request) {
            return base.Channel.Get_AddressBook_ListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_All_Exportable_Document_IDsResponse IntegrationSoap.Get_All_Exportable_Document_IDs(Get_All_Exportable_Document_IDsRequest request) {
            return base.Channel.Get_All_Exportable_Document_IDs(request);
        }
        
        public bool Get_All_Exportable_Document_IDs(ref string doc_ids, ref string err_msg) {
            Get_All_Exportable_Document_IDsRequest inValue = new Get_All_Exportable_Document_IDsRequest();
            inValue.doc_ids = doc_ids;
            inValue.err_msg = err_msg;
            Get_All_Exportable_Document_IDsResponse retVal = ((IntegrationSoap)(this)).Get_All_Exportable_Document_IDs(inValue);
            doc_ids = retVal.doc_ids;
            err_msg = retVal.err_msg;
            return retVal.Get_All_Exportable_Document_IDsResult;
        }
        
        public System.Threading.Tasks.Task<Get_All_Exportable_Document_IDsResponse> Get_All_Exportable_Document_IDsAsync(Get_All_Exportable_Document_IDsRequest request) {
            return base.Channel.Get_All_Exportable_Document_IDsAsync(request);
        }
        
        public string Get_AutoLogin_Link(string username_enc, string password_enc, string webAppUrl) {
            return base.Channel.Get_AutoLogin_Link(username_enc, password_enc, webAppUrl);
        }
        
        public System.Threading.Tasks.Task<string> Get_AutoLogin_LinkAsync(string username_enc, string password_enc, string webAppUrl) {
            return base.Channel.Get_AutoLogin_LinkAsync(username_enc, password_enc, webAppUrl);
        }
        
        public string Get_AutoLogin_Link_For_Proxy(string username_enc, string password_enc, string webAppUrl, int UserID) {
            return base.Channel.Get_AutoLogin_Link_For_Proxy(username_enc, password_enc, webAppUrl, UserID);
        }
        
        public System.Threading.Tasks.Task<string> Get_AutoLogin_Link_For_ProxyAsync(string username_enc, string password_enc, string webAppUrl, int UserID) {
            return base.Channel.Get_AutoLogin_Link_For_ProxyAsync(username_enc, password_enc, webAppUrl, UserID);
        }
        
        public string Get_AutoLogin_Link_For_Proxy_With_Multiple_Domain(string username_enc, string password_enc, string webAppUrl, int UserID, int DomainID) {
            return base.Channel.Get_AutoLogin_Link_For_Proxy_With_Multiple_Domain(username_enc, password_enc, webAppUrl, UserID, DomainID);
        }
        
        public System.Threading.Tasks.Task<string> Get_AutoLogin_Link_For_Proxy_With_Multiple_DomainAsync(string username_enc, string password_enc, string webAppUrl, int UserID, int DomainID) {
            return base.Channel.Get_AutoLogin_Link_For_Proxy_With_Multiple_DomainAsync(username_enc, password_enc, webAppUrl, UserID, DomainID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_AutoLogin_Link_From_ExternalResponse IntegrationSoap.Get_AutoLogin_Link_From_External(Get_AutoLogin_Link_From_ExternalRequest request) {
            return base.Channel.Get_AutoLogin_Link_From_External(request);
        }
        
        public string Get_AutoLogin_Link_From_External(string username, string pWebServiceToken, string webAppUrl, ref string prefErrorMessage) {
            Get_AutoLogin_Link_From_ExternalRequest inValue = new Get_AutoLogin_Link_From_ExternalRequest();
            inValue.username = username;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.webAppUrl = webAppUrl;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_AutoLogin_Link_From_ExternalResponse retVal = ((IntegrationSoap)(this)).Get_AutoLogin_Link_From_External(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_AutoLogin_Link_From_ExternalResult;
        }
        
        public System.Threading.Tasks.Task<Get_AutoLogin_Link_From_ExternalResponse> Get_AutoLogin_Link_From_ExternalAsync(Get_AutoLogin_Link_From_ExternalRequest request) {
            return base.Channel.Get_AutoLogin_Link_From_ExternalAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_AutoLogin_Link_From_External_By_User_IDResponse IntegrationSoap.Get_AutoLogin_Link_From_External_By_User_ID(Get_AutoLogin_Link_From_External_By_User_IDRequest request) {
            return base.Channel.Get_AutoLogin_Link_From_External_By_User_ID(request);
        }
        
        public string Get_AutoLogin_Link_From_External_By_User_ID(string username, int pUser_ID, string pWebServiceToken, string webAppUrl, ref string prefErrorMessage) {
            Get_AutoLogin_Link_From_External_By_User_IDRequest inValue = new Get_AutoLogin_Link_From_External_By_User_IDRequest();
            inValue.username = username;
            inValue.pUser_ID = pUser_ID;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.webAppUrl = webAppUrl;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_AutoLogin_Link_From_External_By_User_IDResponse retVal = ((IntegrationSoap)(this)).Get_AutoLogin_Link_From_External_By_User_ID(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_AutoLogin_Link_From_External_By_User_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_AutoLogin_Link_From_External_By_User_IDResponse> Get_AutoLogin_Link_From_External_By_User_IDAsync(Get_AutoLogin_Link_From_External_By_User_IDRequest request) {
            return base.Channel.Get_AutoLogin_Link_From_External_By_User_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Current_Document_StatusResponse IntegrationSoap.Get_Current_Document_Status(Get_Current_Document_StatusRequest request) {
            return base.Channel.Get_Current_Document_Status(request);
        }
        
        public es2.caltano.Web_Service_WF.clsCurrentDocStatusInfo[] Get_Current_Document_Status(string username, string password, string pBarcodeNo, int pNoOfRows2Return, ref string pLastFeedbackMessage, ref System.DateTime pLastFeedbackSentDate, ref string prefErrorMessage) {
            Get_Current_Document_StatusRequest inValue = new Get_Current_Document_StatusRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.pBarcodeNo = pBarcodeNo;
            inValue.pNoOfRows2Return = pNoOfRows2Return;
            inValue.pLastFeedbackMessage = pLastFeedbackMessage;
            inValue.pLastFeedbackSentDate = pLastFeedbackSentDate;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_Current_Document_StatusResponse retVal = ((IntegrationSoap)(this)).Get_Current_Document_Status(inValue);
            pLastFeedbackMessage = retVal.pLastFeedbackMessage;
            pLastFeedbackSentDate = retVal.pLastFeedbackSentDate;
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_Current_Document_StatusResult;
        }
        
        public System.Threading.Tasks.Task<Get_Current_Document_StatusResponse> Get_Current_Document_StatusAsync(Get_Current_Document_StatusRequest request) {
            return base.Channel.Get_Current_Document_StatusAsync(request);
        }
        
        public string Get_DocumentViewDetail_Link(string username_enc, string password_enc, int doctree_id, string webAppUrl) {
            return base.Channel.Get_DocumentViewDetail_Link(username_enc, password_enc, doctree_id, webAppUrl);
        }
        
        public System.Threading.Tasks.Task<string> Get_DocumentViewDetail_LinkAsync(string username_enc, string password_enc, int doctree_id, string webAppUrl) {
            return base.Channel.Get_DocumentViewDetail_LinkAsync(username_enc, password_enc, doctree_id, webAppUrl);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_EParaphESignInfo_By_DocTreeIDResponse IntegrationSoap.Get_Document_EParaphESignInfo_By_DocTreeID(Get_Document_EParaphESignInfo_By_DocTreeIDRequest request) {
            return base.Channel.Get_Document_EParaphESignInfo_By_DocTreeID(request);
        }
        
        public bool Get_Document_EParaphESignInfo_By_DocTreeID(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, ref es2.caltano.Web_Service_WF.ParaphSignProperties[] pParaphInfoList, ref es2.caltano.Web_Service_WF.ParaphSignProperties[] pSignInfoList, ref string prefError) {
            Get_Document_EParaphESignInfo_By_DocTreeIDRequest inValue = new Get_Document_EParaphESignInfo_By_DocTreeIDRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDoc_tree_id = pDoc_tree_id;
            inValue.pParaphInfoList = pParaphInfoList;
            inValue.pSignInfoList = pSignInfoList;
            inValue.prefError = prefError;
            Get_Document_EParaphESignInfo_By_DocTreeIDResponse retVal = ((IntegrationSoap)(this)).Get_Document_EParaphESignInfo_By_DocTreeID(inValue);
            pParaphInfoList = retVal.pParaphInfoList;
            pSignInfoList = retVal.pSignInfoList;
            prefError = retVal.prefError;
            return retVal.Get_Document_EParaphESignInfo_By_DocTreeIDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_EParaphESignInfo_By_DocTreeIDResponse> Get_Document_EParaphESignInfo_By_DocTreeIDAsync(Get_Document_EParaphESignInfo_By_DocTreeIDRequest request) {
            return base.Channel.Get_Document_EParaphESignInfo_By_DocTreeIDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse IntegrationSoap.Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value(Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest request) {
            return base.Channel.Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value(request);
        }
        
        public bool Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, string pDocument_Pin_Value, ref es2.caltano.Web_Service_WF.ParaphSignProperties[] pParaphInfoList, ref es2.caltano.Web_Service_WF.ParaphSignProperties[] pSignInfoList, ref string prefError) {
            Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest inValue = new Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDoc_tree_id = pDoc_tree_id;
            inValue.pDocument_Pin_Value = pDocument_Pin_Value;
            inValue.pParaphInfoList = pParaphInfoList;
            inValue.pSignInfoList = pSignInfoList;
            inValue.prefError = prefError;
            Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse retVal = ((IntegrationSoap)(this)).Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value(inValue);
            pParaphInfoList = retVal.pParaphInfoList;
            pSignInfoList = retVal.pSignInfoList;
            prefError = retVal.prefError;
            return retVal.Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse> Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueAsync(Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest request) {
            return base.Channel.Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_History_By_BarcodeNoResponse IntegrationSoap.Get_Document_History_By_BarcodeNo(Get_Document_History_By_BarcodeNoRequest request) {
            return base.Channel.Get_Document_History_By_BarcodeNo(request);
        }
        
        public es2.caltano.Web_Service_WF.Document_History[] Get_Document_History_By_BarcodeNo(string pWebServiceToken, string pBarcodeNo, ref string prefError) {
            Get_Document_History_By_BarcodeNoRequest inValue = new Get_Document_History_By_BarcodeNoRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pBarcodeNo = pBarcodeNo;
            inValue.prefError = prefError;
            Get_Document_History_By_BarcodeNoResponse retVal = ((IntegrationSoap)(this)).Get_Document_History_By_BarcodeNo(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Document_History_By_BarcodeNoResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_History_By_BarcodeNoResponse> Get_Document_History_By_BarcodeNoAsync(Get_Document_History_By_BarcodeNoRequest request) {
            return base.Channel.Get_Document_History_By_BarcodeNoAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_History_By_DocTreeIDResponse IntegrationSoap.Get_Document_History_By_DocTreeID(Get_Document_History_By_DocTreeIDRequest request) {
            return base.Channel.Get_Document_History_By_DocTreeID(request);
        }
        
        public es2.caltano.Web_Service_WF.Document_History[] Get_Document_History_By_DocTreeID(string pWebServiceToken, string pDocTreeID, ref string prefError) {
            Get_Document_History_By_DocTreeIDRequest inValue = new Get_Document_History_By_DocTreeIDRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDocTreeID = pDocTreeID;
            inValue.prefError = prefError;
            Get_Document_History_By_DocTreeIDResponse retVal = ((IntegrationSoap)(this)).Get_Document_History_By_DocTreeID(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Document_History_By_DocTreeIDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_History_By_DocTreeIDResponse> Get_Document_History_By_DocTreeIDAsync(Get_Document_History_By_DocTreeIDRequest request) {
            return base.Channel.Get_Document_History_By_DocTreeIDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Meta_By_Custom_ValuesResponse IntegrationSoap.Get_Document_Meta_By_Custom_Values(Get_Document_Meta_By_Custom_ValuesRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_Values(request);
        }
        
        public string[] Get_Document_Meta_By_Custom_Values(string pWebServiceToken, string username_enc, string password_enc, string[] pCustomValueList, ref string perr_msg, int pDoc_Def_Id) {
            Get_Document_Meta_By_Custom_ValuesRequest inValue = new Get_Document_Meta_By_Custom_ValuesRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pCustomValueList = pCustomValueList;
            inValue.perr_msg = perr_msg;
            inValue.pDoc_Def_Id = pDoc_Def_Id;
            Get_Document_Meta_By_Custom_ValuesResponse retVal = ((IntegrationSoap)(this)).Get_Document_Meta_By_Custom_Values(inValue);
            perr_msg = retVal.perr_msg;
            return retVal.Get_Document_Meta_By_Custom_ValuesResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Meta_By_Custom_ValuesResponse> Get_Document_Meta_By_Custom_ValuesAsync(Get_Document_Meta_By_Custom_ValuesRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_ValuesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Meta_By_Custom_Values_By_User_IDResponse IntegrationSoap.Get_Document_Meta_By_Custom_Values_By_User_ID(Get_Document_Meta_By_Custom_Values_By_User_IDRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_Values_By_User_ID(request);
        }
        
        public string[] Get_Document_Meta_By_Custom_Values_By_User_ID(string pWebServiceToken, int pUserId, string[] pCustomValueList, ref string perr_msg, int pDoc_Def_Id) {
            Get_Document_Meta_By_Custom_Values_By_User_IDRequest inValue = new Get_Document_Meta_By_Custom_Values_By_User_IDRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUserId = pUserId;
            inValue.pCustomValueList = pCustomValueList;
            inValue.perr_msg = perr_msg;
            inValue.pDoc_Def_Id = pDoc_Def_Id;
            Get_Document_Meta_By_Custom_Values_By_User_IDResponse retVal = ((IntegrationSoap)(this)).Get_Document_Meta_By_Custom_Values_By_User_ID(inValue);
            perr_msg = retVal.perr_msg;
            return retVal.Get_Document_Meta_By_Custom_Values_By_User_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Meta_By_Custom_Values_By_User_IDResponse> Get_Document_Meta_By_Custom_Values_By_User_IDAsync(Get_Document_Meta_By_Custom_Values_By_User_IDRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_Values_By_User_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Meta_By_Custom_Values_With_AttachmentResponse IntegrationSoap.Get_Document_Meta_By_Custom_Values_With_Attachment(Get_Document_Meta_By_Custom_Values_With_AttachmentRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_Values_With_Attachment(request);
        }
        
        public string[] Get_Document_Meta_By_Custom_Values_With_Attachment(string pWebServiceToken, string username_enc, string password_enc, string[] pCustomValueList, ref string perr_msg, int pDoc_Def_Id, ref string pAttachmentsDoc_IDs) {
            Get_Document_Meta_By_Custom_Values_With_AttachmentRequest inValue = new Get_Document_Meta_By_Custom_Values_With_AttachmentRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pCustomValueList = pCustomValueList;
            inValue.perr_msg = perr_msg;
            inValue.pDoc_Def_Id = pDoc_Def_Id;
            inValue.pAttachmentsDoc_IDs = pAttachmentsDoc_IDs;
            Get_Document_Meta_By_Custom_Values_With_AttachmentResponse retVal = ((IntegrationSoap)(this)).Get_Document_Meta_By_Custom_Values_With_Attachment(inValue);
            perr_msg = retVal.perr_msg;
            pAttachmentsDoc_IDs = retVal.pAttachmentsDoc_IDs;
            return retVal.Get_Document_Meta_By_Custom_Values_With_AttachmentResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Meta_By_Custom_Values_With_AttachmentResponse> Get_Document_Meta_By_Custom_Values_With_AttachmentAsync(Get_Document_Meta_By_Custom_Values_With_AttachmentRequest request) {
            return base.Channel.Get_Document_Meta_By_Custom_Values_With_AttachmentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Preview_Link_By_DocTree_IdResponse IntegrationSoap.Get_Document_Preview_Link_By_DocTree_Id(Get_Document_Preview_Link_By_DocTree_IdRequest request) {
            return base.Channel.Get_Document_Preview_Link_By_DocTree_Id(request);
        }
        
        public string Get_Document_Preview_Link_By_DocTree_Id(string username_enc, string password_enc, int pDocTree_Id, bool pDownload_original_Doc, ref string perr_msg) {
            Get_Document_Preview_Link_By_DocTree_IdRequest inValue = new Get_Document_Preview_Link_By_DocTree_IdRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pDocTree_Id = pDocTree_Id;
            inValue.pDownload_original_Doc = pDownload_original_Doc;
            inValue.perr_msg = perr_msg;
            Get_Document_Preview_Link_By_DocTree_IdResponse retVal = ((IntegrationSoap)(this)).Get_Document_Preview_Link_By_DocTree_Id(inValue);
            perr_msg = retVal.perr_msg;
            return retVal.Get_Document_Preview_Link_By_DocTree_IdResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Preview_Link_By_DocTree_IdResponse> Get_Document_Preview_Link_By_DocTree_IdAsync(Get_Document_Preview_Link_By_DocTree_IdRequest request) {
            return base.Channel.Get_Document_Preview_Link_By_DocTree_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Document_Status_By_Doc_Tree_IDResponse IntegrationSoap.Get_Document_Status_By_Doc_Tree_ID(Get_Document_Status_By_Doc_Tree_IDRequest request) {
            return base.Channel.Get_Document_Status_By_Doc_Tree_ID(request);
        }
        
        public string Get_Document_Status_By_Doc_Tree_ID(string username_enc, string password_enc, int pDoc_Tree_ID, ref string prefErrorMessage) {
            Get_Document_Status_By_Doc_Tree_IDRequest inValue = new Get_Document_Status_By_Doc_Tree_IDRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pDoc_Tree_ID = pDoc_Tree_ID;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_Document_Status_By_Doc_Tree_IDResponse retVal = ((IntegrationSoap)(this)).Get_Document_Status_By_Doc_Tree_ID(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_Document_Status_By_Doc_Tree_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Document_Status_By_Doc_Tree_IDResponse> Get_Document_Status_By_Doc_Tree_IDAsync(Get_Document_Status_By_Doc_Tree_IDRequest request) {
            return base.Channel.Get_Document_Status_By_Doc_Tree_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Domain_InformationResponse IntegrationSoap.Get_Domain_Information(Get_Domain_InformationRequest request) {
            return base.Channel.Get_Domain_Information(request);
        }
        
        public es2.caltano.Web_Service_WF.stDomainInformation[] Get_Domain_Information(ref string err_msg) {
            Get_Domain_InformationRequest inValue = new Get_Domain_InformationRequest();
            inValue.err_msg = err_msg;
            Get_Domain_InformationResponse retVal = ((IntegrationSoap)(this)).Get_Domain_Information(inValue);
            err_msg = retVal.err_msg;
            return retVal.Get_Domain_InformationResult;
        }
        
        public System.Threading.Tasks.Task<Get_Domain_InformationResponse> Get_Domain_InformationAsync(Get_Domain_InformationRequest request) {
            return base.Channel.Get_Domain_InformationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_enVision_User_PictureResponse IntegrationSoap.Get_enVision_User_Picture(Get_enVision_User_PictureRequest request) {
            return base.Channel.Get_enVision_User_Picture(request);
        }
        
        public byte[] Get_enVision_User_Picture(string username_enc, string password_enc, ref string err_msg) {
            Get_enVision_User_PictureRequest inValue = new Get_enVision_User_PictureRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.err_msg = err_msg;
            Get_enVision_User_PictureResponse retVal = ((IntegrationSoap)(this)).Get_enVision_User_Picture(inValue);
            err_msg = retVal.err_msg;
            return retVal.Get_enVision_User_PictureResult;
        }
        
        public System.Threading.Tasks.Task<Get_enVision_User_PictureResponse> Get_enVision_User_PictureAsync(Get_enVision_User_PictureRequest request) {
            return base.Channel.Get_enVision_User_PictureAsync(request);
        }
        
        public string Get_enVision_Version() {
            return base.Channel.Get_enVision_Version();
        }
        
        public System.Threading.Tasks.Task<string> Get_enVision_VersionAsync() {
            return base.Channel.Get_enVision_VersionAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Flat_Project_ListResponse IntegrationSoap.Get_Flat_Project_List(Get_Flat_Project_ListRequest request) {
            return base.Channel.Get_Flat_Project_List(request);
        }
        
        public es2.caltano.Web_Service_WF.clsFlatProjectInfo[] Get_Flat_Project_List(string pWebServiceToken, ref string prefErrorMessage) {
            Get_Flat_Project_ListRequest inValue = new Get_Flat_Project_ListRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_Flat_Project_ListResponse retVal = ((IntegrationSoap)(this)).Get_Flat_Project_List(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_Flat_Project_ListResult;
        }
        
        public System.Threading.Tasks.Task<Get_Flat_Project_ListResponse> Get_Flat_Project_ListAsync(Get_Flat_Project_ListRequest request) {
            return base.Channel.Get_Flat_Project_ListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Flat_Classification_ListResponse IntegrationSoap.Get_Flat_Classification_List(Get_Flat_Classification_ListRequest request) {
            return base.Channel.Get_Flat_Classification_List(request);
        }
        
        public es2.caltano.Web_Service_WF.clsFlatClassificationInfo[] Get_Flat_Classification_List(string pWebServiceToken, ref string prefErrorMessage) {
            Get_Flat_Classification_ListRequest inValue = new Get_Flat_Classification_ListRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_Flat_Classification_ListResponse retVal = ((IntegrationSoap)(this)).Get_Flat_Classification_List(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_Flat_Classification_ListResult;
        }
        
        public System.Threading.Tasks.Task<Get_Flat_Classification_ListResponse> Get_Flat_Classification_ListAsync(Get_Flat_Classification_ListRequest request) {
            return base.Channel.Get_Flat_Classification_ListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Flat_Organization_ListResponse IntegrationSoap.Get_Flat_Organization_List(Get_Flat_Organization_ListRequest request) {
            return base.Channel.Get_Flat_Organization_List(request);
        }
        
        public es2.caltano.Web_Service_WF.clsFlatOrganizationInfo[] Get_Flat_Organization_List(string pWebServiceToken, ref string prefErrorMessage) {
            Get_Flat_Organization_ListRequest inValue = new Get_Flat_Organization_ListRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.prefErrorMessage = prefErrorMessage;
            Get_Flat_Organization_ListResponse retVal = ((IntegrationSoap)(this)).Get_Flat_Organization_List(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Get_Flat_Organization_ListResult;
        }
        
        public System.Threading.Tasks.Task<Get_Flat_Organization_ListResponse> Get_Flat_Organization_ListAsync(Get_Flat_Organization_ListRequest request) {
            return base.Channel.Get_Flat_Organization_ListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Form_Data_XML_Within_ExecutionResponse IntegrationSoap.Get_Form_Data_XML_Within_Execution(Get_Form_Data_XML_Within_ExecutionRequest request) {
            return base.Channel.Get_Form_Data_XML_Within_Execution(request);
        }
        
        public string Get_Form_Data_XML_Within_Execution(string username_enc, string password_enc, int pExecutionID, ref string prefError) {
            Get_Form_Data_XML_Within_ExecutionRequest inValue = new Get_Form_Data_XML_Within_ExecutionRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pExecutionID = pExecutionID;
            inValue.prefError = prefError;
            Get_Form_Data_XML_Within_ExecutionResponse retVal = ((IntegrationSoap)(this)).Get_Form_Data_XML_Within_Execution(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Form_Data_XML_Within_ExecutionResult;
        }
        
        public System.Threading.Tasks.Task<Get_Form_Data_XML_Within_ExecutionResponse> Get_Form_Data_XML_Within_ExecutionAsync(Get_Form_Data_XML_Within_ExecutionRequest request) {
            return base.Channel.Get_Form_Data_XML_Within_ExecutionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Form_External_Data_Entry_URL_With_User_IDResponse IntegrationSoap.Get_Form_External_Data_Entry_URL_With_User_ID(Get_Form_External_Data_Entry_URL_With_User_IDRequest request) {
            return base.Channel.Get_Form_External_Data_Entry_URL_With_User_ID(request);
        }
        
        public string Get_Form_External_Data_Entry_URL_With_User_ID(string username_enc, string password_enc, string pUsername, string pPassword, int pUser_ID, int pForm_ID, int pForm_Version, ref string prefError) {
            Get_Form_External_Data_Entry_URL_With_User_IDRequest inValue = new Get_Form_External_Data_Entry_URL_With_User_IDRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUsername = pUsername;
            inValue.pPassword = pPassword;
            inValue.pUser_ID = pUser_ID;
            inValue.pForm_ID = pForm_ID;
            inValue.pForm_Version = pForm_Version;
            inValue.prefError = prefError;
            Get_Form_External_Data_Entry_URL_With_User_IDResponse retVal = ((IntegrationSoap)(this)).Get_Form_External_Data_Entry_URL_With_User_ID(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Form_External_Data_Entry_URL_With_User_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Form_External_Data_Entry_URL_With_User_IDResponse> Get_Form_External_Data_Entry_URL_With_User_IDAsync(Get_Form_External_Data_Entry_URL_With_User_IDRequest request) {
            return base.Channel.Get_Form_External_Data_Entry_URL_With_User_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Future_ProxyResponse IntegrationSoap.Get_Future_Proxy(Get_Future_ProxyRequest request) {
            return base.Channel.Get_Future_Proxy(request);
        }
        
        public es2.caltano.Web_Service_WF.clsUserFutureDefinition[] Get_Future_Proxy(string pWebServiceToken, int pUser_Id, int pCreatedUserId, int pGivenUserId, System.DateTime pStartDate, System.DateTime pEndDate, ref string prefError) {
            Get_Future_ProxyRequest inValue = new Get_Future_ProxyRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUser_Id = pUser_Id;
            inValue.pCreatedUserId = pCreatedUserId;
            inValue.pGivenUserId = pGivenUserId;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.prefError = prefError;
            Get_Future_ProxyResponse retVal = ((IntegrationSoap)(this)).Get_Future_Proxy(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Future_ProxyResult;
        }
        
        public System.Threading.Tasks.Task<Get_Future_ProxyResponse> Get_Future_ProxyAsync(Get_Future_ProxyRequest request) {
            return base.Channel.Get_Future_ProxyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_LanguagesResponse IntegrationSoap.Get_Languages(Get_LanguagesRequest request) {
            return base.Channel.Get_Languages(request);
        }
        
        public es2.caltano.Web_Service_WF.System_Languages[] Get_Languages() {
            Get_LanguagesRequest inValue = new Get_LanguagesRequest();
            Get_LanguagesResponse retVal = ((IntegrationSoap)(this)).Get_Languages(inValue);
            return retVal.Get_LanguagesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Get_LanguagesResponse> IntegrationSoap.Get_LanguagesAsync(Get_LanguagesRequest request) {
            return base.Channel.Get_LanguagesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Get_LanguagesResponse> Get_LanguagesAsync() {
            Get_LanguagesRequest inValue = new Get_LanguagesRequest();
            return ((IntegrationSoap)(this)).Get_LanguagesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Linked_Accounts_Of_UserResponse IntegrationSoap.Get_Linked_Accounts_Of_User(Get_Linked_Accounts_Of_UserRequest request) {
            return base.Channel.Get_Linked_Accounts_Of_User(request);
        }
        
        public es2.caltano.Web_Service_WF.clsSimple_User_Account[] Get_Linked_Accounts_Of_User(string username_enc, string password_enc, string pUserName, ref string prefError) {
            Get_Linked_Accounts_Of_UserRequest inValue = new Get_Linked_Accounts_Of_UserRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserName = pUserName;
            inValue.prefError = prefError;
            Get_Linked_Accounts_Of_UserResponse retVal = ((IntegrationSoap)(this)).Get_Linked_Accounts_Of_User(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Linked_Accounts_Of_UserResult;
        }
        
        public System.Threading.Tasks.Task<Get_Linked_Accounts_Of_UserResponse> Get_Linked_Accounts_Of_UserAsync(Get_Linked_Accounts_Of_UserRequest request) {
            return base.Channel.Get_Linked_Accounts_Of_UserAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Linked_Accounts_Of_User_With_LanguageResponse IntegrationSoap.Get_Linked_Accounts_Of_User_With_Language(Get_Linked_Accounts_Of_User_With_LanguageRequest request) {
            return base.Channel.Get_Linked_Accounts_Of_User_With_Language(request);
        }
        
        public es2.caltano.Web_Service_WF.clsSimple_User_Account[] Get_Linked_Accounts_Of_User_With_Language(string username_enc, string password_enc, string pUserName, int pLangCode, bool pIsPasswordNeeded, ref string prefError) {
            Get_Linked_Accounts_Of_User_With_LanguageRequest inValue = new Get_Linked_Accounts_Of_User_With_LanguageRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUserName = pUserName;
            inValue.pLangCode = pLangCode;
            inValue.pIsPasswordNeeded = pIsPasswordNeeded;
            inValue.prefError = prefError;
            Get_Linked_Accounts_Of_User_With_LanguageResponse retVal = ((IntegrationSoap)(this)).Get_Linked_Accounts_Of_User_With_Language(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Linked_Accounts_Of_User_With_LanguageResult;
        }
        
        public System.Threading.Tasks.Task<Get_Linked_Accounts_Of_User_With_LanguageResponse> Get_Linked_Accounts_Of_User_With_LanguageAsync(Get_Linked_Accounts_Of_User_With_LanguageRequest request) {
            return base.Channel.Get_Linked_Accounts_Of_User_With_LanguageAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Lookup_TableResponse IntegrationSoap.Get_Lookup_Table(Get_Lookup_TableRequest request) {
            return base.Channel.Get_Lookup_Table(request);
        }
        
        public es2.caltano.Web_Service_WF.LookUpTableElement[] Get_Lookup_Table(es2.caltano.Web_Service_WF.LookUpTables lookUpType, es2.caltano.Web_Service_WF.enmLanguages languageCode, ref string errString, int userId) {
            Get_Lookup_TableRequest inValue = new Get_Lookup_TableRequest();
            inValue.lookUpType = lookUpType;
            inValue.languageCode = languageCode;
            inValue.errString = errString;
            inValue.userId = userId;
            Get_Lookup_TableResponse retVal = ((IntegrationSoap)(this)).Get_Lookup_Table(inValue);
            errString = retVal.errString;
            return retVal.Get_Lookup_TableResult;
        }
        
        public System.Threading.Tasks.Task<Get_Lookup_TableResponse> Get_Lookup_TableAsync(Get_Lookup_TableRequest request) {
            return base.Channel.Get_Lookup_TableAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Numerator_ValueResponse IntegrationSoap.Get_Numerator_Value(Get_Numerator_ValueRequest request) {
            return base.Channel.Get_Numerator_Value(request);
        }
        
        public int Get_Numerator_Value(string username_enc, string password_enc, int pNumeratorID, ref string prefError) {
            Get_Numerator_ValueRequest inValue = new Get_Numerator_ValueRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pNumeratorID = pNumeratorID;
            inValue.prefError = prefError;
            Get_Numerator_ValueResponse retVal = ((IntegrationSoap)(this)).Get_Numerator_Value(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Numerator_ValueResult;
        }
        
        public System.Threading.Tasks.Task<Get_Numerator_ValueResponse> Get_Numerator_ValueAsync(Get_Numerator_ValueRequest request) {
            return base.Channel.Get_Numerator_ValueAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Numerator_Value_StampedResponse IntegrationSoap.Get_Numerator_Value_Stamped(Get_Numerator_Value_StampedRequest request) {
            return base.Channel.Get_Numerator_Value_Stamped(request);
        }
        
        public string Get_Numerator_Value_Stamped(string username_enc, string password_enc, int pNumeratorID, string pStampValue, ref string prefError) {
            Get_Numerator_Value_StampedRequest inValue = new Get_Numerator_Value_StampedRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pNumeratorID = pNumeratorID;
            inValue.pStampValue = pStampValue;
            inValue.prefError = prefError;
            Get_Numerator_Value_StampedResponse retVal = ((IntegrationSoap)(this)).Get_Numerator_Value_Stamped(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Numerator_Value_StampedResult;
        }
        
        public System.Threading.Tasks.Task<Get_Numerator_Value_StampedResponse> Get_Numerator_Value_StampedAsync(Get_Numerator_Value_StampedRequest request) {
            return base.Channel.Get_Numerator_Value_StampedAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Proxy_DefinitionsResponse IntegrationSoap.Get_Proxy_Definitions(Get_Proxy_DefinitionsRequest request) {
            return base.Channel.Get_Proxy_Definitions(request);
        }
        
        public es2.caltano.Web_Service_WF.clsUserFutureDefinition[] Get_Proxy_Definitions(string pWebServiceToken, int pUser_Id, int pCreatedUserId, int pGivenUserId, System.DateTime pStartDate, System.DateTime pEndDate, ref string prefError) {
            Get_Proxy_DefinitionsRequest inValue = new Get_Proxy_DefinitionsRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUser_Id = pUser_Id;
            inValue.pCreatedUserId = pCreatedUserId;
            inValue.pGivenUserId = pGivenUserId;
            inValue.pStartDate = pStartDate;
            inValue.pEndDate = pEndDate;
            inValue.prefError = prefError;
            Get_Proxy_DefinitionsResponse retVal = ((IntegrationSoap)(this)).Get_Proxy_Definitions(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Proxy_DefinitionsResult;
        }
        
        public System.Threading.Tasks.Task<Get_Proxy_DefinitionsResponse> Get_Proxy_DefinitionsAsync(Get_Proxy_DefinitionsRequest request) {
            return base.Channel.Get_Proxy_DefinitionsAsync(request);
        }
        
        public string Get_Scanner_Link(string username_enc, string password_enc, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Scanner_Link(username_enc, password_enc, docdefid, webAppUrl, pXml);
        }
        
        public System.Threading.Tasks.Task<string> Get_Scanner_LinkAsync(string username_enc, string password_enc, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Scanner_LinkAsync(username_enc, password_enc, docdefid, webAppUrl, pXml);
        }
        
        public string Get_Scanner_Link_By_UserID(int userID, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Scanner_Link_By_UserID(userID, docdefid, webAppUrl, pXml);
        }
        
        public System.Threading.Tasks.Task<string> Get_Scanner_Link_By_UserIDAsync(int userID, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Scanner_Link_By_UserIDAsync(userID, docdefid, webAppUrl, pXml);
        }
        
        public string Get_Document_Meta_Entry_Link_By_DocDefId(string username_enc, string password_enc, int userID, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Document_Meta_Entry_Link_By_DocDefId(username_enc, password_enc, userID, docdefid, webAppUrl, pXml);
        }
        
        public System.Threading.Tasks.Task<string> Get_Document_Meta_Entry_Link_By_DocDefIdAsync(string username_enc, string password_enc, int userID, int docdefid, string webAppUrl, string pXml) {
            return base.Channel.Get_Document_Meta_Entry_Link_By_DocDefIdAsync(username_enc, password_enc, userID, docdefid, webAppUrl, pXml);
        }
        
        public string Get_Search_Link(string username_enc, string password_enc, string search_by, string webAppUrl) {
            return base.Channel.Get_Search_Link(username_enc, password_enc, search_by, webAppUrl);
        }
        
        public System.Threading.Tasks.Task<string> Get_Search_LinkAsync(string username_enc, string password_enc, string search_by, string webAppUrl) {
            return base.Channel.Get_Search_LinkAsync(username_enc, password_enc, search_by, webAppUrl);
        }
        
        public string Get_Search_Link_For_Proxy(string username_enc, string password_enc, string search_by, string webAppUrl, int UserID) {
            return base.Channel.Get_Search_Link_For_Proxy(username_enc, password_enc, search_by, webAppUrl, UserID);
        }
        
        public System.Threading.Tasks.Task<string> Get_Search_Link_For_ProxyAsync(string username_enc, string password_enc, string search_by, string webAppUrl, int UserID) {
            return base.Channel.Get_Search_Link_For_ProxyAsync(username_enc, password_enc, search_by, webAppUrl, UserID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_UserID_Of_Current_Task_UsersResponse IntegrationSoap.Get_UserID_Of_Current_Task_Users(Get_UserID_Of_Current_Task_UsersRequest request) {
            return base.Channel.Get_UserID_Of_Current_Task_Users(request);
        }
        
        public int[] Get_UserID_Of_Current_Task_Users(string username_enc, string password_enc, string pWebServiceToken, int pDocTreeID, ref string prefError) {
            Get_UserID_Of_Current_Task_UsersRequest inValue = new Get_UserID_Of_Current_Task_UsersRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDocTreeID = pDocTreeID;
            inValue.prefError = prefError;
            Get_UserID_Of_Current_Task_UsersResponse retVal = ((IntegrationSoap)(this)).Get_UserID_Of_Current_Task_Users(inValue);
            prefError = retVal.prefError;
            return retVal.Get_UserID_Of_Current_Task_UsersResult;
        }
        
        public System.Threading.Tasks.Task<Get_UserID_Of_Current_Task_UsersResponse> Get_UserID_Of_Current_Task_UsersAsync(Get_UserID_Of_Current_Task_UsersRequest request) {
            return base.Channel.Get_UserID_Of_Current_Task_UsersAsync(request);
        }
        
        public int Get_User_ID(string pFirstName, string pLastName, string pUsername, string pEmail, string pTCIDNo, string pOrganizationID) {
            return base.Channel.Get_User_ID(pFirstName, pLastName, pUsername, pEmail, pTCIDNo, pOrganizationID);
        }
        
        public System.Threading.Tasks.Task<int> Get_User_IDAsync(string pFirstName, string pLastName, string pUsername, string pEmail, string pTCIDNo, string pOrganizationID) {
            return base.Channel.Get_User_IDAsync(pFirstName, pLastName, pUsername, pEmail, pTCIDNo, pOrganizationID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_User_ID_By_UserName_PasswordResponse IntegrationSoap.Get_User_ID_By_UserName_Password(Get_User_ID_By_UserName_PasswordRequest request) {
            return base.Channel.Get_User_ID_By_UserName_Password(request);
        }
        
        public int Get_User_ID_By_UserName_Password(string username_enc, string password_enc, ref string err_msg) {
            Get_User_ID_By_UserName_PasswordRequest inValue = new Get_User_ID_By_UserName_PasswordRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.err_msg = err_msg;
            Get_User_ID_By_UserName_PasswordResponse retVal = ((IntegrationSoap)(this)).Get_User_ID_By_UserName_Password(inValue);
            err_msg = retVal.err_msg;
            return retVal.Get_User_ID_By_UserName_PasswordResult;
        }
        
        public System.Threading.Tasks.Task<Get_User_ID_By_UserName_PasswordResponse> Get_User_ID_By_UserName_PasswordAsync(Get_User_ID_By_UserName_PasswordRequest request) {
            return base.Channel.Get_User_ID_By_UserName_PasswordAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Workflow_Start_URL_With_User_IDResponse IntegrationSoap.Get_Workflow_Start_URL_With_User_ID(Get_Workflow_Start_URL_With_User_IDRequest request) {
            return base.Channel.Get_Workflow_Start_URL_With_User_ID(request);
        }
        
        public string Get_Workflow_Start_URL_With_User_ID(string username_enc, string password_enc, string pUsername, string pPassword, int pUser_ID, int pWorkflow_ID, ref string prefError) {
            Get_Workflow_Start_URL_With_User_IDRequest inValue = new Get_Workflow_Start_URL_With_User_IDRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pUsername = pUsername;
            inValue.pPassword = pPassword;
            inValue.pUser_ID = pUser_ID;
            inValue.pWorkflow_ID = pWorkflow_ID;
            inValue.prefError = prefError;
            Get_Workflow_Start_URL_With_User_IDResponse retVal = ((IntegrationSoap)(this)).Get_Workflow_Start_URL_With_User_ID(inValue);
            prefError = retVal.prefError;
            return retVal.Get_Workflow_Start_URL_With_User_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_Workflow_Start_URL_With_User_IDResponse> Get_Workflow_Start_URL_With_User_IDAsync(Get_Workflow_Start_URL_With_User_IDRequest request) {
            return base.Channel.Get_Workflow_Start_URL_With_User_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_DocumentResponse IntegrationSoap.Import_Document(Import_DocumentRequest request) {
            return base.Channel.Import_Document(request);
        }
        
        public bool Import_Document(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, ref string err_msg) {
            Import_DocumentRequest inValue = new Import_DocumentRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            Import_DocumentResponse retVal = ((IntegrationSoap)(this)).Import_Document(inValue);
            err_msg = retVal.err_msg;
            return retVal.Import_DocumentResult;
        }
        
        public System.Threading.Tasks.Task<Import_DocumentResponse> Import_DocumentAsync(Import_DocumentRequest request) {
            return base.Channel.Import_DocumentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_DefinitionResponse IntegrationSoap.Import_Document_Definition(Import_Document_DefinitionRequest request) {
            return base.Channel.Import_Document_Definition(request);
        }
        
        public bool Import_Document_Definition(string username_enc, string password_enc, byte[] pImport_Content, string pFile_Name, ref int new_doc_definition_id, ref string prefErrorMessage) {
            Import_Document_DefinitionRequest inValue = new Import_Document_DefinitionRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pImport_Content = pImport_Content;
            inValue.pFile_Name = pFile_Name;
            inValue.new_doc_definition_id = new_doc_definition_id;
            inValue.prefErrorMessage = prefErrorMessage;
            Import_Document_DefinitionResponse retVal = ((IntegrationSoap)(this)).Import_Document_Definition(inValue);
            new_doc_definition_id = retVal.new_doc_definition_id;
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Import_Document_DefinitionResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_DefinitionResponse> Import_Document_DefinitionAsync(Import_Document_DefinitionRequest request) {
            return base.Channel.Import_Document_DefinitionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_Plain_CredentialsResponse IntegrationSoap.Import_Document_Plain_Credentials(Import_Document_Plain_CredentialsRequest request) {
            return base.Channel.Import_Document_Plain_Credentials(request);
        }
        
        public bool Import_Document_Plain_Credentials(string username, string password, string meta_xml, string filename, byte[] file_content, ref string err_msg) {
            Import_Document_Plain_CredentialsRequest inValue = new Import_Document_Plain_CredentialsRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            Import_Document_Plain_CredentialsResponse retVal = ((IntegrationSoap)(this)).Import_Document_Plain_Credentials(inValue);
            err_msg = retVal.err_msg;
            return retVal.Import_Document_Plain_CredentialsResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_Plain_CredentialsResponse> Import_Document_Plain_CredentialsAsync(Import_Document_Plain_CredentialsRequest request) {
            return base.Channel.Import_Document_Plain_CredentialsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse IntegrationSoap.Import_Document_Plain_Credentials_and_Return_Numerator_Values(Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest request) {
            return base.Channel.Import_Document_Plain_Credentials_and_Return_Numerator_Values(request);
        }
        
        public bool Import_Document_Plain_Credentials_and_Return_Numerator_Values(string username, string password, string meta_xml, string filename, byte[] file_content, ref string err_msg, ref string pNumeratorValues) {
            Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest inValue = new Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            inValue.pNumeratorValues = pNumeratorValues;
            Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse retVal = ((IntegrationSoap)(this)).Import_Document_Plain_Credentials_and_Return_Numerator_Values(inValue);
            err_msg = retVal.err_msg;
            pNumeratorValues = retVal.pNumeratorValues;
            return retVal.Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse> Import_Document_Plain_Credentials_and_Return_Numerator_ValuesAsync(Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest request) {
            return base.Channel.Import_Document_Plain_Credentials_and_Return_Numerator_ValuesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_With_Doc_Tree_IdResponse IntegrationSoap.Import_Document_With_Doc_Tree_Id(Import_Document_With_Doc_Tree_IdRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_Id(request);
        }
        
        public bool Import_Document_With_Doc_Tree_Id(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, ref string err_msg, ref int pDoc_Tree_Id) {
            Import_Document_With_Doc_Tree_IdRequest inValue = new Import_Document_With_Doc_Tree_IdRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            inValue.pDoc_Tree_Id = pDoc_Tree_Id;
            Import_Document_With_Doc_Tree_IdResponse retVal = ((IntegrationSoap)(this)).Import_Document_With_Doc_Tree_Id(inValue);
            err_msg = retVal.err_msg;
            pDoc_Tree_Id = retVal.pDoc_Tree_Id;
            return retVal.Import_Document_With_Doc_Tree_IdResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_With_Doc_Tree_IdResponse> Import_Document_With_Doc_Tree_IdAsync(Import_Document_With_Doc_Tree_IdRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse IntegrationSoap.Import_Document_With_Doc_Tree_Id_By_Define_User_Id(Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_Id_By_Define_User_Id(request);
        }
        
        public bool Import_Document_With_Doc_Tree_Id_By_Define_User_Id(string pWebServiceToken, int pUser_ID, string meta_xml, string filename, byte[] file_content, ref string err_msg, ref int pDoc_Tree_Id) {
            Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest inValue = new Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUser_ID = pUser_ID;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            inValue.pDoc_Tree_Id = pDoc_Tree_Id;
            Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse retVal = ((IntegrationSoap)(this)).Import_Document_With_Doc_Tree_Id_By_Define_User_Id(inValue);
            err_msg = retVal.err_msg;
            pDoc_Tree_Id = retVal.pDoc_Tree_Id;
            return retVal.Import_Document_With_Doc_Tree_Id_By_Define_User_IdResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse> Import_Document_With_Doc_Tree_Id_By_Define_User_IdAsync(Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_Id_By_Define_User_IdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse IntegrationSoap.Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content(Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content(request);
        }
        
        public bool Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content(string pWebServiceToken, int pUser_ID, string meta_xml, string filename, byte[] file_content, string pContent4IndexFilepath, string pContent4Index, ref string err_msg, ref int pDoc_Tree_Id) {
            Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest inValue = new Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUser_ID = pUser_ID;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.pContent4IndexFilepath = pContent4IndexFilepath;
            inValue.pContent4Index = pContent4Index;
            inValue.err_msg = err_msg;
            inValue.pDoc_Tree_Id = pDoc_Tree_Id;
            Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse retVal = ((IntegrationSoap)(this)).Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content(inValue);
            err_msg = retVal.err_msg;
            pDoc_Tree_Id = retVal.pDoc_Tree_Id;
            return retVal.Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse> Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentAsync(Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest request) {
            return base.Channel.Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Document_With_Numerator_ValuesResponse IntegrationSoap.Import_Document_With_Numerator_Values(Import_Document_With_Numerator_ValuesRequest request) {
            return base.Channel.Import_Document_With_Numerator_Values(request);
        }
        
        public bool Import_Document_With_Numerator_Values(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, ref string err_msg, ref string pNumeratorValues) {
            Import_Document_With_Numerator_ValuesRequest inValue = new Import_Document_With_Numerator_ValuesRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            inValue.pNumeratorValues = pNumeratorValues;
            Import_Document_With_Numerator_ValuesResponse retVal = ((IntegrationSoap)(this)).Import_Document_With_Numerator_Values(inValue);
            err_msg = retVal.err_msg;
            pNumeratorValues = retVal.pNumeratorValues;
            return retVal.Import_Document_With_Numerator_ValuesResult;
        }
        
        public System.Threading.Tasks.Task<Import_Document_With_Numerator_ValuesResponse> Import_Document_With_Numerator_ValuesAsync(Import_Document_With_Numerator_ValuesRequest request) {
            return base.Channel.Import_Document_With_Numerator_ValuesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_EYP_PackageResponse IntegrationSoap.Import_EYP_Package(Import_EYP_PackageRequest request) {
            return base.Channel.Import_EYP_Package(request);
        }
        
        public bool Import_EYP_Package(string username_enc, string password_enc, string pWebServiceToken, byte[] pEyp_Package, ref int pDoc_Tree_id, ref string err_msg) {
            Import_EYP_PackageRequest inValue = new Import_EYP_PackageRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pEyp_Package = pEyp_Package;
            inValue.pDoc_Tree_id = pDoc_Tree_id;
            inValue.err_msg = err_msg;
            Import_EYP_PackageResponse retVal = ((IntegrationSoap)(this)).Import_EYP_Package(inValue);
            pDoc_Tree_id = retVal.pDoc_Tree_id;
            err_msg = retVal.err_msg;
            return retVal.Import_EYP_PackageResult;
        }
        
        public System.Threading.Tasks.Task<Import_EYP_PackageResponse> Import_EYP_PackageAsync(Import_EYP_PackageRequest request) {
            return base.Channel.Import_EYP_PackageAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_FolderResponse IntegrationSoap.Import_Folder(Import_FolderRequest request) {
            return base.Channel.Import_Folder(request);
        }
        
        public bool Import_Folder(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, ref string err_msg) {
            Import_FolderRequest inValue = new Import_FolderRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.meta_xml = meta_xml;
            inValue.filename = filename;
            inValue.file_content = file_content;
            inValue.err_msg = err_msg;
            Import_FolderResponse retVal = ((IntegrationSoap)(this)).Import_Folder(inValue);
            err_msg = retVal.err_msg;
            return retVal.Import_FolderResult;
        }
        
        public System.Threading.Tasks.Task<Import_FolderResponse> Import_FolderAsync(Import_FolderRequest request) {
            return base.Channel.Import_FolderAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Import_Manuel_Document_History_By_DocTreeIDResponse IntegrationSoap.Import_Manuel_Document_History_By_DocTreeID(Import_Manuel_Document_History_By_DocTreeIDRequest request) {
            return base.Channel.Import_Manuel_Document_History_By_DocTreeID(request);
        }
        
        public bool Import_Manuel_Document_History_By_DocTreeID(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, string pManuelHistoryText, ref string prefError) {
            Import_Manuel_Document_History_By_DocTreeIDRequest inValue = new Import_Manuel_Document_History_By_DocTreeIDRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pDoc_tree_id = pDoc_tree_id;
            inValue.pManuelHistoryText = pManuelHistoryText;
            inValue.prefError = prefError;
            Import_Manuel_Document_History_By_DocTreeIDResponse retVal = ((IntegrationSoap)(this)).Import_Manuel_Document_History_By_DocTreeID(inValue);
            prefError = retVal.prefError;
            return retVal.Import_Manuel_Document_History_By_DocTreeIDResult;
        }
        
        public System.Threading.Tasks.Task<Import_Manuel_Document_History_By_DocTreeIDResponse> Import_Manuel_Document_History_By_DocTreeIDAsync(Import_Manuel_Document_History_By_DocTreeIDRequest request) {
            return base.Channel.Import_Manuel_Document_History_By_DocTreeIDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Insert_Form_DataResponse IntegrationSoap.Insert_Form_Data(Insert_Form_DataRequest request) {
            return base.Channel.Insert_Form_Data(request);
        }
        
        public bool Insert_Form_Data(string username_enc, string password_enc, string pXMLData, ref string prefError) {
            Insert_Form_DataRequest inValue = new Insert_Form_DataRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pXMLData = pXMLData;
            inValue.prefError = prefError;
            Insert_Form_DataResponse retVal = ((IntegrationSoap)(this)).Insert_Form_Data(inValue);
            prefError = retVal.prefError;
            return retVal.Insert_Form_DataResult;
        }
        
        public System.Threading.Tasks.Task<Insert_Form_DataResponse> Insert_Form_DataAsync(Insert_Form_DataRequest request) {
            return base.Channel.Insert_Form_DataAsync(request);
        }
        
        public string Meta_XML_Creator_Without_Mapping(string username_enc, string password_enc, int docdefid, es2.caltano.Web_Service_WF.enumIntegrationXMLRequestTypes pRequestType, int pExternalID) {
            return base.Channel.Meta_XML_Creator_Without_Mapping(username_enc, password_enc, docdefid, pRequestType, pExternalID);
        }
        
        public System.Threading.Tasks.Task<string> Meta_XML_Creator_Without_MappingAsync(string username_enc, string password_enc, int docdefid, es2.caltano.Web_Service_WF.enumIntegrationXMLRequestTypes pRequestType, int pExternalID) {
            return base.Channel.Meta_XML_Creator_Without_MappingAsync(username_enc, password_enc, docdefid, pRequestType, pExternalID);
        }
        
        public string Meta_XML_Creator_With_Simplified_Mapping(string username_enc, string password_enc, int docdefid, string[] pValueList, es2.caltano.Web_Service_WF.enumIntegrationXMLRequestTypes pRequestType, int pExternalID) {
            return base.Channel.Meta_XML_Creator_With_Simplified_Mapping(username_enc, password_enc, docdefid, pValueList, pRequestType, pExternalID);
        }
        
        public System.Threading.Tasks.Task<string> Meta_XML_Creator_With_Simplified_MappingAsync(string username_enc, string password_enc, int docdefid, string[] pValueList, es2.caltano.Web_Service_WF.enumIntegrationXMLRequestTypes pRequestType, int pExternalID) {
            return base.Channel.Meta_XML_Creator_With_Simplified_MappingAsync(username_enc, password_enc, docdefid, pValueList, pRequestType, pExternalID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Register_Document_FeedbackResponse IntegrationSoap.Register_Document_Feedback(Register_Document_FeedbackRequest request) {
            return base.Channel.Register_Document_Feedback(request);
        }
        
        public bool Register_Document_Feedback(string username, string password, string pBarcodeNo, string pGSMNo, string pRecipientName, string pRecipientSurname, string pEmailAddress, ref int prefRegistrationID, ref string prefErrorMessage) {
            Register_Document_FeedbackRequest inValue = new Register_Document_FeedbackRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.pBarcodeNo = pBarcodeNo;
            inValue.pGSMNo = pGSMNo;
            inValue.pRecipientName = pRecipientName;
            inValue.pRecipientSurname = pRecipientSurname;
            inValue.pEmailAddress = pEmailAddress;
            inValue.prefRegistrationID = prefRegistrationID;
            inValue.prefErrorMessage = prefErrorMessage;
            Register_Document_FeedbackResponse retVal = ((IntegrationSoap)(this)).Register_Document_Feedback(inValue);
            prefRegistrationID = retVal.prefRegistrationID;
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Register_Document_FeedbackResult;
        }
        
        public System.Threading.Tasks.Task<Register_Document_FeedbackResponse> Register_Document_FeedbackAsync(Register_Document_FeedbackRequest request) {
            return base.Channel.Register_Document_FeedbackAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Set_External_OCR_Content_By_Queue_IDResponse IntegrationSoap.Set_External_OCR_Content_By_Queue_ID(Set_External_OCR_Content_By_Queue_IDRequest request) {
            return base.Channel.Set_External_OCR_Content_By_Queue_ID(request);
        }
        
        public bool Set_External_OCR_Content_By_Queue_ID(int pQueue_id, bool pOCRStatus, es2.caltano.Web_Service_WF.stOCRReturnFile[] pFileList, ref string prefError) {
            Set_External_OCR_Content_By_Queue_IDRequest inValue = new Set_External_OCR_Content_By_Queue_IDRequest();
            inValue.pQueue_id = pQueue_id;
            inValue.pOCRStatus = pOCRStatus;
            inValue.pFileList = pFileList;
            inValue.prefError = prefError;
            Set_External_OCR_Content_By_Queue_IDResponse retVal = ((IntegrationSoap)(this)).Set_External_OCR_Content_By_Queue_ID(inValue);
            prefError = retVal.prefError;
            return retVal.Set_External_OCR_Content_By_Queue_IDResult;
        }
        
        public System.Threading.Tasks.Task<Set_External_OCR_Content_By_Queue_IDResponse> Set_External_OCR_Content_By_Queue_IDAsync(Set_External_OCR_Content_By_Queue_IDRequest request) {
            return base.Channel.Set_External_OCR_Content_By_Queue_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Unregister_Document_FeedbackResponse IntegrationSoap.Unregister_Document_Feedback(Unregister_Document_FeedbackRequest request) {
            return base.Channel.Unregister_Document_Feedback(request);
        }
        
        public bool Unregister_Document_Feedback(string username, string password, int pRegistrationID, ref string prefErrorMessage) {
            Unregister_Document_FeedbackRequest inValue = new Unregister_Document_FeedbackRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.pRegistrationID = pRegistrationID;
            inValue.prefErrorMessage = prefErrorMessage;
            Unregister_Document_FeedbackResponse retVal = ((IntegrationSoap)(this)).Unregister_Document_Feedback(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Unregister_Document_FeedbackResult;
        }
        
        public System.Threading.Tasks.Task<Unregister_Document_FeedbackResponse> Unregister_Document_FeedbackAsync(Unregister_Document_FeedbackRequest request) {
            return base.Channel.Unregister_Document_FeedbackAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateFormDatas_With_SearchResponse IntegrationSoap.UpdateFormDatas_With_Search(UpdateFormDatas_With_SearchRequest request) {
            return base.Channel.UpdateFormDatas_With_Search(request);
        }
        
        public bool UpdateFormDatas_With_Search(string username_enc, string password_enc, int pFormID, es2.caltano.Web_Service_WF.FormSearchCriteria[] pSearchCriteria, es2.caltano.Web_Service_WF.FormUpdateField[] pUpdateFields, ref string prefError) {
            UpdateFormDatas_With_SearchRequest inValue = new UpdateFormDatas_With_SearchRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pFormID = pFormID;
            inValue.pSearchCriteria = pSearchCriteria;
            inValue.pUpdateFields = pUpdateFields;
            inValue.prefError = prefError;
            UpdateFormDatas_With_SearchResponse retVal = ((IntegrationSoap)(this)).UpdateFormDatas_With_Search(inValue);
            prefError = retVal.prefError;
            return retVal.UpdateFormDatas_With_SearchResult;
        }
        
        public System.Threading.Tasks.Task<UpdateFormDatas_With_SearchResponse> UpdateFormDatas_With_SearchAsync(UpdateFormDatas_With_SearchRequest request) {
            return base.Channel.UpdateFormDatas_With_SearchAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Update_Document_Feedback_RegistrationResponse IntegrationSoap.Update_Document_Feedback_Registration(Update_Document_Feedback_RegistrationRequest request) {
            return base.Channel.Update_Document_Feedback_Registration(request);
        }
        
        public bool Update_Document_Feedback_Registration(string username, string password, int pRegistrationID, string pBarcodeNo, string pGSMNo, string pRecipientName, string pRecipientSurname, string pEmailAddress, ref string prefErrorMessage) {
            Update_Document_Feedback_RegistrationRequest inValue = new Update_Document_Feedback_RegistrationRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.pRegistrationID = pRegistrationID;
            inValue.pBarcodeNo = pBarcodeNo;
            inValue.pGSMNo = pGSMNo;
            inValue.pRecipientName = pRecipientName;
            inValue.pRecipientSurname = pRecipientSurname;
            inValue.pEmailAddress = pEmailAddress;
            inValue.prefErrorMessage = prefErrorMessage;
            Update_Document_Feedback_RegistrationResponse retVal = ((IntegrationSoap)(this)).Update_Document_Feedback_Registration(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Update_Document_Feedback_RegistrationResult;
        }
        
        public System.Threading.Tasks.Task<Update_Document_Feedback_RegistrationResponse> Update_Document_Feedback_RegistrationAsync(Update_Document_Feedback_RegistrationRequest request) {
            return base.Channel.Update_Document_Feedback_RegistrationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Update_Integration_UserResponse IntegrationSoap.Update_Integration_User(Update_Integration_UserRequest request) {
            return base.Channel.Update_Integration_User(request);
        }
        
        public bool Update_Integration_User(string pWebServiceToken, string pExternalID, string pUsername, string pPassword, string pFirstName, string pLastName, int pProjectID, ref string prefErrorMessage, ref string prefUsername_Enc, ref string prefPassword_Enc) {
            Update_Integration_UserRequest inValue = new Update_Integration_UserRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pExternalID = pExternalID;
            inValue.pUsername = pUsername;
            inValue.pPassword = pPassword;
            inValue.pFirstName = pFirstName;
            inValue.pLastName = pLastName;
            inValue.pProjectID = pProjectID;
            inValue.prefErrorMessage = prefErrorMessage;
            inValue.prefUsername_Enc = prefUsername_Enc;
            inValue.prefPassword_Enc = prefPassword_Enc;
            Update_Integration_UserResponse retVal = ((IntegrationSoap)(this)).Update_Integration_User(inValue);
            prefErrorMessage = retVal.prefErrorMessage;
            prefUsername_Enc = retVal.prefUsername_Enc;
            prefPassword_Enc = retVal.prefPassword_Enc;
            return retVal.Update_Integration_UserResult;
        }
        
        public System.Threading.Tasks.Task<Update_Integration_UserResponse> Update_Integration_UserAsync(Update_Integration_UserRequest request) {
            return base.Channel.Update_Integration_UserAsync(request);
        }
        
        public bool Validate_User_Credentials_Plain_Credentials(string username, string password) {
            return base.Channel.Validate_User_Credentials_Plain_Credentials(username, password);
        }
        
        public System.Threading.Tasks.Task<bool> Validate_User_Credentials_Plain_CredentialsAsync(string username, string password) {
            return base.Channel.Validate_User_Credentials_Plain_CredentialsAsync(username, password);
        }
        
        public bool Validate_WS_Connection() {
            return base.Channel.Validate_WS_Connection();
        }
        
        public System.Threading.Tasks.Task<bool> Validate_WS_ConnectionAsync() {
            return base.Channel.Validate_WS_ConnectionAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_DataSet_Data_With_IDResponse IntegrationSoap.Get_DataSet_Data_With_ID(Get_DataSet_Data_With_IDRequest request) {
            return base.Channel.Get_DataSet_Data_With_ID(request);
        }
        
        public System.Data.DataTable Get_DataSet_Data_With_ID(string pWebServiceToken, string username_enc, string password_enc, int pDataSet_ID, string pExtraParams, int pLanguage_Code, ref string pref_err) {
            Get_DataSet_Data_With_IDRequest inValue = new Get_DataSet_Data_With_IDRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pDataSet_ID = pDataSet_ID;
            inValue.pExtraParams = pExtraParams;
            inValue.pLanguage_Code = pLanguage_Code;
            inValue.pref_err = pref_err;
            Get_DataSet_Data_With_IDResponse retVal = ((IntegrationSoap)(this)).Get_DataSet_Data_With_ID(inValue);
            pref_err = retVal.pref_err;
            return retVal.Get_DataSet_Data_With_IDResult;
        }
        
        public System.Threading.Tasks.Task<Get_DataSet_Data_With_IDResponse> Get_DataSet_Data_With_IDAsync(Get_DataSet_Data_With_IDRequest request) {
            return base.Channel.Get_DataSet_Data_With_IDAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Export_Doc_Def_Xml_For_IntegrationResponse IntegrationSoap.Export_Doc_Def_Xml_For_Integration(Export_Doc_Def_Xml_For_IntegrationRequest request) {
            return base.Channel.Export_Doc_Def_Xml_For_Integration(request);
        }
        
        public byte[] Export_Doc_Def_Xml_For_Integration(string username_enc, string password_enc, int doc_definition_id, ref string pOutputFileName, ref string prefErrorMessage) {
            Export_Doc_Def_Xml_For_IntegrationRequest inValue = new Export_Doc_Def_Xml_For_IntegrationRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.doc_definition_id = doc_definition_id;
            inValue.pOutputFileName = pOutputFileName;
            inValue.prefErrorMessage = prefErrorMessage;
            Export_Doc_Def_Xml_For_IntegrationResponse retVal = ((IntegrationSoap)(this)).Export_Doc_Def_Xml_For_Integration(inValue);
            pOutputFileName = retVal.pOutputFileName;
            prefErrorMessage = retVal.prefErrorMessage;
            return retVal.Export_Doc_Def_Xml_For_IntegrationResult;
        }
        
        public System.Threading.Tasks.Task<Export_Doc_Def_Xml_For_IntegrationResponse> Export_Doc_Def_Xml_For_IntegrationAsync(Export_Doc_Def_Xml_For_IntegrationRequest request) {
            return base.Channel.Export_Doc_Def_Xml_For_IntegrationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Save_Distribution_PlanResponse IntegrationSoap.Save_Distribution_Plan(Save_Distribution_PlanRequest request) {
            return base.Channel.Save_Distribution_Plan(request);
        }
        
        public bool Save_Distribution_Plan(string username_enc, string password_enc, es2.caltano.Web_Service_WF.clsDistributionPlanData pDistributionPlanData, es2.caltano.Web_Service_WF.enumDistributionPlanType pPlanType, ref int pNewPlanMasterId, ref string err_msg) {
            Save_Distribution_PlanRequest inValue = new Save_Distribution_PlanRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pDistributionPlanData = pDistributionPlanData;
            inValue.pPlanType = pPlanType;
            inValue.pNewPlanMasterId = pNewPlanMasterId;
            inValue.err_msg = err_msg;
            Save_Distribution_PlanResponse retVal = ((IntegrationSoap)(this)).Save_Distribution_Plan(inValue);
            pNewPlanMasterId = retVal.pNewPlanMasterId;
            err_msg = retVal.err_msg;
            return retVal.Save_Distribution_PlanResult;
        }
        
        public System.Threading.Tasks.Task<Save_Distribution_PlanResponse> Save_Distribution_PlanAsync(Save_Distribution_PlanRequest request) {
            return base.Channel.Save_Distribution_PlanAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Get_Distribution_PlansResponse IntegrationSoap.Get_Distribution_Plans(Get_Distribution_PlansRequest request) {
            return base.Channel.Get_Distribution_Plans(request);
        }
        
        public es2.caltano.Web_Service_WF.clsDistributionPlanData[] Get_Distribution_Plans(string username_enc, string password_enc, ref string err_msg) {
            Get_Distribution_PlansRequest inValue = new Get_Distribution_PlansRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.err_msg = err_msg;
            Get_Distribution_PlansResponse retVal = ((IntegrationSoap)(this)).Get_Distribution_Plans(inValue);
            err_msg = retVal.err_msg;
            return retVal.Get_Distribution_PlansResult;
        }
        
        public System.Threading.Tasks.Task<Get_Distribution_PlansResponse> Get_Distribution_PlansAsync(Get_Distribution_PlansRequest request) {
            return base.Channel.Get_Distribution_PlansAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Create_Task_For_Imported_Document_With_Update_TaskResponse IntegrationSoap.Create_Task_For_Imported_Document_With_Update_Task(Create_Task_For_Imported_Document_With_Update_TaskRequest request) {
            return base.Channel.Create_Task_For_Imported_Document_With_Update_Task(request);
        }
        
        public int Create_Task_For_Imported_Document_With_Update_Task(string username_enc, string password_enc, string pWebServiceToken, string pTaskUserIDList, int pDocTreeId, int pProcessUserID, es2.caltano.Web_Service_WF.enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, es2.caltano.Web_Service_WF.enDurationUnits pDurationUnit, es2.caltano.Web_Service_WF.enTaskPriority pPriority, bool pIsForClose, ref string prefError) {
            Create_Task_For_Imported_Document_With_Update_TaskRequest inValue = new Create_Task_For_Imported_Document_With_Update_TaskRequest();
            inValue.username_enc = username_enc;
            inValue.password_enc = password_enc;
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pTaskUserIDList = pTaskUserIDList;
            inValue.pDocTreeId = pDocTreeId;
            inValue.pProcessUserID = pProcessUserID;
            inValue.pTaskType = pTaskType;
            inValue.pTaskName = pTaskName;
            inValue.pTaskDescription = pTaskDescription;
            inValue.pDuration = pDuration;
            inValue.pDurationUnit = pDurationUnit;
            inValue.pPriority = pPriority;
            inValue.pIsForClose = pIsForClose;
            inValue.prefError = prefError;
            Create_Task_For_Imported_Document_With_Update_TaskResponse retVal = ((IntegrationSoap)(this)).Create_Task_For_Imported_Document_With_Update_Task(inValue);
            prefError = retVal.prefError;
            return retVal.Create_Task_For_Imported_Document_With_Update_TaskResult;
        }
        
        public System.Threading.Tasks.Task<Create_Task_For_Imported_Document_With_Update_TaskResponse> Create_Task_For_Imported_Document_With_Update_TaskAsync(Create_Task_For_Imported_Document_With_Update_TaskRequest request) {
            return base.Channel.Create_Task_For_Imported_Document_With_Update_TaskAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Add_NotesResponse IntegrationSoap.Add_Notes(Add_NotesRequest request) {
            return base.Channel.Add_Notes(request);
        }
        
        public bool Add_Notes(string pWebServiceToken, int pUserId, int pDocTreeID, string pNoteTitle, string pNoteText, ref string pRefErr) {
            Add_NotesRequest inValue = new Add_NotesRequest();
            inValue.pWebServiceToken = pWebServiceToken;
            inValue.pUserId = pUserId;
            inValue.pDocTreeID = pDocTreeID;
            inValue.pNoteTitle = pNoteTitle;
            inValue.pNoteText = pNoteText;
            inValue.pRefErr = pRefErr;
            Add_NotesResponse retVal = ((IntegrationSoap)(this)).Add_Notes(inValue);
            pRefErr = retVal.pRefErr;
            return retVal.Add_NotesResult;
        }
        
        public System.Threading.Tasks.Task<Add_NotesResponse> Add_NotesAsync(Add_NotesRequest request) {
            return base.Channel.Add_NotesAsync(request);
        }
    }
}

#pragma warning restore 1591
