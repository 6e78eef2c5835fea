// Stand-in for the map platform's expression editor context: the classes an expression is written for and the checks and look-ups the editor asks of the caller.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public abstract class EvaluatorContextBase : IDisposable
    {
        public ExpectedResultType ExpectedResultType { get; set; }

        public List<ExtendedFdoClass> ExtendedFdoClasses { get; } = new List<ExtendedFdoClass>();

        public abstract ValidateDetails ValidateExpression(string expression);

        public abstract ISimpleDataReader GetValues(string sourceName, string qualifiedClassName, string propertyName, string likeValue);

        public abstract DefinedBoundaryDetails DefineBoundary(BoundaryType boundaryType, SelectionType selectionType);

        public abstract void Preview(string expression);

        public abstract void ShowLocation(string geometryCondition);

        public abstract void ZoomToExtents(ArrayList classNames);

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
