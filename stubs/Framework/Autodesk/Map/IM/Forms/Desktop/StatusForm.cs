// Stand-in for the framework's status form: a small modal window that runs a background job on a worker thread, shows its status and may cancel it.
using System;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Map.IM.Data.Util;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class StatusForm<T> : Form, IStatusDisplay
    {
        private readonly BackgroundJob<T> job;
        private readonly Label statusLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40 };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top, Style = ProgressBarStyle.Marquee };
        private readonly Button cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        private Thread worker;
        private System.Exception failure;
        private volatile bool cancelRequested;
        private string status;

        public StatusForm(BackgroundJob<T> job)
        {
            this.job = job;
            Text = Config.ProductInfo.CurrentProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Width = 360;
            Height = 140;
            ControlBox = false;
            Controls.Add(cancelButton);
            Controls.Add(progressBar);
            Controls.Add(statusLabel);
            cancelButton.Click += (sender, e) => Cancel();
        }

        /// <summary>A status form with a running (not counting) progress bar.</summary>
        public static StatusForm<T> CreateContinuousForm(BackgroundJob<T> job)
        {
            return new StatusForm<T>(job);
        }

        /// <summary>The values handed to the job; the job may write results back into them.</summary>
        public T[] Parameters { get; set; } = new T[0];

        /// <summary>The values the job's work is handed.</summary>
        public void SetParameters(params T[] parameters)
        {
            Parameters = parameters;
        }

        public bool CancelButtonEnabled
        {
            get { return cancelButton.Enabled; }
            set { cancelButton.Enabled = value; }
        }

        public bool CancelButtonVisible
        {
            get { return cancelButton.Visible; }
            set { cancelButton.Visible = value; }
        }

        /// <summary>Whether Cancel stops the worker thread at once instead of asking the job to stop.</summary>
        public bool AbortThreadOnCancel { get; set; }

        public ProgressBarType Type { get; set; }

        public event EventHandler CancelClicked;

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                if (IsHandleCreated)
                {
                    BeginInvoke((MethodInvoker)(() => statusLabel.Text = value));
                }
                else
                {
                    statusLabel.Text = value;
                }
            }
        }

        public int Value { get; set; }

        public bool CancelRequested
        {
            get { return cancelRequested; }
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; } = 100;

        public int UpdateInterval { get; set; }

        /// <summary>Runs the job while the form is shown; a failure of the job is thrown as a <see cref="StatusFormException"/>.</summary>
        public new DialogResult ShowDialog()
        {
            failure = null;
            DialogResult result = base.ShowDialog();
            if (failure != null)
            {
                throw new StatusFormException(failure);
            }

            return result;
        }

        /// <summary>Starts the job when the form is first shown, modal or not.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            worker = new Thread(Run) { IsBackground = true };
            worker.Start();
        }

        /// <summary>Shows a status form with a running (not counting) progress bar while the job runs.</summary>
        public static DialogResult ShowContinuousForm(string status, BackgroundJob<T> job, params T[] parameters)
        {
            using (StatusForm<T> form = CreateContinuousForm(job))
            {
                form.Status = status;
                form.Parameters = parameters;
                return form.ShowDialog();
            }
        }

        private void Run()
        {
            try
            {
                job(this, Parameters);
                Finish(cancelRequested ? DialogResult.Cancel : DialogResult.OK);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                Finish(DialogResult.Cancel);
            }
            catch (System.Exception ex)
            {
                failure = ex;
                Finish(DialogResult.Abort);
            }
        }

        private void Finish(DialogResult result)
        {
            BeginInvoke((MethodInvoker)(() =>
            {
                DialogResult = result;
                Close();
            }));
        }

        private void Cancel()
        {
            cancelRequested = true;
            CancelClicked?.Invoke(this, EventArgs.Empty);
            if (AbortThreadOnCancel && worker != null && worker.IsAlive)
            {
                worker.Abort();
            }
        }
    }
}
