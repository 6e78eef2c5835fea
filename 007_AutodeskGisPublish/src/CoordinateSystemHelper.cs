/*
 * Declares an internal class that has no members.
 */
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    internal class CoordinateSystemHelper
    {

    }
}
