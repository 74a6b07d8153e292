/*
 * Plain holder of toggle state; ToggleGroupsState stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace BoldReports.Data
{
    public class ToggleInformation
    {
        public Dictionary<string, bool> ToggleGroupsState { get; set; }
        public bool HasToggle { get; set; }
        public string CurrentToggleGroupKey { get; set; }
    }
}
