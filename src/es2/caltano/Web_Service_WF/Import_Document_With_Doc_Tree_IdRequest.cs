namespace es2.caltano.Web_Service_WF {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_IdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_IdRequest() {
        }
        
        public Import_Document_With_Doc_Tree_IdRequest(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, string err_msg, int pDoc_Tree_Id) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_IdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_With_Doc_Tree_IdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_IdResponse() {
        }
        
        public Import_Document_With_Doc_Tree_IdResponse(bool Import_Document_With_Doc_Tree_IdResult, string err_msg, int pDoc_Tree_Id) {
            this.Import_Document_With_Doc_Tree_IdResult = Import_Document_With_Doc_Tree_IdResult;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_Id_By_Define_User_Id", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pUser_ID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest() {
        }
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest(string pWebServiceToken, int pUser_ID, string meta_xml, string filename, byte[] file_content, string err_msg, int pDoc_Tree_Id) {
            this.pWebServiceToken = pWebServiceToken;
            this.pUser_ID = pUser_ID;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_With_Doc_Tree_Id_By_Define_User_IdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse() {
        }
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse(bool Import_Document_With_Doc_Tree_Id_By_Define_User_IdResult, string err_msg, int pDoc_Tree_Id) {
            this.Import_Document_With_Doc_Tree_Id_By_Define_User_IdResult = Import_Document_With_Doc_Tree_Id_By_Define_User_IdResult;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pUser_ID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pContent4IndexFilepath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string pContent4Index;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest() {
        }
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest(string pWebServiceToken, int pUser_ID, string meta_xml, string filename, byte[] file_content, string pContent4IndexFilepath, string pContent4Index, string err_msg, int pDoc_Tree_Id) {
            this.pWebServiceToken = pWebServiceToken;
            this.pUser_ID = pUser_ID;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.pContent4IndexFilepath = pContent4IndexFilepath;
            this.pContent4Index = pContent4Index;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pDoc_Tree_Id;
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse() {
        }
        
        public Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse(bool Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResult, string err_msg, int pDoc_Tree_Id) {
            this.Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResult = Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResult;
            this.err_msg = err_msg;
            this.pDoc_Tree_Id = pDoc_Tree_Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_With_Numerator_Values", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_With_Numerator_ValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public string pNumeratorValues;
        
        public Import_Document_With_Numerator_ValuesRequest() {
        }
        
        public Import_Document_With_Numerator_ValuesRequest(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, string err_msg, string pNumeratorValues) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
            this.pNumeratorValues = pNumeratorValues;
        }
    }
}
