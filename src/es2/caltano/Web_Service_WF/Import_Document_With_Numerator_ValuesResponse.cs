namespace es2.caltano.Web_Service_WF {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Numerator_ValuesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Import_Document_With_Numerator_ValuesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_With_Numerator_ValuesResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pNumeratorValues;
        
        public Import_Document_With_Numerator_ValuesResponse() {
        }
        
        public Import_Document_With_Numerator_ValuesResponse(bool Import_Document_With_Numerator_ValuesResult, string err_msg, string pNumeratorValues) {
            this.Import_Document_With_Numerator_ValuesResult = Import_Document_With_Numerator_ValuesResult;
            this.err_msg = err_msg;
            this.pNumeratorValues = pNumeratorValues;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_EYP_Package", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Import_EYP_PackageRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] pEyp_Package;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int pDoc_Tree_id;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        public Import_EYP_PackageRequest() {
        }
        
        public Import_EYP_PackageRequest(string username_enc, string password_enc, string pWebServiceToken, byte[] pEyp_Package, int pDoc_Tree_id, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pWebServiceToken = pWebServiceToken;
            this.pEyp_Package = pEyp_Package;
            this.pDoc_Tree_id = pDoc_Tree_id;
            this.err_msg = err_msg;
        }
    }
}
