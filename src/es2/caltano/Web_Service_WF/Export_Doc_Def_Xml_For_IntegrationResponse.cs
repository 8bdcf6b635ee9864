#pragma warning disable 1591

namespace es2.caltano.Web_Service_WF {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Export_Doc_Def_Xml_For_IntegrationResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Export_Doc_Def_Xml_For_IntegrationResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Export_Doc_Def_Xml_For_IntegrationResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pOutputFileName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string prefErrorMessage;
        
        /// <remarks/>
        public Export_Doc_Def_Xml_For_IntegrationResponse() {
        }
        
        /// <remarks/>
        public Export_Doc_Def_Xml_For_IntegrationResponse(byte[] Export_Doc_Def_Xml_For_IntegrationResult, string pOutputFileName, string prefErrorMessage) {
            this.Export_Doc_Def_Xml_For_IntegrationResult = Export_Doc_Def_Xml_For_IntegrationResult;
            this.pOutputFileName = pOutputFileName;
            this.prefErrorMessage = prefErrorMessage;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Save_Distribution_Plan", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Save_Distribution_PlanRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public clsDistributionPlanData pDistributionPlanData;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public enumDistributionPlanType pPlanType;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int pNewPlanMasterId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string err_msg;
        
        /// <remarks/>
        public Save_Distribution_PlanRequest() {
        }
        
        /// <remarks/>
        public Save_Distribution_PlanRequest(string username_enc, string password_enc, clsDistributionPlanData pDistributionPlanData, enumDistributionPlanType pPlanType, int pNewPlanMasterId, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pDistributionPlanData = pDistributionPlanData;
            this.pPlanType = pPlanType;
            this.pNewPlanMasterId = pNewPlanMasterId;
            this.err_msg = err_msg;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Save_Distribution_PlanResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Save_Distribution_PlanResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Save_Distribution_PlanResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pNewPlanMasterId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        /// <remarks/>
        public Save_Distribution_PlanResponse() {
        }
        
        /// <remarks/>
        public Save_Distribution_PlanResponse(bool Save_Distribution_PlanResult, int pNewPlanMasterId, string err_msg) {
            this.Save_Distribution_PlanResult = Save_Distribution_PlanResult;
            this.pNewPlanMasterId = pNewPlanMasterId;
            this.err_msg = err_msg;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Distribution_Plans", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Get_Distribution_PlansRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string username_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string password_enc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string err_msg;
        
        /// <remarks/>
        public Get_Distribution_PlansRequest() {
        }
        
        /// <remarks/>
        public Get_Distribution_PlansRequest(string username_enc, string password_enc, string err_msg) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.err_msg = err_msg;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Get_Distribution_PlansResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Get_Distribution_PlansResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public clsDistributionPlanData[] Get_Distribution_PlansResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string err_msg;
        
        /// <remarks/>
        public Get_Distribution_PlansResponse() {
        }
        
        /// <remarks/>
        public Get_Distribution_PlansResponse(clsDistributionPlanData[] Get_Distribution_PlansResult, string err_msg) {
            this.Get_Distribution_PlansResult = Get_Distribution_PlansResult;
            this.err_msg = err_msg;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Task_For_Imported_Document_With_Update_Task", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Create_Task_For_Imported_Document_With_Update_TaskRequest {
        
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
        public string pTaskUserIDList;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int pDocTreeId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int pProcessUserID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public enTaskTypeForWF pTaskType;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public string pTaskName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public string pTaskDescription;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public int pDuration;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=10)]
        public enDurationUnits pDurationUnit;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=11)]
        public enTaskPriority pPriority;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=12)]
        public bool pIsForClose;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=13)]
        public string prefError;
        
        /// <remarks/>
        public Create_Task_For_Imported_Document_With_Update_TaskRequest() {
        }
        
        /// <remarks/>
        public Create_Task_For_Imported_Document_With_Update_TaskRequest(string username_enc, string password_enc, string pWebServiceToken, string pTaskUserIDList, int pDocTreeId, int pProcessUserID, enTaskTypeForWF pTaskType, string pTaskName, string pTaskDescription, int pDuration, enDurationUnits pDurationUnit, enTaskPriority pPriority, bool pIsForClose, string prefError) {
            this.username_enc = username_enc;
            this.password_enc = password_enc;
            this.pWebServiceToken = pWebServiceToken;
            this.pTaskUserIDList = pTaskUserIDList;
            this.pDocTreeId = pDocTreeId;
            this.pProcessUserID = pProcessUserID;
            this.pTaskType = pTaskType;
            this.pTaskName = pTaskName;
            this.pTaskDescription = pTaskDescription;
            this.pDuration = pDuration;
            this.pDurationUnit = pDurationUnit;
            this.pPriority = pPriority;
            this.pIsForClose = pIsForClose;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Create_Task_For_Imported_Document_With_Update_TaskResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Create_Task_For_Imported_Document_With_Update_TaskResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int Create_Task_For_Imported_Document_With_Update_TaskResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string prefError;
        
        /// <remarks/>
        public Create_Task_For_Imported_Document_With_Update_TaskResponse() {
        }
        
        /// <remarks/>
        public Create_Task_For_Imported_Document_With_Update_TaskResponse(int Create_Task_For_Imported_Document_With_Update_TaskResult, string prefError) {
            this.Create_Task_For_Imported_Document_With_Update_TaskResult = Create_Task_For_Imported_Document_With_Update_TaskResult;
            this.prefError = prefError;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Add_Notes", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Add_NotesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string pWebServiceToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int pUserId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int pDocTreeID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string pNoteTitle;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string pNoteText;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string pRefErr;
        
        /// <remarks/>
        public Add_NotesRequest() {
        }
        
        /// <remarks/>
        public Add_NotesRequest(string pWebServiceToken, int pUserId, int pDocTreeID, string pNoteTitle, string pNoteText, string pRefErr) {
            this.pWebServiceToken = pWebServiceToken;
            this.pUserId = pUserId;
            this.pDocTreeID = pDocTreeID;
            this.pNoteTitle = pNoteTitle;
            this.pNoteText = pNoteText;
            this.pRefErr = pRefErr;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Add_NotesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class Add_NotesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Add_NotesResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string pRefErr;
        
        /// <remarks/>
        public Add_NotesResponse() {
        }
        
        /// <remarks/>
        public Add_NotesResponse(bool Add_NotesResult, string pRefErr) {
            this.Add_NotesResult = Add_NotesResult;
            this.pRefErr = pRefErr;
        }
    }
}
#pragma warning restore 1591
