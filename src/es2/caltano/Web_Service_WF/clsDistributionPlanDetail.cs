namespace es2.caltano.Web_Service_WF {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsDistributionPlanDetail {
        
        private int detailIDField;
        
        private string outerNameField;
        
        private string outerNotesField;
        
        private string outerOrganizationNameField;
        
        private string outerOrganizationCode_BKKField;
        
        private string outerOrganizationCode_SnapshotField;
        
        private string outerEmailAddressField;
        
        private string outerFaxNumberField;
        
        private string outerKEPAddressField;
        
        private string outerTitleField;
        
        private string outerCityField;
        
        private enumDistributionReasonType reasonTypeField;
        
        private int innerProjectSysIDField;
        
        private int innerTitleIDField;
        
        private int innerUserIDField;
        
        private int innerTemplateIDField;
        
        private string innerNotesField;
        
        private string makamHitabiField;
        
        private string templateNameField;
        
        private int templateID4InnerDetailsField;
        
        private int documentSendTypeField;

        private string outerAddressField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int DetailID {
            get {
                return this.detailIDField;
            }
            set {
                this.detailIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string OuterName {
            get {
                return this.outerNameField;
            }
            set {
                this.outerNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OuterNotes {
            get {
                return this.outerNotesField;
            }
            set {
                this.outerNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string OuterOrganizationName {
            get {
                return this.outerOrganizationNameField;
            }
            set {
                this.outerOrganizationNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string OuterOrganizationCode_BKK {
            get {
                return this.outerOrganizationCode_BKKField;
            }
            set {
                this.outerOrganizationCode_BKKField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string OuterOrganizationCode_Snapshot {
            get {
                return this.outerOrganizationCode_SnapshotField;
            }
            set {
                this.outerOrganizationCode_SnapshotField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string OuterEmailAddress {
            get {
                return this.outerEmailAddressField;
            }
            set {
                this.outerEmailAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string OuterFaxNumber {
            get {
                return this.outerFaxNumberField;
            }
            set {
                this.outerFaxNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string OuterKEPAddress {
            get {
                return this.outerKEPAddressField;
            }
            set {
                this.outerKEPAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string OuterTitle {
            get {
                return this.outerTitleField;
            }
            set {
                this.outerTitleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string OuterCity {
            get {
                return this.outerCityField;
            }
            set {
                this.outerCityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public enumDistributionReasonType ReasonType {
            get {
                return this.reasonTypeField;
            }
            set {
                this.reasonTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public int InnerProjectSysID {
            get {
                return this.innerProjectSysIDField;
            }
            set {
                this.innerProjectSysIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int InnerTitleID {
            get {
                return this.innerTitleIDField;
            }
            set {
                this.innerTitleIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int InnerUserID {
            get {
                return this.innerUserIDField;
            }
            set {
                this.innerUserIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int InnerTemplateID {
            get {
                return this.innerTemplateIDField;
            }
            set {
                this.innerTemplateIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string InnerNotes {
            get {
                return this.innerNotesField;
            }
            set {
                this.innerNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string MakamHitabi {
            get {
                return this.makamHitabiField;
            }
            set {
                this.makamHitabiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string TemplateName {
            get {
                return this.templateNameField;
            }
            set {
                this.templateNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int TemplateID4InnerDetails {
            get {
                return this.templateID4InnerDetailsField;
            }
            set {
                this.templateID4InnerDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int DocumentSendType {
            get {
                return this.documentSendTypeField;
            }
            set {
                this.documentSendTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string OuterAddress {
            get {
                return this.outerAddressField;
            }
            set {
                this.outerAddressField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsDistributionPlanData {
        
        private int planIDField;
        
        private string name_StrField;
        
        private string detailed_Plan_NameField;
        
        private int name_Project_RscIDField;
        
        private int name_Other_RscIDField;
        
        private string descriptionField;
        
        private enumDistributionPlanType planTypeField;
        
        private int securityLevelField;
        
        private bool customizeContentField;
        
        private bool isDummyPlanField;
        
        private bool createACopyOfDocumentField;
        
        private bool containsOnlySingleUserField;
        
        private bool show_All_Receiver_Details_In_PDFField;
        
        private bool do_Not_Show_Dist_Receivers_In_PDFField;
        
        private bool all_Users_Can_SeeField;
        
        private int created_ByField;
        
        private System.DateTime creation_DateField;
        
        private bool show_All_Receiver_Details_In_PDF_InternalField;
        
        private bool show_All_Receiver_Details_In_PDF_ExternalField;
        
        private clsDistributionPlanDetail[] detailsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int PlanID {
            get {
                return this.planIDField;
            }
            set {
                this.planIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name_Str {
            get {
                return this.name_StrField;
            }
            set {
                this.name_StrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Detailed_Plan_Name {
            get {
                return this.detailed_Plan_NameField;
            }
            set {
                this.detailed_Plan_NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Name_Project_RscID {
            get {
                return this.name_Project_RscIDField;
            }
            set {
                this.name_Project_RscIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int Name_Other_RscID {
            get {
                return this.name_Other_RscIDField;
            }
            set {
                this.name_Other_RscIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public enumDistributionPlanType PlanType {
            get {
                return this.planTypeField;
            }
            set {
                this.planTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int SecurityLevel {
            get {
                return this.securityLevelField;
            }
            set {
                this.securityLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool CustomizeContent {
            get {
                return this.customizeContentField;
            }
            set {
                this.customizeContentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool IsDummyPlan {
            get {
                return this.isDummyPlanField;
            }
            set {
                this.isDummyPlanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool CreateACopyOfDocument {
            get {
                return this.createACopyOfDocumentField;
            }
            set {
                this.createACopyOfDocumentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool ContainsOnlySingleUser {
            get {
                return this.containsOnlySingleUserField;
            }
            set {
                this.containsOnlySingleUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool Show_All_Receiver_Details_In_PDF {
            get {
                return this.show_All_Receiver_Details_In_PDFField;
            }
            set {
                this.show_All_Receiver_Details_In_PDFField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool Do_Not_Show_Dist_Receivers_In_PDF {
            get {
                return this.do_Not_Show_Dist_Receivers_In_PDFField;
            }
            set {
                this.do_Not_Show_Dist_Receivers_In_PDFField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool All_Users_Can_See {
            get {
                return this.all_Users_Can_SeeField;
            }
            set {
                this.all_Users_Can_SeeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int Created_By {
            get {
                return this.created_ByField;
            }
            set {
                this.created_ByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public System.DateTime Creation_Date {
            get {
                return this.creation_DateField;
            }
            set {
                this.creation_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool Show_All_Receiver_Details_In_PDF_Internal {
            get {
                return this.show_All_Receiver_Details_In_PDF_InternalField;
            }
            set {
                this.show_All_Receiver_Details_In_PDF_InternalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool Show_All_Receiver_Details_In_PDF_External {
            get {
                return this.show_All_Receiver_Details_In_PDF_ExternalField;
            }
            set {
                this.show_All_Receiver_Details_In_PDF_ExternalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=19)]
        public clsDistributionPlanDetail[] Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class FormUpdateField {
        
        private string _Control_IDField;
        
        private string _Control_ValueField;
        
        private byte[] _File_ContentField;
        
        private string _File_NameField;
        
        private bool _Is_File_Upload_FieldField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string _Control_ID {
            get {
                return this._Control_IDField;
            }
            set {
                this._Control_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string _Control_Value {
            get {
                return this._Control_ValueField;
            }
            set {
                this._Control_ValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public byte[] _File_Content {
            get {
                return this._File_ContentField;
            }
            set {
                this._File_ContentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string _File_Name {
            get {
                return this._File_NameField;
            }
            set {
                this._File_NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool _Is_File_Upload_Field {
            get {
                return this._Is_File_Upload_FieldField;
            }
            set {
                this._Is_File_Upload_FieldField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class FormSearchCriteria {
        
        private string _Control_IDField;
        
        private string _Control_ValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string _Control_ID {
            get {
                return this._Control_IDField;
            }
            set {
                this._Control_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string _Control_Value {
            get {
                return this._Control_ValueField;
            }
            set {
                this._Control_ValueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class stOCRReturnFile {

        private byte[] file_content_arrayField;

        private string file_nameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary", Order = 0)]
        public byte[] file_content_array {
            get {
                return this.file_content_arrayField;
            }
            set {
                this.file_content_arrayField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string file_name {
            get {
                return this.file_nameField;
            }
            set {
                this.file_nameField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LookUpTableElement {
        
        private string aciklamaField;
        
        private string birimGrubuField;
        
        private string birimiDegistirenField;
        
        private int birimiOlusturanField;
        
        private string birimIsmiField;
        
        private string birimKisaltmaField;
        
        private int idField;
        
        private bool imzaYetkisiField;
        
        private string kisaPozisyonAdiField;
        
        private string kisaUnvanField;
        
        private int kullaniciSayisiField;
        
        private string kurumKimlikKoduField;
        
        private string organizasyonKoduField;
        
        private string pozisyonField;
        
        private int siralamaField;
        
        private System.DateTime sonDegisiklikField;
        
        private int system_IDField;
        
        private string unvanField;
        
        private bool varsayilanSevkUnvaniField;
        
        private int code_intField;
        
        private string code_stringField;
        
        private string descriptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Aciklama {
            get {
                return this.aciklamaField;
            }
            set {
                this.aciklamaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string BirimGrubu {
            get {
                return this.birimGrubuField;
            }
            set {
                this.birimGrubuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string BirimiDegistiren {
            get {
                return this.birimiDegistirenField;
            }
            set {
                this.birimiDegistirenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int BirimiOlusturan {
            get {
                return this.birimiOlusturanField;
            }
            set {
                this.birimiOlusturanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string BirimIsmi {
            get {
                return this.birimIsmiField;
            }
            set {
                this.birimIsmiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string BirimKisaltma {
            get {
                return this.birimKisaltmaField;
            }
            set {
                this.birimKisaltmaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool ImzaYetkisi {
            get {
                return this.imzaYetkisiField;
            }
            set {
                this.imzaYetkisiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string KisaPozisyonAdi {
            get {
                return this.kisaPozisyonAdiField;
            }
            set {
                this.kisaPozisyonAdiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string KisaUnvan {
            get {
                return this.kisaUnvanField;
            }
            set {
                this.kisaUnvanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int KullaniciSayisi {
            get {
                return this.kullaniciSayisiField;
            }
            set {
                this.kullaniciSayisiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string KurumKimlikKodu {
            get {
                return this.kurumKimlikKoduField;
            }
            set {
                this.kurumKimlikKoduField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string OrganizasyonKodu {
            get {
                return this.organizasyonKoduField;
            }
            set {
                this.organizasyonKoduField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string Pozisyon {
            get {
                return this.pozisyonField;
            }
            set {
                this.pozisyonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int Siralama {
            get {
                return this.siralamaField;
            }
            set {
                this.siralamaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public System.DateTime SonDegisiklik {
            get {
                return this.sonDegisiklikField;
            }
            set {
                this.sonDegisiklikField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public int System_ID {
            get {
                return this.system_IDField;
            }
            set {
                this.system_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string Unvan {
            get {
                return this.unvanField;
            }
            set {
                this.unvanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool VarsayilanSevkUnvani {
            get {
                return this.varsayilanSevkUnvaniField;
            }
            set {
                this.varsayilanSevkUnvaniField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int Code_int {
            get {
                return this.code_intField;
            }
            set {
                this.code_intField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string Code_string {
            get {
                return this.code_stringField;
            }
            set {
                this.code_stringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsSimple_User_Account {
        
        private int userIDField;
        
        private string projectCodeField;
        
        private int projectTitleIDField;
        
        private string display_TextField;
        
        private bool is_ProxyField;
        
        private int proxy_Giving_User_IDField;
        
        private bool is_Default_ProfileField;
        
        private bool is_Proxy_ActiveField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ProjectCode {
            get {
                return this.projectCodeField;
            }
            set {
                this.projectCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int ProjectTitleID {
            get {
                return this.projectTitleIDField;
            }
            set {
                this.projectTitleIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Display_Text {
            get {
                return this.display_TextField;
            }
            set {
                this.display_TextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool Is_Proxy {
            get {
                return this.is_ProxyField;
            }
            set {
                this.is_ProxyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int Proxy_Giving_User_ID {
            get {
                return this.proxy_Giving_User_IDField;
            }
            set {
                this.proxy_Giving_User_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool Is_Default_Profile {
            get {
                return this.is_Default_ProfileField;
            }
            set {
                this.is_Default_ProfileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool Is_Proxy_Active {
            get {
                return this.is_Proxy_ActiveField;
            }
            set {
                this.is_Proxy_ActiveField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class System_Languages {
        
        private string abbrvField;
        
        private int client_IDField;
        
        private string culture_StringField;
        
        private int language_CodeField;
        
        private string language_DescField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Abbrv {
            get {
                return this.abbrvField;
            }
            set {
                this.abbrvField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Client_ID {
            get {
                return this.client_IDField;
            }
            set {
                this.client_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Culture_String {
            get {
                return this.culture_StringField;
            }
            set {
                this.culture_StringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Language_Code {
            get {
                return this.language_CodeField;
            }
            set {
                this.language_CodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Language_Desc {
            get {
                return this.language_DescField;
            }
            set {
                this.language_DescField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsUserFutureDefinition {
        
        private System.DateTime startDateField;
        
        private System.DateTime endDateField;
        
        private System.DateTime cancellationDateField;
        
        private int sysIdField;
        
        private int createdUserIdField;
        
        private int givenUserIdField;
        
        private bool isCanceledField;
        
        private int canceledByField;
        
        private string cancellationReasonField;
        
        private bool isActiveField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime CancellationDate {
            get {
                return this.cancellationDateField;
            }
            set {
                this.cancellationDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int SysId {
            get {
                return this.sysIdField;
            }
            set {
                this.sysIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int CreatedUserId {
            get {
                return this.createdUserIdField;
            }
            set {
                this.createdUserIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int GivenUserId {
            get {
                return this.givenUserIdField;
            }
            set {
                this.givenUserIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool IsCanceled {
            get {
                return this.isCanceledField;
            }
            set {
                this.isCanceledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int CanceledBy {
            get {
                return this.canceledByField;
            }
            set {
                this.canceledByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string CancellationReason {
            get {
                return this.cancellationReasonField;
            }
            set {
                this.cancellationReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsFlatOrganizationInfo {
        
        private string organization_Code_BKKField;
        
        private string descriptionField;
        
        private bool is_DetsisField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Organization_Code_BKK {
            get {
                return this.organization_Code_BKKField;
            }
            set {
                this.organization_Code_BKKField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool Is_Detsis {
            get {
                return this.is_DetsisField;
            }
            set {
                this.is_DetsisField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsFlatClassificationInfo {
        
        private string classification_CodeField;
        
        private string classification_NameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Classification_Code {
            get {
                return this.classification_CodeField;
            }
            set {
                this.classification_CodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Classification_Name {
            get {
                return this.classification_NameField;
            }
            set {
                this.classification_NameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class clsFlatProjectInfo {
        
        private int project_IDField;
        
        private string project_NameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Project_ID {
            get {
                return this.project_IDField;
            }
            set {
                this.project_IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Project_Name {
            get {
                return this.project_NameField;
            }
            set {
                this.project_NameField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class stDomainInformation {

        private string valueField;

        private string textField;

        private string change_password_linkField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string change_password_link {
            get {
                return this.change_password_linkField;
            }
            set {
                this.change_password_linkField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class Document_History {

        private string processDateField;

        private string processNameField;

        private string projectNameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string ProcessDate {
            get {
                return this.processDateField;
            }
            set {
                this.processDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string ProcessName {
            get {
                return this.processNameField;
            }
            set {
                this.processNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string ProjectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
    }
}
