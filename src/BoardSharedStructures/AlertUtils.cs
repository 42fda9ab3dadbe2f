using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace BoardSharedStructures
{
    public static class AlertUtils
    {
        /// <summary>
        /// The colour of the alert with the highest threshold not above the value; transparent when there is none.
        /// </summary>
        public static Brush GetBrushBasedOnValue(List<Alert> alerts, double value)
        {
            var alert = alerts == null ? null : alerts.LastOrDefault(a => a.Threshold <= value);
            return alert == null ? Brushes.Transparent : (Brush)new BrushConverter().ConvertFromString(alert.Color);
        }

        /// <summary>
        /// True when the thresholds of the alerts go up.
        /// </summary>
        public static bool IsSorted(List<Alert> alerts)
        {
            for (int i = 1; alerts != null && i < alerts.Count; i++)
            {
                if (alerts[i].Threshold < alerts[i - 1].Threshold)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
