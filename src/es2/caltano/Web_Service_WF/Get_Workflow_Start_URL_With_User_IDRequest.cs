namespace es2.caltano.Web_Service_WF {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Workflow_Start_URL_With_User_ID", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Workflow_Start_URL_With_User_IDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pUsername;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pPassword;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int pUser_ID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int pWorkflow_ID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string prefError;
        
        public Get_Workflow_Start_URL_With_User_IDRequest() {
        }
        
        public Get_Workflow_Start_URL_With_User_IDRequest(string username_enc, string password_enc, string pUsername, string pPassword, int pUser_ID, int pWorkflow_ID, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pUsername = pUsername;
            this.pPassword = pPassword;
            this.pUser_ID = pUser_ID;
            this.pWorkflow_ID = pWorkflow_ID;
            this.prefError = prefError;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Workflow_Start_URL_With_User_IDResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Workflow_Start_URL_With_User_IDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Get_Workflow_Start_URL_With_User_IDResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        public Get_Workflow_Start_URL_With_User_IDResponse() {
        }
        
        public Get_Workflow_Start_URL_With_User_IDResponse(string Get_Workflow_Start_URL_With_User_IDResult, string prefError) {
            this.Get_Workflow_Start_URL_With_User_IDResult = Get_Workflow_Start_URL_With_User_IDResult;
            this.prefError = prefError;
        }
    }
}
