namespace es2.caltano.Web_Service_WF {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_EYP_PackageResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_EYP_PackageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_EYP_PackageResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pDoc_Tree_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Import_EYP_PackageResponse() {
        }
        
        public Import_EYP_PackageResponse(bool Import_EYP_PackageResult, int pDoc_Tree_id, string err_msg) {
            this.Import_EYP_PackageResult = Import_EYP_PackageResult;
            this.pDoc_Tree_id = pDoc_Tree_id;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Folder", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_FolderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        public Import_FolderRequest() {
        }
        
        public Import_FolderRequest(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_FolderResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_FolderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_FolderResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        public Import_FolderResponse() {
        }
        
        public Import_FolderResponse(bool Import_FolderResult, string err_msg) {
            this.Import_FolderResult = Import_FolderResult;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Manuel_Document_History_By_DocTreeID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Manuel_Document_History_By_DocTreeIDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pDoc_tree_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pManuelHistoryText;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string prefError;
        
        public Import_Manuel_Document_History_By_DocTreeIDRequest() {
        }
        
        public Import_Manuel_Document_History_By_DocTreeIDRequest(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, string pManuelHistoryText, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pWebServiceToken = pWebServiceToken;
            this.pDoc_tree_id = pDoc_tree_id;
            this.pManuelHistoryText = pManuelHistoryText;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Manuel_Document_History_By_DocTreeIDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Manuel_Document_History_By_DocTreeIDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Manuel_Document_History_By_DocTreeIDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Import_Manuel_Document_History_By_DocTreeIDResponse() {
        }
        
        public Import_Manuel_Document_History_By_DocTreeIDResponse(bool Import_Manuel_Document_History_By_DocTreeIDResult, string prefError) {
            this.Import_Manuel_Document_History_By_DocTreeIDResult = Import_Manuel_Document_History_By_DocTreeIDResult;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert_Form_Data", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Insert_Form_DataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pXMLData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefError;
        
        public Insert_Form_DataRequest() {
        }
        
        public Insert_Form_DataRequest(string username_enc, string password_enc, string pXMLData, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pXMLData = pXMLData;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert_Form_DataResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Insert_Form_DataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Insert_Form_DataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Insert_Form_DataResponse() {
        }
        
        public Insert_Form_DataResponse(bool Insert_Form_DataResult, string prefError) {
            this.Insert_Form_DataResult = Insert_Form_DataResult;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Register_Document_Feedback", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Register_Document_FeedbackRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pBarcodeNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pGSMNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pRecipientName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pRecipientSurname;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string pEmailAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public int prefRegistrationID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string prefErrorMessage;
        
        public Register_Document_FeedbackRequest() {
        }
        
        public Register_Document_FeedbackRequest(string username, string password, string pBarcodeNo, string pGSMNo, string pRecipientName, string pRecipientSurname, string pEmailAddress, int prefRegistrationID, string prefErrorMessage) {
            this.username = username;
            this.password = password;
            this.pBarcodeNo = pBarcodeNo;
            this.pGSMNo = pGSMNo;
            this.pRecipientName = pRecipientName;
            this.pRecipientSurname = pRecipientSurname;
            this.pEmailAddress = pEmailAddress;
            this.prefRegistrationID = prefRegistrationID;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Register_Document_FeedbackResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Register_Document_FeedbackResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Register_Document_FeedbackResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int prefRegistrationID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefErrorMessage;
        
        public Register_Document_FeedbackResponse() {
        }
        
        public Register_Document_FeedbackResponse(bool Register_Document_FeedbackResult, int prefRegistrationID, string prefErrorMessage) {
            this.Register_Document_FeedbackResult = Register_Document_FeedbackResult;
            this.prefRegistrationID = prefRegistrationID;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Set_External_OCR_Content_By_Queue_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Set_External_OCR_Content_By_Queue_IDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int pQueue_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool pOCRStatus;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public stOCRReturnFile[] pFileList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefError;
        
        public Set_External_OCR_Content_By_Queue_IDRequest() {
        }
        
        public Set_External_OCR_Content_By_Queue_IDRequest(int pQueue_id, bool pOCRStatus, stOCRReturnFile[] pFileList, string prefError) {
            this.pQueue_id = pQueue_id;
            this.pOCRStatus = pOCRStatus;
            this.pFileList = pFileList;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Set_External_OCR_Content_By_Queue_IDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Set_External_OCR_Content_By_Queue_IDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Set_External_OCR_Content_By_Queue_IDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Set_External_OCR_Content_By_Queue_IDResponse() {
        }
        
        public Set_External_OCR_Content_By_Queue_IDResponse(bool Set_External_OCR_Content_By_Queue_IDResult, string prefError) {
            this.Set_External_OCR_Content_By_Queue_IDResult = Set_External_OCR_Content_By_Queue_IDResult;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Unregister_Document_Feedback", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Unregister_Document_FeedbackRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pRegistrationID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefErrorMessage;
        
        public Unregister_Document_FeedbackRequest() {
        }
        
        public Unregister_Document_FeedbackRequest(string username, string password, int pRegistrationID, string prefErrorMessage) {
            this.username = username;
            this.password = password;
            this.pRegistrationID = pRegistrationID;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Unregister_Document_FeedbackResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Unregister_Document_FeedbackResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Unregister_Document_FeedbackResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        public Unregister_Document_FeedbackResponse() {
        }
        
        public Unregister_Document_FeedbackResponse(bool Unregister_Document_FeedbackResult, string prefErrorMessage) {
            this.Unregister_Document_FeedbackResult = Unregister_Document_FeedbackResult;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFormDatas_With_Search", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateFormDatas_With_SearchRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pFormID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public es2.caltano.Web_Service_WF.FormSearchCriteria[] pSearchCriteria;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public es2.caltano.Web_Service_WF.FormUpdateField[] pUpdateFields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string prefError;
        
        public UpdateFormDatas_With_SearchRequest() {
        }
        
        public UpdateFormDatas_With_SearchRequest(string username_enc, string password_enc, int pFormID, es2.caltano.Web_Service_WF.FormSearchCriteria[] pSearchCriteria, es2.caltano.Web_Service_WF.FormUpdateField[] pUpdateFields, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pFormID = pFormID;
            this.pSearchCriteria = pSearchCriteria;
            this.pUpdateFields = pUpdateFields;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFormDatas_With_SearchResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateFormDatas_With_SearchResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateFormDatas_With_SearchResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public UpdateFormDatas_With_SearchResponse() {
        }
        
        public UpdateFormDatas_With_SearchResponse(bool UpdateFormDatas_With_SearchResult, string prefError) {
            this.UpdateFormDatas_With_SearchResult = UpdateFormDatas_With_SearchResult;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Update_Document_Feedback_Registration", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Update_Document_Feedback_RegistrationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pRegistrationID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pBarcodeNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pGSMNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pRecipientName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string pRecipientSurname;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string pEmailAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string prefErrorMessage;
        
        public Update_Document_Feedback_RegistrationRequest() {
        }
        
        public Update_Document_Feedback_RegistrationRequest(string username, string password, int pRegistrationID, string pBarcodeNo, string pGSMNo, string pRecipientName, string pRecipientSurname, string pEmailAddress, string prefErrorMessage) {
            this.username = username;
            this.password = password;
            this.pRegistrationID = pRegistrationID;
            this.pBarcodeNo = pBarcodeNo;
            this.pGSMNo = pGSMNo;
            this.pRecipientName = pRecipientName;
            this.pRecipientSurname = pRecipientSurname;
            this.pEmailAddress = pEmailAddress;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Update_Document_Feedback_RegistrationResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Update_Document_Feedback_RegistrationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Update_Document_Feedback_RegistrationResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        public Update_Document_Feedback_RegistrationResponse() {
        }
        
        public Update_Document_Feedback_RegistrationResponse(bool Update_Document_Feedback_RegistrationResult, string prefErrorMessage) {
            this.Update_Document_Feedback_RegistrationResult = Update_Document_Feedback_RegistrationResult;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Update_Integration_User", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Update_Integration_UserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pExternalID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pUsername;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pPassword;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pFirstName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pLastName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int pProjectID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string prefErrorMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string prefUsername_Enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public string prefPassword_Enc;
        
        public Update_Integration_UserRequest() {
        }
        
        public Update_Integration_UserRequest(string pWebServiceToken, string pExternalID, string pUsername, string pPassword, string pFirstName, string pLastName, int pProjectID, string prefErrorMessage, string prefUsername_Enc, string prefPassword_Enc) {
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Update_Integration_UserResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Update_Integration_UserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Update_Integration_UserResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefErrorMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefUsername_Enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string prefPassword_Enc;
        
        public Update_Integration_UserResponse() {
        }
        
        public Update_Integration_UserResponse(bool Update_Integration_UserResult, string prefErrorMessage, string prefUsername_Enc, string prefPassword_Enc) {
            this.Update_Integration_UserResult = Update_Integration_UserResult;
            this.prefErrorMessage = prefErrorMessage;
            this.prefUsername_Enc = prefUsername_Enc;
            this.prefPassword_Enc = prefPassword_Enc;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_DataSet_Data_With_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_DataSet_Data_With_IDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pDataSet_ID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pExtraParams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int pLanguage_Code;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string pref_err;
        
        public Get_DataSet_Data_With_IDRequest() {
        }
        
        public Get_DataSet_Data_With_IDRequest(string pWebServiceToken, string username_enc, string password_enc, int pDataSet_ID, string pExtraParams, int pLanguage_Code, string pref_err) {
            this.pWebServiceToken = pWebServiceToken;
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pDataSet_ID = pDataSet_ID;
            this.pExtraParams = pExtraParams;
            this.pLanguage_Code = pLanguage_Code;
            this.pref_err = pref_err;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_DataSet_Data_With_IDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_DataSet_Data_With_IDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataTable Get_DataSet_Data_With_IDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pref_err;
        
        public Get_DataSet_Data_With_IDResponse() {
        }
        
        public Get_DataSet_Data_With_IDResponse(System.Data.DataTable Get_DataSet_Data_With_IDResult, string pref_err) {
            this.Get_DataSet_Data_With_IDResult = Get_DataSet_Data_With_IDResult;
            this.pref_err = pref_err;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Doc_Def_Xml_For_Integration", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Export_Doc_Def_Xml_For_IntegrationRequest {
        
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
        
        public Export_Doc_Def_Xml_For_IntegrationRequest() {
        }
        
        public Export_Doc_Def_Xml_For_IntegrationRequest(string username_enc, string password_enc, int doc_definition_id, string pOutputFileName, string prefErrorMessage) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.doc_definition_id = doc_definition_id;
            this.pOutputFileName = pOutputFileName;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
}
