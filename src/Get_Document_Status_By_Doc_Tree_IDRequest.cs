namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Status_By_Doc_Tree_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Status_By_Doc_Tree_IDRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public int pDoc_Tree_ID;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string prefErrorMessage;
    
    public Get_Document_Status_By_Doc_Tree_IDRequest() {
    }
    
    public Get_Document_Status_By_Doc_Tree_IDRequest(string username_enc, string password_enc, int pDoc_Tree_ID, string prefErrorMessage) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.pDoc_Tree_ID = pDoc_Tree_ID;
        this.prefErrorMessage = prefErrorMessage;
    }
}
}
