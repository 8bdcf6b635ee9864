namespace es2.caltano.Web_Service_WF {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_DocumentRequest {
        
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
        
        public Import_DocumentRequest() {
        }
        
        public Import_DocumentRequest(string username_enc, string password_enc, string meta_xml, string filename, byte[] file_content, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_DocumentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_DocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_DocumentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        public Import_DocumentResponse() {
        }
        
        public Import_DocumentResponse(bool Import_DocumentResult, string err_msg) {
            this.Import_DocumentResult = Import_DocumentResult;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_Definition", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_DefinitionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] pImport_Content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pFile_Name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int new_doc_definition_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string prefErrorMessage;
        
        public Import_Document_DefinitionRequest() {
        }
        
        public Import_Document_DefinitionRequest(string username_enc, string password_enc, byte[] pImport_Content, string pFile_Name, int new_doc_definition_id, string prefErrorMessage) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pImport_Content = pImport_Content;
            this.pFile_Name = pFile_Name;
            this.new_doc_definition_id = new_doc_definition_id;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_DefinitionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_DefinitionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_DefinitionResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int new_doc_definition_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefErrorMessage;
        
        public Import_Document_DefinitionResponse() {
        }
        
        public Import_Document_DefinitionResponse(bool Import_Document_DefinitionResult, int new_doc_definition_id, string prefErrorMessage) {
            this.Import_Document_DefinitionResult = Import_Document_DefinitionResult;
            this.new_doc_definition_id = new_doc_definition_id;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_Plain_Credentials", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_Plain_CredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string meta_xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file_content;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        public Import_Document_Plain_CredentialsRequest() {
        }
        
        public Import_Document_Plain_CredentialsRequest(string username, string password, string meta_xml, string filename, byte[] file_content, string err_msg) {
            this.username = username;
            this.password = password;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_Plain_CredentialsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_Plain_CredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_Plain_CredentialsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        public Import_Document_Plain_CredentialsResponse() {
        }
        
        public Import_Document_Plain_CredentialsResponse(bool Import_Document_Plain_CredentialsResult, string err_msg) {
            this.Import_Document_Plain_CredentialsResult = Import_Document_Plain_CredentialsResult;
            this.err_msg = err_msg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_Plain_Credentials_and_Return_Numerator_Values", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        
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
        
        public Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest() {
        }
        
        public Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest(string username, string password, string meta_xml, string filename, byte[] file_content, string err_msg, string pNumeratorValues) {
            this.username = username;
            this.password = password;
            this.meta_xml = meta_xml;
            this.filename = filename;
            this.file_content = file_content;
            this.err_msg = err_msg;
            this.pNumeratorValues = pNumeratorValues;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string pNumeratorValues;
        
        public Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse() {
        }
        
        public Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse(bool Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResult, string err_msg, string pNumeratorValues) {
            this.Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResult = Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResult;
            this.err_msg = err_msg;
            this.pNumeratorValues = pNumeratorValues;
        }
    }
}
