namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Custom_Values", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Meta_By_Custom_ValuesRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string[] pCustomValueList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public string perr_msg;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
    public int pDoc_Def_Id;
    
    public Get_Document_Meta_By_Custom_ValuesRequest() {
    }
    
    public Get_Document_Meta_By_Custom_ValuesRequest(string pWebServiceToken, string username_enc, string password_enc, string[] pCustomValueList, string perr_msg, int pDoc_Def_Id) {
        this.pWebServiceToken = pWebServiceToken;
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pCustomValueList = pCustomValueList;
        this.perr_msg = perr_msg;
        this.pDoc_Def_Id = pDoc_Def_Id;
    }
}
}
