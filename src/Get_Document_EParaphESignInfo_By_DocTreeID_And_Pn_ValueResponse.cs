namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public bool Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pParaphInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pSignInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefError;
    
    public Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse() {
    }
    
    public Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse(bool Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResult, ParaphSignProperties[] pParaphInfoList, ParaphSignProperties[] pSignInfoList, string prefError) {
        this.Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResult = Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResult;
        this.pParaphInfoList = pParaphInfoList;
        this.pSignInfoList = pSignInfoList;
        this.prefError = prefError;
    }
}
}
