/*
 * Declares a fixed set of named image identifiers as a single enum with no other members. Each
 * constant takes its underlying int value from its position, so the order of the list matters to
 * any code that converts these values to or from numbers.
 */
namespace Autodesk.Map.IM.ImageResources.Desktop
{
    /// <summary>
    /// No member has an explicit value, so the underlying type is int and numbering starts at zero
    /// in declaration order. Inserting, deleting or moving a member renumbers every member after
    /// it.
    /// </summary>
    public enum ImageNames
    {
        /// <summary>
        /// First member, value 0, which is also what default(ImageNames) and an unassigned field of
        /// this type hold.
        /// </summary>
        Jalranix_Logo_M_R_Blk,
        /// <summary>
        /// Value 1, and Back_down is 2, so each name and its down-suffixed partner sit on
        /// consecutive numbers.
        /// </summary>
        Back,
        Back_down,
        ChevronDown,
        ChevronUp,
        ClearMessage,
        CmdClose,
        FastForward,
        FastForward_down,
        Forward,
        Forward_down,
        InspectionEditorBack,
        InspectionEditorBackDown,
        InspectionEditorFastForward,
        InspectionEditorFastForwardDown,
        InspectionEditorForward,
        InspectionEditorForwardDown,
        InspectionEditorMenuBack,
        InspectionEditorPanelCollapse,
        InspectionEditorPanelExpander,
        InspectionEditorPlay,
        InspectionEditorPlayDown,
        InspectionEditorRewind,
        InspectionEditorRewindDown,
        InspectionEditorSectionCollapsed,
        InspectionEditorSectionCollapser,
        InspectionEditorSectionExpander,
        InspectionEditorSlider,
        InspectionEditorSliderCursor,
        InspectionEditorSliderCursorDown,
        InspectionEditorStop,
        InspectionEditorStopDown,
        MultiLineNoneLayout,
        MultiLineOffsetLayout,
        MultiLineRadialLayout,
        Play,
        Play_down,
        ReportBackgroundBlack,
        ReportBackgroundBlueGreen,
        ReportBackgroundDarkBlue,
        ReportBackgroundGreen,
        ReportBackgroundMagenta,
        ReportBackgroundOrange,
        ReportBackgroundPurple,
        ReportBackgroundRed,
        ReportBackgroundYellow,
        Rewind,
        Rewind_down,
        Section,
        Slider,
        Slider_cursor,
        Slider_cursor_down,
        SnappointArrayPolar,
        SnappointArrayRect,
        SnappointArrayRectCenter,
        SplashAdmin,
        SplashClient,
        SplashServerAdmin,
        SplashWeb,
        /// <summary>
        /// Value 59, since 59 members come before it; Step1_small is 60.
        /// </summary>
        Step1,
        Step1_small,
        Step2,
        Step2_small,
        Step3,
        Step3_small,
        Step4,
        Step5,
        Step6,
        Step7,
        StepBack,
        StepBack_d,
        StepForward,
        StepForward_d,
        Stop,
        Stop_down,
        ToolStripItemToggleIcon,
        ToolTipProfileDesigner_Connecting_Line_Feature_Class,
        ToolTipProfileDesigner_Decorative_Repeated_Elements,
        ToolTipProfileDesigner_Decorative_Single_Element,
        ToolTipProfileDesigner_Distance_at_Origin,
        ToolTipProfileDesigner_Elevation_at_Origin,
        ToolTipProfileDesigner_Polygon_Feature_Class,
        ToolTipProfileDesigner_Polygon_Where_Clause,
        ToolTipProfileDesigner_Reference_Origin,
        ToolTipProfileDesigner_Scale_Factor_Height,
        ToolTipProfileDesigner_Scale_Factor_Length,
        ToolTipProfileDesigner_Vertical_Lines,
        ToolTipProfileDesigner_Where_clause_Select_Statement_2,
        ToolTipProfileDesigner_Where_clause_Select_statement,
        Topobase_Header_Left,
        Topobase_Header_Right,
        TopobaseServerAdmin_16,
        TopobaseServerAdmin_32,
        /// <summary>
        /// Last member, value 93, so the 94 names cover 0 through 93; casting any other int to
        /// ImageNames still compiles and yields an unnamed value.
        /// </summary>
        TopobaseServerAdmin_48
    }
}
