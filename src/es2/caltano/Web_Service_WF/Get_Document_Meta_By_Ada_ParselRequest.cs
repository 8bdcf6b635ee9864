namespace es2.caltano.Web_Service_WF {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Ada_Parsel", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_Meta_By_Ada_ParselRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pAda;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pParsel;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string perr_msg;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int pDoc_Def_Id;
        
        public Get_Document_Meta_By_Ada_ParselRequest() {
        }
        
        public Get_Document_Meta_By_Ada_ParselRequest(string pWebServiceToken, string username_enc, string password_enc, string pAda, string pParsel, string perr_msg, int pDoc_Def_Id) {
            this.pWebServiceToken = pWebServiceToken;
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pAda = pAda;
            this.pParsel = pParsel;
            this.perr_msg = perr_msg;
            this.pDoc_Def_Id = pDoc_Def_Id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Ada_ParselResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_Meta_By_Ada_ParselResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] Get_Document_Meta_By_Ada_ParselResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string perr_msg;
        
        public Get_Document_Meta_By_Ada_ParselResponse() {
        }
        
        public Get_Document_Meta_By_Ada_ParselResponse(string[] Get_Document_Meta_By_Ada_ParselResult, string perr_msg) {
            this.Get_Document_Meta_By_Ada_ParselResult = Get_Document_Meta_By_Ada_ParselResult;
            this.perr_msg = perr_msg;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Future_Proxy", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Future_ProxyRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pUser_Id;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pProxyId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefError;
        
        public Cancel_Future_ProxyRequest() {
        }
        
        public Cancel_Future_ProxyRequest(string pWebServiceToken, int pUser_Id, int pProxyId, string prefError) {
            this.pWebServiceToken = pWebServiceToken;
            this.pUser_Id = pUser_Id;
            this.pProxyId = pProxyId;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Future_ProxyResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Future_ProxyResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Cancel_Future_ProxyResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Cancel_Future_ProxyResponse() {
        }
        
        public Cancel_Future_ProxyResponse(bool Cancel_Future_ProxyResult, string prefError) {
            this.Cancel_Future_ProxyResult = Cancel_Future_ProxyResult;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Proxy", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_ProxyRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefError;
        
        public Cancel_ProxyRequest() {
        }
        
        public Cancel_ProxyRequest(string username_enc, string password_enc, int pUserID, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pUserID = pUserID;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_ProxyResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_ProxyResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Cancel_ProxyResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Cancel_ProxyResponse() {
        }
        
        public Cancel_ProxyResponse(bool Cancel_ProxyResult, string prefError) {
            this.Cancel_ProxyResult = Cancel_ProxyResult;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Proxy_By_Define_User_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Proxy_By_Define_User_IdRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pCreatedUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefError;
        
        public Cancel_Proxy_By_Define_User_IdRequest() {
        }
        
        public Cancel_Proxy_By_Define_User_IdRequest(string pWebServiceToken, int pCreatedUserID, int pUserID, string prefError) {
            this.pWebServiceToken = pWebServiceToken;
            this.pCreatedUserID = pCreatedUserID;
            this.pUserID = pUserID;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Proxy_By_Define_User_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Proxy_By_Define_User_IdResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Cancel_Proxy_By_Define_User_IdResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Cancel_Proxy_By_Define_User_IdResponse() {
        }
        
        public Cancel_Proxy_By_Define_User_IdResponse(bool Cancel_Proxy_By_Define_User_IdResult, string prefError) {
            this.Cancel_Proxy_By_Define_User_IdResult = Cancel_Proxy_By_Define_User_IdResult;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Proxy_By_Define_User_Id_With_Reason", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Proxy_By_Define_User_Id_With_ReasonRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pCreatedUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pCancelReason;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string prefError;
        
        public Cancel_Proxy_By_Define_User_Id_With_ReasonRequest() {
        }
        
        public Cancel_Proxy_By_Define_User_Id_With_ReasonRequest(string pWebServiceToken, int pCreatedUserID, int pUserID, string pCancelReason, string prefError) {
            this.pWebServiceToken = pWebServiceToken;
            this.pCreatedUserID = pCreatedUserID;
            this.pUserID = pUserID;
            this.pCancelReason = pCancelReason;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Cancel_Proxy_By_Define_User_Id_With_ReasonResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Cancel_Proxy_By_Define_User_Id_With_ReasonResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Cancel_Proxy_By_Define_User_Id_With_ReasonResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Cancel_Proxy_By_Define_User_Id_With_ReasonResponse() {
        }
        
        public Cancel_Proxy_By_Define_User_Id_With_ReasonResponse(bool Cancel_Proxy_By_Define_User_Id_With_ReasonResult, string prefError) {
            this.Cancel_Proxy_By_Define_User_Id_With_ReasonResult = Cancel_Proxy_By_Define_User_Id_With_ReasonResult;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Check_If_Integration_User_Exists", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Check_If_Integration_User_ExistsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pExternalID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pUsername;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefErrorMessage;
        
        public Check_If_Integration_User_ExistsRequest() {
        }
        
        public Check_If_Integration_User_ExistsRequest(string pWebServiceToken, string pExternalID, string pUsername, string prefErrorMessage) {
            this.pWebServiceToken = pWebServiceToken;
            this.pExternalID = pExternalID;
            this.pUsername = pUsername;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Check_If_Integration_User_ExistsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Check_If_Integration_User_ExistsResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Check_If_Integration_User_ExistsResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        public Check_If_Integration_User_ExistsResponse() {
        }
        
        public Check_If_Integration_User_ExistsResponse(bool Check_If_Integration_User_ExistsResult, string prefErrorMessage) {
            this.Check_If_Integration_User_ExistsResult = Check_If_Integration_User_ExistsResult;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Company_News", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Create_Company_NewsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pNews;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pCategory;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pURL;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public bool pIsImportant;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public System.DateTime pPublishStartDate;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public System.DateTime pPublishEndDate;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public bool pIsCompanyNews;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
        public bool pIsPopupMessage;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
        public string pPublishedUsers;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=12)]
        public int pCompanyNewsID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=13)]
        public string prefError;
        
        public Create_Company_NewsRequest() {
        }
        
        public Create_Company_NewsRequest(string username_enc, string password_enc, string pHeader, string pNews, string pCategory, string pURL, bool pIsImportant, System.DateTime pPublishStartDate, System.DateTime pPublishEndDate, bool pIsCompanyNews, bool pIsPopupMessage, string pPublishedUsers, int pCompanyNewsID, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pHeader = pHeader;
            this.pNews = pNews;
            this.pCategory = pCategory;
            this.pURL = pURL;
            this.pIsImportant = pIsImportant;
            this.pPublishStartDate = pPublishStartDate;
            this.pPublishEndDate = pPublishEndDate;
            this.pIsCompanyNews = pIsCompanyNews;
            this.pIsPopupMessage = pIsPopupMessage;
            this.pPublishedUsers = pPublishedUsers;
            this.pCompanyNewsID = pCompanyNewsID;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Company_NewsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Create_Company_NewsResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Create_Company_NewsResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pCompanyNewsID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefError;
        
        public Create_Company_NewsResponse() {
        }
        
        public Create_Company_NewsResponse(bool Create_Company_NewsResult, int pCompanyNewsID, string prefError) {
            this.Create_Company_NewsResult = Create_Company_NewsResult;
            this.pCompanyNewsID = pCompanyNewsID;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Integration_User", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Create_Integration_UserRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pExternalID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pUsername;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pPassword;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pFirstName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pLastName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int pProjectID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string prefErrorMessage;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string prefUsername_Enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public string prefPassword_Enc;
        
        public Create_Integration_UserRequest() {
        }
        
        public Create_Integration_UserRequest(string pWebServiceToken, string pExternalID, string pUsername, string pPassword, string pFirstName, string pLastName, int pProjectID, string prefErrorMessage, string prefUsername_Enc, string prefPassword_Enc) {
            this.pWebServiceToken = pWebServiceToken;
            this.pExternalID = pExternalID;
            this.pUsername = pUsername;
            this.pPassword = pPassword;
            this.pFirstName = pFirstName;
            this.pLastName = pLastName;
            this.pProjectID = pProjectID;
            this.prefErrorMessage = prefErrorMessage;
            this.prefUsername_Enc = prefUsername_Enc;
            this.prefPassword_Enc = prefPassword_Enc;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Integration_UserResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Create_Integration_UserResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Create_Integration_UserResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefUsername_Enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefPassword_Enc;
        
        public Create_Integration_UserResponse() {
        }
        
        public Create_Integration_UserResponse(bool Create_Integration_UserResult, string prefErrorMessage, string prefUsername_Enc, string prefPassword_Enc) {
            this.Create_Integration_UserResult = Create_Integration_UserResult;
            this.prefErrorMessage = prefErrorMessage;
            this.prefUsername_Enc = prefUsername_Enc;
            this.prefPassword_Enc = prefPassword_Enc;
        }
    }
}
