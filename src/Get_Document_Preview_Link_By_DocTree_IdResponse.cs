namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Preview_Link_By_DocTree_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Preview_Link_By_DocTree_IdResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string Get_Document_Preview_Link_By_DocTree_IdResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string perr_msg;
    
    public Get_Document_Preview_Link_By_DocTree_IdResponse() {
    }
    
    public Get_Document_Preview_Link_By_DocTree_IdResponse(string Get_Document_Preview_Link_By_DocTree_IdResult, string perr_msg) {
        this.Get_Document_Preview_Link_By_DocTree_IdResult = Get_Document_Preview_Link_By_DocTree_IdResult;
        this.perr_msg = perr_msg;
    }
}
}
