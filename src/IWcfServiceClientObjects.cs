using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ComponentModel;


namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_User_ID_By_UserName_Password", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public class Get_User_ID_By_UserName_PasswordRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string err_msg;
    
    public Get_User_ID_By_UserName_PasswordRequest() {
    }
    
    public Get_User_ID_By_UserName_PasswordRequest(string username_enc, string password_enc, string err_msg) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.err_msg = err_msg;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_UserID_Of_Current_Task_Users", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_UserID_Of_Current_Task_UsersRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pDocTreeID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public string prefError;
    
    public Get_UserID_Of_Current_Task_UsersRequest() {
    }
    
    public Get_UserID_Of_Current_Task_UsersRequest(string username_enc, string password_enc, string pWebServiceToken, int pDocTreeID, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pWebServiceToken = pWebServiceToken;
        this.pDocTreeID = pDocTreeID;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_UserID_Of_Current_Task_UsersResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_UserID_Of_Current_Task_UsersResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public int[] Get_UserID_Of_Current_Task_UsersResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_UserID_Of_Current_Task_UsersResponse() {
    }
    
    public Get_UserID_Of_Current_Task_UsersResponse(int[] Get_UserID_Of_Current_Task_UsersResult, string prefError) {
        this.Get_UserID_Of_Current_Task_UsersResult = Get_UserID_Of_Current_Task_UsersResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Future_Proxy", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Future_ProxyRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public int pUser_Id;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pCreatedUserId;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pGivenUserId;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public string prefError;
    
    public Get_Future_ProxyRequest() {
    }
    
    public Get_Future_ProxyRequest(string pWebServiceToken, int pUser_Id, int pCreatedUserId, int pGivenUserId, System.DateTime pStartDate, System.DateTime pEndDate, string prefError) {
        this.pWebServiceToken = pWebServiceToken;
        this.pUser_Id = pUser_Id;
        this.pCreatedUserId = pCreatedUserId;
        this.pGivenUserId = pGivenUserId;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Future_ProxyResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Future_ProxyResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsUserFutureDefinition[] Get_Future_ProxyResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Future_ProxyResponse() {
    }
    
    public Get_Future_ProxyResponse(clsUserFutureDefinition[] Get_Future_ProxyResult, string prefError) {
        this.Get_Future_ProxyResult = Get_Future_ProxyResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Linked_Accounts_Of_User", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public class Get_Linked_Accounts_Of_UserRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pUserName;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Get_Linked_Accounts_Of_UserRequest() {
    }
    
    public Get_Linked_Accounts_Of_UserRequest(string username_enc, string password_enc, string pUserName, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserName = pUserName;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Linked_Accounts_Of_UserResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Linked_Accounts_Of_UserResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsSimple_User_Account[] Get_Linked_Accounts_Of_UserResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Linked_Accounts_Of_UserResponse() {
    }

    public Get_Linked_Accounts_Of_UserResponse(clsSimple_User_Account[] Get_Linked_Accounts_Of_UserResult, string prefError)
    {
        this.Get_Linked_Accounts_Of_UserResult = Get_Linked_Accounts_Of_UserResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Linked_Accounts_Of_User_With_Language", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Linked_Accounts_Of_User_With_LanguageRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pUserName;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pLangCode;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public bool pIsPasswordNeeded;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public string prefError;
    
    public Get_Linked_Accounts_Of_User_With_LanguageRequest() {
    }
    
    public Get_Linked_Accounts_Of_User_With_LanguageRequest(string username_enc, string password_enc, string pUserName, int pLangCode, bool pIsPasswordNeeded, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserName = pUserName;
        this.pLangCode = pLangCode;
        this.pIsPasswordNeeded = pIsPasswordNeeded;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Linked_Accounts_Of_User_With_LanguageResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Linked_Accounts_Of_User_With_LanguageResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsSimple_User_Account[] Get_Linked_Accounts_Of_User_With_LanguageResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Linked_Accounts_Of_User_With_LanguageResponse() {
    }
    
    public Get_Linked_Accounts_Of_User_With_LanguageResponse(clsSimple_User_Account[] Get_Linked_Accounts_Of_User_With_LanguageResult, string prefError) {
        this.Get_Linked_Accounts_Of_User_With_LanguageResult = Get_Linked_Accounts_Of_User_With_LanguageResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Languages", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_LanguagesRequest {
    
    public Get_LanguagesRequest() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_LanguagesResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_LanguagesResponse {
    
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public System_Languages[] Get_LanguagesResult;
    
    public Get_LanguagesResponse() {
    }
    
    public Get_LanguagesResponse(System_Languages[] Get_LanguagesResult) {
        this.Get_LanguagesResult = Get_LanguagesResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Lookup_Table", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Lookup_TableRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public LookUpTables lookUpType;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public enmLanguages languageCode;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string errString;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int userId;
    
    public Get_Lookup_TableRequest() {
    }
    
    public Get_Lookup_TableRequest(LookUpTables lookUpType, enmLanguages languageCode, string errString, int userId) {
        this.lookUpType = lookUpType;
        this.languageCode = languageCode;
        this.errString = errString;
        this.userId = userId;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Lookup_TableResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Lookup_TableResponse {
    
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public LookUpTableElement[] Get_Lookup_TableResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string errString;

    public Get_Lookup_TableResponse() {
    }
    
    public Get_Lookup_TableResponse(LookUpTableElement[] Get_Lookup_TableResult, string errString) {
        this.Get_Lookup_TableResult = Get_Lookup_TableResult;
        this.errString = errString;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Numerator_Value", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Numerator_ValueRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pNumeratorID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Get_Numerator_ValueRequest() {
    }
    
    public Get_Numerator_ValueRequest(string username_enc, string password_enc, int pNumeratorID, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pNumeratorID = pNumeratorID;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Numerator_ValueResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Numerator_ValueResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public int Get_Numerator_ValueResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Numerator_ValueResponse() {
    }
    
    public Get_Numerator_ValueResponse(int Get_Numerator_ValueResult, string prefError) {
        this.Get_Numerator_ValueResult = Get_Numerator_ValueResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Numerator_Value_Stamped", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Numerator_Value_StampedRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pNumeratorID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string pStampValue;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public string prefError;
    
    public Get_Numerator_Value_StampedRequest() {
    }
    
    public Get_Numerator_Value_StampedRequest(string username_enc, string password_enc, int pNumeratorID, string pStampValue, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pNumeratorID = pNumeratorID;
        this.pStampValue = pStampValue;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Numerator_Value_StampedResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Numerator_Value_StampedResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string Get_Numerator_Value_StampedResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Numerator_Value_StampedResponse() {
    }
    
    public Get_Numerator_Value_StampedResponse(string Get_Numerator_Value_StampedResult, string prefError) {
        this.Get_Numerator_Value_StampedResult = Get_Numerator_Value_StampedResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Proxy_Definitions", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Proxy_DefinitionsRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public int pUser_Id;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pCreatedUserId;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pGivenUserId;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public string prefError;
    
    public Get_Proxy_DefinitionsRequest() {
    }
    
    public Get_Proxy_DefinitionsRequest(string pWebServiceToken, int pUser_Id, int pCreatedUserId, int pGivenUserId, System.DateTime pStartDate, System.DateTime pEndDate, string prefError) {
        this.pWebServiceToken = pWebServiceToken;
        this.pUser_Id = pUser_Id;
        this.pCreatedUserId = pCreatedUserId;
        this.pGivenUserId = pGivenUserId;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Proxy_DefinitionsResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Proxy_DefinitionsResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsUserFutureDefinition[] Get_Proxy_DefinitionsResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Proxy_DefinitionsResponse() {
    }
    
    public Get_Proxy_DefinitionsResponse(clsUserFutureDefinition[] Get_Proxy_DefinitionsResult, string prefError) {
        this.Get_Proxy_DefinitionsResult = Get_Proxy_DefinitionsResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Flat_Classification_ListResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Flat_Classification_ListResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsFlatClassificationInfo[] Get_Flat_Classification_ListResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Flat_Classification_ListResponse() {
    }
    
    public Get_Flat_Classification_ListResponse(clsFlatClassificationInfo[] Get_Flat_Classification_ListResult, string prefErrorMessage) {
        this.Get_Flat_Classification_ListResult = Get_Flat_Classification_ListResult;
        this.prefErrorMessage = prefErrorMessage;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Flat_Organization_List", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Flat_Organization_ListRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Flat_Organization_ListRequest() {
    }
    
    public Get_Flat_Organization_ListRequest(string pWebServiceToken, string prefErrorMessage) {
        this.pWebServiceToken = pWebServiceToken;
        this.prefErrorMessage = prefErrorMessage;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Flat_Organization_ListResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Flat_Organization_ListResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsFlatOrganizationInfo[] Get_Flat_Organization_ListResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Flat_Organization_ListResponse() {
    }
    
    public Get_Flat_Organization_ListResponse(clsFlatOrganizationInfo[] Get_Flat_Organization_ListResult, string prefErrorMessage) {
        this.Get_Flat_Organization_ListResult = Get_Flat_Organization_ListResult;
        this.prefErrorMessage = prefErrorMessage;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Form_Data_XML_Within_Execution", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Form_Data_XML_Within_ExecutionRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pExecutionID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Get_Form_Data_XML_Within_ExecutionRequest() {
    }
    
    public Get_Form_Data_XML_Within_ExecutionRequest(string username_enc, string password_enc, int pExecutionID, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pExecutionID = pExecutionID;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Form_Data_XML_Within_ExecutionResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Form_Data_XML_Within_ExecutionResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string Get_Form_Data_XML_Within_ExecutionResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Form_Data_XML_Within_ExecutionResponse() {
    }
    
    public Get_Form_Data_XML_Within_ExecutionResponse(string Get_Form_Data_XML_Within_ExecutionResult, string prefError) {
        this.Get_Form_Data_XML_Within_ExecutionResult = Get_Form_Data_XML_Within_ExecutionResult;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Form_External_Data_Entry_URL_With_User_ID", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Form_External_Data_Entry_URL_With_User_IDRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pUsername;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string pPassword;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public int pUser_ID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public int pForm_ID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public int pForm_Version;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public string prefError;
    
    public Get_Form_External_Data_Entry_URL_With_User_IDRequest() {
    }
    
    public Get_Form_External_Data_Entry_URL_With_User_IDRequest(string username_enc, string password_enc, string pUsername, string pPassword, int pUser_ID, int pForm_ID, int pForm_Version, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUsername = pUsername;
        this.pPassword = pPassword;
        this.pUser_ID = pUser_ID;
        this.pForm_ID = pForm_ID;
        this.pForm_Version = pForm_Version;
        this.prefError = prefError;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "Get_Form_External_Data_Entry_URL_With_User_IDResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class Get_Form_External_Data_Entry_URL_With_User_IDResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string Get_Form_External_Data_Entry_URL_With_User_IDResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Form_External_Data_Entry_URL_With_User_IDResponse() {
    }
    
    public Get_Form_External_Data_Entry_URL_With_User_IDResponse(string Get_Form_External_Data_Entry_URL_With_User_IDResult, string prefError) {
        this.Get_Form_External_Data_Entry_URL_With_User_IDResult = Get_Form_External_Data_Entry_URL_With_User_IDResult;
        this.prefError = prefError;
    }
}
}
