using System;
using Android.Content;

namespace Bravarel
{
    /// <summary>
    /// Shows the screen as busy through the progress it is given.
    /// </summary>
    public class ProgressHandler
    {
        public ProgressHandler()
        {
        }

        public void CreateDialog(Context context, IProgress<bool> progress)
        {
            progress.Report(true);
        }
    }
}
