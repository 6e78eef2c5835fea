namespace Autodesk.Map.IM.ImageResources.Desktop {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up icons.
    /// </summary>
    public partial class Icons : ResourceBase {
        /// <summary>
        ///   Looks up the icon WasteWaterNetworkPointCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterNetworkPointCreation16 {
            get {
                return GetIcon(IconNames.WasteWaterNetworkPointCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WasteWaterNetworkPointCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterNetworkPointCreation32 {
            get {
                return GetIcon(IconNames.WasteWaterNetworkPointCreation, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WasteWaterRemoveSection.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterRemoveSection16 {
            get {
                return GetIcon(IconNames.WasteWaterRemoveSection, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WasteWaterSectionCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterSectionCreation16 {
            get {
                return GetIcon(IconNames.WasteWaterSectionCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WasteWaterSubDrainAreaCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterSubDrainAreaCreation16 {
            get {
                return GetIcon(IconNames.WasteWaterSubDrainAreaCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WasteWaterVertical.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WasteWaterVertical16 {
            get {
                return GetIcon(IconNames.WasteWaterVertical, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterFireHydrantCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterFireHydrantCreation16 {
            get {
                return GetIcon(IconNames.WaterFireHydrantCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterFireHydrantCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterFireHydrantCreation32 {
            get {
                return GetIcon(IconNames.WaterFireHydrantCreation, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterHouseConnectionCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterHouseConnectionCreation16 {
            get {
                return GetIcon(IconNames.WaterHouseConnectionCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterNetworkPointCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterNetworkPointCreation16 {
            get {
                return GetIcon(IconNames.WaterNetworkPointCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterNonEndingPipeCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterNonEndingPipeCreation16 {
            get {
                return GetIcon(IconNames.WaterNonEndingPipeCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterPipeCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterPipeCreation16 {
            get {
                return GetIcon(IconNames.WaterPipeCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterPressureZoneCreation.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterPressureZoneCreation16 {
            get {
                return GetIcon(IconNames.WaterPressureZoneCreation, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WaterVertical.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WaterVertical16 {
            get {
                return GetIcon(IconNames.WaterVertical, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WhatsNew.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WhatsNew16 {
            get {
                return GetIcon(IconNames.WhatsNew, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WhatsNew.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WhatsNew32 {
            get {
                return GetIcon(IconNames.WhatsNew, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon wms_buffer.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon wms_buffer16 {
            get {
                return GetIcon(IconNames.wms_buffer, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon wms_cache.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon wms_cache16 {
            get {
                return GetIcon(IconNames.wms_cache, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon Workflow.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon Workflow16 {
            get {
                return GetIcon(IconNames.Workflow, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WorkflowExplorer.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WorkflowExplorer16 {
            get {
                return GetIcon(IconNames.WorkflowExplorer, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon WorkflowExplorer.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon WorkflowExplorer32 {
            get {
                return GetIcon(IconNames.WorkflowExplorer, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon Workspace.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon Workspace16 {
            get {
                return GetIcon(IconNames.Workspace, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon Workspace.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon Workspace32 {
            get {
                return GetIcon(IconNames.Workspace, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon workspace_switch.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon workspace_switch16 {
            get {
                return GetIcon(IconNames.workspace_switch, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon workspace_switch.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon workspace_switch32 {
            get {
                return GetIcon(IconNames.workspace_switch, 32);
            }
        }
        
        /// <summary>
        ///   Looks up the icon Zoom.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon Zoom16 {
            get {
                return GetIcon(IconNames.Zoom, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon zoom_to_point_group.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon zoom_to_point_group16 {
            get {
                return GetIcon(IconNames.zoom_to_point_group, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon zoom_to_points.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon zoom_to_points16 {
            get {
                return GetIcon(IconNames.zoom_to_points, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon zoom_to_project.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon zoom_to_project16 {
            get {
                return GetIcon(IconNames.zoom_to_project, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon zoom_to_survey_data_store.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon zoom_to_survey_data_store16 {
            get {
                return GetIcon(IconNames.zoom_to_survey_data_store, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon ZoomInSelected.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon ZoomInSelected16 {
            get {
                return GetIcon(IconNames.ZoomInSelected, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon ZoomToExtents.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon ZoomToExtents16 {
            get {
                return GetIcon(IconNames.ZoomToExtents, 16);
            }
        }
        
        /// <summary>
        ///   Looks up the icon ZoomToExtents.
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Icon ZoomToExtents32 {
            get {
                return GetIcon(IconNames.ZoomToExtents, 32);
            }
        }
    }
}
