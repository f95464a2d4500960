namespace Torrador.Healthcare.Spark.Web.App_LocalResources
{
    using System.Diagnostics;
    using System.Reflection;
    
    
    /// <summary>
    ///   Class to expose Resource objects.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources()
        {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Torrador.Healthcare.Spark.Web.App_LocalResources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string _1stDateFormat
        {
            get
            {
                return ResourceManager.GetString("_1stDateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string _2ndDateFormat
        {
            get
            {
                return ResourceManager.GetString("_2ndDateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string _3rdDateFormat
        {
            get
            {
                return ResourceManager.GetString("_3rdDateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string _4thDateFormat
        {
            get
            {
                return ResourceManager.GetString("_4thDateFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string About_Heading
        {
            get
            {
                return ResourceManager.GetString("About_Heading", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string About_Heading_new
        {
            get
            {
                return ResourceManager.GetString("About_Heading_new", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string About_Product
        {
            get
            {
                return ResourceManager.GetString("About_Product", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AccessSuspendedMessage
        {
            get
            {
                return ResourceManager.GetString("AccessSuspendedMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AccessSuspendedMessage2
        {
            get
            {
                return ResourceManager.GetString("AccessSuspendedMessage2", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AccessSuspendedTitle
        {
            get
            {
                return ResourceManager.GetString("AccessSuspendedTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AccessText
        {
            get
            {
                return ResourceManager.GetString("AccessText", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Acid_Text
        {
            get
            {
                return ResourceManager.GetString("Acid_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ActiveSamplePlansText
        {
            get
            {
                return ResourceManager.GetString("ActiveSamplePlansText", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string activity_log_hdg
        {
            get
            {
                return ResourceManager.GetString("activity_log_hdg", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_capaCommentText
        {
            get
            {
                return ResourceManager.GetString("Add_capaCommentText", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_CommentText
        {
            get
            {
                return ResourceManager.GetString("Add_CommentText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_custom_Text
        {
            get
            {
                return ResourceManager.GetString("Add_custom_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_Level
        {
            get
            {
                return ResourceManager.GetString("Add_Level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_Location
        {
            get
            {
                return ResourceManager.GetString("Add_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_luminometer_Title
        {
            get
            {
                return ResourceManager.GetString("Add_luminometer_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_Photo
        {
            get
            {
                return ResourceManager.GetString("Add_Photo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_Test_Points
        {
            get
            {
                return ResourceManager.GetString("Add_Test_Points", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_TestPoint_MultipleLocations_All
        {
            get
            {
                return ResourceManager.GetString("Add_TestPoint_MultipleLocations_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Add_TestPoint_MultipleLocations_Individual
        {
            get
            {
                return ResourceManager.GetString("Add_TestPoint_MultipleLocations_Individual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddButton
        {
            get
            {
                return ResourceManager.GetString("AddButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCleaningVariable
        {
            get
            {
                return ResourceManager.GetString("AddCleaningVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCleaningVariableDescription
        {
            get
            {
                return ResourceManager.GetString("AddCleaningVariableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCleaningVariablesText
        {
            get
            {
                return ResourceManager.GetString("AddCleaningVariablesText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddComments_Text
        {
            get
            {
                return ResourceManager.GetString("AddComments_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCustom_TestHeader
        {
            get
            {
                return ResourceManager.GetString("AddCustom_TestHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCustomTestType_Button
        {
            get
            {
                return ResourceManager.GetString("AddCustomTestType_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddCustomTestType_Title
        {
            get
            {
                return ResourceManager.GetString("AddCustomTestType_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddEdit_Sampleplan
        {
            get
            {
                return ResourceManager.GetString("AddEdit_Sampleplan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddEdit_TestPoint
        {
            get
            {
                return ResourceManager.GetString("AddEdit_TestPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddEdit_User
        {
            get
            {
                return ResourceManager.GetString("AddEdit_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddFacilitiesDescription
        {
            get
            {
                return ResourceManager.GetString("AddFacilitiesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddFacilitiesText
        {
            get
            {
                return ResourceManager.GetString("AddFacilitiesText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AdditionalReportConfiguration_Text
        {
            get
            {
                return ResourceManager.GetString("AdditionalReportConfiguration_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddResult_Header
        {
            get
            {
                return ResourceManager.GetString("AddResult_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddResultPlan_Name
        {
            get
            {
                return ResourceManager.GetString("AddResultPlan_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddResultResultDate_Time
        {
            get
            {
                return ResourceManager.GetString("AddResultResultDate_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddSoftwareAdminButtonText
        {
            get
            {
                return ResourceManager.GetString("AddSoftwareAdminButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddTest_ParametersHeader
        {
            get
            {
                return ResourceManager.GetString("AddTest_ParametersHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddTestPoint_Text
        {
            get
            {
                return ResourceManager.GetString("AddTestPoint_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddTestPoint_Title
        {
            get
            {
                return ResourceManager.GetString("AddTestPoint_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddText
        {
            get
            {
                return ResourceManager.GetString("AddText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddTPFromSP_Hint
        {
            get
            {
                return ResourceManager.GetString("AddTPFromSP_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddTPFromSP_Hint2
        {
            get
            {
                return ResourceManager.GetString("AddTPFromSP_Hint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddUser_HeadingText
        {
            get
            {
                return ResourceManager.GetString("AddUser_HeadingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddUser_Title
        {
            get
            {
                return ResourceManager.GetString("AddUser_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AddUserButton
        {
            get
            {
                return ResourceManager.GetString("AddUserButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AdministratorRole_Text
        {
            get
            {
                return ResourceManager.GetString("AdministratorRole_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Alerttosavereport
        {
            get
            {
                return ResourceManager.GetString("Alerttosavereport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Alerttosavereportmessage
        {
            get
            {
                return ResourceManager.GetString("Alerttosavereportmessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string all_results
        {
            get
            {
                return ResourceManager.GetString("all_results", resourceCulture);
            }
        }

        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AllowLogin
        {
            get
            {
                return ResourceManager.GetString("AllowLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Allpage_selection
        {
            get
            {
                return ResourceManager.GetString("Allpage_selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Alltest
        {
            get
            {
                return ResourceManager.GetString("Alltest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Apply_Filters
        {
            get
            {
                return ResourceManager.GetString("Apply_Filters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ApplyPass_FailCriteria
        {
            get
            {
                return ResourceManager.GetString("ApplyPass_FailCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ApplyPASSFAILCriteria_heading
        {
            get
            {
                return ResourceManager.GetString("ApplyPASSFAILCriteria_heading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Applyto_Text
        {
            get
            {
                return ResourceManager.GetString("Applyto_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ApplytoAllTestpoints_Text
        {
            get
            {
                return ResourceManager.GetString("ApplytoAllTestpoints_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ApplytoTestpointswithDefaultCriteria_Text
        {
            get
            {
                return ResourceManager.GetString("ApplytoTestpointswithDefaultCriteria_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string April
        {
            get
            {
                return ResourceManager.GetString("April", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AQF100_Text
        {
            get
            {
                return ResourceManager.GetString("AQF100_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AQT200WaterTotal_Text
        {
            get
            {
                return ResourceManager.GetString("AQT200WaterTotal_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_ArchivalHistory
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_ArchivalHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column1_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column1_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column2_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column2_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column3_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column3_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column4_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column4_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column5_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column5_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ArchivalData_Column6_Title
        {
            get
            {
                return ResourceManager.GetString("ArchivalData_Column6_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Archive_database
        {
            get
            {
                return ResourceManager.GetString("Archive_database", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Are_you_sure_test_points
        {
            get
            {
                return ResourceManager.GetString("Are_you_sure_test_points", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Are_you_sure_test_points_edit
        {
            get
            {
                return ResourceManager.GetString("Are_you_sure_test_points_edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AreaMst_GridNotes
        {
            get
            {
                return ResourceManager.GetString("AreaMst_GridNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AreaMst_GridStatus
        {
            get
            {
                return ResourceManager.GetString("AreaMst_GridStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Assign_Comment_Text
        {
            get
            {
                return ResourceManager.GetString("Assign_Comment_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Assign_CV_text
        {
            get
            {
                return ResourceManager.GetString("Assign_CV_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Assign_Text
        {
            get
            {
                return ResourceManager.GetString("Assign_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignedPlantsText
        {
            get
            {
                return ResourceManager.GetString("AssignedPlantsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignedSamplePlanText
        {
            get
            {
                return ResourceManager.GetString("AssignedSamplePlanText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignLuminometer_Text
        {
            get
            {
                return ResourceManager.GetString("AssignLuminometer_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignPlantsText
        {
            get
            {
                return ResourceManager.GetString("AssignPlantsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignsampleplansText
        {
            get
            {
                return ResourceManager.GetString("AssignsampleplansText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignText
        {
            get
            {
                return ResourceManager.GetString("AssignText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignUsers_Text
        {
            get
            {
                return ResourceManager.GetString("AssignUsers_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AssignUserText_Step2
        {
            get
            {
                return ResourceManager.GetString("AssignUserText_Step2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string at_Text
        {
            get
            {
                return ResourceManager.GetString("at_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ATP_info_message
        {
            get
            {
                return ResourceManager.GetString("ATP_info_message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ATP_info_title
        {
            get
            {
                return ResourceManager.GetString("ATP_info_title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AttachtoEmail_Text
        {
            get
            {
                return ResourceManager.GetString("AttachtoEmail_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AtText
        {
            get
            {
                return ResourceManager.GetString("AtText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Audit_ColHeaderUsername
        {
            get
            {
                return ResourceManager.GetString("Audit_ColHeaderUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_DateTime
        {
            get
            {
                return ResourceManager.GetString("AuditLog_DateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Details
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Entity
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Entity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Field
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Field", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_FullName
        {
            get
            {
                return ResourceManager.GetString("AuditLog_FullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Module
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Module", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_NewValue
        {
            get
            {
                return ResourceManager.GetString("AuditLog_NewValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_NoDetails
        {
            get
            {
                return ResourceManager.GetString("AuditLog_NoDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_OldValue
        {
            get
            {
                return ResourceManager.GetString("AuditLog_OldValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Operation
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Operation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AuditLog_Text
        {
            get
            {
                return ResourceManager.GetString("AuditLog_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string August
        {
            get
            {
                return ResourceManager.GetString("August", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutomaticReportScheduling_Content
        {
            get
            {
                return ResourceManager.GetString("AutomaticReportScheduling_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutomaticReportScheduling_Heading
        {
            get
            {
                return ResourceManager.GetString("AutomaticReportScheduling_Heading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoRenderLocationsMsg
        {
            get
            {
                return ResourceManager.GetString("AutoRenderLocationsMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoSync_Title
        {
            get
            {
                return ResourceManager.GetString("AutoSync_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoSyncStep1
        {
            get
            {
                return ResourceManager.GetString("AutoSyncStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoSyncStep2
        {
            get
            {
                return ResourceManager.GetString("AutoSyncStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoSyncStep3
        {
            get
            {
                return ResourceManager.GetString("AutoSyncStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AutoSyncStep4
        {
            get
            {
                return ResourceManager.GetString("AutoSyncStep4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Avg_result
        {
            get
            {
                return ResourceManager.GetString("Avg_result", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string AvgAtpResults_Text
        {
            get
            {
                return ResourceManager.GetString("AvgAtpResults_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BackButtonText
        {
            get
            {
                return ResourceManager.GetString("BackButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BackToLm
        {
            get
            {
                return ResourceManager.GetString("BackToLm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BackToLogin_Text
        {
            get
            {
                return ResourceManager.GetString("BackToLogin_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Batch_Edit_AssignUser
        {
            get
            {
                return ResourceManager.GetString("Batch_Edit_AssignUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Batch_Edit_Schedule
        {
            get
            {
                return ResourceManager.GetString("Batch_Edit_Schedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEdit_ConfirmMsg1
        {
            get
            {
                return ResourceManager.GetString("BatchEdit_ConfirmMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEdit_ConfirmMsg2
        {
            get
            {
                return ResourceManager.GetString("BatchEdit_ConfirmMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEdit_Status_Message
        {
            get
            {
                return ResourceManager.GetString("BatchEdit_Status_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEditSuccessMsg
        {
            get
            {
                return ResourceManager.GetString("BatchEditSuccessMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEditTestPoints
        {
            get
            {
                return ResourceManager.GetString("BatchEditTestPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BatchEditTestPointsContent
        {
            get
            {
                return ResourceManager.GetString("BatchEditTestPointsContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BeginSetupButtonText
        {
            get
            {
                return ResourceManager.GetString("BeginSetupButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityHeader_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityHeader_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityOnlyNewPara1_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityOnlyNewPara1_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityOnlyNewPara2_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityOnlyNewPara2_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityOnlyPara1_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityOnlyPara1_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityOnlyPara2_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityOnlyPara2_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityOnlyPara3_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityOnlyPara3_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityPara1_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityPara1_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BelongToNewFacilityPara2_Text
        {
            get
            {
                return ResourceManager.GetString("BelongToNewFacilityPara2_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Bluetooth_Header
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Bluetooth_Info
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Breadcrum_EditText
        {
            get
            {
                return ResourceManager.GetString("Breadcrum_EditText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Btn_Confirm_Text
        {
            get
            {
                return ResourceManager.GetString("Btn_Confirm_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Btn_GetStarted
        {
            get
            {
                return ResourceManager.GetString("Btn_GetStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btn_Never
        {
            get
            {
                return ResourceManager.GetString("btn_Never", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btn_On
        {
            get
            {
                return ResourceManager.GetString("btn_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btn_Set_Test_Type
        {
            get
            {
                return ResourceManager.GetString("btn_Set_Test_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btn_UncheckAll
        {
            get
            {
                return ResourceManager.GetString("btn_UncheckAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btn_view_all
        {
            get
            {
                return ResourceManager.GetString("btn_view_all", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btnAnswerSecurityQuestion
        {
            get
            {
                return ResourceManager.GetString("btnAnswerSecurityQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btnLogoutText
        {
            get
            {
                return ResourceManager.GetString("btnLogoutText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btnReset
        {
            get
            {
                return ResourceManager.GetString("btnReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btnSendResetEmail
        {
            get
            {
                return ResourceManager.GetString("btnSendResetEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BtnSignBackin_Text
        {
            get
            {
                return ResourceManager.GetString("BtnSignBackin_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string btnYesContinueText
        {
            get
            {
                return ResourceManager.GetString("btnYesContinueText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Build_sampleplan_text
        {
            get
            {
                return ResourceManager.GetString("Build_sampleplan_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BuildingNameLabel
        {
            get
            {
                return ResourceManager.GetString("BuildingNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string BuildText
        {
            get
            {
                return ResourceManager.GetString("BuildText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string By_AllText
        {
            get
            {
                return ResourceManager.GetString("By_AllText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string By_Location
        {
            get
            {
                return ResourceManager.GetString("By_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string By_location_text
        {
            get
            {
                return ResourceManager.GetString("By_location_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Bytes_Text
        {
            get
            {
                return ResourceManager.GetString("Bytes_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Calibration_Date
        {
            get
            {
                return ResourceManager.GetString("Calibration_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cancel_CapaComments
        {
            get
            {
                return ResourceManager.GetString("Cancel_CapaComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cancel_ConfirmBoxText
        {
            get
            {
                return ResourceManager.GetString("Cancel_ConfirmBoxText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cancel_ConfirmBoxTitle
        {
            get
            {
                return ResourceManager.GetString("Cancel_ConfirmBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CancelButtonText
        {
            get
            {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_Added
        {
            get
            {
                return ResourceManager.GetString("CapaComment_Added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_DataSaved
        {
            get
            {
                return ResourceManager.GetString("CapaComment_DataSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_EditedBy
        {
            get
            {
                return ResourceManager.GetString("CapaComment_EditedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_EditedDate
        {
            get
            {
                return ResourceManager.GetString("CapaComment_EditedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_Text
        {
            get
            {
                return ResourceManager.GetString("CapaComment_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComment_Updated
        {
            get
            {
                return ResourceManager.GetString("CapaComment_Updated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComments_Added
        {
            get
            {
                return ResourceManager.GetString("CapaComments_Added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComments_ToolTipText
        {
            get
            {
                return ResourceManager.GetString("CapaComments_ToolTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CapaComments_Updated
        {
            get
            {
                return ResourceManager.GetString("CapaComments_Updated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CAPACommentsNavigationLink
        {
            get
            {
                return ResourceManager.GetString("CAPACommentsNavigationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Caps_MoreFilter
        {
            get
            {
                return ResourceManager.GetString("Caps_MoreFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Caustic_Text
        {
            get
            {
                return ResourceManager.GetString("Caustic_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Celsius_Text
        {
            get
            {
                return ResourceManager.GetString("Celsius_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Change_This_Period
        {
            get
            {
                return ResourceManager.GetString("Change_This_Period", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChangePassFailCriteria_Text
        {
            get
            {
                return ResourceManager.GetString("ChangePassFailCriteria_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Changepathtxt
        {
            get
            {
                return ResourceManager.GetString("Changepathtxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChangePathWarning
        {
            get
            {
                return ResourceManager.GetString("ChangePathWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Changetxt
        {
            get
            {
                return ResourceManager.GetString("Changetxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChemicalName_Text
        {
            get
            {
                return ResourceManager.GetString("ChemicalName_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChemicalResidue_Text
        {
            get
            {
                return ResourceManager.GetString("ChemicalResidue_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_BlankPassErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_BlankPassErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_CriteriaErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_CriteriaErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_Heading
        {
            get
            {
                return ResourceManager.GetString("ChgPass_Heading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_LDAPErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_LDAPErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_MaxCharCriteriaErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_MaxCharCriteriaErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_MismatchErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_MismatchErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_NewPassword
        {
            get
            {
                return ResourceManager.GetString("ChgPass_NewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_OldNewSameErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_OldNewSameErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_OldPassErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_OldPassErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_OldPassword
        {
            get
            {
                return ResourceManager.GetString("ChgPass_OldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_SameAsOldPassErr
        {
            get
            {
                return ResourceManager.GetString("ChgPass_SameAsOldPassErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_Submit
        {
            get
            {
                return ResourceManager.GetString("ChgPass_Submit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChgPass_Success
        {
            get
            {
                return ResourceManager.GetString("ChgPass_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string chkDuplicateLocPopUpFooter
        {
            get
            {
                return ResourceManager.GetString("chkDuplicateLocPopUpFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string chkDuplicateLocPopUpHeader
        {
            get
            {
                return ResourceManager.GetString("chkDuplicateLocPopUpHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ChngLogo_ConfigureLogo
        {
            get
            {
                return ResourceManager.GetString("ChngLogo_ConfigureLogo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Chooseyourfiles_Text
        {
            get
            {
                return ResourceManager.GetString("Chooseyourfiles_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string City_label
        {
            get
            {
                return ResourceManager.GetString("City_label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Clean_Trace
        {
            get
            {
                return ResourceManager.GetString("Clean_Trace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cleaning_Variables_Label
        {
            get
            {
                return ResourceManager.GetString("Cleaning_Variables_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cleaningch_Empty1
        {
            get
            {
                return ResourceManager.GetString("Cleaningch_Empty1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cleaningch_Empty2
        {
            get
            {
                return ResourceManager.GetString("Cleaningch_Empty2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Cleaningch_Empty3
        {
            get
            {
                return ResourceManager.GetString("Cleaningch_Empty3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningChemicalsTipMsg1
        {
            get
            {
                return ResourceManager.GetString("CleaningChemicalsTipMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningChemicalsTipMsg2
        {
            get
            {
                return ResourceManager.GetString("CleaningChemicalsTipMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningChemicalTipTitle
        {
            get
            {
                return ResourceManager.GetString("CleaningChemicalTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningFrequency_Text
        {
            get
            {
                return ResourceManager.GetString("CleaningFrequency_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningMethod_Text
        {
            get
            {
                return ResourceManager.GetString("CleaningMethod_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningVariable_Text
        {
            get
            {
                return ResourceManager.GetString("CleaningVariable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string CleaningVariablecol_text
        {
            get
            {
                return ResourceManager.GetString("CleaningVariablecol_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string Clear_all
        {
            get
            {
                return ResourceManager.GetString("Clear_all", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ClickHere
        {
            get
            {
                return ResourceManager.GetString("ClickHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for a localized string.
        /// </summary>
        public static string ClientAdmin_Contact
        {
            get
            {
                return ResourceManager.GetString("ClientAdmin_Contact", resourceCulture);
            }
        }
    }
}
