namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Preview_Link_By_DocTree_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Preview_Link_By_DocTree_IdRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pDocTree_Id;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public bool pDownload_original_Doc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public string perr_msg;
    
    public Get_Document_Preview_Link_By_DocTree_IdRequest() {
    }
    
    public Get_Document_Preview_Link_By_DocTree_IdRequest(string username_enc, string password_enc, int pDocTree_Id, bool pDownload_original_Doc, string perr_msg) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pDocTree_Id = pDocTree_Id;
        this.pDownload_original_Doc = pDownload_original_Doc;
        this.perr_msg = perr_msg;
    }
}
}
