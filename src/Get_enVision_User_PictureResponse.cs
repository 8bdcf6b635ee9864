namespace es2.caltano.Web_Service_WF
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Get_enVision_User_PictureResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class Get_enVision_User_PictureResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] Get_enVision_User_PictureResult;
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
    public string err_msg;
    
    public Get_enVision_User_PictureResponse() {
    }
    
    public Get_enVision_User_PictureResponse(byte[] Get_enVision_User_PictureResult, string err_msg) {
        this.Get_enVision_User_PictureResult = Get_enVision_User_PictureResult;
        this.err_msg = err_msg;
    }
}
}
