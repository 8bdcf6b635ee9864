namespace es2.caltano.Web_Service_WF {
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "IntegrationSoap")]
    public interface IntegrationSoap {
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Definitions", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_DefinitionsResponse Get_Document_Definitions(Get_Document_DefinitionsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Definitions", ReplyAction = "*")]
        Task<Get_Document_DefinitionsResponse> Get_Document_DefinitionsAsync(Get_Document_DefinitionsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Link_By_DocId", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Link_By_DocIdResponse Get_Document_Link_By_DocId(Get_Document_Link_By_DocIdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Link_By_DocId", ReplyAction = "*")]
        Task<Get_Document_Link_By_DocIdResponse> Get_Document_Link_By_DocIdAsync(Get_Document_Link_By_DocIdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Ada_Parsel", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Meta_By_Ada_ParselResponse Get_Document_Meta_By_Ada_Parsel(Get_Document_Meta_By_Ada_ParselRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Ada_Parsel", ReplyAction = "*")]
        Task<Get_Document_Meta_By_Ada_ParselResponse> Get_Document_Meta_By_Ada_ParselAsync(Get_Document_Meta_By_Ada_ParselRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Future_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        Cancel_Future_ProxyResponse Cancel_Future_Proxy(Cancel_Future_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Future_Proxy", ReplyAction = "*")]
        Task<Cancel_Future_ProxyResponse> Cancel_Future_ProxyAsync(Cancel_Future_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        Cancel_ProxyResponse Cancel_Proxy(Cancel_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy", ReplyAction = "*")]
        Task<Cancel_ProxyResponse> Cancel_ProxyAsync(Cancel_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Proxy_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        bool Cancel_Proxy_By_Proxy_Id(int pProxyID, int pUserID);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Proxy_Id", ReplyAction = "*")]
        Task<bool> Cancel_Proxy_By_Proxy_IdAsync(int pProxyID, int pUserID);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Define_User_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Cancel_Proxy_By_Define_User_IdResponse Cancel_Proxy_By_Define_User_Id(Cancel_Proxy_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Define_User_Id", ReplyAction = "*")]
        Task<Cancel_Proxy_By_Define_User_IdResponse> Cancel_Proxy_By_Define_User_IdAsync(Cancel_Proxy_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Define_User_Id_With_Reason", ReplyAction = "*")]
        [XmlSerializerFormat]
        Cancel_Proxy_By_Define_User_Id_With_ReasonResponse Cancel_Proxy_By_Define_User_Id_With_Reason(Cancel_Proxy_By_Define_User_Id_With_ReasonRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Cancel_Proxy_By_Define_User_Id_With_Reason", ReplyAction = "*")]
        Task<Cancel_Proxy_By_Define_User_Id_With_ReasonResponse> Cancel_Proxy_By_Define_User_Id_With_ReasonAsync(Cancel_Proxy_By_Define_User_Id_With_ReasonRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Check_If_Integration_User_Exists", ReplyAction = "*")]
        [XmlSerializerFormat]
        Check_If_Integration_User_ExistsResponse Check_If_Integration_User_Exists(Check_If_Integration_User_ExistsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Check_If_Integration_User_Exists", ReplyAction = "*")]
        Task<Check_If_Integration_User_ExistsResponse> Check_If_Integration_User_ExistsAsync(Check_If_Integration_User_ExistsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Company_News", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Company_NewsResponse Create_Company_News(Create_Company_NewsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Company_News", ReplyAction = "*")]
        Task<Create_Company_NewsResponse> Create_Company_NewsAsync(Create_Company_NewsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Integration_User", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Integration_UserResponse Create_Integration_User(Create_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Integration_User", ReplyAction = "*")]
        Task<Create_Integration_UserResponse> Create_Integration_UserAsync(Create_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_ProxyResponse Create_Proxy(Create_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy", ReplyAction = "*")]
        Task<Create_ProxyResponse> Create_ProxyAsync(Create_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_And_Return_Proxy_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Proxy_And_Return_Proxy_IdResponse Create_Proxy_And_Return_Proxy_Id(Create_Proxy_And_Return_Proxy_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_And_Return_Proxy_Id", ReplyAction = "*")]
        Task<Create_Proxy_And_Return_Proxy_IdResponse> Create_Proxy_And_Return_Proxy_IdAsync(Create_Proxy_And_Return_Proxy_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_With_Previous_Documents_And_Reason_Option", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse Create_Proxy_With_Previous_Documents_And_Reason_Option(Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_With_Previous_Documents_And_Reason_Option", ReplyAction = "*")]
        Task<Create_Proxy_With_Previous_Documents_And_Reason_OptionResponse> Create_Proxy_With_Previous_Documents_And_Reason_OptionAsync(Create_Proxy_With_Previous_Documents_And_Reason_OptionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_With_Previous_Documents_Option", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Proxy_With_Previous_Documents_OptionResponse Create_Proxy_With_Previous_Documents_Option(Create_Proxy_With_Previous_Documents_OptionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_With_Previous_Documents_Option", ReplyAction = "*")]
        Task<Create_Proxy_With_Previous_Documents_OptionResponse> Create_Proxy_With_Previous_Documents_OptionAsync(Create_Proxy_With_Previous_Documents_OptionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_By_Define_User_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Proxy_By_Define_User_IdResponse Create_Proxy_By_Define_User_Id(Create_Proxy_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Proxy_By_Define_User_Id", ReplyAction = "*")]
        Task<Create_Proxy_By_Define_User_IdResponse> Create_Proxy_By_Define_User_IdAsync(Create_Proxy_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_TaskResponse Create_Task(Create_TaskRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task", ReplyAction = "*")]
        Task<Create_TaskResponse> Create_TaskAsync(Create_TaskRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task2", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Task2Response Create_Task2(Create_Task2Request request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task2", ReplyAction = "*")]
        Task<Create_Task2Response> Create_Task2Async(Create_Task2Request request);
        
        [OperationContract(Action = "http://tempuri.org/Delete_Company_News", ReplyAction = "*")]
        [XmlSerializerFormat]
        Delete_Company_NewsResponse Delete_Company_News(Delete_Company_NewsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Delete_Company_News", ReplyAction = "*")]
        Task<Delete_Company_NewsResponse> Delete_Company_NewsAsync(Delete_Company_NewsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Delete_Integration_User", ReplyAction = "*")]
        [XmlSerializerFormat]
        Delete_Integration_UserResponse Delete_Integration_User(Delete_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Delete_Integration_User", ReplyAction = "*")]
        Task<Delete_Integration_UserResponse> Delete_Integration_UserAsync(Delete_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_DocumentResponse Export_Document(Export_DocumentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document", ReplyAction = "*")]
        Task<Export_DocumentResponse> Export_DocumentAsync(Export_DocumentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_New", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_Document_NewResponse Export_Document_New(Export_Document_NewRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_New", ReplyAction = "*")]
        Task<Export_Document_NewResponse> Export_Document_NewAsync(Export_Document_NewRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_With_Zipped_Signed_Content", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_Document_With_Zipped_Signed_ContentResponse Export_Document_With_Zipped_Signed_Content(Export_Document_With_Zipped_Signed_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_With_Zipped_Signed_Content", ReplyAction = "*")]
        Task<Export_Document_With_Zipped_Signed_ContentResponse> Export_Document_With_Zipped_Signed_ContentAsync(Export_Document_With_Zipped_Signed_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_With_CadesIntegratedSign_Content", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_Document_With_CadesIntegratedSign_ContentResponse Export_Document_With_CadesIntegratedSign_Content(Export_Document_With_CadesIntegratedSign_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_With_CadesIntegratedSign_Content", ReplyAction = "*")]
        Task<Export_Document_With_CadesIntegratedSign_ContentResponse> Export_Document_With_CadesIntegratedSign_ContentAsync(Export_Document_With_CadesIntegratedSign_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_Definition", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_Document_DefinitionResponse Export_Document_Definition(Export_Document_DefinitionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Document_Definition", ReplyAction = "*")]
        Task<Export_Document_DefinitionResponse> Export_Document_DefinitionAsync(Export_Document_DefinitionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_EYP_Package", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_EYP_PackageResponse Export_EYP_Package(Export_EYP_PackageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_EYP_Package", ReplyAction = "*")]
        Task<Export_EYP_PackageResponse> Export_EYP_PackageAsync(Export_EYP_PackageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AddressBook_List", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_AddressBook_ListResponse Get_AddressBook_List(Get_AddressBook_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AddressBook_List", ReplyAction = "*")]
        Task<Get_AddressBook_ListResponse> Get_AddressBook_ListAsync(Get_AddressBook_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_All_Exportable_Document_IDs", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_All_Exportable_Document_IDsResponse Get_All_Exportable_Document_IDs(Get_All_Exportable_Document_IDsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_All_Exportable_Document_IDs", ReplyAction = "*")]
        Task<Get_All_Exportable_Document_IDsResponse> Get_All_Exportable_Document_IDsAsync(Get_All_Exportable_Document_IDsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_AutoLogin_Link(string username_enc, string password_enc, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link", ReplyAction = "*")]
        Task<string> Get_AutoLogin_LinkAsync(string username_enc, string password_enc, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_For_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_AutoLogin_Link_For_Proxy(string username_enc, string password_enc, string webAppUrl, int UserID);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_For_Proxy", ReplyAction = "*")]
        Task<string> Get_AutoLogin_Link_For_ProxyAsync(string username_enc, string password_enc, string webAppUrl, int UserID);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_For_Proxy_With_Multiple_Domain", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_AutoLogin_Link_For_Proxy_With_Multiple_Domain(string username_enc, string password_enc, string webAppUrl, int UserID, int DomainID);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_For_Proxy_With_Multiple_Domain", ReplyAction = "*")]
        Task<string> Get_AutoLogin_Link_For_Proxy_With_Multiple_DomainAsync(string username_enc, string password_enc, string webAppUrl, int UserID, int DomainID);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_From_External", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_AutoLogin_Link_From_ExternalResponse Get_AutoLogin_Link_From_External(Get_AutoLogin_Link_From_ExternalRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_From_External", ReplyAction = "*")]
        Task<Get_AutoLogin_Link_From_ExternalResponse> Get_AutoLogin_Link_From_ExternalAsync(Get_AutoLogin_Link_From_ExternalRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_From_External_By_User_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_AutoLogin_Link_From_External_By_User_IDResponse Get_AutoLogin_Link_From_External_By_User_ID(Get_AutoLogin_Link_From_External_By_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_AutoLogin_Link_From_External_By_User_ID", ReplyAction = "*")]
        Task<Get_AutoLogin_Link_From_External_By_User_IDResponse> Get_AutoLogin_Link_From_External_By_User_IDAsync(Get_AutoLogin_Link_From_External_By_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Current_Document_Status", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Current_Document_StatusResponse Get_Current_Document_Status(Get_Current_Document_StatusRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Current_Document_Status", ReplyAction = "*")]
        Task<Get_Current_Document_StatusResponse> Get_Current_Document_StatusAsync(Get_Current_Document_StatusRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_DocumentViewDetail_Link", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_DocumentViewDetail_Link(string username_enc, string password_enc, int doctree_id, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_DocumentViewDetail_Link", ReplyAction = "*")]
        Task<string> Get_DocumentViewDetail_LinkAsync(string username_enc, string password_enc, int doctree_id, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_EParaphESignInfo_By_DocTreeID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_EParaphESignInfo_By_DocTreeIDResponse Get_Document_EParaphESignInfo_By_DocTreeID(Get_Document_EParaphESignInfo_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_EParaphESignInfo_By_DocTreeID", ReplyAction = "*")]
        Task<Get_Document_EParaphESignInfo_By_DocTreeIDResponse> Get_Document_EParaphESignInfo_By_DocTreeIDAsync(Get_Document_EParaphESignInfo_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value(Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_Value", ReplyAction = "*")]
        Task<Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueResponse> Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueAsync(Get_Document_EParaphESignInfo_By_DocTreeID_And_Pn_ValueRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_History_By_BarcodeNo", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_History_By_BarcodeNoResponse Get_Document_History_By_BarcodeNo(Get_Document_History_By_BarcodeNoRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_History_By_BarcodeNo", ReplyAction = "*")]
        Task<Get_Document_History_By_BarcodeNoResponse> Get_Document_History_By_BarcodeNoAsync(Get_Document_History_By_BarcodeNoRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_History_By_DocTreeID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_History_By_DocTreeIDResponse Get_Document_History_By_DocTreeID(Get_Document_History_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_History_By_DocTreeID", ReplyAction = "*")]
        Task<Get_Document_History_By_DocTreeIDResponse> Get_Document_History_By_DocTreeIDAsync(Get_Document_History_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Meta_By_Custom_ValuesResponse Get_Document_Meta_By_Custom_Values(Get_Document_Meta_By_Custom_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values", ReplyAction = "*")]
        Task<Get_Document_Meta_By_Custom_ValuesResponse> Get_Document_Meta_By_Custom_ValuesAsync(Get_Document_Meta_By_Custom_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values_By_User_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Meta_By_Custom_Values_By_User_IDResponse Get_Document_Meta_By_Custom_Values_By_User_ID(Get_Document_Meta_By_Custom_Values_By_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values_By_User_ID", ReplyAction = "*")]
        Task<Get_Document_Meta_By_Custom_Values_By_User_IDResponse> Get_Document_Meta_By_Custom_Values_By_User_IDAsync(Get_Document_Meta_By_Custom_Values_By_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values_With_Attachment", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Meta_By_Custom_Values_With_AttachmentResponse Get_Document_Meta_By_Custom_Values_With_Attachment(Get_Document_Meta_By_Custom_Values_With_AttachmentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_By_Custom_Values_With_Attachment", ReplyAction = "*")]
        Task<Get_Document_Meta_By_Custom_Values_With_AttachmentResponse> Get_Document_Meta_By_Custom_Values_With_AttachmentAsync(Get_Document_Meta_By_Custom_Values_With_AttachmentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Preview_Link_By_DocTree_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Preview_Link_By_DocTree_IdResponse Get_Document_Preview_Link_By_DocTree_Id(Get_Document_Preview_Link_By_DocTree_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Preview_Link_By_DocTree_Id", ReplyAction = "*")]
        Task<Get_Document_Preview_Link_By_DocTree_IdResponse> Get_Document_Preview_Link_By_DocTree_IdAsync(Get_Document_Preview_Link_By_DocTree_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Status_By_Doc_Tree_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Document_Status_By_Doc_Tree_IDResponse Get_Document_Status_By_Doc_Tree_ID(Get_Document_Status_By_Doc_Tree_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Status_By_Doc_Tree_ID", ReplyAction = "*")]
        Task<Get_Document_Status_By_Doc_Tree_IDResponse> Get_Document_Status_By_Doc_Tree_IDAsync(Get_Document_Status_By_Doc_Tree_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Domain_Information", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Domain_InformationResponse Get_Domain_Information(Get_Domain_InformationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Domain_Information", ReplyAction = "*")]
        Task<Get_Domain_InformationResponse> Get_Domain_InformationAsync(Get_Domain_InformationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_enVision_User_Picture", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_enVision_User_PictureResponse Get_enVision_User_Picture(Get_enVision_User_PictureRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_enVision_User_Picture", ReplyAction = "*")]
        Task<Get_enVision_User_PictureResponse> Get_enVision_User_PictureAsync(Get_enVision_User_PictureRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_enVision_Version", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_enVision_Version();
        
        [OperationContract(Action = "http://tempuri.org/Get_enVision_Version", ReplyAction = "*")]
        Task<string> Get_enVision_VersionAsync();
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Project_List", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Flat_Project_ListResponse Get_Flat_Project_List(Get_Flat_Project_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Project_List", ReplyAction = "*")]
        Task<Get_Flat_Project_ListResponse> Get_Flat_Project_ListAsync(Get_Flat_Project_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Classification_List", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Flat_Classification_ListResponse Get_Flat_Classification_List(Get_Flat_Classification_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Classification_List", ReplyAction = "*")]
        Task<Get_Flat_Classification_ListResponse> Get_Flat_Classification_ListAsync(Get_Flat_Classification_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Organization_List", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Flat_Organization_ListResponse Get_Flat_Organization_List(Get_Flat_Organization_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Flat_Organization_List", ReplyAction = "*")]
        Task<Get_Flat_Organization_ListResponse> Get_Flat_Organization_ListAsync(Get_Flat_Organization_ListRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Form_Data_XML_Within_Execution", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Form_Data_XML_Within_ExecutionResponse Get_Form_Data_XML_Within_Execution(Get_Form_Data_XML_Within_ExecutionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Form_Data_XML_Within_Execution", ReplyAction = "*")]
        Task<Get_Form_Data_XML_Within_ExecutionResponse> Get_Form_Data_XML_Within_ExecutionAsync(Get_Form_Data_XML_Within_ExecutionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Form_External_Data_Entry_URL_With_User_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Form_External_Data_Entry_URL_With_User_IDResponse Get_Form_External_Data_Entry_URL_With_User_ID(Get_Form_External_Data_Entry_URL_With_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Form_External_Data_Entry_URL_With_User_ID", ReplyAction = "*")]
        Task<Get_Form_External_Data_Entry_URL_With_User_IDResponse> Get_Form_External_Data_Entry_URL_With_User_IDAsync(Get_Form_External_Data_Entry_URL_With_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Future_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Future_ProxyResponse Get_Future_Proxy(Get_Future_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Future_Proxy", ReplyAction = "*")]
        Task<Get_Future_ProxyResponse> Get_Future_ProxyAsync(Get_Future_ProxyRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Languages", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_LanguagesResponse Get_Languages(Get_LanguagesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Languages", ReplyAction = "*")]
        Task<Get_LanguagesResponse> Get_LanguagesAsync(Get_LanguagesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Linked_Accounts_Of_User", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Linked_Accounts_Of_UserResponse Get_Linked_Accounts_Of_User(Get_Linked_Accounts_Of_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Linked_Accounts_Of_User", ReplyAction = "*")]
        Task<Get_Linked_Accounts_Of_UserResponse> Get_Linked_Accounts_Of_UserAsync(Get_Linked_Accounts_Of_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Linked_Accounts_Of_User_With_Language", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Linked_Accounts_Of_User_With_LanguageResponse Get_Linked_Accounts_Of_User_With_Language(Get_Linked_Accounts_Of_User_With_LanguageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Linked_Accounts_Of_User_With_Language", ReplyAction = "*")]
        Task<Get_Linked_Accounts_Of_User_With_LanguageResponse> Get_Linked_Accounts_Of_User_With_LanguageAsync(Get_Linked_Accounts_Of_User_With_LanguageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Lookup_Table", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Lookup_TableResponse Get_Lookup_Table(Get_Lookup_TableRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Lookup_Table", ReplyAction = "*")]
        Task<Get_Lookup_TableResponse> Get_Lookup_TableAsync(Get_Lookup_TableRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Numerator_Value", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Numerator_ValueResponse Get_Numerator_Value(Get_Numerator_ValueRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Numerator_Value", ReplyAction = "*")]
        Task<Get_Numerator_ValueResponse> Get_Numerator_ValueAsync(Get_Numerator_ValueRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Numerator_Value_Stamped", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Numerator_Value_StampedResponse Get_Numerator_Value_Stamped(Get_Numerator_Value_StampedRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Numerator_Value_Stamped", ReplyAction = "*")]
        Task<Get_Numerator_Value_StampedResponse> Get_Numerator_Value_StampedAsync(Get_Numerator_Value_StampedRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Proxy_Definitions", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Proxy_DefinitionsResponse Get_Proxy_Definitions(Get_Proxy_DefinitionsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Proxy_Definitions", ReplyAction = "*")]
        Task<Get_Proxy_DefinitionsResponse> Get_Proxy_DefinitionsAsync(Get_Proxy_DefinitionsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Scanner_Link", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_Scanner_Link(string username_enc, string password_enc, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Scanner_Link", ReplyAction = "*")]
        Task<string> Get_Scanner_LinkAsync(string username_enc, string password_enc, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Scanner_Link_By_UserID", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_Scanner_Link_By_UserID(int userID, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Scanner_Link_By_UserID", ReplyAction = "*")]
        Task<string> Get_Scanner_Link_By_UserIDAsync(int userID, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_Entry_Link_By_DocDefId", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_Document_Meta_Entry_Link_By_DocDefId(string username_enc, string password_enc, int userID, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Document_Meta_Entry_Link_By_DocDefId", ReplyAction = "*")]
        Task<string> Get_Document_Meta_Entry_Link_By_DocDefIdAsync(string username_enc, string password_enc, int userID, int docdefid, string webAppUrl, string pXml);
        
        [OperationContract(Action = "http://tempuri.org/Get_Search_Link", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_Search_Link(string username_enc, string password_enc, string search_by, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_Search_Link", ReplyAction = "*")]
        Task<string> Get_Search_LinkAsync(string username_enc, string password_enc, string search_by, string webAppUrl);
        
        [OperationContract(Action = "http://tempuri.org/Get_Search_Link_For_Proxy", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Get_Search_Link_For_Proxy(string username_enc, string password_enc, string search_by, string webAppUrl, int UserID);
        
        [OperationContract(Action = "http://tempuri.org/Get_Search_Link_For_Proxy", ReplyAction = "*")]
        Task<string> Get_Search_Link_For_ProxyAsync(string username_enc, string password_enc, string search_by, string webAppUrl, int UserID);
        
        [OperationContract(Action = "http://tempuri.org/Get_UserID_Of_Current_Task_Users", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_UserID_Of_Current_Task_UsersResponse Get_UserID_Of_Current_Task_Users(Get_UserID_Of_Current_Task_UsersRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_UserID_Of_Current_Task_Users", ReplyAction = "*")]
        Task<Get_UserID_Of_Current_Task_UsersResponse> Get_UserID_Of_Current_Task_UsersAsync(Get_UserID_Of_Current_Task_UsersRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_User_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        int Get_User_ID(string pFirstName, string pLastName, string pUsername, string pEmail, string pTCIDNo, string pOrganizationID);
        
        [OperationContract(Action = "http://tempuri.org/Get_User_ID", ReplyAction = "*")]
        Task<int> Get_User_IDAsync(string pFirstName, string pLastName, string pUsername, string pEmail, string pTCIDNo, string pOrganizationID);
        
        [OperationContract(Action = "http://tempuri.org/Get_User_ID_By_UserName_Password", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_User_ID_By_UserName_PasswordResponse Get_User_ID_By_UserName_Password(Get_User_ID_By_UserName_PasswordRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_User_ID_By_UserName_Password", ReplyAction = "*")]
        Task<Get_User_ID_By_UserName_PasswordResponse> Get_User_ID_By_UserName_PasswordAsync(Get_User_ID_By_UserName_PasswordRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Workflow_Start_URL_With_User_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Workflow_Start_URL_With_User_IDResponse Get_Workflow_Start_URL_With_User_ID(Get_Workflow_Start_URL_With_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Workflow_Start_URL_With_User_ID", ReplyAction = "*")]
        Task<Get_Workflow_Start_URL_With_User_IDResponse> Get_Workflow_Start_URL_With_User_IDAsync(Get_Workflow_Start_URL_With_User_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_DocumentResponse Import_Document(Import_DocumentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document", ReplyAction = "*")]
        Task<Import_DocumentResponse> Import_DocumentAsync(Import_DocumentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Definition", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_DefinitionResponse Import_Document_Definition(Import_Document_DefinitionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Definition", ReplyAction = "*")]
        Task<Import_Document_DefinitionResponse> Import_Document_DefinitionAsync(Import_Document_DefinitionRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Plain_Credentials", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_Plain_CredentialsResponse Import_Document_Plain_Credentials(Import_Document_Plain_CredentialsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Plain_Credentials", ReplyAction = "*")]
        Task<Import_Document_Plain_CredentialsResponse> Import_Document_Plain_CredentialsAsync(Import_Document_Plain_CredentialsRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Plain_Credentials_and_Return_Numerator_Values", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse Import_Document_Plain_Credentials_and_Return_Numerator_Values(Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_Plain_Credentials_and_Return_Numerator_Values", ReplyAction = "*")]
        Task<Import_Document_Plain_Credentials_and_Return_Numerator_ValuesResponse> Import_Document_Plain_Credentials_and_Return_Numerator_ValuesAsync(Import_Document_Plain_Credentials_and_Return_Numerator_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_With_Doc_Tree_IdResponse Import_Document_With_Doc_Tree_Id(Import_Document_With_Doc_Tree_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id", ReplyAction = "*")]
        Task<Import_Document_With_Doc_Tree_IdResponse> Import_Document_With_Doc_Tree_IdAsync(Import_Document_With_Doc_Tree_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id_By_Define_User_Id", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse Import_Document_With_Doc_Tree_Id_By_Define_User_Id(Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id_By_Define_User_Id", ReplyAction = "*")]
        Task<Import_Document_With_Doc_Tree_Id_By_Define_User_IdResponse> Import_Document_With_Doc_Tree_Id_By_Define_User_IdAsync(Import_Document_With_Doc_Tree_Id_By_Define_User_IdRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content(Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_Content", ReplyAction = "*")]
        Task<Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentResponse> Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentAsync(Import_Document_With_Doc_Tree_Id_By_Define_User_Id_With_Index_ContentRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Numerator_Values", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Document_With_Numerator_ValuesResponse Import_Document_With_Numerator_Values(Import_Document_With_Numerator_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Document_With_Numerator_Values", ReplyAction = "*")]
        Task<Import_Document_With_Numerator_ValuesResponse> Import_Document_With_Numerator_ValuesAsync(Import_Document_With_Numerator_ValuesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_EYP_Package", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_EYP_PackageResponse Import_EYP_Package(Import_EYP_PackageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_EYP_Package", ReplyAction = "*")]
        Task<Import_EYP_PackageResponse> Import_EYP_PackageAsync(Import_EYP_PackageRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Folder", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_FolderResponse Import_Folder(Import_FolderRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Folder", ReplyAction = "*")]
        Task<Import_FolderResponse> Import_FolderAsync(Import_FolderRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Manuel_Document_History_By_DocTreeID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Import_Manuel_Document_History_By_DocTreeIDResponse Import_Manuel_Document_History_By_DocTreeID(Import_Manuel_Document_History_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Import_Manuel_Document_History_By_DocTreeID", ReplyAction = "*")]
        Task<Import_Manuel_Document_History_By_DocTreeIDResponse> Import_Manuel_Document_History_By_DocTreeIDAsync(Import_Manuel_Document_History_By_DocTreeIDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Insert_Form_Data", ReplyAction = "*")]
        [XmlSerializerFormat]
        Insert_Form_DataResponse Insert_Form_Data(Insert_Form_DataRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Insert_Form_Data", ReplyAction = "*")]
        Task<Insert_Form_DataResponse> Insert_Form_DataAsync(Insert_Form_DataRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Meta_XML_Creator_Without_Mapping", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Meta_XML_Creator_Without_Mapping(string username_enc, string password_enc, int docdefid, enumIntegrationXMLRequestTypes pRequestType, int pExternalID);
        
        [OperationContract(Action = "http://tempuri.org/Meta_XML_Creator_Without_Mapping", ReplyAction = "*")]
        Task<string> Meta_XML_Creator_Without_MappingAsync(string username_enc, string password_enc, int docdefid, enumIntegrationXMLRequestTypes pRequestType, int pExternalID);
        
        [OperationContract(Action = "http://tempuri.org/Meta_XML_Creator_With_Simplified_Mapping", ReplyAction = "*")]
        [XmlSerializerFormat]
        string Meta_XML_Creator_With_Simplified_Mapping(string username_enc, string password_enc, int docdefid, string[] pValueList, enumIntegrationXMLRequestTypes pRequestType, int pExternalID);
        
        [OperationContract(Action = "http://tempuri.org/Meta_XML_Creator_With_Simplified_Mapping", ReplyAction = "*")]
        Task<string> Meta_XML_Creator_With_Simplified_MappingAsync(string username_enc, string password_enc, int docdefid, string[] pValueList, enumIntegrationXMLRequestTypes pRequestType, int pExternalID);
        
        [OperationContract(Action = "http://tempuri.org/Register_Document_Feedback", ReplyAction = "*")]
        [XmlSerializerFormat]
        Register_Document_FeedbackResponse Register_Document_Feedback(Register_Document_FeedbackRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Register_Document_Feedback", ReplyAction = "*")]
        Task<Register_Document_FeedbackResponse> Register_Document_FeedbackAsync(Register_Document_FeedbackRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Set_External_OCR_Content_By_Queue_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Set_External_OCR_Content_By_Queue_IDResponse Set_External_OCR_Content_By_Queue_ID(Set_External_OCR_Content_By_Queue_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Set_External_OCR_Content_By_Queue_ID", ReplyAction = "*")]
        Task<Set_External_OCR_Content_By_Queue_IDResponse> Set_External_OCR_Content_By_Queue_IDAsync(Set_External_OCR_Content_By_Queue_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Unregister_Document_Feedback", ReplyAction = "*")]
        [XmlSerializerFormat]
        Unregister_Document_FeedbackResponse Unregister_Document_Feedback(Unregister_Document_FeedbackRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Unregister_Document_Feedback", ReplyAction = "*")]
        Task<Unregister_Document_FeedbackResponse> Unregister_Document_FeedbackAsync(Unregister_Document_FeedbackRequest request);
        
        [OperationContract(Action = "http://tempuri.org/UpdateFormDatas_With_Search", ReplyAction = "*")]
        [XmlSerializerFormat]
        UpdateFormDatas_With_SearchResponse UpdateFormDatas_With_Search(UpdateFormDatas_With_SearchRequest request);
        
        [OperationContract(Action = "http://tempuri.org/UpdateFormDatas_With_Search", ReplyAction = "*")]
        Task<UpdateFormDatas_With_SearchResponse> UpdateFormDatas_With_SearchAsync(UpdateFormDatas_With_SearchRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Update_Document_Feedback_Registration", ReplyAction = "*")]
        [XmlSerializerFormat]
        Update_Document_Feedback_RegistrationResponse Update_Document_Feedback_Registration(Update_Document_Feedback_RegistrationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Update_Document_Feedback_Registration", ReplyAction = "*")]
        Task<Update_Document_Feedback_RegistrationResponse> Update_Document_Feedback_RegistrationAsync(Update_Document_Feedback_RegistrationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Update_Integration_User", ReplyAction = "*")]
        [XmlSerializerFormat]
        Update_Integration_UserResponse Update_Integration_User(Update_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Update_Integration_User", ReplyAction = "*")]
        Task<Update_Integration_UserResponse> Update_Integration_UserAsync(Update_Integration_UserRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Validate_User_Credentials_Plain_Credentials", ReplyAction = "*")]
        [XmlSerializerFormat]
        bool Validate_User_Credentials_Plain_Credentials(string username, string password);
        
        [OperationContract(Action = "http://tempuri.org/Validate_User_Credentials_Plain_Credentials", ReplyAction = "*")]
        Task<bool> Validate_User_Credentials_Plain_CredentialsAsync(string username, string password);
        
        [OperationContract(Action = "http://tempuri.org/Validate_WS_Connection", ReplyAction = "*")]
        [XmlSerializerFormat]
        bool Validate_WS_Connection();
        
        [OperationContract(Action = "http://tempuri.org/Validate_WS_Connection", ReplyAction = "*")]
        Task<bool> Validate_WS_ConnectionAsync();
        
        [OperationContract(Action = "http://tempuri.org/Get_DataSet_Data_With_ID", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_DataSet_Data_With_IDResponse Get_DataSet_Data_With_ID(Get_DataSet_Data_With_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_DataSet_Data_With_ID", ReplyAction = "*")]
        Task<Get_DataSet_Data_With_IDResponse> Get_DataSet_Data_With_IDAsync(Get_DataSet_Data_With_IDRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Doc_Def_Xml_For_Integration", ReplyAction = "*")]
        [XmlSerializerFormat]
        Export_Doc_Def_Xml_For_IntegrationResponse Export_Doc_Def_Xml_For_Integration(Export_Doc_Def_Xml_For_IntegrationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Export_Doc_Def_Xml_For_Integration", ReplyAction = "*")]
        Task<Export_Doc_Def_Xml_For_IntegrationResponse> Export_Doc_Def_Xml_For_IntegrationAsync(Export_Doc_Def_Xml_For_IntegrationRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Save_Distribution_Plan", ReplyAction = "*")]
        [XmlSerializerFormat]
        Save_Distribution_PlanResponse Save_Distribution_Plan(Save_Distribution_PlanRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Save_Distribution_Plan", ReplyAction = "*")]
        Task<Save_Distribution_PlanResponse> Save_Distribution_PlanAsync(Save_Distribution_PlanRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Distribution_Plans", ReplyAction = "*")]
        [XmlSerializerFormat]
        Get_Distribution_PlansResponse Get_Distribution_Plans(Get_Distribution_PlansRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Get_Distribution_Plans", ReplyAction = "*")]
        Task<Get_Distribution_PlansResponse> Get_Distribution_PlansAsync(Get_Distribution_PlansRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task_For_Imported_Document_With_Update_Task", ReplyAction = "*")]
        [XmlSerializerFormat]
        Create_Task_For_Imported_Document_With_Update_TaskResponse Create_Task_For_Imported_Document_With_Update_Task(Create_Task_For_Imported_Document_With_Update_TaskRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Create_Task_For_Imported_Document_With_Update_Task", ReplyAction = "*")]
        Task<Create_Task_For_Imported_Document_With_Update_TaskResponse> Create_Task_For_Imported_Document_With_Update_TaskAsync(Create_Task_For_Imported_Document_With_Update_TaskRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Add_Notes", ReplyAction = "*")]
        [XmlSerializerFormat]
        Add_NotesResponse Add_Notes(Add_NotesRequest request);
        
        [OperationContract(Action = "http://tempuri.org/Add_Notes", ReplyAction = "*")]
        Task<Add_NotesResponse> Add_NotesAsync(Add_NotesRequest request);
    }
}
