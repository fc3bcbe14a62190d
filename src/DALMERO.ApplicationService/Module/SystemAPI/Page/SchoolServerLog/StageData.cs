/*
 * Plain data holders for the school server log pages: a client/date range query, one log entry,
 * and an organization's menu assignment.
 */
using DALMERO.DAL.Module;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.SchoolServerLog
{
    public class StageData
    {
        public string TID { get; set; }
        public string ClientID { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
    }

    public class ServerLog
    {
        public string TID { get; set; }
        public string ClientID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Link { get; set; }
        public string Stage { get; set; }
        /// <summary>
        /// Unlike the string-typed fields in this file, IsImportant is an int.
        /// </summary>
        public int IsImportant { get; set; }
    }

    public class SaveRela
    {
        public string OrgID { get; set; }
        /// <summary>
        /// One OrgID goes with a whole list of menu ids.
        /// </summary>
        public System.Collections.Generic.List<string> ListMenuID { get; set; }
    }
}
