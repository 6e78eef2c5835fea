using System.Runtime.InteropServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices;
using System;
using MdImDatUtil = Autodesk.Map.IM.Data.Util;
using MdImForm_DT = Autodesk.Map.IM.Forms.Desktop;

namespace Autodesk.Map.IM.Plot.Api
{
    // NOTE: This is a sync-strong implementation: intended for sequential thread access
    public class PltProgressBar : System.IDisposable
    {
        bool continuous;
        bool disposed;

        bool cancelClicked;
        MdImForm_DT.StatusForm<object> statusForm;
        MdImDatUtil.IStatusDisplay statusDisplay;

        string previousMessage;

        /// <summary>
        /// Shows the dialog modeless, owned by the AutoCAD main window, then blocks until the
        /// background job publishes its IStatusDisplay. The property accessors dereference
        /// statusDisplay, so the constructor must not return before that.
        /// </summary>
        void CtorInit(
            [MarshalAs(UnmanagedType.U1)] bool isContinuous,
            [MarshalAs(UnmanagedType.U1)] bool allowCancel)
        {
            disposed         = false;
            cancelClicked    = false;
            continuous       = isContinuous;
            statusForm       = new MdImForm_DT.StatusForm<object>(
                                 this.DummyBackgroundJob);
            // Range 0..100 matches the clamp in ProgressPercentage.
            statusForm.Maximum = 100;
            statusForm.Type  = MdImForm_DT.ProgressBarType.StatusOnly;
            statusForm.CancelClicked += this.CancelButtonClicked;
            statusForm.CancelButtonVisible
                             = allowCancel;
            statusForm.CancelButtonEnabled
                             = allowCancel;

            // Set the parent before showing the dialog:
            AcAp.Application.ShowModelessDialog(
                new AutoCadWindowWrapper(AcAp.Core.Application.MainWindow.Handle),
                statusForm,
                false);

            statusForm.Status = string.Empty;
            
            // Wait for the first background job pulse:
            using (PltSyncLock syncLock = new PltSyncLock(this))
            {
                // If the job already pulsed before this lock was taken, waiting would block with
                // no further pulse, so the wait happens only while statusDisplay is unset.
                if (null == statusDisplay)
                {
                    System.Threading.Monitor.Wait(this); // Releases lock on pulse
                }
            }
        }

        /// <summary>
        /// Runs on the form's worker thread. It stays parked in Monitor.Wait for as long as the
        /// dialog lives, and returns only after Dispose pulses it.
        /// </summary>
        private void DummyBackgroundJob(
            MdImDatUtil.IStatusDisplay statusDisplay,
            params object[] parameters)
        {
            // The first PulseAll wakes the constructor. The following Wait releases the lock so
            // that the caller's thread can proceed.
            if(!continuous)
            {
                // This background job controls the progressbar's visible state.
                //
                // Since it also owns a valid IStatusDisplay interface for the duration
                // of the dialog's instance, we use this same thread to display progress
                // by accepting input from our synchronized methods (and properties)
                // directly called from within this instance.
                //
                // Therefore, it's important to hook up the access variable before
                // allowing the ctor to successfully return.
                using (PltSyncLock syncLock = new PltSyncLock(this))
                {
                    // Hook up our display for outbound calls
                    this.statusDisplay    = statusDisplay;
                    System.Threading.Monitor.PulseAll(this); // Release lock on wait
                    System.Threading.Monitor.Wait(this); // Release lock on pulse
                }
            }
            else
            {
                // Continuous mode opens a second form through ShowContinuousForm and publishes
                // that form's status display instead.
                object[] nullIn  = new object[0];

                // No percentage, continuous bouncing bar
                MdImForm_DT.StatusForm<object>.ShowContinuousForm(
                    string.Empty,
                    this.DummyBackgroundJob2,
                    nullIn);
            }
        }

        private void DummyBackgroundJob2(
            MdImDatUtil.IStatusDisplay statusDisplay,
            params object[] parameters)
        {
            using (PltSyncLock syncLock = new PltSyncLock(this))
            {
                // Hook up our display for outbound calls
                this.statusDisplay    = statusDisplay;
                System.Threading.Monitor.PulseAll(this); // Release lock on wait
                System.Threading.Monitor.Wait(this); // Release lock on pulse
            }
        }

        private void CancelButtonClicked(object sender, System.EventArgs e)
        {
            // Disabled after the first click so it can't fire again. The flag is only read by
            // polling CancelClicked.
            statusForm.CancelButtonEnabled = false;
            cancelClicked                  = true;
        }

        public PltProgressBar(
            [MarshalAs(UnmanagedType.U1)] bool isContinuous,
            [MarshalAs(UnmanagedType.U1)] bool allowCancel)
        {
            CtorInit(isContinuous, allowCancel);
        }

        public PltProgressBar(
            [MarshalAs(UnmanagedType.U1)] bool isContinuous)
        {
            CtorInit(isContinuous, false);
        }

        public PltProgressBar()
        {
            CtorInit(false, false);
        }
        
        #region IDisposable implementation

        /// <summary>
        /// Releases the resources used by this progress bar.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                {
                    // Set outside the lock, and skipped once disposed. In continuous mode the
                    // setter does nothing.
                    if (!disposed)
                    {
                        ProgressPercentage = 100;
                    }
                    
                    using (PltSyncLock syncLock = new PltSyncLock(this))
                    {
                        // A repeated Dispose returns here. The disposed flag is only written under
                        // this lock.
                        if (disposed)
                        {
                            return;
                        }

                        // Signal the other thread the dialog destruction is in progress (going on
                        // in the following operations)
                        System.Threading.Monitor.PulseAll(this);

                        statusDisplay = null;

                        // Entire destruction sequence must be thread synchronized
                        //
                        // Doing so here assures the dialog will not disappear before the
                        // other thread releases mutual exclusion
                        disposed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases all resources used by this progress bar.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public string StatusMessage
        {
            set
            {
                statusDisplay.Status = value;

                if (!continuous)
                {
                    // Repaint only the percentage form. In continuous mode the display belongs to
                    // the other form.
                    statusForm.Update();
                }
            }
            get
            {
                return statusDisplay.Status;
            }
        }

        public int ProgressPercentage
        {
            set
            {
                if (!continuous)
                {
                    // Clamp to 0..100, for example 150 becomes 100 and -5 becomes 0. The whole
                    // setter is ignored in continuous mode.
                    value = System.Math.Max(0, value);
                    value = System.Math.Min(100, value);
                    statusDisplay.Value = value;
                    statusForm.Update();
                }
            }
            get
            {
                return statusDisplay.Value;
            }
        }

        public bool CancelClicked
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return cancelClicked; }
        }
    }
}
