/*
 * Computes approximate plane coordinates for survey sessions, and proceeds only when the data pass
 * checks and thresholds. CalculatePlanimetry runs one pass over approximateDatSessions and
 * dispatches each session on its Type to CalculateOrientation, CalculateTransformation or
 * PlanimetryMoveablePointCoordinate. The protected overrides classify a session and solve it.
 * GetOrientationCase separates a known station from a free station, and GetTransformationCase
 * picks a translation, Helmert or affine fit from the number of fixed common points. Solvers that
 * miss a threshold return without writing values; an ApproximationException becomes a message on
 * calculationMessages. After each pass, session counts decide whether everything is finished,
 * progress has stalled, or another pass should follow.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Matrices;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// 安全的点位计算
    /// </summary>
    /// <remarks>
    /// 具体算法详细请参照《点位计算文档.doc》
    /// </remarks>
    internal class SafeApproximationImp : ApproximationImp
    {
        /// <summary>
        /// Scale factor for the radian quantities in the least-squares direction rows of
        /// CalculateOrientationFreeStation. Direction coefficients and residuals are multiplied by
        /// it, and the orientation correction is divided by it, so both places must use the same
        /// value.
        /// </summary>
        private const double rho = 636619.7723675814;

        /// <summary>
        /// Adds no state of its own. The parameters, calculationMessages, approximateDatSessions,
        /// project and previousSession members used below are not declared in this class.
        /// </summary>
        internal SafeApproximationImp(ProProject project) :
            base(project)
        {
        }

        /// <summary>
        /// 获取定向元素情况。排除明显的错误情况。
        /// 如果可以解算，则返回具体情况；否则返回 OrientationType.UnKnown。
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        protected override OrientationType GetOrientationCase(DatSession session)
        {
            // A session that is not terrestrial is never classified, whatever its measures hold.
            if (!session.IsTerrestrialSession)
            {
                return OrientationType.UnKnown;
            }

            // The first counter counts every direction measure to a known target, including those
            // that also carry a distance. The second counts only those that also have a distance,
            // and the third counts every direction measure.
            int knownPurePointCount = 0;//知道下一未知点坐标的纯角度观测量记数
            int knownPoinCount = 0;//知道下一未知点坐标的观测量记数
            int directionCount = 0;//测站测量中的角度量记数

            // pointIndex only makes sure the first measure's from-point is read once, so the
            // station counts as known or unknown from the first measure alone.
            int pointIndex = 0;
            bool isFromKnown = false;

            foreach (SessionMeasure chaMea in session.SessionMeasures)
            {
                if (pointIndex == 0)
                {
                    isFromKnown = chaMea.FromPoint.Coordinate.IsKnown;
                    pointIndex++;
                }
                if (chaMea.ToPoint.Coordinate.IsKnown && chaMea.IsDirection)
                {
                    knownPurePointCount++;
                    if (chaMea.IsDistance)
                    {
                        knownPoinCount++;
                    }
                }
                if (chaMea.IsDirection)
                {
                    directionCount++;
                }
                // The loop stops once four known-target directions have been seen, because no test
                // below needs more. directionCount is then already at least 4, so the NoDirection
                // test is unaffected.
                if (knownPurePointCount > 3)
                {
                    break;
                }
            }
            // An empty session ends here with NoDirection, since no measure ever raised
            // directionCount.
            if (directionCount == 0)
            {
                return OrientationType.NoDirection;
            }
            // For example, a known station with two directions to known points gives
            // DirectionKnownPoint. With only one such direction, the code falls through to
            // UnKnown, because the other branches need an unknown station.
            if (isFromKnown && knownPurePointCount > 1)
            {
                //测站已知，并且有两个以上的纯角方向观测值
                return OrientationType.DirectionKnownPoint;
            }
            // An unknown station needs at least three direction-plus-distance measures to known
            // points. These are counted per measure, not per distinct point.
            if (!isFromKnown && knownPoinCount > 2)
            {
                //测站未知，有大于三个边角完整的观测数据
                return OrientationType.FreeStation;
            }
            // Without enough distances, an unknown station still qualifies as free when at least
            // four directions reach known points.
            if (!isFromKnown && knownPurePointCount > 3)
            {
                //测站未知，有大于三个角度观测数据
                return OrientationType.FreeStation;
            }
            return OrientationType.UnKnown;
        }


        /// <summary>
        /// 计算近似定向
        /// </summary>
        /// <param name="session"></param>
        /// <remarks>
        /// 在角度和已知点至少是被一个距离直观测信息相连，并且距离和角度必须是从同一点观测得到。否则，输入数据时被判断为不合理，抛出异常。
        /// 算法详细请参照《点位计算文档.doc》
        /// </remarks>
        protected override void CalculateOrientationBetweenKnownPoints(DatSession session)
        {
            // Only an ApproximationException is caught. It becomes an Error message tied to this
            // session and does not propagate to the caller.
            try
            {
                if (!session.IsTerrestrialSession)
                {
                    return;
                }
                // The station position is taken once from the first measure and reused for every
                // orientation estimate and every new point.
                double eMeasure = 0.0, nMeasure = 0.0;
                DatCoordinate fromKnownPointCoordinate = null;

                List<double> iORList = new List<double>();

                foreach (SessionMeasure chaMea in session.SessionMeasures)
                {
                    // The first measure fixes the station, and that station must have known
                    // coordinates.
                    if (fromKnownPointCoordinate == null)
                    {
                        fromKnownPointCoordinate = chaMea.FromPoint.Coordinate;
                        if (!fromKnownPointCoordinate.IsKnown)
                        {
                            throw new Exceptions.UnexpectedException(Properties.Resources.ExUnexpectedCoordinateOfStandpointIsUnknown);
                        }
                        eMeasure = fromKnownPointCoordinate[DatCoordinate.Axis.East];
                        nMeasure = fromKnownPointCoordinate[DatCoordinate.Axis.North];
                    }
                    else
                    {
                        // Every later measure must start from the same coordinate ID. A measure
                        // from any other station aborts the whole session.
                        if (chaMea.FromPoint.Coordinate.ID != fromKnownPointCoordinate.ID)
                        {
                            throw new Exceptions.UnexpectedException(Properties.Resources.ExUnexpectedCoordinateOfMeasureStandpointNotIdentical);
                        }
                    }
                    // Each direction to a known target gives one orientation estimate: the bearing
                    // from station to target minus the measured direction, brought into a circle
                    // range by TrimRadianCircleAngle. For example, a bearing of 1.0 rad and a
                    // direction of 0.4 rad give 0.6 rad.
                    if (chaMea.ToPoint.Coordinate.IsKnown && chaMea.IsDirection)
                    {
                        //计算实测坐标方位角与实测方位角之间的差值
                        //这个差值组成了向量{iOR}
                        double diff = Tool.CalculateBearing(eMeasure, nMeasure,
                            chaMea.ToPoint.Coordinate[DatCoordinate.Axis.East],
                            chaMea.ToPoint.Coordinate[DatCoordinate.Axis.North])
                            - chaMea.Direction;
                        iORList.Add(Tool.TrimRadianCircleAngle(diff));
                    }
                }
                // A session with no direction to a known target has nothing to average and is
                // rejected.
                if (iORList.Count == 0)
                {
                    throw new Exceptions.UnexpectedException(Properties.Resources.ExUnexpectedUnderMinimumOfDirectionMeasures);
                }

                //计算加权取中后的近似定向角
                double orient = Tool.MeanAngle(iORList);

                //计算 Std(iOR)，叫前验单位权中误差
                double stdAngle = Tool.StdAngle(orient, iORList);
                // If the estimates spread beyond ApprOrientationThreshold, or the mean is NaN, the
                // method returns silently. The orientation stays unset and IsAllPositionComputed
                // is not raised.
                if (stdAngle > this.parameters.ApprOrientationThreshold || double.IsNaN(orient))
                {
                    return;
                }

                // This must be stored before the next loop, which reads the orientation back from
                // the session.
                session.ApproximateOrientation = orient;//设置定向角
                
                foreach (SessionMeasure chaMea in session.SessionMeasures)
                {
                    // Only unknown targets that have both direction and distance get positions.
                    // East uses sin and north uses cos of orientation plus direction. For example,
                    // orientation 0.5, direction 0.2 and distance 100 add about 64.42 to east and
                    // 76.48 to north.
                    if (!chaMea.ToPoint.Coordinate.IsKnown && chaMea.IsDirection && chaMea.IsDistance)
                    {
                        double eApp = eMeasure + chaMea.Distance * System.Math.Sin(session.ApproximateOrientation + chaMea.Direction);
                        double nApp = nMeasure + chaMea.Distance * System.Math.Cos(session.ApproximateOrientation + chaMea.Direction);
                        chaMea.ToPoint.Coordinate.EastingApproximation = eApp;
                        chaMea.ToPoint.Coordinate.NorthingApproximation = nApp;
                    }
                }
                // The flag is raised even when some unknown targets lacked a distance and so
                // received no approximation.
                session.IsAllPositionComputed = true;
            }
            catch (ApproximationException ex)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Error, ex.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }

        /// <summary>
        /// 计算定向角度。
        /// 对于测站未知的测段，根据已知点坐标和测量值取中的方法，解算测站坐标和定向角度。
        /// 如果在已知点为必须存在足够的角度和边长观测信息，否则计算不会成功。
        /// 算法详细请参照《点位计算文档.doc》
        /// </summary>
        /// <param name="session">观测测段</param>
        protected override void CalculateOrientationFreeStation(DatSession session)
        {
            // This has the same error handling as the known-station case: an
            // ApproximationException becomes an Error message for the session.
            try
            {
                #region 使用测量值取中方法解算定向角度和测站坐标

                //计算坐标方位角和定向角
                int angleMeasureCount = 0;
                // totalMeasureCount equals the number of rows in the least-squares system: one for
                // each direction and one for each distance to a known point. The same loop order
                // is used when the rows are filled.
                int totalMeasureCount = 0;
                int pointWithAngleCount = 0;
                int pointWithDistanceCount = 0;

                // These ID lists make the point counters count distinct known targets. Repeated
                // measures to the same point still add rows but add nothing to pointWithAngleCount
                // or pointWithDistanceCount.
                List<long> pointWithAngleHasBeenAdded = new List<long>();
                List<long> pointWithDistanceHasBeenAdded = new List<long>();
                foreach (SessionMeasure chaMea in session.SessionMeasures)
                {
                    if (chaMea.ToPoint.Coordinate.IsKnown)
                    {
                        if (chaMea.IsDirection)
                        {
                            angleMeasureCount++;
                            totalMeasureCount++;
                            if (!pointWithAngleHasBeenAdded.Contains(chaMea.ToPoint.Coordinate.ID))
                            {
                                pointWithAngleCount++;
                                pointWithAngleHasBeenAdded.Add(chaMea.ToPoint.Coordinate.ID);
                            }
                            if (chaMea.IsDistance)
                            {
                                totalMeasureCount++;
                                if (!pointWithDistanceHasBeenAdded.Contains(chaMea.ToPoint.Coordinate.ID))
                                {
                                    pointWithDistanceCount++;
                                    pointWithDistanceHasBeenAdded.Add(chaMea.ToPoint.Coordinate.ID);
                                }
                            }
                        }
                        else if (chaMea.IsDistance)
                        {
                            // A distance without a direction to a known point adds a row but does
                            // not count toward pointWithDistanceCount.
                            totalMeasureCount++;
                        }
                    }
                }

                double eApp, nApp, orApp;
                // Both solvable branches below set the iteration limit to three passes.
                int interIterationTimes = 4;
                // More than two distinct known points with distance choose the intersection start.
                // Otherwise, more than three distinct points with direction choose resection.
                // Anything less returns with nothing written. These counts are of distinct points,
                // unlike the per-measure counts in GetOrientationCase.
                if (pointWithDistanceCount > 2)
                {
                    CalculateOrientatedIntersection(session, out eApp, out nApp, out orApp);
                    interIterationTimes = 3;
                }
                else if (pointWithAngleCount > 3)
                {
                    CalculateOrientatedResection(session, out eApp, out nApp, out orApp);
                    interIterationTimes = 3;
                }
                else
                {
                    return;
                }

                // A NaN start position from either closed-form solution is raised as an
                // ApproximationException and reported as an Error message below.
                if (double.IsNaN(eApp) || double.IsNaN(nApp))
                {
                    throw new ApproximationException(Properties.Resources.ExceptionNoCalculateCoordinatesFreeStation);
                }

                #endregion

                #region 使用最小二乘方法进一步解算定向角度和测站坐标

                //+++一个测站迭代开始+++
                int loopIndex = 0;//测量改正数迭代计数
                bool isCorrectionBeLowerThanRequestPrecision = false;

                Matrix bigMatrix, coMatrix, calculateMatrix, intervalLeftMatrix, intervalOutputMatrix;
                // With directions present, the unknowns are the station easting, the station
                // northing and the orientation, giving three columns.
                if (angleMeasureCount > 0)
                {
                    bigMatrix = Matrix.CreateMatrix(MatrixType.Normal, totalMeasureCount, 3);
                    calculateMatrix = Matrix.CreateMatrix(MatrixType.Normal, 3, 3);
                    intervalLeftMatrix = Matrix.CreateMatrix(MatrixType.Normal, 3, 3);
                    intervalOutputMatrix = Matrix.CreateMatrix(MatrixType.Normal, 3, 1);
                }
                else
                {
                    bigMatrix = Matrix.CreateMatrix(MatrixType.Normal, totalMeasureCount, 2);
                    calculateMatrix = Matrix.CreateMatrix(MatrixType.Normal, 2, 2);
                    intervalLeftMatrix = Matrix.CreateMatrix(MatrixType.Normal, 2, 2);
                    intervalOutputMatrix = Matrix.CreateMatrix(MatrixType.Normal, 2, 1);
                }
                // coMatrix holds one residual per row, in the same order as bigMatrix.
                coMatrix = Matrix.CreateMatrix(MatrixType.Normal, totalMeasureCount, 1);
                // eInterApp and nInterApp start from the closed-form station position and are
                // corrected in place each pass. orApp is corrected the same way.
                double eMeasure = 0, nMeasure = 0, eInterApp = eApp, nInterApp = nApp;
                int measurementIndex;
                do//内部迭代--观测值改正
                {
                    // The row index restarts every pass, so each pass overwrites the same rows in
                    // the same measure order.
                    measurementIndex = 0;//观测值系数阵和常数阵序号记数
                    foreach (SessionMeasure chaMea in session.SessionMeasures)
                    {
                        if (chaMea.ToPoint.Coordinate.IsKnown)
                        {
                            #region 已知点方向观测值

                            if (chaMea.IsDirection)
                            {
                                #region 指向点坐标记录

                                eMeasure = chaMea.ToPoint.Coordinate[DatCoordinate.Axis.East];
                                nMeasure = chaMea.ToPoint.Coordinate[DatCoordinate.Axis.North];
                                #endregion

                                #region 方向改正数计算

                                // s0 is the squared station-to-target distance. The first two
                                // coefficients are the derivatives of the bearing with respect to
                                // station easting and northing, divided by 1000 to match the
                                // scaled coordinate unknowns and multiplied by rho. The third, -1,
                                // is the orientation term.
                                double s0 = System.Math.Pow(eMeasure - eInterApp, 2) + System.Math.Pow(nMeasure - nInterApp, 2);
                                bigMatrix[measurementIndex, 0] = (-(nMeasure - nInterApp) / (s0 * 1000)) * rho;
                                bigMatrix[measurementIndex, 1] = ((eMeasure - eInterApp) / (s0 * 1000)) * rho;
                                bigMatrix[measurementIndex, 2] = -1;
                                double bSideToApp = Tool.CalculateBearing(eInterApp, nInterApp, eMeasure, nMeasure);
                                // The direction residual comes from Tool.CalculateResidual using
                                // the measured direction, the computed bearing and the current
                                // orientation. It is scaled by rho like its coefficients.
                                double angleResidual = Tool.CalculateResidual(chaMea.Direction, bSideToApp, orApp);
                                coMatrix[measurementIndex, 0] = (angleResidual) * rho;
                                measurementIndex++;

                                #endregion
                            }

                            #endregion

                            #region 已知点边长观测值

                            if (chaMea.IsDistance)
                            {
                                //指向点坐标记录
                                eMeasure = chaMea.ToPoint.Coordinate[DatCoordinate.Axis.East];
                                nMeasure = chaMea.ToPoint.Coordinate[DatCoordinate.Axis.North];

                                // For a distance row, the coefficients are the derivatives of the
                                // distance with respect to station easting and northing. The
                                // residual is in metres times 1000, which is why the coordinate
                                // corrections are divided by 1000 below.
                                double distanceToApp = Tool.CalculateHorizontalDistance(eMeasure, nMeasure, eInterApp, nInterApp);

                                bigMatrix[measurementIndex, 0] = -(eMeasure - eInterApp) / distanceToApp;
                                bigMatrix[measurementIndex, 1] = -(nMeasure - nInterApp) / distanceToApp;
                                if (angleMeasureCount > 0)
                                {
                                    // This is set explicitly because the matrix is reused across
                                    // passes and a distance has no orientation term.
                                    bigMatrix[measurementIndex, 2] = 0;
                                }

                                coMatrix[measurementIndex, 0] = ((chaMea.Distance - distanceToApp) * 1000);
                                measurementIndex++;
                            }

                            #endregion
                        }
                    }

                    // Solves the normal equations x = (AᵀA)⁻¹·Aᵀ·l for the corrections to easting,
                    // northing and orientation.
                    calculateMatrix = bigMatrix.Transpose();
                    calculateMatrix *= bigMatrix;
                    intervalLeftMatrix = calculateMatrix.Invert();
                    calculateMatrix = bigMatrix.Transpose();
                    calculateMatrix = intervalLeftMatrix * calculateMatrix;
                    intervalOutputMatrix = calculateMatrix * coMatrix;

                    // The scaling is undone: the coordinate corrections return to metres and the
                    // orientation correction returns to radians.
                    double eCorrection = intervalOutputMatrix[0, 0] / 1000;
                    double nCorrection = intervalOutputMatrix[1, 0] / 1000;
                    double orCorrection = intervalOutputMatrix[2, 0] / rho;

                    eInterApp += eCorrection;
                    nInterApp += nCorrection;
                    if (angleMeasureCount > 0)
                    {
                        // After correction, the orientation is brought back into the circle range
                        // by TrimRadianCircleAngle.
                        orApp = Tool.TrimRadianCircleAngle(orApp + orCorrection);
                    }

                    // Iteration stops once all three corrections, already applied, are below 0.1.
                    // That is 0.1 coordinate units for easting and northing and 0.1 rad for the
                    // orientation.
                    if (System.Math.Abs(eCorrection) < 0.1 && System.Math.Abs(nCorrection) < 0.1 && System.Math.Abs(orCorrection) < 0.1)
                    {
                        isCorrectionBeLowerThanRequestPrecision = true;
                        break;
                    }

                    // If no pass reaches the limit within the allowed passes, the method returns
                    // below without writing anything to the session.
                    loopIndex++;
                } while (loopIndex < interIterationTimes);//迭代一定次数，使计算的值更精确

                //+++一个测站迭代结束+++

                if (!isCorrectionBeLowerThanRequestPrecision)
                {
                    return;
                }

                #endregion

                #region 计算定向角度

                //经过修正之后测站坐标
                double eOri = eInterApp;
                double nOri = nInterApp;

                List<double> iORList = new List<double>();

                //计算实测坐标方位角与实测方位角之间的差值，叫实测方位角
                //这个差值组成了向量{iOR}
                foreach (SessionMeasure chaMea in session.SessionMeasures)
                {
                    // The orientation is recomputed from the adjusted station, in the same way as
                    // the known-station case.
                    if (chaMea.ToPoint.Coordinate.IsKnown && chaMea.IsDirection)
                    {
                        double diff = Tool.CalculateBearing(eOri, nOri,
                            chaMea.ToPoint.Coordinate[DatCoordinate.Axis.East],
                            chaMea.ToPoint.Coordinate[DatCoordinate.Axis.North])
                            - chaMea.Direction;
                        iORList.Add(Tool.TrimRadianCircleAngle(diff));
                    }
                }
                if (iORList.Count == 0)
                {
                    throw new Exceptions.UnexpectedException(Properties.Resources.ExUnexpectedUnderMinimumOfDirectionMeasures);
                }

                //计算加权取中后的定向角
                double orient = Tool.MeanAngle(iORList);

                //计算 Std(iOR)，叫前验单位权中误差
                double stdAngle = Tool.StdAngle(orient, iORList);
                // The spread limit here is 1.2 times the known-station threshold. For example, a
                // threshold of 0.01 allows up to 0.012.
                if (stdAngle > this.parameters.ApprOrientationThreshold * 1.2 || double.IsNaN(orient))
                {
                    return;
                }
                session.ApproximateOrientation = orient;//设置定向角

                #endregion

                #region 设置未知点位近似值

                // The station is the first measure's from-point. It receives the adjusted
                // coordinates as approximations, and this happens only once.
                DatCoordinate pointBeSet = null;

                foreach (SessionMeasure chaMea in session.SessionMeasures)
                {
                    if (pointBeSet == null)
                    {
                        pointBeSet = chaMea.FromPoint.Coordinate;

                        //坐标赋值                    
                        pointBeSet.EastingApproximation = eOri;
                        pointBeSet.NorthingApproximation = nOri;
                    }
                    // Only unknown targets that have both direction and distance get coordinates.
                    // Points measured by direction alone stay unset.
                    if (!chaMea.ToPoint.Coordinate.IsKnown && chaMea.IsDirection && chaMea.IsDistance)
                    {
                        //计算近似值
                        //须保证 alpha 与 eOri 和 nOri 坐标平面的X和Y轴的夹角应该一致
                        //X方向表示:  XPoint = XStart + Distance * sin(alpha)
                        //Y方向表示:  YPoint = YStart + Distance * cos(alpha)
                        double ePoint = eOri + chaMea.Distance * System.Math.Sin(session.ApproximateOrientation + chaMea.Direction);
                        double nPoint = nOri + chaMea.Distance * System.Math.Cos(session.ApproximateOrientation + chaMea.Direction);
                        chaMea.ToPoint.Coordinate.EastingApproximation = ePoint;
                        chaMea.ToPoint.Coordinate.NorthingApproximation = nPoint;
                    }
                }
                // The flag is raised only after the station and all qualifying targets have been
                // written.
                session.IsAllPositionComputed = true;

                #endregion
            }
            catch (ApproximationException ex)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Error, ex.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }

        /// <summary>
        /// 获取最少公共点的数量
        /// </summary>
        /// <param name="session">地形测段</param>
        /// <returns>公共点数量</returns>
        protected override int GetTransCommonPointsNumber(DatSession session)
        {
            // The counter counts measures whose from-point is fixed, not distinct points. The same
            // fixed point measured twice counts as two.
            int rlt = 0;
            foreach (SessionMeasure sm in session.SessionMeasures)
            {
                if (sm.FromPoint.Coordinate.IsFixed)
                {
                    rlt++;
                    // The count is capped at 10 because callers only compare it with 1, 2 and 3.
                    if (rlt >= 10)
                    {
                        break;
                    }
                }
            }
            return rlt;
        }

        /// <summary>
        /// 获取坐标变换参数个数
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        protected override TransformationType GetTransformationCase(DatSession session)
        {
            // The transformation case depends on which session parameters are flagged as new and
            // on the number of fixed common points.
            int commonPointNum = GetTransCommonPointsNumber(session);
            bool isVECompute = false;   //坐标偏差是否待计算
            bool isSRCompute = false;   //比例因子或旋转角度是否待计算
            bool isComplexCompute = false;  //比例因子及旋转角度是否待计算
            // A new easting or northing shift requests a translation. Any new rotation or scale
            // requests a Helmert fit. Both rotations new, or both scales new, request the full
            // affine fit.
            if (session.IsDeltaENew || session.IsDeltaNNew)
            {
                isVECompute = true;
            }
            if (session.IsRot1New || session.IsRot2New || session.IsScaleENew || session.IsScaleNNew)
            {
                isSRCompute = true;
            }
            if ((session.IsRot1New && session.IsRot2New) || (session.IsScaleENew && session.IsScaleNNew))
            {
                isComplexCompute = true;
            }

            // When no parameter is flagged as new, no transformation is needed, whatever the point
            // count.
            if (!isVECompute && !isSRCompute && !isComplexCompute)
            {
                return TransformationType.NoTransformation;
            }
            // The strictest case is tried first and the code falls back from there. For example,
            // both rotations new with only two common points gives Helmert. A new rotation alone
            // with one point gives UnKnown, unless a shift is also new, which gives Translation.
            if (isComplexCompute && commonPointNum >= 3)
            {
                return TransformationType.Affin;
            }
            if (isSRCompute && commonPointNum >= 2)
            {
                return TransformationType.Helmert;
            }
            if (isVECompute && commonPointNum >= 1)
            {
                return TransformationType.Translation;
            }

            return TransformationType.UnKnown;
        }

        /// <summary>
        /// 计算近似坐标——坐标偏差参数
        /// </summary>
        /// <param name="session"></param>
        /// <remarks>
        /// 计算近似坐标时，先判断用于解算坐标变换参数的公共点个数，
        /// 如个数符合情况一：ΔE,ΔN 中至少有一个元素值为待计算，且满足计算所需的最少起始坐标已知点数目要求，
        /// 则计算结算坐标变换参数，并根据重心归算至公共点的方法计算待计算点位的近似坐标。
        /// </remarks>
        protected override void CalculateTransformationCaseOne(DatSession session)
        {
            // Only the first fixed from-point is used. Its EastingMeasure and NorthingMeasure are
            // the start coordinates, and the fixed point's own coordinates are the end
            // coordinates.
            double commonPointStartE = 0.0, commonPointStartN = 0.0, commonPointEndE = 0.0, commonPointEndN = 0.0,
                    centerStartE = 0.0, centerStartN = 0.0, centerEndE = 0.0, centerEndN = 0.0;
            int pointWithKonwnCoorNum = 0;
            try
            {
                foreach (SessionMeasure sm in session.SessionMeasures)
                {
                    if (sm.FromPoint.Coordinate.IsFixed)
                    {
                        if (pointWithKonwnCoorNum == 0)
                        {
                            commonPointStartE = Convert.ToDouble(sm.EastingMeasure);
                            commonPointEndE = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            commonPointStartN = Convert.ToDouble(sm.NorthingMeasure);
                            commonPointEndN = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        pointWithKonwnCoorNum++;
                    }

                    //设置计算时必须的公共点数量
                    if (pointWithKonwnCoorNum >= 1)
                    {
                        // One common point is enough, so the scan stops at the first fixed
                        // from-point.
                        break;
                    }
                }

                //公共点<=0
                if (pointWithKonwnCoorNum < 1)
                {
                    // A session without any fixed from-point returns silently, with no message.
                    return;
                }

                // With a single point, each centre is that point itself, so the shift comes
                // entirely from the start and end centres.
                centerStartE = commonPointStartE;
                centerStartN = commonPointStartN;
                commonPointStartE -= centerStartE;
                commonPointStartN -= centerStartN;

                centerEndE = commonPointEndE;
                centerEndN = commonPointEndN;
                commonPointEndE -= centerEndE;
                commonPointEndN -= centerEndN;

                // No parameters are solved here. StoreStdTransformationParameter is called instead
                // of the StoreCalculatedTransformationParameter used by the other two cases.
                StoreStdTransformationParameter(session);

                CalculateApproximateCoordinateByCentreGravity(session, centerStartE, centerStartN, centerEndE, centerEndN);
            }
            catch (ApproximationException ex)
            {
                // Transformation failures are logged as Notice, whereas the orientation solvers
                // log Error.
                CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, ex.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }

        /// <summary>
        /// 计算近似坐标——右移、旋转、缩放
        /// </summary>
        /// <param name="session"></param>
        /// <remarks>
        ///如个数符合情况二：在两期控制点No1和No2中含有与目前粗差标志为假的点的公共点数最大为两个，
        ///且满足计算所需的最少起始坐标已知点数目，则认为当前测段坐标变换满足情况二，该测段变换参数按公式计算。
        ///若当前测段的测段固有属性ΔE、ΔN都为待计算（缺省值为不计算），则根据变换参数将当前测站期No1中的点位坐标近似值传递到当前测段期No2。
        /// </remarks>
        protected override void CalculateTransformationCaseTwo(DatSession session)
        {
            // The first two usable fixed from-points are collected as start and end coordinate
            // pairs.
            double startE1 = 0.0, startN1 = 0.0, startE2 = 0.0, startN2 = 0.0,
                    endE1 = 0.0, endN1 = 0.0, endE2 = 0.0, endN2 = 0.0,
                    centerStartE = 0.0, centerStartN = 0.0, centerEndX = 0.0, centerEndY = 0.0;
            int pointWithKonwnCoorNum = 0;
            try
            {
                foreach (SessionMeasure sm in session.SessionMeasures)
                {
                    if (sm.FromPoint.Coordinate.IsFixed)
                    {
                        if (pointWithKonwnCoorNum == 0)
                        {
                            startE1 = Convert.ToDouble(sm.EastingMeasure);
                            endE1 = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            startN1 = Convert.ToDouble(sm.NorthingMeasure);
                            endN1 = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        else if (pointWithKonwnCoorNum == 1)
                        {
                            startE2 = Convert.ToDouble(sm.EastingMeasure);
                            endE2 = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            startN2 = Convert.ToDouble(sm.NorthingMeasure);
                            endN2 = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            //如果这两点坐标一致，不满足计算条件，则继续查找下一点
                            //这个要理解是：要计算旋转角，则需要计算方位角，而方位角至少需要两个点才能解算
                            if ((Tool.EqualsLazy(startE1, startE2) && Tool.EqualsLazy(startN1, startN2)) ||
                                (Tool.EqualsLazy(endE1, endE2) && Tool.EqualsLazy(endN1, endN2)))
                            {
                                // A second point that coincides with the first in either its start
                                // or its end coordinates is skipped without counting, so the next
                                // fixed point is tried as the second.
                                continue;
                            }
                        }

                        pointWithKonwnCoorNum++;
                    }

                    //设置计算时必须的公共点数量
                    if (pointWithKonwnCoorNum >= 2)
                    {
                        break;
                    }
                }

                //公共点<=0
                if (pointWithKonwnCoorNum < 2)
                {
                    // Fewer than two distinct fixed points means the fit cannot be made, and the
                    // method returns without a message.
                    return;
                }

                // Both point sets are reduced to their midpoints. For example, start eastings 100
                // and 110 give a centre of 105 and reduced values of -5 and +5.
                centerStartE = (startE1 + startE2) / 2;
                centerStartN = (startN1 + startN2) / 2;
                startE1 -= centerStartE;
                startE2 -= centerStartE;
                startN1 -= centerStartN;
                startN2 -= centerStartN;

                centerEndX = (endE1 + endE2) / 2;
                centerEndY = (endN1 + endN2) / 2;
                endE1 -= centerEndX;
                endE2 -= centerEndX;
                endN1 -= centerEndY;
                endN2 -= centerEndY;

                //系数矩阵A
                Matrix coeMatrix = Matrix.CreateMatrix(MatrixType.Normal, 4, 4);
                //常数矩阵
                Matrix conMatrix = Matrix.CreateMatrix(MatrixType.Normal, 4, 1);

                // The unknowns are [ve, vn, a, b]. Each point gives startE = ve + a·endE + b·endN
                // and startN = vn + a·endN − b·endE. Two points give four equations for four
                // unknowns.
                coeMatrix[0, 2] = endE1;
                coeMatrix[0, 3] = endN1;
                coeMatrix[0, 0] = 1;
                coeMatrix[1, 2] = endN1;
                coeMatrix[1, 3] = -endE1;
                coeMatrix[1, 1] = 1;
                coeMatrix[2, 2] = endE2;
                coeMatrix[2, 3] = endN2;
                coeMatrix[2, 0] = 1;
                coeMatrix[3, 2] = endN2;
                coeMatrix[3, 3] = -endE2;
                coeMatrix[3, 1] = 1;

                conMatrix[0, 0] = startE1;
                conMatrix[1, 0] = startN1;
                conMatrix[2, 0] = startE2;
                conMatrix[3, 0] = startN2;
                //公式为 {X} = ([A]^T * [A])^-1 * [A]^T * {L}
                Matrix transMatrix = coeMatrix.Transpose();
                Matrix multMatrix = transMatrix * coeMatrix;
                Matrix invMatrix = multMatrix.Invert();
                Matrix rightMatrix = invMatrix * transMatrix;
                Matrix answerMatrix = rightMatrix * conMatrix;

                //计算参数
                double ve = answerMatrix[0, 0];
                // Because both point sets are centred, ve and vn solve to zero apart from
                // rounding. The offset between the two centres is passed separately to
                // CalculateApproximateCoordinateByCentreGravity.
                double vn = answerMatrix[1, 0];
                // rot = atan(b / a) and scale = √(a² + b²). For example, a = 1, b = 0.01 gives rot
                // ≈ 0.01 rad and scale ≈ 1.00005. Atan2 keeps the quadrant when a < 0.
                double rot1 = System.Math.Atan2(answerMatrix[3, 0], answerMatrix[2, 0]);
                // The Helmert model has one rotation and one scale, so both axes receive the same
                // values.
                double rot2 = rot1;
                double scaleE = System.Math.Sqrt((answerMatrix[2, 0] * answerMatrix[2, 0])
                    + (answerMatrix[3, 0] * answerMatrix[3, 0]));
                double scaleN = scaleE;

                StoreCalculatedTransformationParameter(session, ve, vn, rot1, rot2, scaleE, scaleN);
                CalculateApproximateCoordinateByCentreGravity(session, centerStartE, centerStartN, centerEndX, centerEndY);
            }
            catch (ApproximationException ex)
            {
                // This is logged as a Notice at session level, like the other transformation
                // cases.
                CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, ex.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }

        /// <summary>
        /// 计算近似坐标——仿射变换
        /// </summary>
        /// <param name="session"></param>
        /// <remarks>
        /// 如个数符合情况三：在两期控制点No1和No2中含有与目前粗差标志为假的点的公共点数最大为三个，且满足计算所需的最少起始坐标已知点数目，
        /// 则认为当前测段坐标变换满足情况三，该测段变换参数按公式计算。
        /// 若当前测段的测段固有属性缺省，则根据变换参数将当前测站期No1中的点位坐标近似值传递到当前测段期No2。
        /// </remarks>
        protected override void CalculateTransformationCaseThree(DatSession session)
        {
            // Up to three usable fixed from-points are collected as start and end pairs for the
            // affine fit.
            double startE1 = 0.0, startN1 = 0.0, startE2 = 0.0, startN2 = 0.0, startE3 = 0.0, startN3 = 0.0,
                    endE1 = 0.0, endN1 = 0.0, endE2 = 0.0, endN2 = 0.0, endE3 = 0.0, endN3 = 0.0,
                    centerStartE = 0.0, centerStartN = 0.0, centerEndE = 0.0, centerEndN = 0.0;
            int pointWithKonwnCoorNum = 0;
            try
            {
                foreach (SessionMeasure sm in session.SessionMeasures)
                {
                    if (sm.FromPoint.Coordinate.IsFixed)
                    {
                        if (pointWithKonwnCoorNum == 0)
                        {
                            startE1 = Convert.ToDouble(sm.EastingMeasure);
                            endE1 = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            startN1 = Convert.ToDouble(sm.NorthingMeasure);
                            endN1 = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        else if (pointWithKonwnCoorNum == 1)
                        {
                            startE2 = Convert.ToDouble(sm.EastingMeasure);
                            endE2 = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            startN2 = Convert.ToDouble(sm.NorthingMeasure);
                            endN2 = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            if ((Tool.EqualsLazy(startE1, startE2) && Tool.EqualsLazy(startN1, startN2)) ||
                                (Tool.EqualsLazy(endE1, endE2) && Tool.EqualsLazy(endN1, endN2)))
                            {
                                // A second point that coincides with the first, in start or in end
                                // coordinates, is skipped without counting.
                                continue;
                            }
                        }
                        else if (pointWithKonwnCoorNum == 2)
                        {
                            startE3 = Convert.ToDouble(sm.EastingMeasure);
                            endE3 = sm.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            startN3 = Convert.ToDouble(sm.NorthingMeasure);
                            endN3 = sm.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            if ((Tool.EqualsLazy(startE1, startE3) && Tool.EqualsLazy(startN1, startN3)) ||
                                (Tool.EqualsLazy(startE2, startE3) && Tool.EqualsLazy(startN2, startN3)) ||
                                (Tool.EqualsLazy(endE1, endE3) && Tool.EqualsLazy(endN1, endN3)) ||
                                (Tool.EqualsLazy(endE2, endE3) && Tool.EqualsLazy(endN2, endN3)))
                            {
                                // A third point that coincides with either earlier point is
                                // skipped in the same way, so the next fixed point is tried.
                                continue;
                            }
                        }

                        pointWithKonwnCoorNum++;
                    }

                    //设置计算时必须的公共点数量
                    if (pointWithKonwnCoorNum >= 3)
                    {
                        break;
                    }
                }

                //公共点<=0
                if (pointWithKonwnCoorNum < 3)
                {
                    // Fewer than three distinct fixed points means the method returns without a
                    // message.
                    return;
                }
                //设置新坐标

                centerStartE = (startE1 + startE2 + startE3) / 3;
                // Both point sets are reduced to the centroid of their three points.
                centerStartN = (startN1 + startN2 + startN3) / 3;
                startE1 -= centerStartE;
                startE2 -= centerStartE;
                startE3 -= centerStartE;
                startN1 -= centerStartN;
                startN2 -= centerStartN;
                startN3 -= centerStartN;

                centerEndE = (endE1 + endE2 + endE3) / 3;
                centerEndN = (endN1 + endN2 + endN3) / 3;
                endE1 -= centerEndE;
                endE2 -= centerEndE;
                endE3 -= centerEndE;
                endN1 -= centerEndN;
                endN2 -= centerEndN;
                endN3 -= centerEndN;

                //系数矩阵A
                Matrix coeMatrix = Matrix.CreateMatrix(MatrixType.Normal, 6, 6);
                //常数矩阵
                Matrix conMatrix = Matrix.CreateMatrix(MatrixType.Normal, 6, 1);

                // The unknowns are x0..x5 = [ve, vn, c2, c3, c4, c5]. Each point gives startE = ve
                // + c4·endE + c3·endN and startN = vn − c2·endE + c5·endN. Three points give six
                // equations for six unknowns.
                coeMatrix[0, 4] = endE1;
                coeMatrix[0, 3] = endN1;
                coeMatrix[0, 0] = 1;
                coeMatrix[1, 2] = -endE1;
                coeMatrix[1, 5] = endN1;
                coeMatrix[1, 1] = 1;
                coeMatrix[2, 4] = endE2;
                coeMatrix[2, 3] = endN2;
                coeMatrix[2, 0] = 1;
                coeMatrix[3, 2] = -endE2;
                coeMatrix[3, 5] = endN2;
                coeMatrix[3, 1] = 1;
                coeMatrix[4, 4] = endE3;
                coeMatrix[4, 3] = endN3;
                coeMatrix[4, 0] = 1;
                coeMatrix[5, 2] = -endE3;
                coeMatrix[5, 5] = endN3;
                coeMatrix[5, 1] = 1;

                conMatrix[0, 0] = startE1;
                conMatrix[1, 0] = startN1;
                conMatrix[2, 0] = startE2;
                conMatrix[3, 0] = startN2;
                conMatrix[4, 0] = startE3;
                conMatrix[5, 0] = startN3;

                //公式为 {X} = ([A]^T * [A])^-1 * [A]^T * {L}
                Matrix transMatrix = coeMatrix.Transpose();
                Matrix multMatrix = transMatrix * coeMatrix;
                Matrix invMatrix = multMatrix.Invert();
                Matrix rightMatrix = invMatrix * transMatrix;
                Matrix answerMatrix = rightMatrix * conMatrix;

                //计算参数
                double ve = answerMatrix[0, 0];
                double vn = answerMatrix[1, 0];
                // Each axis gets its own rotation and scale. For example, an identity mapping
                // solves to x4 = x5 = 1 with x2 = x3 = 0, giving both rotations 0 and both scales
                // 1.
                double rot1 = System.Math.Atan2(answerMatrix[2, 0], answerMatrix[4, 0]);
                double rot2 = System.Math.Atan2(answerMatrix[3, 0], answerMatrix[5, 0]);
                double scaleE = System.Math.Sqrt((answerMatrix[4, 0] * answerMatrix[4, 0]) + (answerMatrix[2, 0] * answerMatrix[2, 0]));
                double scaleN = System.Math.Sqrt((answerMatrix[5, 0] * answerMatrix[5, 0]) + (answerMatrix[3, 0] * answerMatrix[3, 0]));
                StoreCalculatedTransformationParameter(session, ve, vn, rot1, rot2, scaleE, scaleN);
                // The solved parameters are stored before the approximate coordinates are carried
                // over through the two centroids.
                CalculateApproximateCoordinateByCentreGravity(session, centerStartE, centerStartN, centerEndE, centerEndN);
            }
            catch (ApproximationException ex)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, ex.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }

        /// <summary>
        /// 开始分段计算
        /// 从最后一次循环中得到的近似坐标未对点已知和标记的坐标记录起来的分段点计算。计算每个点的平均已知值和平均未知值，计算未知点的近似坐标。
        /// 算法详细请参照《点位计算文档.doc》
        /// </summary>
        /// <returns>水平近似计算状态</returns>
        internal override ApproximationCalculationStatus CalculatePlanimetry()
        {
            // Progress is measured by comparing the sum of CountSessions' second and fourth
            // outputs before and after this pass. The target is the sum of the first and third
            // outputs taken before the pass.
            int computedSessionCount = 0;                                            //已经得到近似值的测段的数量
            int sessionCountBeforthisRecursion = 0;                                  //上一次运算中得到了近似值测段的数量
            int totalSessionCount = 0;                                               //需要处理的总测段数量

            int lastcomputedSessionCount, lastsessionCountBeforthisRecursion, lastwaitSessionCount, lastInvalidSessionCount;
            approximateDatSessions.CountSessions(out lastcomputedSessionCount, out lastsessionCountBeforthisRecursion,
                out lastwaitSessionCount, out lastInvalidSessionCount);

            sessionCountBeforthisRecursion = lastsessionCountBeforthisRecursion + lastInvalidSessionCount;
            totalSessionCount = lastcomputedSessionCount + lastwaitSessionCount;

            // Each session is handled at most once per pass, and sessions already marked as done
            // are skipped.
            foreach (DatSession session in approximateDatSessions.Values)
            {
                switch (session.Type)
                {
                    case DatTypeSession.OrientationSessionOnly:
                        if (session.IsOrientationCalculated)
                        {
                            break;
                        }
                        CalculateOrientation(session);
                        break;
                    case DatTypeSession.OrientationSessionWithTransformation:
                    case DatTypeSession.TransformationSessionOnly:
                        if (session.IsTransformationCalculated)
                        {
                            break;
                        }
                        // A transformation session that cannot yet be computed is left for a later
                        // pass.
                        if (!CanTransformationSessionBeComputed(session))
                        {
                            break;
                        }
                        CalculateTransformation(session);
                        break;
                    case DatTypeSession.NetworkSession:
                        //一旦这个判断上了，就不要再继续以下的操作啦．
                        if (session.IsAllPositionComputed)
                        {
                            break;
                        }
                        PlanimetryMoveablePointCoordinate(session);
                        break;
                    default:
                        break;
                }

                // While the loop runs, previousSession holds the session handled just before the
                // current one. It is reset to null afterwards.
                previousSession = session;
            }
            previousSession = null;

            //看看计算能否能继续
            int computedSessionCount1, idsessionCountBeforthisRecursion1, waitSessionCount1, isInvalidSessionCount1;
            approximateDatSessions.CountSessions(out computedSessionCount1, out idsessionCountBeforthisRecursion1,
                out waitSessionCount1, out isInvalidSessionCount1);
            computedSessionCount = idsessionCountBeforthisRecursion1 + isInvalidSessionCount1;
            // When everything is done, the queued session messages are moved to the project,
            // followed by a project-level notice.
            if (computedSessionCount == totalSessionCount)
            {
                //全部计算完毕啦
                foreach (CalculationMessage msg in this.calculationMessages)
                {
                    project.InsertMessage(msg);
                }
                this.calculationMessages.Clear();
                CalculationMessage notice = new CalculationMessage(MessageLevel.Notice, Properties.Resources.NoticeApproximationPlanimetryAllSessionsComputed);
                notice.InsertElements(project.ID, ElementType.Project);
                project.InsertMessage(notice);
                return ApproximationCalculationStatus.AllFinished;
            }
            else if (sessionCountBeforthisRecursion == computedSessionCount)
            {
                //计算无法继续
                //将警告信息清掉,计算需要改为非安全计算
                this.calculationMessages.Clear();
                // If the progress count is unchanged, for example 3 before and 3 after the pass,
                // no session advanced and the caller is told to switch to the unsafe mode.
                return ApproximationCalculationStatus.ChangeToUnsafe;
            }
            else
            {
                //可继续计算，进入下一次递归
                //将警告信息清掉
                this.calculationMessages.Clear();
                // Progress was made but work remains. This pass's messages are dropped, so only
                // the messages from the finishing pass reach the project.
                return ApproximationCalculationStatus.Continue;
            }
        }
    }
}
