/*
 * Zooms the active AutoCAD drawing to a center point and view height by queuing a ZOOM command,
 * all from the constructor. When no document is active, nothing happens.
 */
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    public class Zoomer
    {
		public Zoomer(double centerPointX, double centerPointY, double height)
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			if (null != doc)
			{
				Matrix3d matUCSToWCS = doc.Editor.CurrentUserCoordinateSystem;

				// The center arrives in world coordinates. When a user coordinate system is
				// active, the point is mapped into it, because command input points are read in
				// the current UCS.
				if (matUCSToWCS != Matrix3d.Identity)
				{
					Point3d pointToTransform = new Point3d(centerPointX, centerPointY, 0);
					Matrix3d matWCSToUCS = matUCSToWCS.Inverse();
					pointToTransform = pointToTransform.TransformBy(matWCSToUCS);

					centerPointX = pointToTransform.X;
					centerPointY = pointToTransform.Y;
				}

                // The invariant culture keeps "." as the decimal mark, so a comma decimal
                // separator cannot be taken for the X,Y separator.
                string zoomCommand = string.Format(
                    CultureInfo.InvariantCulture,
                    "_ZOOM _c {0},{1} {2}\n",
                    new object[] {centerPointX, centerPointY, height}
                );

				doc.SendStringToExecute(zoomCommand, false, true, true);
			}
		}
	}
}
