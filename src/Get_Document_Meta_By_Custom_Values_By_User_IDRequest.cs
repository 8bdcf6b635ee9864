namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Meta_By_Custom_Values_By_User_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_Document_Meta_By_Custom_Values_By_User_IDRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public string pWebServiceToken;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public int pUserId;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
    public string[] pCustomValueList;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
    public string perr_msg;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
    public int pDoc_Def_Id;
    
    public Get_Document_Meta_By_Custom_Values_By_User_IDRequest() {
    }
    
    public Get_Document_Meta_By_Custom_Values_By_User_IDRequest(string pWebServiceToken, int pUserId, string[] pCustomValueList, string perr_msg, int pDoc_Def_Id) {
        this.pWebServiceToken = pWebServiceToken;
        this.pUserId = pUserId;
        this.pCustomValueList = pCustomValueList;
        this.perr_msg = perr_msg;
        this.pDoc_Def_Id = pDoc_Def_Id;
    }
}
}
