namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Custom_ValuesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Meta_By_Custom_ValuesResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string[] Get_Document_Meta_By_Custom_ValuesResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string perr_msg;
    
    public Get_Document_Meta_By_Custom_ValuesResponse() {
    }
    
    public Get_Document_Meta_By_Custom_ValuesResponse(string[] Get_Document_Meta_By_Custom_ValuesResult, string perr_msg) {
        this.Get_Document_Meta_By_Custom_ValuesResult = Get_Document_Meta_By_Custom_ValuesResult;
        this.perr_msg = perr_msg;
    }
}
}
