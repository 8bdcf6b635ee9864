namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Status_By_Doc_Tree_IDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Status_By_Doc_Tree_IDResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string Get_Document_Status_By_Doc_Tree_IDResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Document_Status_By_Doc_Tree_IDResponse() {
    }
    
    public Get_Document_Status_By_Doc_Tree_IDResponse(string Get_Document_Status_By_Doc_Tree_IDResult, string prefErrorMessage) {
        this.Get_Document_Status_By_Doc_Tree_IDResult = Get_Document_Status_By_Doc_Tree_IDResult;
        this.prefErrorMessage = prefErrorMessage;
    }
}
}
