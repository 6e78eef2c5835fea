/*
 * Adapts AutoCAD's ProgressMeter to IStatusDisplay. The meter starts with the given status and a
 * limit of 100, and Value moves it forward one MeterProgress step per unit. Minimum,
 * UpdateInterval and Status are fixed and ignore assignments. Cancellation is only a local flag
 * that RequestCancel and ResetCancelRequest toggle. Dispose stops and releases the meter.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.Data.Util;

namespace Autodesk.Map.IM.Loader
{
    internal class IDMProgressMeter: IStatusDisplay, IDisposable
    {
        private ProgressMeter progressMeter;
        private int max;
        /// <summary>
        /// Counts the steps taken so far, which the Value getter reports.
        /// </summary>
        private int val;
        private readonly string status;
        private bool cancelRequested;

        public IDMProgressMeter(string status)
        {
            progressMeter = new ProgressMeter();
            max = 100;
            progressMeter.SetLimit(100);
            this.status = status;
            progressMeter.Start(status);
        }

        public bool IsCancelRequested()
        {
            return cancelRequested;
        }

        public void PerformStep()
        {
            progressMeter.MeterProgress();
            ++val;
        }

        public void RequestCancel()
        {
            cancelRequested = true;
        }

        public void ResetCancelRequest()
        {
            cancelRequested = false;
        }

        #region Implementation of IStatusDisplay

        public int Minimum
        {
            get { return 0; }
            set { }
        }

        public int Maximum
        {
            get { return max; }
            // Changes the meter's limit but leaves the step count unchanged.
            set { max = value; progressMeter.SetLimit(value); }
        }

        public int Value
        {
            get { return val; }
            set
            {
                // Value only moves forward. Going from 10 to 25 calls PerformStep 15 times, while
                // a lower value does nothing.
                while (val < value)
                {
                    PerformStep();
                }
            }
        }

        public int UpdateInterval
        {
            get { return 1; }
            set { }
        }

        public string Status
        {
            get { return status; }
            set { }
        }

        public bool CancelRequested
        {
            get { return cancelRequested; }
        }

        #endregion  Implementation of IStatusDisplay

        public void Dispose()
        {
            // The meter is stopped before it is disposed, and the field is then cleared.
            progressMeter.Stop();
            progressMeter.Dispose();
            progressMeter = null;
        }
    }
}
