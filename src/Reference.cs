#pragma warning disable 1591

namespace es2.caltano.Web_Service_WF
{
    // CODEGEN: Parametre adı Export_Document_With_CadesIntegratedSign_ContentRequest olan mesaj, 'http://tempuri.org/:customSignatureFile' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_With_CadesIntegratedSign_Content", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_Document_With_CadesIntegratedSign_ContentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int doc_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] customSignatureFile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pUserID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pCustomExtension;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string err_msg;
        
        public Export_Document_With_CadesIntegratedSign_ContentRequest() {
        }
        
        public Export_Document_With_CadesIntegratedSign_ContentRequest(int doc_id, byte[] customSignatureFile, int pUserID, string pCustomExtension, string err_msg) {
            this.doc_id = doc_id;
            this.customSignatureFile = customSignatureFile;
            this.pUserID = pUserID;
            this.pCustomExtension = pCustomExtension;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Export_Document_With_CadesIntegratedSign_ContentResponse olan mesaj, 'http://tempuri.org/:customSignatureFile' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_With_CadesIntegratedSign_ContentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_Document_With_CadesIntegratedSign_ContentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Export_Document_With_CadesIntegratedSign_ContentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] customSignatureFile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Export_Document_With_CadesIntegratedSign_ContentResponse() {
        }
        
        public Export_Document_With_CadesIntegratedSign_ContentResponse(bool Export_Document_With_CadesIntegratedSign_ContentResult, byte[] customSignatureFile, string err_msg) {
            this.Export_Document_With_CadesIntegratedSign_ContentResult = Export_Document_With_CadesIntegratedSign_ContentResult;
            this.customSignatureFile = customSignatureFile;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Export_Document_DefinitionRequest olan mesaj, 'http://tempuri.org/:doc_definition_id' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_Definition", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_Document_DefinitionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int doc_definition_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pOutputFileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string prefErrorMessage;
        
        public Export_Document_DefinitionRequest() {
        }
        
        public Export_Document_DefinitionRequest(string username_enc, string password_enc, int doc_definition_id, string pOutputFileName, string prefErrorMessage) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.doc_definition_id = doc_definition_id;
            this.pOutputFileName = pOutputFileName;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Export_Document_DefinitionResponse olan mesaj, 'http://tempuri.org/:Export_Document_DefinitionResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_DefinitionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_Document_DefinitionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Export_Document_DefinitionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pOutputFileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefErrorMessage;
        
        public Export_Document_DefinitionResponse() {
        }
        
        public Export_Document_DefinitionResponse(byte[] Export_Document_DefinitionResult, string pOutputFileName, string prefErrorMessage) {
            this.Export_Document_DefinitionResult = Export_Document_DefinitionResult;
            this.pOutputFileName = pOutputFileName;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Export_EYP_PackageRequest olan mesaj, 'http://tempuri.org/:pDoc_Tree_id' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_EYP_Package", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_EYP_PackageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pDoc_Tree_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] pEyp_Package;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        public Export_EYP_PackageRequest() {
        }
        
        public Export_EYP_PackageRequest(string username_enc, string password_enc, string pWebServiceToken, int pDoc_Tree_id, byte[] pEyp_Package, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pWebServiceToken = pWebServiceToken;
            this.pDoc_Tree_id = pDoc_Tree_id;
            this.pEyp_Package = pEyp_Package;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Export_EYP_PackageResponse olan mesaj, 'http://tempuri.org/:pEyp_Package' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_EYP_PackageResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_EYP_PackageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Export_EYP_PackageResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] pEyp_Package;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Export_EYP_PackageResponse() {
        }
        
        public Export_EYP_PackageResponse(bool Export_EYP_PackageResult, byte[] pEyp_Package, string err_msg) {
            this.Export_EYP_PackageResult = Export_EYP_PackageResult;
            this.pEyp_Package = pEyp_Package;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Get_AddressBook_ListRequest olan mesaj, 'http://tempuri.org/:username_enc' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AddressBook_List", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AddressBook_ListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefError;
        
        public Get_AddressBook_ListRequest() {
        }
        
        public Get_AddressBook_ListRequest(string username_enc, string password_enc, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.prefError = prefError;
        }
    }

    // CODEGEN: Parametre adı Get_AddressBook_ListResponse olan mesaj, 'http://tempuri.org/:Get_AddressBook_ListResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AddressBook_ListResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AddressBook_ListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public AddressBook_Names_With_Abbrv[] Get_AddressBook_ListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Get_AddressBook_ListResponse() {
        }
        
        public Get_AddressBook_ListResponse(AddressBook_Names_With_Abbrv[] Get_AddressBook_ListResult, string prefError) {
            this.Get_AddressBook_ListResult = Get_AddressBook_ListResult;
            this.prefError = prefError;
        }
    }

    // CODEGEN: Parametre adı Get_All_Exportable_Document_IDsRequest olan mesaj, 'http://tempuri.org/:doc_ids' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_All_Exportable_Document_IDs", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_All_Exportable_Document_IDsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string doc_ids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        public Get_All_Exportable_Document_IDsRequest() {
        }
        
        public Get_All_Exportable_Document_IDsRequest(string doc_ids, string err_msg) {
            this.doc_ids = doc_ids;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Get_All_Exportable_Document_IDsResponse olan mesaj, 'http://tempuri.org/:Get_All_Exportable_Document_IDsResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_All_Exportable_Document_IDsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_All_Exportable_Document_IDsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Get_All_Exportable_Document_IDsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string doc_ids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Get_All_Exportable_Document_IDsResponse() {
        }
        
        public Get_All_Exportable_Document_IDsResponse(bool Get_All_Exportable_Document_IDsResult, string doc_ids, string err_msg) {
            this.Get_All_Exportable_Document_IDsResult = Get_All_Exportable_Document_IDsResult;
            this.doc_ids = doc_ids;
            this.err_msg = err_msg;
        }
    }

    // CODEGEN: Parametre adı Get_AutoLogin_Link_From_ExternalRequest olan mesaj, 'http://tempuri.org/:pWebServiceToken' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AutoLogin_Link_From_External", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AutoLogin_Link_From_ExternalRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string webAppUrl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefErrorMessage;
        
        public Get_AutoLogin_Link_From_ExternalRequest() {
        }
        
        public Get_AutoLogin_Link_From_ExternalRequest(string username, string pWebServiceToken, string webAppUrl, string prefErrorMessage) {
            this.username = username;
            this.pWebServiceToken = pWebServiceToken;
            this.webAppUrl = webAppUrl;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_AutoLogin_Link_From_ExternalResponse olan mesaj, 'http://tempuri.org/:Get_AutoLogin_Link_From_ExternalResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AutoLogin_Link_From_ExternalResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AutoLogin_Link_From_ExternalResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Get_AutoLogin_Link_From_ExternalResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        public Get_AutoLogin_Link_From_ExternalResponse() {
        }
        
        public Get_AutoLogin_Link_From_ExternalResponse(string Get_AutoLogin_Link_From_ExternalResult, string prefErrorMessage) {
            this.Get_AutoLogin_Link_From_ExternalResult = Get_AutoLogin_Link_From_ExternalResult;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_AutoLogin_Link_From_External_By_User_IDRequest olan mesaj, 'http://tempuri.org/:pWebServiceToken' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AutoLogin_Link_From_External_By_User_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AutoLogin_Link_From_External_By_User_IDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pUser_ID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string webAppUrl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string prefErrorMessage;
        
        public Get_AutoLogin_Link_From_External_By_User_IDRequest() {
        }
        
        public Get_AutoLogin_Link_From_External_By_User_IDRequest(string username, int pUser_ID, string pWebServiceToken, string webAppUrl, string prefErrorMessage) {
            this.username = username;
            this.pUser_ID = pUser_ID;
            this.pWebServiceToken = pWebServiceToken;
            this.webAppUrl = webAppUrl;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_AutoLogin_Link_From_External_By_User_IDResponse olan mesaj, 'http://tempuri.org/:Get_AutoLogin_Link_From_External_By_User_IDResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_AutoLogin_Link_From_External_By_User_IDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_AutoLogin_Link_From_External_By_User_IDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Get_AutoLogin_Link_From_External_By_User_IDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        public Get_AutoLogin_Link_From_External_By_User_IDResponse() {
        }
        
        public Get_AutoLogin_Link_From_External_By_User_IDResponse(string Get_AutoLogin_Link_From_External_By_User_IDResult, string prefErrorMessage) {
            this.Get_AutoLogin_Link_From_External_By_User_IDResult = Get_AutoLogin_Link_From_External_By_User_IDResult;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_Current_Document_StatusRequest olan mesaj, 'http://tempuri.org/:prefErrorMessage' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Current_Document_Status", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Current_Document_StatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pBarcodeNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pNoOfRows2Return;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pLastFeedbackMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public System.DateTime pLastFeedbackSentDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string prefErrorMessage;
        
        public Get_Current_Document_StatusRequest() {
        }
        
        public Get_Current_Document_StatusRequest(string username, string password, string pBarcodeNo, int pNoOfRows2Return, string pLastFeedbackMessage, System.DateTime pLastFeedbackSentDate, string prefErrorMessage) {
            this.username = username;
            this.password = password;
            this.pBarcodeNo = pBarcodeNo;
            this.pNoOfRows2Return = pNoOfRows2Return;
            this.pLastFeedbackMessage = pLastFeedbackMessage;
            this.pLastFeedbackSentDate = pLastFeedbackSentDate;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_Current_Document_StatusResponse olan mesaj, 'http://tempuri.org/:Get_Current_Document_StatusResult' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Current_Document_StatusResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Current_Document_StatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public clsCurrentDocStatusInfo[] Get_Current_Document_StatusResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pLastFeedbackMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public System.DateTime pLastFeedbackSentDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefErrorMessage;
        
        public Get_Current_Document_StatusResponse() {
        }
        
        public Get_Current_Document_StatusResponse(clsCurrentDocStatusInfo[] Get_Current_Document_StatusResult, string pLastFeedbackMessage, System.DateTime pLastFeedbackSentDate, string prefErrorMessage) {
            this.Get_Current_Document_StatusResult = Get_Current_Document_StatusResult;
            this.pLastFeedbackMessage = pLastFeedbackMessage;
            this.pLastFeedbackSentDate = pLastFeedbackSentDate;
            this.prefErrorMessage = prefErrorMessage;
        }
    }

    // CODEGEN: Parametre adı Get_Document_EParaphESignInfo_By_DocTreeIDRequest olan mesaj, 'http://tempuri.org/:pDoc_tree_id' öğesiyle eşleşen '' ad alanına (namespace) sahip olmadığından ek olarak çıkarılıyor.
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_EParaphESignInfo_By_DocTreeID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_EParaphESignInfo_By_DocTreeIDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pDoc_tree_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ParaphSignProperties[] pParaphInfoList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ParaphSignProperties[] pSignInfoList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string prefError;
        
        public Get_Document_EParaphESignInfo_By_DocTreeIDRequest() {
        }
        
        public Get_Document_EParaphESignInfo_By_DocTreeIDRequest(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, ParaphSignProperties[] pParaphInfoList, ParaphSignProperties[] pSignInfoList, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pWebServiceToken = pWebServiceToken;
            this.pDoc_tree_id = pDoc_tree_id;
            this.pParaphInfoList = pParaphInfoList;
            this.pSignInfoList = pSignInfoList;
            this.prefError = prefError;
        }
    }

#pragma warning restore 1591
}
