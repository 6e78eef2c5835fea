/*
 * Lists three line kinds for a node: none, without children, or with children.
 */
using Autodesk.Gis.Map.Survey.UI.Utils;
using Autodesk.Gis.Map.Survey.ImportExport;

namespace Autodesk.Gis.Map.Survey.UI.Controls
{
    enum NodeLineType
    {
        None,
        WithoutChildren,
        WithChildren,
    }
}
