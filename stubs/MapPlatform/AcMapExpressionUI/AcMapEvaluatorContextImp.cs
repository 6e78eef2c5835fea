// Stand-in for the map platform's expression editor context over the map: boundaries are picked and locations shown in the active drawing; what the expression is for, and the editor's options.
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.UI.ExpressionEditor;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcMapExpressionUI
{
    public abstract class AcMapEvaluatorContextImp : EvaluatorContextBase
    {
        public ExpressionBuilderPurpose Purpose { get; set; }

        public OptionsInterfaceType UIOptions { get; set; }

        /// <summary>Whether an empty expression is a valid result.</summary>
        public bool AllowEmptyExpressionResult { get; set; }

        /// <summary>The result a filter has, by the name the contexts compare their expected result with.</summary>
        protected static class ExpressionType
        {
            public const ExpectedResultType Filter = ExpectedResultType.LogicalOnly;
        }

        /// <summary>Two corners picked in the active drawing span the boundary; null when the pick is cancelled or no drawing is open.</summary>
        public override DefinedBoundaryDetails DefineBoundary(BoundaryType boundaryType, SelectionType selectionType)
        {
            Editor editor = AcApplication.DocumentManager.MdiActiveDocument?.Editor;
            if (editor == null) return null;
            PromptPointResult first = editor.GetPoint(new PromptPointOptions("\nFirst corner: "));
            if (first.Status != PromptStatus.OK) return null;
            PromptPointResult second = editor.GetCorner("\nOpposite corner: ", first.Value);
            if (second.Status != PromptStatus.OK) return null;
            return new DefinedBoundaryDetails();
        }

        /// <summary>Names the location on the active drawing's command line.</summary>
        public override void ShowLocation(string geometryCondition)
        {
            AcApplication.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nLocation: " + geometryCondition);
        }
    }
}
