namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Flat_Classification_List", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Flat_Classification_ListRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Flat_Classification_ListRequest() {
    }
    
    public Get_Flat_Classification_ListRequest(string pWebServiceToken, string prefErrorMessage) {
        this.pWebServiceToken = pWebServiceToken;
        this.prefErrorMessage = prefErrorMessage;
    }
}
}
