/*
 * Holds one observation within a session: a from-point and a to-point, plus optional direction,
 * distance, and easting, northing and height values. NaN marks any value as absent. Every value
 * starts as NaN, and each Is property reports presence by testing its value for NaN. The debugger
 * display shows the coordinate values when an easting is present, and otherwise the direction
 * multiplied by 200/π together with the distance and height.
 */
using System;
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// 观测值对象
    /// </summary>
    /// <remarks>
    /// 记录从已知到未知的某一组观测值
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay("{this.GetType().FullName}, FromPoint: {(FromPoint!= null && FromPoint.Coordinate != null)? FromPoint.Coordinate.ID.ToString(): \"-\"}, ToPoint: {(ToPoint!= null && ToPoint.Coordinate != null)? ToPoint.Coordinate.ID.ToString(): \"-\"}, [{(IsEastingMeasure)?EastingMeasure.ToString()+ \"/\" + NorthingMeasure.ToString()+ \"/\" + HeightMeasure.ToString():\"Angle: \" + ((!double.IsNaN(Direction))? (Direction * 200 / System.Math.PI).ToString():Direction.ToString()) + \"/Dist: \" + Distance.ToString()+ \"/Height: \" + HeightMeasure.ToString()}]")]
    internal class SessionMeasure
    {
        #region 私有字段

        private DatSession session;     //所在的段
        private MeasurePoint fromPoint;      //观测值起始点
        private MeasurePoint toPoint;        //观测值指向点
        private double direction;       //方向值（弧度）
        private double distance;        //边长值（米）
        private double eastingMeasure;    //E坐标值
        private double northingMeasure;   //N坐标值
        private double heightMeasure;    //高程值

        #endregion

        #region 初始化参数

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="session">所在的测段</param>
        internal SessionMeasure(DatSession session)
        {
            // The session is the only required argument. The points start as null and every value
            // starts as absent.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.session = session;
            this.fromPoint = null;
            this.toPoint = null;
            // NaN is the absence marker. Setting a property back to NaN removes the value, while
            // zero counts as present.
            this.direction = double.NaN;
            this.distance = double.NaN;
            this.eastingMeasure = double.NaN;
            this.northingMeasure = double.NaN;
            this.heightMeasure = double.NaN;
        }

        #endregion
        #region  属 性

        /// <summary>
        /// 获取对应的地形测段对象
        /// </summary>
        internal DatSession Session
        {
            get
            {
                return session;
            }
        }

        /// <summary>
        /// 方向观测值
        /// </summary>
        internal double Direction
        {
            // The direction is in radians, as the field comment says. No range is enforced, and
            // the approximation code adds it to the orientation before taking sin and cos.
            get { return this.direction; }
            set { this.direction = value; }
        }

        /// <summary>
        /// 该测站是否具有方向观测值
        /// </summary>
        internal bool IsDirection
        {
            get
            {
                // Only NaN counts as missing, so an infinite direction would still report as
                // present.
                if (double.IsNaN(this.direction))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 距离观测值
        /// </summary>
        internal double Distance
        {
            get { return this.distance; }
            set { this.distance = value; }
        }

        /// <summary>
        /// 该测段是否具有距离观测值
        /// </summary>
        internal bool IsDistance
        {
            get
            {
                // The same NaN test decides whether the distance is used in the orientation and
                // free-station calculations.
                if (double.IsNaN(this.distance))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 东方向增量观测值
        /// </summary>
        internal double EastingMeasure
        {
            // The transformation cases read this value as the start easting of a common point when
            // the from-point is fixed.
            get { return this.eastingMeasure; }
            set { this.eastingMeasure = value; }
        }

        /// <summary>
        /// 该测段是否具有东方向增量观测值
        /// </summary>
        internal bool IsEastingMeasure
        {
            get
            {
                if (double.IsNaN(this.eastingMeasure))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 北方向增量观测值
        /// </summary>
        internal double NorthingMeasure
        {
            // This is read as the start northing of a common point, paired with EastingMeasure, by
            // the transformation cases.
            get { return this.northingMeasure; }
            set { this.northingMeasure = value; }
        }

        /// <summary>
        /// 该测段是否具有北方向增量观测值
        /// </summary>
        internal bool IsNorthingMeasure
        {
            get
            {
                if (double.IsNaN(this.northingMeasure))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 高程增量观测值
        /// </summary>
        internal double HeightMeasure
        {
            get { return this.heightMeasure; }
            set { this.heightMeasure = value; }
        }

        /// <summary>
        /// 该测段是否具有高程增量观测值
        /// </summary>
        internal bool IsHeightMeasure
        {
            get
            {
                if (double.IsNaN(this.heightMeasure))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 方向（角度）测量的起点坐标，或增量测量的起点坐标
        /// </summary>
        internal MeasurePoint FromPoint
        {
            // The from-point is null until set. The approximation code reads FromPoint.Coordinate
            // directly, so it must be assigned before the measure is processed.
            get { return this.fromPoint; }
            set { this.fromPoint = value; }
        }

        /// <summary>
        /// 方向（角度）测量的终点坐标
        /// </summary>
        internal MeasurePoint ToPoint
        {
            // The to-point's Coordinate must also be present before processing, because its known
            // state decides how each measure is used.
            get { return this.toPoint; }
            set { this.toPoint = value; }
        }
        #endregion
    }
}
