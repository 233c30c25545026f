/*
 * Flat record that puts a meeting's schedule, venue and farmer contact details in one object. It
 * also names the territory, region, zone, crop, organizer, supervisor, franchisee and FOFM, each
 * as an ID paired with a name string. Two int flags sit at the top of the record.
 */
using Xamarin.Forms;

class FMP
{
    /// <summary>
    /// Both flags are plain ints, not bools, so no value range is enforced here.
    /// </summary>
    public int isExecuted { get; set; }
    public int isSent { get; set; }
    public int EntryID { get; set; }
    public int MeetingID { get; set; }
    public string MeetingName { get; set; }
    public int TerritoryID { get; set; }
    public string TerritoryName { get; set; }
    public int EmployeeID { get; set; }
    public string EmployeeName { get; set; }
    public int FarmerID { get; set; }
    public string FarmerName { get; set; }
    public string Mobile { get; set; }
    /// <summary>
    /// Acreage is a whole number, so a fractional area cannot be stored.
    /// </summary>
    public int OwnedAcreage { get; set; }
    public int LeasedAcreage { get; set; }
    /// <summary>
    /// Date and time are strings with no format checked by this class.
    /// </summary>
    public string Date { get; set; }
    public string Time { get; set; }
    public string ScheduleDetail { get; set; }
    public int RegionID { get; set; }
    public string RegionName { get; set; }
    public int ZoneID { get; set; }
    public string ZoneName { get; set; }
    public int ScheduleID { get; set; }
    public string Venu { get; set; }
    public string CNIC { get; set; }
    public string InviteBy { get; set; }
    public int CropID { get; set; }
    public string CropName { get; set; }
    public int OrganizerID { get; set; }
    public string OrganizerName { get; set; }
    public int SupervisorID { get; set; }
    public string SupervisorName { get; set; }
    public int FranchiseeID { get; set; }
    public string FranchiseeName { get; set; }
    public int FOFMID { get; set; }
    public string FOFMName { get; set; }
}
