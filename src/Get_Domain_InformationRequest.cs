namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Domain_Information", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Domain_InformationRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string err_msg;
    
    public Get_Domain_InformationRequest() {
    }
    
    public Get_Domain_InformationRequest(string err_msg) {
        this.err_msg = err_msg;
    }
}
}
