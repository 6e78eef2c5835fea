// Stand-in for the framework's grouping of a job list's entries: a job entry falls in the group of its state's name, any other entry in the group of its type's name.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Autodesk.Map.IM.JobManager
{
    public class GroupByTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var jobContainer = value as JobContainer;
            if (jobContainer != null)
                return jobContainer.JobState == null ? string.Empty : jobContainer.JobState.Name;
            return value == null ? string.Empty : value.GetType().Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
