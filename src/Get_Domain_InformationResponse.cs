namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Domain_InformationResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Domain_InformationResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public stDomainInformation[] Get_Domain_InformationResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string err_msg;
    
    public Get_Domain_InformationResponse() {
    }
    
    public Get_Domain_InformationResponse(stDomainInformation[] Get_Domain_InformationResult, string err_msg) {
        this.Get_Domain_InformationResult = Get_Domain_InformationResult;
        this.err_msg = err_msg;
    }
}
}
