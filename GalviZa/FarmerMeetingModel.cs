/*
 * Data shapes for one farmer meeting. The meeting holds IDs for place and people, a host farmer's
 * contact details, and lists of franchisees, farmers and FOFM entries. It also has a timestamped
 * coordinate pair.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

class clsFarmerMeeting
{
    public int isSent { get; set; }
    public int MeetingID { get; set; }
    public int RegionID { get; set; }
    public int ZoneID { get; set; }
    public int TerritoryID { get; set; }
    public int OrganizerID { get; set; }
    public string ExecutionDate { get; set; }
    public string ExecutionTime { get; set; }
    public string Venu { get; set; }
    public string Remarks { get; set; }
    public int SupervisorID { get; set; }
    public string HostFarmerName { get; set; }
    public string HostCNIC { get; set; }
    public string HostMobile { get; set; }
    /// <summary>
    /// The list properties have no initializer, so they are null until assigned.
    /// </summary>
    public List<clsFranchiseeDetail> FranchiseeDetail { get; set; }
    public List<clsFarmerDetail> FarmerDetail { get; set; }
    public List<clsFOFMDetail> FOFMDetail { get; set; }
    /// <summary>
    /// Stored on its own; nothing here keeps it equal to the length of FarmerDetail.
    /// </summary>
    public int FarmerCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

class clsFranchiseeDetail
{
    public int FranchiseeID { get; set; }
    public string FranchiseeName { get; set; }
}

/// <summary>
/// Also used as the single farmer inside the demo meeting model.
/// </summary>
class clsFarmerDetail
{
    public string FarmerName { get; set; }
    public string CNIC { get; set; }
    public string Mobile { get; set; }
    public int OwnedAcreage { get; set; }
    public int LeasedAcreage { get; set; }
    public int ScheduleID { get; set; }
    public string InvitedBy { get; set; }
}

class clsFOFMDetail
{
    public int FOFMID { get; set; }
    public string FOFMName { get; set; }
}
