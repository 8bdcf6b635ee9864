namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Flat_Project_ListResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Flat_Project_ListResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public clsFlatProjectInfo[] Get_Flat_Project_ListResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefErrorMessage;
    
    public Get_Flat_Project_ListResponse() {
    }
    
    public Get_Flat_Project_ListResponse(clsFlatProjectInfo[] Get_Flat_Project_ListResult, string prefErrorMessage) {
        this.Get_Flat_Project_ListResult = Get_Flat_Project_ListResult;
        this.prefErrorMessage = prefErrorMessage;
    }
}
}
