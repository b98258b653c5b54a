using System;
using System.Globalization;

namespace EvtaTro
{
    /// <summary>
    /// One row of the activity log grid. The grid's date column binds Date.
    /// </summary>
    public class ActivityDetail
    {
        public string Name { get; set; }
        public string Activity { get; set; }
        public string Status { get; set; }
        public DateTime ActionTime { get; set; }
        public string Date => ActionTime.ToString(CultureInfo.CurrentCulture);
    }
}
