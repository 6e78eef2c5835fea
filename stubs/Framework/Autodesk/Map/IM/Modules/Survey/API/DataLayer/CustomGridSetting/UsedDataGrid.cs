// Stand-in for the survey module's grid ids of the quality indicator grids of the compute page; the numbers are the grid ids.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public enum UsedDataGrid
    {
        TBSurveyWizardComputeTableWiPlanimetryView = 45,
        TBSurveyWizardComputeTableZiPlanimetryView = 46,
        TBSurveyWizardComputeTableErrorEllipseAxisView = 47,
        TBSurveyWizardComputeTableReliabilityRectangleView = 48,
        TBSurveyWizardComputeTableWiAltimetryView = 49,
        TBSurveyWizardComputeTableZiAltimetryView = 50,
        TBSurveyWizardComputeTableErrorEllipseAxisHAltimetryView = 51,
        TBSurveyWizardComputeTableReliabilityRectangleHAltimetryView = 52
    }
}
