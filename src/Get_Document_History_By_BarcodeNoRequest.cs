namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_History_By_BarcodeNo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_History_By_BarcodeNoRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string pBarcodeNo;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string prefError;
    
    public Get_Document_History_By_BarcodeNoRequest() {
    }
    
    public Get_Document_History_By_BarcodeNoRequest(string pWebServiceToken, string pBarcodeNo, string prefError) {
        this.pWebServiceToken = pWebServiceToken;
        this.pBarcodeNo = pBarcodeNo;
        this.prefError = prefError;
    }
}
}
