using System;
using Autodesk.Gis.Publish.Res;
using System.Windows.Forms;

namespace Autodesk.Gis.Publish.UI
{
    public static class PublishProcessIndicatorExtension
    {
        /// <summary>
        /// Initializes the total.
        /// </summary>
        /// <param name="indicatorForm">The indicator form.</param>
        /// <param name="total">The total.</param>
        public static void StartPublish(this ProgressIndicatorForm indicatorForm, int total)
        {
            // Resets the bar to zero finished files; total must be positive or the percentage
            // division fails.
            indicatorForm.SetPublishProgress(0, total, 0);
        }

        /// <summary>
        /// Same with StartPublish. 
        /// </summary>
        /// <param name="indicatorForm">The indicator form.</param>
        /// <param name="total">The total.</param>
        public static void StartPublishAsync(this ProgressIndicatorForm indicatorForm, int total)
        {
            indicatorForm.SetPublishProgressAsync(0, total, 0);
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <param name="indicatorForm">The indicator form.</param>
        /// <param name="currentPublished">index of currentPublished.</param>
        /// <param name="progressInCurrentFile">The progress in current file.</param>
        public static void SetPublishProgress(this ProgressIndicatorForm indicatorForm, int currentPublished, int total, int progressInCurrentFile = 0)
        {
            // The current count may equal total, so the final call reaches exactly 100 percent; a
            // zero total passes this check only with a current count of zero.
            if (currentPublished < 0 || currentPublished > total)
                throw new ArgumentException(string.Format(Resources.PublishProgressIndicator_CurrentOutOfRange, total));
            // Progress within one file is a percentage from 0 to 100, which keeps the sum at or
            // below total*100.
            if (progressInCurrentFile < 0 || progressInCurrentFile > 100)
                throw new ArgumentException(Resources.PublishProgressIndicator_ProgressOutOfRange);

            // Each finished file counts as 100 points, so the sum over total gives an overall
            // percentage. With 3 files, 1 done and 50 into the next: (1*100+50)/3 = 50. Integer
            // division truncates, and a total of zero throws DivideByZeroException.
            int progressPercent = (currentPublished * 100 + progressInCurrentFile) / total;
            indicatorForm.SetProgress(
                progressPercent,
                string.Format(Resources.PublishProgressIndicator_Label, total, currentPublished),
                string.Format(Resources.PublishProgressIndicator_Caption, progressPercent));
        }

        /// <summary>
        /// asyncrohous versoin of SetPublishProgress
        /// </summary>
        /// <param name="indicatorForm">The indicator form.</param>
        /// <param name="currentPublished">The current published.</param>
        /// <param name="total">The total.</param>
        /// <param name="progressInCurrentFile">The progress in current file.</param>
        public static void SetPublishProgressAsync(this ProgressIndicatorForm indicatorForm, int currentPublished, int total, int progressInCurrentFile = 0)
        {
            // Validation and arithmetic run on the calling thread, so bad arguments throw there
            // rather than on the form's thread.
            if (currentPublished < 0 || currentPublished > total)
                throw new ArgumentException(string.Format(Resources.PublishProgressIndicator_CurrentOutOfRange, total));
            if (progressInCurrentFile < 0 || progressInCurrentFile > 100)
                throw new ArgumentException(Resources.PublishProgressIndicator_ProgressOutOfRange);

            int progressPercent = (currentPublished * 100 + progressInCurrentFile) / total;
            // Invoke runs SetProgress on the thread that owns the form's handle and blocks until
            // it returns, so the caller waits for the update.
            Action<int, string, string> UpdateProgress = indicatorForm.SetProgress;
            indicatorForm.Invoke(UpdateProgress, progressPercent, string.Format(Resources.PublishProgressIndicator_Label, total, currentPublished), string.Format(Resources.PublishProgressIndicator_Caption, progressPercent));

        }
    }
}
