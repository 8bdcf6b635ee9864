namespace es2.caltano.Web_Service_WF
{
    #pragma warning disable

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_New", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Export_Document_NewRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pOutputPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int doc_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public bool pOnlyMetaXML;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public bool pCreateMetaXML;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public bool pCreateFoldersByCategories;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public bool pCreateFoldersByClassification;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public bool pIncludeDocIDInFilename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string err_msg;
        
        public Export_Document_NewRequest()
        {
        }
        
        public Export_Document_NewRequest(string pOutputPath, string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pCreateFoldersByCategories, bool pCreateFoldersByClassification, bool pIncludeDocIDInFilename, string err_msg)
        {
            this.pOutputPath = pOutputPath;
            this.filename = filename;
            this.doc_id = doc_id;
            this.pOnlyMetaXML = pOnlyMetaXML;
            this.pCreateMetaXML = pCreateMetaXML;
            this.pCreateFoldersByCategories = pCreateFoldersByCategories;
            this.pCreateFoldersByClassification = pCreateFoldersByClassification;
            this.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
            this.err_msg = err_msg;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_NewResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Export_Document_NewResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Export_Document_NewResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Export_Document_NewResponse()
        {
        }
        
        public Export_Document_NewResponse(bool Export_Document_NewResult, string filename, string err_msg)
        {
            this.Export_Document_NewResult = Export_Document_NewResult;
            this.filename = filename;
            this.err_msg = err_msg;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_With_Zipped_Signed_Content", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Export_Document_With_Zipped_Signed_ContentRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pOutputPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int doc_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public bool pOnlyMetaXML;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public bool pCreateMetaXML;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public bool pZipAll;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public bool pCreateFoldersByCategories;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public bool pIncludeDocIDInFilename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string err_msg;
        
        public Export_Document_With_Zipped_Signed_ContentRequest()
        {
        }
        
        public Export_Document_With_Zipped_Signed_ContentRequest(string pOutputPath, string filename, int doc_id, bool pOnlyMetaXML, bool pCreateMetaXML, bool pZipAll, bool pCreateFoldersByCategories, bool pIncludeDocIDInFilename, string err_msg)
        {
            this.pOutputPath = pOutputPath;
            this.filename = filename;
            this.doc_id = doc_id;
            this.pOnlyMetaXML = pOnlyMetaXML;
            this.pCreateMetaXML = pCreateMetaXML;
            this.pZipAll = pZipAll;
            this.pCreateFoldersByCategories = pCreateFoldersByCategories;
            this.pIncludeDocIDInFilename = pIncludeDocIDInFilename;
            this.err_msg = err_msg;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Document_With_Zipped_Signed_ContentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Export_Document_With_Zipped_Signed_ContentResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Export_Document_With_Zipped_Signed_ContentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string filename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        public Export_Document_With_Zipped_Signed_ContentResponse()
        {
        }
        
        public Export_Document_With_Zipped_Signed_ContentResponse(bool Export_Document_With_Zipped_Signed_ContentResult, string filename, string err_msg)
        {
            this.Export_Document_With_Zipped_Signed_ContentResult = Export_Document_With_Zipped_Signed_ContentResult;
            this.filename = filename;
            this.err_msg = err_msg;
        }
    }
}
