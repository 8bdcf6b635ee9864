namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Custom_Values_With_AttachmentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Meta_By_Custom_Values_With_AttachmentResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string[] Get_Document_Meta_By_Custom_Values_With_AttachmentResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string perr_msg;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string pAttachmentsDoc_IDs;
    
    public Get_Document_Meta_By_Custom_Values_With_AttachmentResponse() {
    }
    
    public Get_Document_Meta_By_Custom_Values_With_AttachmentResponse(string[] Get_Document_Meta_By_Custom_Values_With_AttachmentResult, string perr_msg, string pAttachmentsDoc_IDs) {
        this.Get_Document_Meta_By_Custom_Values_With_AttachmentResult = Get_Document_Meta_By_Custom_Values_With_AttachmentResult;
        this.perr_msg = perr_msg;
        this.pAttachmentsDoc_IDs = pAttachmentsDoc_IDs;
    }
}
}
