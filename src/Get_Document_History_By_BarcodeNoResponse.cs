namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_History_By_BarcodeNoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_History_By_BarcodeNoResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public Document_History[] Get_Document_History_By_BarcodeNoResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string prefError;
    
    public Get_Document_History_By_BarcodeNoResponse() {
    }
    
    public Get_Document_History_By_BarcodeNoResponse(Document_History[] Get_Document_History_By_BarcodeNoResult, string prefError) {
        this.Get_Document_History_By_BarcodeNoResult = Get_Document_History_By_BarcodeNoResult;
        this.prefError = prefError;
    }
}
}
