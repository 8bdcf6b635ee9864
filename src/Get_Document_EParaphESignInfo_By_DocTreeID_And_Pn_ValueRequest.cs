namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public int pDoc_tree_id;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public string pDocument_Pin_Value;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pParaphInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
    [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
    public ParaphSignProperties[] pSignInfoList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
    public string prefError;
    
    public Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest() {
    }
    
    public Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest(string username_enc, string password_enc, string pWebServiceToken, int pDoc_tree_id, string pDocument_Pin_Value, ParaphSignProperties[] pParaphInfoList, ParaphSignProperties[] pSignInfoList, string prefError) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pWebServiceToken = pWebServiceToken;
        this.pDoc_tree_id = pDoc_tree_id;
        this.pDocument_Pin_Value = pDocument_Pin_Value;
        this.pParaphInfoList = pParaphInfoList;
        this.pSignInfoList = pSignInfoList;
        this.prefError = prefError;
    }
}
}
