namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_enVision_User_Picture", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_enVision_User_PictureRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string username_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string password_enc;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string err_msg;
    
    public Get_enVision_User_PictureRequest() {
    }
    
    public Get_enVision_User_PictureRequest(string username_enc, string password_enc, string err_msg) {
        this.username_enc = username_enc;
        this.password_enc = password_enc;
        this.err_msg = err_msg;
    }
}
}
