namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_History_By_DocTreeID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_History_By_DocTreeIDRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string pDocTreeID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string prefError;
    
    public Get_Document_History_By_DocTreeIDRequest() {
    }
    
    public Get_Document_History_By_DocTreeIDRequest(string pWebServiceToken, string pDocTreeID, string prefError) {
        this.pWebServiceToken = pWebServiceToken;
        this.pDocTreeID = pDocTreeID;
        this.prefError = prefError;
    }
}
}
