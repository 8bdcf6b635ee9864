namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_EParaphESignInfo_By_DocTreeIDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_EParaphESignInfo_By_DocTreeIDResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Get_Document_EParaphESignInfo_By_DocTreeIDResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pParaphInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pSignInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Get_Document_EParaphESignInfo_By_DocTreeIDResponse() {
    }
    
    public Get_Document_EParaphESignInfo_By_DocTreeIDResponse(bool Get_Document_EParaphESignInfo_By_DocTreeIDResult, ParaphSignProperties[] pParaphInfoList, ParaphSignProperties[] pSignInfoList, string prefError) {
        this.Get_Document_EParaphESignInfo_By_DocTreeIDResult = Get_Document_EParaphESignInfo_By_DocTreeIDResult;
        this.pParaphInfoList = pParaphInfoList;
        this.pSignInfoList = pSignInfoList;
        this.prefError = prefError;
    }
}
}
