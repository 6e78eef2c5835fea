using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GeometryConverter.API;

namespace Autodesk.Map.IM.GeometryConverter.AutoCAD
{
    internal partial class AcadGeometryConverter
    {
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AcadGeometryConverter()
        {}

        #endregion
        #region internal methods
        /// <summary>
        /// Converts a topobase point to an AutoCAD point
        /// </summary>
       
        public void Convert(ValueType pt2d, Point pt)
        {
            new Point2d(pt.X, pt.Y);
        }

        /// <summary>
        /// Builds a solid-hatched MPolygon. The outer ring becomes loop 0, and each hole follows as
        /// its own loop in GetHoleAt order.
        /// </summary>
        public void Convert(MPolygon poly, Polygon inPolygon)
        {
            // convert the outer polygon
            MPolygonLoop loop = ConvertToMLoop(inPolygon);
            poly.AppendMPolygonLoop(loop, false, 0.0);
            // Only loop 0 gets an explicit direction. Hole loops are appended without one.
            poly.SetLoopDirection(0, LoopDirection.Exterior);


            // convert each hole
            int holeCount = inPolygon.HolesCount;
            for (int i = 0; i < holeCount; i++)
            {
                Polygon hole = inPolygon.GetHoleAt(i);
                MPolygonLoop mLoop = ConvertToMLoop(hole);
                
                poly.AppendMPolygonLoop(mLoop, false, 0.0);
            }

            if (poly.NumMPolygonLoops > 0 )
            {
                // hatch the polygons
                poly.SetPattern(HatchPatternType.PreDefined, "Solid");
                // This runs after the pattern is set, so the solid fill covers every loop appended
                // above.
                poly.EvaluateHatch(true);
            }
            
        }

        /// <summary>
        /// Converts a lineString into an AutoCAD polyline object.
        /// </summary>
        public void Convert(Polyline existingPolyline, LineString lineString)
        {
            int size = lineString.Count;

            if (size > 0)
            {
                existingPolyline.Reset(false, 0);
            }

            int i = 0;
            int j = 0;
            LinePoint vert = lineString[i];
            Point2d firstPoint = new Point2d(vert.X, vert.Y);
            Point2d startPoint = firstPoint;
            Point2d nextPoint;
            Point2d midPoint;
            double bulge;
            i++;

            if (i < size)
            {
                // Each pass emits one polyline vertex. A plain entry uses one point. An Arc-marked
                // entry uses two: the Arc point lies on the arc, and the entry after it is the arc
                // end, which becomes the next segment's start.
                do
                {
                    // first point is startPoint
                    
                    // 2nd point is nextPoint
                    vert = lineString[i++];
                    nextPoint = new Point2d(vert.X, vert.Y);
                   
                    bulge = 0;
                    if (vert.Interpretation == Interpretations.Arc)
                    {
                        // arc?
                        // 3rd point is midPoint
                        vert = lineString[i++];
                        midPoint = new Point2d(vert.X, vert.Y);
                        // The bulge is stored on the segment's start vertex, because a polyline's
                        // bulge at vertex k shapes the segment from k to k+1. The arguments are
                        // start, point on arc, arc end.
                        bulge = CalculateBulge(startPoint, nextPoint, midPoint);
                        nextPoint = midPoint;
                    }
                    existingPolyline.AddVertexAt(j++, startPoint, bulge, -1, -1);
                    startPoint = nextPoint;
                    
                }
                while (i < size);
            }

            // A Polygon is closed through the flag, so its final point is never added and the
            // closing segment runs back to vertex 0. An open line string gets its final point with
            // bulge 0.
            if (typeof(Polygon).IsAssignableFrom(lineString.GetType()))
            {
                // close the polyline
                existingPolyline.Closed = true;
            }
            else
            {
                // add last point
                existingPolyline.AddVertexAt(j, startPoint, 0.0, -1, -1);
            }

            existingPolyline.MinimizeMemory();
        }

        /// <summary>
        /// Converts a topobase linestring to an AutoCAD Polyline
        /// </summary>
        public Entity Convert(LineString lineString)
        {
            int count  = lineString.Count;

			Polyline pl = new Polyline();
			
			Convert(pl, lineString);

			return pl;
            
        }

        /// <summary>
        /// Converts a topobase polygon to an AutoCAD mLoop
        /// </summary>
        /// <param name="inPolygon"></param>
        /// <returns></returns>
        public MPolygonLoop ConvertToMLoop( Polygon inPolygon )
        {
            // This follows the same walk as the polyline conversion, producing BulgeVertex entries
            // that each carry the bulge of the segment starting there. Unlike the polyline case,
            // the final point is always kept, with bulge 0, even for a polygon.
            MPolygonLoop loop = new MPolygonLoop();
            int i = 0;
            int count = inPolygon.Count;
            LinePoint vert = inPolygon[i];
            Point2d firstPoint = new Point2d(vert.X, vert.Y);
            Point2d startPoint = firstPoint;
            Point2d nextPoint = new Point2d();
            Point2d midPoint = new Point2d();
            double bulge;

            if (i < count - 1)
            {
                do
                {
                    i++;
                    vert = inPolygon[i];
                    Point2d point = new Point2d(vert.X, vert.Y);
                    nextPoint = point;
                    bulge = 0;

                    // An Arc entry pulls in the next entry as the arc end. i then points at that
                    // end, which starts the next segment.
                    if (vert.Interpretation == Interpretations.Arc)
                    {
                        // arc?
                        i++;
                        vert = inPolygon[i];
                        Point2d point2 = new Point2d(vert.X, vert.Y);
                        midPoint = point2;
                        bulge = CalculateBulge(startPoint, nextPoint, midPoint);
                        nextPoint = midPoint;
                    }

                    loop.Add(new BulgeVertex(startPoint, bulge));
                    startPoint = nextPoint;
                }
                while (i < count - 1);
            }

            loop.Add(new BulgeVertex(startPoint, 0.0));
            return loop;
        }
      
        /// <summary>
        /// Converts an AutoCAD Polyline or Polyline3d to a topobase linestring, a DBPoint to a point at its position; other objects give null
        /// </summary>
        internal Geometry ConvertTopobaseGeometry(DBObject dbObject)
        {
            DBPoint point = dbObject as DBPoint;
            if (point != null)
            {
                return new Point(point.Position.X, point.Position.Y, point.Position.Z);
            }
            Polyline polyline = dbObject as Polyline;
            if (polyline != null)
            {
                return CreateTopobaseLineString(polyline);
            }
            Polyline3d polyline3d = dbObject as Polyline3d;
            if (polyline3d == null)
            {
                return null;
            }
            // 3D doesnt support arcs: one point per vertex, a closed polyline ends on its first point
            LineString ls = new LineString();
            for (double parameter = polyline3d.StartParam; parameter <= polyline3d.EndParam; parameter++)
            {
                Point3d vertex = polyline3d.GetPointAtParameter(parameter);
                ls.Add(new LinePoint(vertex.X, vertex.Y, vertex.Z, Interpretations.None));
            }
            return ls;
        }

        /// <summary>
        /// Creates a new TopobasePolygon object from an AutoCAD Polyline3d object
        /// </summary>
        /// <param name="polyline3d">The AutoCAD Polyline3d object to base the topobase polygon geometry on</param>
        /// <returns>A Topobase polygon object, containing all vertices of the polyline3d object</returns>
        internal Polygon CreateTopobasePolygon(Polyline3d polyline3d)
        {
            // 3D doesnt support arcs
            return new Polygon((LineString)ConvertTopobaseGeometry(polyline3d));
        }

        /// <summary>
        /// Creates a new TopobasePolygon object from an AutoCAD Polyline2d object
        /// </summary>
        /// <param name="polyline">The AutoCAD Polyline object to base the topobase polygon geometry on</param>
        /// <returns>A Topobase polygon object, containing all vertices of the polyline object
        /// </returns>
        internal Polygon CreateTopobasePolygon(Polyline polyline)
        {
            // Points are rebuilt from bulges. A straight vertex gives one plain point. A bulged
            // vertex gives ArcStart, an Arc point on the arc, and an ArcEnd only when no further
            // arc starts there. CreateTopobaseLineString repeats this logic, so the two must
            // change together.
            Polygon polygon = new Polygon();
            Point2d currentVertex2d = new Point2d();
            Point3d currentVertex3d = new Point3d();
            bool endPointAdded = false;

            int vertexIndex = 0;
            int vertexCount = polyline.NumberOfVertices;
            if (vertexIndex < vertexCount)
            {
                do
                {
                    currentVertex3d = polyline.GetPoint3dAt(vertexIndex);
                    currentVertex2d = new Point2d(currentVertex3d.X, currentVertex3d.Y);
                    double bulgeForCurrentVertex = polyline.GetBulgeAt(vertexIndex);
                    // endPointAdded is true when the previous arc already wrote this vertex as its
                    // ArcEnd. The vertex is then skipped once and the flag reset, so it is not
                    // written twice.
                    if (bulgeForCurrentVertex == 0 || (vertexIndex == vertexCount - 1 && !polyline.Closed))
                    {
                        //add the endpoint as a point
                        if (!endPointAdded)
                        {
                            polygon.Add( new LinePoint(currentVertex2d.X, currentVertex2d.Y ) );
                        }
                        else
                        {
                            endPointAdded = false;
                        }
                    }
                    else
                    {
                        // The last vertex's bulge describes the segment back to vertex 0, so that
                        // arc ends at the first point.
                        int nextVertexIndex = (vertexIndex + 1 != vertexCount) ? vertexIndex + 1 : 0;

                        currentVertex3d = polyline.GetPoint3dAt(nextVertexIndex);
                        Point2d nextVertex2d = new Point2d(currentVertex3d.X, currentVertex3d.Y);

                        //calculate the other point of interest of arc
                        Point2d arcPoint = Calculate3rdPoint(currentVertex2d, nextVertex2d, bulgeForCurrentVertex);

                        //add the startpoint and arcpoint
                        polygon.Add(new LinePoint(currentVertex2d.X, currentVertex2d.Y, Interpretations.ArcStart));
                        polygon.Add(new LinePoint(arcPoint.X, arcPoint.Y, Interpretations.Arc));

                        //determine endpoint is also the startpoint of the next arc.
                        //in that case the endpoint should not be added now
                        bool lastArc = false;
                        // When the next vertex starts another arc, that arc's ArcStart is written
                        // in the next pass and doubles as this arc's end, so no ArcEnd is written
                        // now.
                        endPointAdded = polyline.GetBulgeAt(nextVertexIndex) == 0;
                        if (!endPointAdded && nextVertexIndex != 0)
                        {
                            //the next vertex is the last one of an open polyline,
                            //no further arc starts there
                            lastArc = nextVertexIndex == vertexCount - 1 && !polyline.Closed;
                        }
                        //should we add the endpoint?
                        if (endPointAdded || nextVertexIndex == 0 || lastArc)
                        {
                            // An ArcEnd is written when the arc leads into a straight vertex,
                            // wraps to vertex 0, or reaches the last vertex of an open polyline.
                            // In the last case the loop stops, so that vertex's own bulge never
                            // creates an arc back to the start.
                            polygon.Add(new LinePoint(nextVertex2d.X, nextVertex2d.Y, Interpretations.ArcEnd));

                            //the end of the open polyline has been reached
                            if (lastArc) break;
                        }
                    }
                    vertexIndex++;
                    vertexCount = polyline.NumberOfVertices;
                }
                while (vertexIndex < vertexCount);
            }

            int numberOfVertices = polygon.Count;
            if (numberOfVertices == 0)
            {
                // A polyline with no vertices is rejected rather than returned as an empty
                // geometry.
                throw new ConversionException("The linestring created from a AutoCAD polyline " +
                                                 "does not contain any vertices");
            }

            //see if the polygon is closed, if not adapt it...
            if (polyline.Closed)
            {
                LinePoint startVertex = polygon[0];
                LinePoint endVertex = polygon[numberOfVertices - 1];

                // A closed polyline whose last emitted point differs from the first gets the first
                // point appended, so the ring ends where it starts. When a closing arc already
                // wrote vertex 0 as ArcEnd, nothing is added. The comparison is exact, with no
                // tolerance.
                if (startVertex.X != endVertex.X || startVertex.Y != endVertex.Y)
                {
                    //end and first point are not the same, add it
                    polygon.Add(new LinePoint(startVertex.X, startVertex.Y));
                }
            }

            return polygon;
        }

        /// <summary>
        /// Creates a Polyline from the given Topobase LineString
        /// </summary>
        /// <param name="ls">InMemory mapview LineString</param>
        /// <returns>Polyline3d</returns>
        internal Entity ConvertToPolyline3d(LineString ls)
        {
            // Z is kept for each vertex. The result is always a simple, open Polyline3d with
            // straight segments, whatever interpretation the points carry.
            Point3d[] vertices = new Point3d[ls.Count];
            for (int i = 0; i < ls.Count; i++)
            {
                LinePoint point = ls.GetVertexAt(i);
                vertices[i] = new Point3d(point.X, point.Y, point.Z);
            }
            Point3dCollection point3dCollection = new Point3dCollection(vertices);
            return new Polyline3d(Poly3dType.SimplePoly, point3dCollection, false);
        }
        #endregion
        #region protected methods
        /// <summary>
        /// Creates a topobase linestring from a polyline
        /// </summary>
        protected LineString CreateTopobaseLineString(Polyline polyline)
        {
            // This uses the same walk as CreateTopobasePolygon(Polyline) but yields a LineString.
            // A closed polyline likewise gets its first point repeated at the end.
            LineString ls = new LineString();
            Point2d currentVertex2d = new Point2d();
            Point3d currentVertex3d = new Point3d();
            bool endPointAdded = false;

            int vertexIndex = 0;
            int vertexCount = polyline.NumberOfVertices;
            if (vertexIndex < vertexCount)
            {
                do
                {
                    currentVertex3d = polyline.GetPoint3dAt(vertexIndex);
                    currentVertex2d = new Point2d(currentVertex3d.X, currentVertex3d.Y);
                    double bulgeForCurrentVertex = polyline.GetBulgeAt(vertexIndex);
                    if (bulgeForCurrentVertex == 0 || (vertexIndex == vertexCount - 1 && !polyline.Closed))
                    {
                        //add the endpoint as a point
                        if (!endPointAdded)
                        {
                            ls.Add(new LinePoint(currentVertex2d.X, currentVertex2d.Y));
                        }
                        else
                        {
                            endPointAdded = false;
                        }
                    }
                    else
                    {
                        int nextVertexIndex = (vertexIndex + 1 != vertexCount) ? vertexIndex + 1 : 0;

                        currentVertex3d = polyline.GetPoint3dAt(nextVertexIndex);
                        Point2d nextVertex2d = new Point2d(currentVertex3d.X, currentVertex3d.Y);

                        //calculate the other point of interest of arc
                        Point2d arcPoint = Calculate3rdPoint(currentVertex2d, nextVertex2d, bulgeForCurrentVertex);

                        //add the startpoint and arcpoint
                        ls.Add(new LinePoint(currentVertex2d.X, currentVertex2d.Y, Interpretations.ArcStart));
                        ls.Add(new LinePoint(arcPoint.X, arcPoint.Y, Interpretations.Arc));

                        //determine endpoint is also the startpoint of the next arc.
                        //in that case the endpoint should not be added now
                        bool lastArc = false;
                        endPointAdded = polyline.GetBulgeAt(nextVertexIndex) == 0;
                        if (!endPointAdded && nextVertexIndex != 0)
                        {
                            //the next vertex is the last one of an open polyline,
                            //no further arc starts there
                            lastArc = nextVertexIndex == vertexCount - 1 && !polyline.Closed;
                        }
                        //should we add the endpoint?
                        if (endPointAdded || nextVertexIndex == 0 || lastArc)
                        {
                            ls.Add(new LinePoint(nextVertex2d.X, nextVertex2d.Y, Interpretations.ArcEnd));

                            //the end of the open polyline has been reached
                            if (lastArc) break;
                        }
                    }
                    vertexIndex++;
                    vertexCount = polyline.NumberOfVertices;
                }
                while (vertexIndex < vertexCount);
            }

            int numberOfVertices = ls.Count;
            if (numberOfVertices == 0)
            {
                throw new ConversionException("The linestring created from a AutoCAD polyline " +
                                                 "does not contain any vertices");
            }

            //see if the polygon is closed, if not adapt it...
            if (polyline.Closed)
            {
                LinePoint startVertex = ls[0];
                LinePoint endVertex = ls[numberOfVertices - 1];

                if (startVertex.X != endVertex.X || startVertex.Y != endVertex.Y)
                {
                    //end and first point are not the same, add it
                    ls.Add(new LinePoint(startVertex.X, startVertex.Y));
                }
            }

            return ls;
        }

        /// <summary>
        /// Calculates the 3rd point (intermediate) of an arc described by 2
        /// endpoints and a bulge factor.
        /// </summary>
        /// <param name="pointN1">First endpoint of the arc</param>
        /// <param name="pointN2">Second endpoint of the arc</param>
        /// <param name="bulge">The bulge factor for the arc</param>
        /// <returns>The other point of interest that lies on the arc</returns>
        protected Point2d Calculate3rdPoint(Point2d pointN1, Point2d pointN2, double bulge)
        {
            Vector2d v1 = new Vector2d(pointN1.X, pointN1.Y);
            Vector2d v2 = new Vector2d(pointN2.X, pointN2.Y);
            Vector2d v3 = v2 - v1;

            // l is the sagitta: bulge times half the chord. The result is the chord midpoint moved
            // l along the chord's perpendicular, with the bulge sign picking the side. Example:
            // (0,0) to (2,0) with bulge 1 gives l = 1, a point 1 unit off (1,0).
            double l = v3.Length * bulge * 0.5; // l: distance from middle point to destination point
            Vector2d t1 = v3.GetNormal().GetPerpendicularVector() * -l;
            Vector2d t2 = v3 / 2;
            Vector2d t3 = v1 + t2 + t1;
            Point2d thirdPoint = new Point2d(t3.X, t3.Y);
            return thirdPoint;
        }

        /// <summary>
        /// Calculates the bulge value from heree points.
        /// </summary>
        /// <param name="start">Start Point of the arc segment</param>
        /// <param name="mid">The mid point of the arc segment</param>
        /// <param name="end">The end point of the arc segment</param>
        /// <returns>The calculated bulge value</returns>
        private double CalculateBulge(Point2d start, Point2d mid, Point2d end)
        {
            // The arguments are start, point on arc, arc end, the order the callers pass them in.
            // dDir records which side of the chord the arc point lies on and sets the sign of the
            // result.
            double bX = end.X - start.X;
            double bY = end.Y - start.Y;
            double dArcCenterX;
            double dArcCenterY;
            bool dDir;
            // Vertical and horizontal chords are handled without slopes, since md or mp would be
            // infinite there.
            if (bX == 0.0)
            {
                dDir = (start.X > mid.X) ^ (start.Y < end.Y);
            }
            else if (bY == 0.0)
            {
                dDir = (start.Y < mid.Y) ^ (start.X < end.X);
            }
            else
            {
                // md is the chord slope and mp its perpendicular. The intersection computed here
                // is the foot of the arc point on the chord line. It only feeds dDir and is
                // overwritten below.
                double md = bY / bX;
                double mp = -1 / md;
                double YInt = ((start.X * md) - start.Y) - (mid.X * mp);

                // midpoint reference
                dArcCenterX = ((mid.Y + YInt) / (md - mp));
                dArcCenterY = (md * (dArcCenterX - start.X)) + start.Y;

                if (start.X < end.X)
                {
                    dDir = mid.Y < dArcCenterY;
                }
                else if (start.X > end.X)
                {
                    dDir = mid.Y > dArcCenterY;
                }
                else
                {
                    dDir = (dArcCenterX > mid.X) ^ (start.Y < end.Y);
                }
            }

            // midpoint of chord
            double mmX = (start.X + mid.X) / 2;
            double mmY = (start.Y + mid.Y) / 2;
            // mr and rs are the slopes of the perpendicular bisectors of start–mid and mid–end,
            // and the center is where they cross. Two points at equal Y make a slope infinite,
            // which the two branches below handle.
            double mr = (start.X - mid.X) / (mid.Y - start.Y);

            double rmX = (mid.X + end.X) / 2;
            double rmY = (mid.Y + end.Y) / 2;
            double rs = (mid.X - end.X) / (end.Y - mid.Y);

            if (Double.IsInfinity(mr))
            {
                dArcCenterX = mmX;
                dArcCenterY = ((mmX - rmX) * rs) + rmY;
            }
            else if (Double.IsInfinity(rs))
            {
                dArcCenterX = rmX;
                dArcCenterY = ((rmX - mmX) * mr) + mmY;
            }
            else
            {
                dArcCenterX = (((mmX * mr) - mmY - (rmX * rs)) + rmY) / (mr - rs);
                dArcCenterY = (mr * (dArcCenterX - mmX)) + mmY;
            }

            // (bX, bY) becomes the chord turned a quarter turn, with its direction chosen by dDir
            // and its length cc equal to the chord.
            if (dDir)
            {
                bX = (end.Y - start.Y);
                bY = (start.X - end.X);
            }
            else
            {
                bX = (start.Y - end.Y);
                bY = (end.X - start.X);
            }
            double cc = Math.Sqrt(bY * bY + bX * bX);

            double bk = dArcCenterX - mid.X;
            double bd = dArcCenterY - mid.Y;
            // bt is radius over chord length, so bt*(bX, bY) reaches one radius from the center
            // along the chord normal. The distance from the chord midpoint to that point is l.
            double bt = Math.Sqrt(bd * bd + bk * bk) / cc;

            bk = (start.X + end.X) / 2 - (bt * bX + dArcCenterX);
            bd = (start.Y + end.Y) / 2 - (bt * bY + dArcCenterY);

            double l;
            if (dDir)
            {
                l = Math.Sqrt(bd * bd + bk * bk);
            }
            else
            {
                l = -Math.Sqrt(bd * bd + bk * bk);
            }

            // Bulge is l over half the chord. Example: start (0,0), arc point (1,-1), end (2,0)
            // give center (1,0), radius 1, l = 1, and bulge 2*1/2 = 1.
            return ((l * 2) / Math.Sqrt(bX * bX + bY * bY));
        }
        #endregion
    }
}
