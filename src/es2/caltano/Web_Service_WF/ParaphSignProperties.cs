namespace es2.caltano.Web_Service_WF
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [Serializable]
    [GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public partial class ParaphSignProperties {
        
        private string _DateField;
        
        private string _Name_SurnameField;
        
        [XmlElementAttribute(Order=0)]
        public string _Date {
            get {
                return this._DateField;
            }
            set {
                this._DateField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string _Name_Surname {
            get {
                return this._Name_SurnameField;
            }
            set {
                this._Name_SurnameField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [Serializable]
    [GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public partial class clsCurrentDocStatusInfo {
        
        private string dateOfActionField;
        
        private string descriptionField;
        
        private string dispatchedToField;
        
        [XmlElementAttribute(Order=0)]
        public string DateOfAction {
            get {
                return this.dateOfActionField;
            }
            set {
                this.dateOfActionField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string DispatchedTo {
            get {
                return this.dispatchedToField;
            }
            set {
                this.dispatchedToField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [Serializable]
    [GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public partial class AddressBook_Names_With_Abbrv {
        
        private string adressBook_AbbrField;
        
        private string adressBook_CategoryField;

        private string adressBook_NameField;
        
        [XmlElementAttribute(Order=0)]
        public string AdressBook_Abbr {
            get {
                return this.adressBook_AbbrField;
            }
            set {
                this.adressBook_AbbrField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string AdressBook_Category {
            get {
                return this.adressBook_CategoryField;
            }
            set {
                this.adressBook_CategoryField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string AdressBook_Name {
            get {
                return this.adressBook_NameField;
            }
            set {
                this.adressBook_NameField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [Serializable]
    [GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public partial class stSylarelDocDefObj {
        
        private int docDef_IDField;
        
        private string docDef_NameField;
        
        private string docDef_Key_ShortNameField;
        
        [XmlElementAttribute(Order=0)]
        public int DocDef_ID {
            get {
                return this.docDef_IDField;
            }
            set {
                this.docDef_IDField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string DocDef_Name {
            get {
                return this.docDef_NameField;
            }
            set {
                this.docDef_NameField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string DocDef_Key_ShortName {
            get {
                return this.docDef_Key_ShortNameField;
            }
            set {
                this.docDef_Key_ShortNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Definitions", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_DefinitionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string perr_msg;
        
        public Get_Document_DefinitionsRequest() {
        }
        
        public Get_Document_DefinitionsRequest(string pWebServiceToken, string username_enc, string password_enc, string perr_msg) {
            this.pWebServiceToken = pWebServiceToken;
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.perr_msg = perr_msg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_DefinitionsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_DefinitionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public stSylarelDocDefObj[] Get_Document_DefinitionsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string perr_msg;
        
        public Get_Document_DefinitionsResponse() {
        }
        
        public Get_Document_DefinitionsResponse(stSylarelDocDefObj[] Get_Document_DefinitionsResult, string perr_msg) {
            this.Get_Document_DefinitionsResult = Get_Document_DefinitionsResult;
            this.perr_msg = perr_msg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Link_By_DocId", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_Link_By_DocIdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string username_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string password_enc;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int pDoc_Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string perr_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public System.DateTime pLinkActiveTime;
        
        public Get_Document_Link_By_DocIdRequest() {
        }
        
        public Get_Document_Link_By_DocIdRequest(string pWebServiceToken, string username_enc, string password_enc, int pDoc_Id, string perr_msg, System.DateTime pLinkActiveTime) {
            this.pWebServiceToken = pWebServiceToken;
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pDoc_Id = pDoc_Id;
            this.perr_msg = perr_msg;
            this.pLinkActiveTime = pLinkActiveTime;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Document_Link_By_DocIdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class Get_Document_Link_By_DocIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Get_Document_Link_By_DocIdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string perr_msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public System.DateTime pLinkActiveTime;
        
        public Get_Document_Link_By_DocIdResponse() {
        }
        
        public Get_Document_Link_By_DocIdResponse(string Get_Document_Link_By_DocIdResult, string perr_msg, System.DateTime pLinkActiveTime) {
            this.Get_Document_Link_By_DocIdResult = Get_Document_Link_By_DocIdResult;
            this.perr_msg = perr_msg;
            this.pLinkActiveTime = pLinkActiveTime;
        }
    }
}
