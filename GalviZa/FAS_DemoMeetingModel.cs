/*
 * Data shapes for one demo meeting record. The record holds region, zone, territory, organizer,
 * location and farmer IDs, with date and time kept as strings. It also carries one farmer's
 * details, a nine-answer questionnaire and a timestamped coordinate pair.
 */
using System;
using Xamarin.Forms;

class clsFAS_DemoMeeting
{
    /// <summary>
    /// Kept as an int, so any integer fits; no values are enforced here.
    /// </summary>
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
    public string ProblemDetail { get; set; }
    /// <summary>
    /// A single farmer, unlike the farmer meeting model, which keeps a list of them.
    /// </summary>
    public clsFarmerDetail FarmerDetail { get; set; }
    public clsFASQuestionnaire FASQuestionnaire { get; set; }
    public string NextScheduleDate { get; set; }
    public string NextScheduleTime { get; set; }
    public int LocationID { get; set; }
    public int FarmerID { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

class clsFASQuestionnaire
{
    /// <summary>
    /// Answers are free strings; nothing here checks or limits them.
    /// </summary>
    public string Q1 { get; set; }
    public string Q2 { get; set; }
    public string Q3 { get; set; }
    public string Q4 { get; set; }
    public string Q5 { get; set; }
    public string Q6 { get; set; }
    public string Q7 { get; set; }
    public string Q8 { get; set; }
    public string Q9 { get; set; }
}
