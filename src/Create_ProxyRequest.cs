using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace es2.caltano.Web_Service_WF
{
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_ProxyRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pProxyUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public string prefError;
    
    public Create_ProxyRequest()
    {
    }
    
    public Create_ProxyRequest(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, string prefError)
    {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserID = pUserID;
        this.pProxyUserID = pProxyUserID;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_ProxyResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_ProxyResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Create_ProxyResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_ProxyResponse()
    {
    }
    
    public Create_ProxyResponse(bool Create_ProxyResult, string prefError)
    {
        this.Create_ProxyResult = Create_ProxyResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_And_Return_Proxy_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_And_Return_Proxy_IdRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pProxyUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public string prefError;
    
    public Create_Proxy_And_Return_Proxy_IdRequest()
    {
    }
    
    public Create_Proxy_And_Return_Proxy_IdRequest(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, string prefError)
    {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserID = pUserID;
        this.pProxyUserID = pProxyUserID;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_And_Return_Proxy_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_And_Return_Proxy_IdResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public int Create_Proxy_And_Return_Proxy_IdResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_Proxy_And_Return_Proxy_IdResponse()
    {
    }
    
    public Create_Proxy_And_Return_Proxy_IdResponse(int Create_Proxy_And_Return_Proxy_IdResult, string prefError)
    {
        this.Create_Proxy_And_Return_Proxy_IdResult = Create_Proxy_And_Return_Proxy_IdResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_With_Previous_Documents_And_Reason_Option", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pProxyUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public bool pAllow_Previous_Documents;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public bool pAllow_Notes_for_Proxy;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
    public string pReason;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
    public string prefError;
    
    public Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest()
    {
    }
    
    public Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, bool pAllow_Previous_Documents, bool pAllow_Notes_for_Proxy, string pReason, string prefError)
    {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserID = pUserID;
        this.pProxyUserID = pProxyUserID;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.pAllow_Previous_Documents = pAllow_Previous_Documents;
        this.pAllow_Notes_for_Proxy = pAllow_Notes_for_Proxy;
        this.pReason = pReason;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Create_Proxy_With_Previous_Documents_And_Reason_OptionResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse()
    {
    }
    
    public Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse(bool Create_Proxy_With_Previous_Documents_And_Reason_OptionResult, string prefError)
    {
        this.Create_Proxy_With_Previous_Documents_And_Reason_OptionResult = Create_Proxy_With_Previous_Documents_And_Reason_OptionResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_With_Previous_Documents_Option", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_With_Previous_Documents_OptionRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pProxyUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public bool pAllow_Previous_Documents;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public bool pAllow_Notes_for_Proxy;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
    public string prefError;
    
    public Create_Proxy_With_Previous_Documents_OptionRequest()
    {
    }
    
    public Create_Proxy_With_Previous_Documents_OptionRequest(string username_enc, string password_enc, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, bool pAllow_Previous_Documents, bool pAllow_Notes_for_Proxy, string prefError)
    {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pUserID = pUserID;
        this.pProxyUserID = pProxyUserID;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.pAllow_Previous_Documents = pAllow_Previous_Documents;
        this.pAllow_Notes_for_Proxy = pAllow_Notes_for_Proxy;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_With_Previous_Documents_OptionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_With_Previous_Documents_OptionResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Create_Proxy_With_Previous_Documents_OptionResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_Proxy_With_Previous_Documents_OptionResponse()
    {
    }
    
    public Create_Proxy_With_Previous_Documents_OptionResponse(bool Create_Proxy_With_Previous_Documents_OptionResult, string prefError)
    {
        this.Create_Proxy_With_Previous_Documents_OptionResult = Create_Proxy_With_Previous_Documents_OptionResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_By_Define_User_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_By_Define_User_IdRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public int pCreatedUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pProxyUserID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public System.DateTime pStartDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public System.DateTime pEndDate;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public string prefError;
    
    public Create_Proxy_By_Define_User_IdRequest()
    {
    }
    
    public Create_Proxy_By_Define_User_IdRequest(string pWebServiceToken, int pCreatedUserID, int pUserID, int pProxyUserID, System.DateTime pStartDate, System.DateTime pEndDate, string prefError)
    {
        this.pWebServiceToken = pWebServiceToken;
        this.pCreatedUserID = pCreatedUserID;
        this.pUserID = pUserID;
        this.pProxyUserID = pProxyUserID;
        this.pStartDate = pStartDate;
        this.pEndDate = pEndDate;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Proxy_By_Define_User_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Proxy_By_Define_User_IdResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Create_Proxy_By_Define_User_IdResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_Proxy_By_Define_User_IdResponse()
    {
    }
    
    public Create_Proxy_By_Define_User_IdResponse(bool Create_Proxy_By_Define_User_IdResult, string prefError)
    {
        this.Create_Proxy_By_Define_User_IdResult = Create_Proxy_By_Define_User_IdResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Task", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_TaskRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pUserIDList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public enTaskTypeForWF pTaskType;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pTaskName;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string pTaskDescription;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public int pDuration;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public enDurationUnits pDurationUnit;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public enTaskPriority pPriority;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public string pURLForTaskDetails;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
    public string pReferenceID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
    public int pJobID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
    public string prefError;
    
    public Create_TaskRequest()
    {
    }
    
    public Create_TaskRequest(string pUserIDList, enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, enDurationUnits pDurationUnit, enTaskPriority pPriority, string pURLForTaskDetails, string pReferenceID, int pJobID, string prefError)
    {
        this.pUserIDList = pUserIDList;
        this.pTaskType = pTaskType;
        this.pTaskName = pTaskName;
        this.pTaskDescription = pTaskDescription;
        this.pDuration = pDuration;
        this.pDurationUnit = pDurationUnit;
        this.pPriority = pPriority;
        this.pURLForTaskDetails = pURLForTaskDetails;
        this.pReferenceID = pReferenceID;
        this.pJobID = pJobID;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_TaskResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_TaskResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public int Create_TaskResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_TaskResponse()
    {
    }
    
    public Create_TaskResponse(int Create_TaskResult, string prefError)
    {
        this.Create_TaskResult = Create_TaskResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Task2", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Task2Request
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pUserIDList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public enTaskTypeForWF pTaskType;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pTaskName;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string pTaskDescription;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public int pDuration;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public enDurationUnits pDurationUnit;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public enDurationTypes pDurationType;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public enTaskPriority pPriority;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
    public string pURLForTaskDetails;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
    public string pReferenceID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
    public int pJobID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
    public string prefError;
    
    public Create_Task2Request()
    {
    }
    
    public Create_Task2Request(string pUserIDList, enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, enDurationUnits pDurationUnit, enDurationTypes pDurationType, enTaskPriority pPriority, string pURLForTaskDetails, string pReferenceID, int pJobID, string prefError)
    {
        this.pUserIDList = pUserIDList;
        this.pTaskType = pTaskType;
        this.pTaskName = pTaskName;
        this.pTaskDescription = pTaskDescription;
        this.pDuration = pDuration;
        this.pDurationUnit = pDurationUnit;
        this.pDurationType = pDurationType;
        this.pPriority = pPriority;
        this.pURLForTaskDetails = pURLForTaskDetails;
        this.pReferenceID = pReferenceID;
        this.pJobID = pJobID;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Create_Task2Response", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Create_Task2Response
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public int Create_Task2Result;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Create_Task2Response()
    {
    }
    
    public Create_Task2Response(int Create_Task2Result, string prefError)
    {
        this.Create_Task2Result = Create_Task2Result;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Delete_Company_News", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Delete_Company_NewsRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pCompanyNewsID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Delete_Company_NewsRequest()
    {
    }
    
    public Delete_Company_NewsRequest(string username_enc, string password_enc, int pCompanyNewsID, string prefError)
    {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pCompanyNewsID = pCompanyNewsID;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Delete_Company_NewsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Delete_Company_NewsResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Delete_Company_NewsResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Delete_Company_NewsResponse()
    {
    }
    
    public Delete_Company_NewsResponse(bool Delete_Company_NewsResult, string prefError)
    {
        this.Delete_Company_NewsResult = Delete_Company_NewsResult;
        this.prefError = prefError;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Delete_Integration_User", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Delete_Integration_UserRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string pExternalID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pUsername;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefErrorMessage;
    
    public Delete_Integration_UserRequest()
    {
    }
    
    public Delete_Integration_UserRequest(string pWebServiceToken, string pExternalID, string pUsername, string prefErrorMessage)
    {
        this.pWebServiceToken = pWebServiceToken;
        this.pExternalID = pExternalID;
        this.pUsername = pUsername;
        this.prefErrorMessage = prefErrorMessage;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Delete_Integration_UserResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Delete_Integration_UserResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Delete_Integration_UserResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Delete_Integration_UserResponse()
    {
    }
    
    public Delete_Integration_UserResponse(bool Delete_Integration_UserResult, string prefErrorMessage)
    {
        this.Delete_Integration_UserResult = Delete_Integration_UserResult;
        this.prefErrorMessage = prefErrorMessage;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Export_DocumentRequest
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pOutputPath;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string filename;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int doc_id;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public bool pOnlyMetaXML;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public bool pCreateMetaXML;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public bool pCreateFoldersByCategories;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    public bool pIncludeDocIDInFilename;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public string err_msg;
    
    public Export_DocumentRequest()
    {
    }
    
    public Export_DocumentRequest(string pOutputPath, string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pCreateFoldersByCategories, bool pIncludeDocIDInFilename, string err_msg)
    {
        this.pOutputPath = pOutputPath;
        this.filename = filename;
        this.doc_id = doc_id;
        this.pOnlyMetaXML = pOnlyMetaXML;
        this.pCreateMetaXML = pCreateMetaXML;
        this.pCreateFoldersByCategories = pCreateFoldersByCategories;
        this.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
        this.err_msg = err_msg;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="Export_DocumentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Export_DocumentResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Export_DocumentResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string filename;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string err_msg;
    
    public Export_DocumentResponse()
    {
    }
    
    public Export_DocumentResponse(bool Export_DocumentResult, string filename, string err_msg)
    {
        this.Export_DocumentResult = Export_DocumentResult;
        this.filename = filename;
        this.err_msg = err_msg;
    }
}
}
