namespace es2.caltano.Web_Service_WF {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_User_ID_By_UserName_PasswordResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_User_ID_By_UserName_PasswordResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int Get_User_ID_By_UserName_PasswordResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;

        public Get_User_ID_By_UserName_PasswordResponse() {
        }
        
        public Get_User_ID_By_UserName_PasswordResponse(int Get_User_ID_By_UserName_PasswordResult, string err_msg) {
            this.Get_User_ID_By_UserName_PasswordResult = Get_User_ID_By_UserName_PasswordResult;
            this.err_msg = err_msg;
        }
    }
}
