/*
 * Downloads the current user's reference data from the ERP database into local JSON files while
 * driving a progress bar, a status label and a summary list. A button click disables the button
 * and starts a chain in which each step queries, writes one file, advances progress and then
 * awaits the next step, ending with loading, display and re-enabling the button. The access-right
 * lists read by Profile feed the IN(...) filters of most later queries, so that step must run
 * first. Every step overwrites the shared Utilities._dt and Utilities.SqlString, and any exception
 * is rethrown up the chain to the click handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PullData : ContentPage
    {

        /// <summary>
        /// Each data step adds 1/15 to the bar. Fourteen steps add to it, so the bar reaches 14/15
        /// ≈ 0.933 before PullDataCompleted sets it to 1.0.
        /// </summary>
        double dblProgressDivider = 15.0;
        /// <summary>
        /// Recreated at the start of every pull and filled with one name and count pair per
        /// reported step. DisplayData then binds it to myList.
        /// </summary>
        List<PullDataFromServer> lstPullDataFromServer;
        /// <summary>
        /// Running progress value. It is reset to 0 by ShowProgress and Profile, and each step adds
        /// to it before copying it to progBar.
        /// </summary>
        double dblCurrentProgress;

        public PullData()
        {
            // With no connection, the main page is replaced by the no-network page and the method
            // returns before InitializeComponent. The page's controls are then never created.
            try
            {
                if (Utilities.CheckConnectivity() == false)
                {
                    Application.Current.MainPage = new Account.NoNetwork();
                    return;
                }
                InitializeComponent();
                this.Appearing += CP_Appearing;

            }
            catch (Exception ex)
            {
                // The popup is started without being awaited, because a constructor cannot await.
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message));
            }
        }

        private void CP_Appearing(object sender, EventArgs e)
        {
        }


        [Obsolete]
        async void PullData_Clicked(object sender, EventArgs e)
        {
            // This is the single catch point for the whole chain: every step rethrows, so a
            // failure anywhere lands here. The catch re-enables the button, which stays disabled
            // after a failure otherwise.
            try
            {
                await ShowProgress();
            }
            catch (Exception ex)
            {
                btnPullData.IsEnabled = true;
                await PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message));
            }
        }


        async Task ShowProgress()
        {
            try
            {
                // A fresh list means counts from an earlier pull are not repeated in the summary.
                lstPullDataFromServer = new List<PullDataFromServer>();
                btnPullData.IsEnabled = false;
                progBar.IsVisible = true;
                dblCurrentProgress = 0.0;
                progBar.Progress = dblCurrentProgress;
                progInfo.Text = "";
                // Task.Delay(0) returns an already completed task, so this await continues without
                // yielding.
                await Task.Delay(0);
                await Profile();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Profile()
        {
            try
            {
                btnPullData.IsEnabled = false;
                progBar.IsVisible = true;
                dblCurrentProgress = 0.0;
                progBar.Progress = dblCurrentProgress;
                progInfo.Text = "Fetching profile info.";

                // Each rights column holds ids separated by '~'. The query turns them into a comma
                // list that later steps paste directly into IN(...). For example, '3~7~9' becomes
                // '3,7,9'.
                Settings.rightsLocation = DBContext.ExecQrySclrERP("Select Replace(isnull(rLocationEP,''),'~',',')rLocationEP from ASPUserRights where Email ='" + SqlText(Settings.UserEmail) + "'");
                Settings.rightsRegion = DBContext.ExecQrySclrERP("Select Replace(isnull(rRegionEP,''),'~',',')rRegion from ASPUserRights where Email ='" + SqlText(Settings.UserEmail) + "'");
                Settings.rightsZone = DBContext.ExecQrySclrERP("Select Replace(isnull(rZoneEP,''),'~',',')rZone from ASPUserRights where Email ='" + SqlText(Settings.UserEmail) + "'");
                Settings.rightsTerritory = DBContext.ExecQrySclrERP("Select Replace(isnull(rTerritoryEP,''),'~',',')rTerritory from ASPUserRights where Email ='" + SqlText(Settings.UserEmail) + "'");

                // An empty rights list is replaced with -1 so that every IN(...) built from it
                // still has one value and stays valid SQL.
                if (Settings.rightsLocation == "")
                {
                    Settings.rightsLocation = "-1";
                }
                if (Settings.rightsRegion == "")
                {
                    Settings.rightsRegion = "-1";
                }
                if (Settings.rightsZone == "")
                {
                    Settings.rightsZone = "-1";
                }
                if (Settings.rightsTerritory == "")
                {
                    Settings.rightsTerritory = "-1";
                }

                // The file holds a one-element list with a single Profile object. The numeric ids
                // are concatenated without quotes, while only the email goes through SqlText.
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(new List<Profile>() {
                    new Profile() {
                        UserDesignation = DBContext.ExecQrySclrERP("Select ISNULL(Description,'') from tblhrDesignation where DesignationID =" + Settings.DesignationID),
                        EmployeeCode = DBContext.ExecQrySclrERP("Select ISNULL(EmpCode,'') from tblHrEmpInfo where EmployeeID =" +  Settings.EmployeeID),
                        Department = DBContext.ExecQrySclrERP("Select ISNULL(Description,'') from tblHrDepartment where DeptID =" + Settings.DepartmentID),
                        Reporting = DBContext.ExecQrySclrERP("Select ISNULL(b.FirstName,'') from tblHrEmpInfo a inner join tblHrEmpInfo b on a.ReportingEmpID =b.EmployeeID where a.EmployeeID =" + Settings.EmployeeID)
                    }
                }), Utilities.fileProfile);

                // All of the profile queries and the file write run synchronously before this
                // point, so the bar only moves after they finish.
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                // The database calls in these steps are synchronous. The awaited delays let the UI
                // thread redraw the label and the bar between steps.
                await Task.Delay(0);
                await MeetingTypes();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task MeetingTypes()
        {
            try
            {
                progInfo.Text = "Fetching meeting types.";
                // Utilities._dt is shared by every step, so the row count below must be read
                // before the next step replaces it.
                Utilities.SqlString = "Select * from tblFMPMeetingType where isActive =1";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileMeetingType);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Meeting Types", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Region();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task Region()
        {
            try
            {
                progInfo.Text = "Fetching region.";
                // Only regions in the user's rights list that are not closed are fetched. Zone and
                // territory follow the same pattern.
                Utilities.SqlString = "Select * from ERPRegion where RegionID in(" + Settings.rightsRegion + ") and isClosed=0";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileRegion);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Region", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Zone();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task Zone()
        {
            try
            {
                progInfo.Text = "Fetching zone.";
                Utilities.SqlString = "Select * from ERPZone where ZoneID in(" + Settings.rightsZone + ") and isClosed=0";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileZone);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Zone", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Territory();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Territory()
        {
            try
            {
                progInfo.Text = "Fetching territory.";
                // The column name TerritotyID is used here and in TerritorySchedule exactly as the
                // table defines it.
                Utilities.SqlString = "Select * from TerritoryHeader where TerritotyID in(" + Settings.rightsTerritory + ") and isClosed=0";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileTerritory);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Territory", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Employee();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Employee()
        {
            try
            {
                progInfo.Text = "Fetching employee info.";

                // The user is treated as zone level if their designation is in strZoneDegID or
                // their employee id is in strZoneEmpID. The single | evaluates both lookups.
                // Zone-level users get employees by zone, and all other users get employees by
                // territory.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(new char[] { ',' }), Settings.DesignationID) | Utilities.FindInArray(Utilities.strZoneEmpID.Split(new char[] { ',' }), Settings.EmployeeID))
                {
                    Utilities.SqlString = "Select EmployeeID,FirstName,ZoneID  from tblHrEmpInfo " +
                           " where DesignationID in(" + Utilities.strZoneDegID + ") and InActive <>1 and ZoneID in(" + Settings.rightsZone + ")";
                }
                else
                {
                    Utilities.SqlString = "Select EmployeeID,FirstName,TerritoryID  from tblHrEmpInfo " +
                        " where DesignationID in(" + Utilities.strTerrDegID + ") and InActive <>1 and TerritoryID in(" + Settings.rightsTerritory + ")";
                }
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                // When the scoped query returns no rows, only the user's own employee row is
                // fetched through AspNetUsers by LoginID. The file and the count then reflect that
                // fallback result.
                if (Utilities._dt.Rows.Count > 0)
                {
                    Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileEmployee);
                }
                else
                {
                    Utilities._dt = DBContext.PopulateDTERP("Select EmployeeID,FirstName  from tblHrEmpInfo where EmployeeID =(select EmployeeID from AspNetUsers where UserID='" + SqlText(Settings.LoginID) + "')");
                    Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileEmployee);
                }
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Employee", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Organizer();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Organizer()
        {
            try
            {
                progInfo.Text = "Fetching organizer info.";

                // Three UNION ALL queries tag rows with Type 0 for region, 1 for zone and 2 for
                // territory scope. UNION ALL keeps duplicates, so an employee who matches both a
                // granted region and a granted zone appears twice with Type 0 and 1.
                Utilities.SqlString = "Select EmployeeID,FirstName,RegionID,ZoneID,TerritoryID,0 Type from tblHrEmpInfo a  where InActive <>1 and a.DesignationID in (" + Utilities.strTerrDegID + ") and RegionID in(" + Settings.rightsRegion + ")";
                Utilities.SqlString += " Union all ";
                Utilities.SqlString += "Select EmployeeID,FirstName,RegionID,ZoneID,TerritoryID,1 Type from tblHrEmpInfo a  where InActive <>1 and a.DesignationID in (" + Utilities.strTerrDegID + ") and ZoneID in(" + Settings.rightsZone + ")";
                Utilities.SqlString += " Union all ";
                Utilities.SqlString += "Select EmployeeID,FirstName,RegionID,ZoneID,TerritoryID,2 Type from tblHrEmpInfo a  where InActive <>1 and a.DesignationID in (" + Utilities.strTerrDegID + ") and TerritoryID in(" + Settings.rightsTerritory + ")";

                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileOrganizer);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Organizer", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Farmer();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Farmer()
        {
            try
            {
                progInfo.Text = "Fetching farmer list.";
                // This uses the same zone-level test as Employee. locID is compared with zone ids
                // for zone-level users and with territory ids for everyone else.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(new char[] { ',' }), Settings.DesignationID) | Utilities.FindInArray(Utilities.strZoneEmpID.Split(new char[] { ',' }), Settings.EmployeeID))
                {
                    // ISNULL(isActive,1)=1 counts farmers whose isActive is null as active.
                    Utilities.SqlString = "Select farmerID,farmerName,fatherName,Phone,locID from tblBISfarmer where ISNULL(isActive,1)=1  and locID in(" + Settings.rightsZone + ")";
                }
                else
                {
                    Utilities.SqlString = "Select farmerID,farmerName,fatherName,Phone,locID from tblBISfarmer where ISNULL(isActive,1)=1  and locID in(" + Settings.rightsTerritory + ")";
                }
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileFarmer);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Farmer List", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await TerritorySchedule();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task TerritorySchedule()
        {
            try
            {
                progInfo.Text = "Fetching schedule form location info.";

                // Zone-level users receive zones labelled 'business abbreviation - region-> zone'.
                // Other users receive territories with one more '-> territory' level. Rows are
                // ordered by the same parts that make up the label.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(new char[] { ',' }), Settings.DesignationID) | Utilities.FindInArray(Utilities.strZoneEmpID.Split(new char[] { ',' }), Settings.EmployeeID))
                {
                    if (Settings.rightsZone != "")
                    {
                        Utilities.SqlString = "Select ZoneID,c.Abbr+' - '+b.Name+'-> '+a.Name Name from ERPzone a " +
                            " inner join ERPRegion b on a.RegionID=b.RegionID " +
                            " inner join Business c on c.BusinessID =b.BusinessID" +
                            " where a.isClosed =0 and b.isClosed=0 and  ZoneID in(" + Settings.rightsZone + ") order by c.Abbr,b.Name,a.name";
                        Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                    }
                }
                else if (Settings.rightsTerritory != "")
                {
                    Utilities.SqlString = "Select TerritotyID,d.Abbr+' - '+c.Name+'-> '+b.Name+'-> '+a.Name Name from TerritoryHeader a" +
                        " inner join ERPzone b on a.ZoneID=b.ZoneID" +
                        " inner join ERPRegion c on c.RegionID=b.RegionID" +
                        " inner join Business d on d.BusinessID =c.BusinessID" +
                        " where a.isClosed =0 and b.isClosed=0 and c.isClosed=0 and TerritotyID in(" + Settings.rightsTerritory + ") order by d.Abbr,c.Name,b.Name,a.Name";
                    Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                }
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileTerritory4Schedule);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Schedule Location", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await PullSchedule();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task PullSchedule()
        {
            try
            {
                progInfo.Text = "Fetching schedule information.";
                // Only schedules dated today and with metID=2 are fetched. Style 110 formats
                // GETDATE() as mm-dd-yyyy for the comparison. Schedules whose ID already appears
                // in tblFMPFarmer are excluded.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(new char[] { ',' }), Settings.DesignationID) || Utilities.FindInArray(Utilities.strZoneEmpID.Split(new char[] { ',' }), Settings.EmployeeID))
                {

                    Utilities.SqlString = "Select b.farmerID,b.farmerName,b.fatherName,b.Phone,b.CNIC,convert(nvarchar,b.ownedAcrage)ownedAcrage,convert(nvarchar,b.leasedAcrage)leasedAcrage,a.ScheduleTime,a.Detail,FirstName,convert(varchar,a.empID)empID,b.Address,convert(varchar,a.ID)ScheduleID,0 isExecuted,trID,ScheduleDate" +
                        " from tblFieldActivitySchedule a" +
                        " inner join tblBISfarmer b on a.farmerID=b.farmerID" +
                        " inner join tblHrEmpInfo c on c.EmployeeID =a.empID " +
                        " where metID=2 and a.trID in (" + Settings.rightsZone + ") and ScheduleDate = CONVERT(VARCHAR(10), GETDATE(), 110) and a.ID not in(select distinct ScheduleID from tblFMPFarmer)";

                }
                else
                {
                    Utilities.SqlString = "Select b.farmerID,b.farmerName,b.fatherName,b.Phone,b.CNIC,convert(nvarchar,b.ownedAcrage)ownedAcrage,convert(nvarchar,b.leasedAcrage)leasedAcrage,a.ScheduleTime,a.Detail,FirstName,convert(varchar,a.empID)empID,b.Address,convert(varchar,a.ID)ScheduleID,0 isExecuted,trID,ScheduleDate" +
                        " from tblFieldActivitySchedule a" +
                        " inner join tblBISfarmer b on a.farmerID=b.farmerID" +
                        " inner join tblHrEmpInfo c on c.EmployeeID =a.empID " +
                        " where metID=2 and a.trID in (" + Settings.rightsTerritory + ") and ScheduleDate = CONVERT(VARCHAR(10), GETDATE(), 110) and a.ID not in(select distinct ScheduleID from tblFMPFarmer)";

                }
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileScheduleForExecution);

                // The shared schedule table persists across pulls. Its columns are copied from
                // this query's schema only the first time, while it still has none.
                if (Utilities._dtScheduleDataForExecution.Columns.Count == 0)
                {
                    foreach (System.Data.DataColumn c in Utilities._dt.Columns)
                    {
                        Utilities._dtScheduleDataForExecution.Columns.Add(c.ColumnName, c.DataType);
                    }
                }

                // Rows are merged by ScheduleID so repeated pulls do not duplicate entries. For
                // example, if the table already holds ID 12 and the query returns 12 and 15, only
                // 15 is appended.
                foreach (System.Data.DataRow row in Utilities._dt.Rows)
                {
                    if (Utilities._dtScheduleDataForExecution.AsEnumerable().Where(a => Convert.ToInt32(a["ScheduleID"]) == Convert.ToInt32(row["ScheduleID"])).Count() <= 0)
                    {
                        Utilities._dtScheduleDataForExecution.Rows.Add();
                        // Values are copied by column position, so the query's column order must
                        // match the order the table was created with.
                        for (int i = 0; i < Utilities._dtScheduleDataForExecution.Columns.Count; i++)
                        {
                            Utilities._dtScheduleDataForExecution.Rows[Utilities._dtScheduleDataForExecution.Rows.Count - 1][i] = row[i];
                        }
                    }
                }

                // This step adds no summary entry here. DisplayData adds the merged schedule count
                // at the end instead.
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                await Task.Delay(1000);
                await Crop();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task Crop()
        {
            try
            {
                progInfo.Text = "Fetching crop list.";
                Utilities.SqlString = "Select crpID,crpName from tblBIScrop where crpStatus =1";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileCrop);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Crop", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Supervisor();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task Supervisor()
        {
            try
            {
                progInfo.Text = "Fetching supervisor list.";
                Utilities.SqlString = "Select EmployeeID,FirstName,ZoneID from tblHrEmpInfo a  where InActive <>1 and a.DesignationID in(" + Utilities.strZoneDegID + ") and ZoneID in (" + Settings.rightsZone + ")";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileSupervisor);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Supervisor", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await Franchisee();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task Franchisee()
        {
            try
            {
                progInfo.Text = "Fetching franchisee list.";
                // Only active parties outside business category 7 in the user's territories are
                // fetched, sorted by name. Names go through the server function dbo.ToProperCase.
                Utilities.SqlString = "Select PartyID,dbo.ToProperCase(Party_nme) PartyName,TerritoryID from Party_Main where isactive = 1 and BusinessCategoryID <> 7 and TerritoryID in (" + Settings.rightsTerritory + ") order by Party_nme";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileFranchisee);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Franchisee", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await FOFM();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task FOFM()
        {
            try
            {
                progInfo.Text = "Fetching FOFM list.";
                // Only active employees with fofm = 1, a designation in strFOFMDegID and a
                // territory in the user's rights are fetched.
                Utilities.SqlString = "Select EmployeeID,FirstName,TerritoryID from tblHrEmpInfo a  where InActive <>1 and fofm = 1 and a.DesignationID in(" + Utilities.strFOFMDegID + ") and TerritoryID in(" + Settings.rightsTerritory + ")";
                Utilities._dt = DBContext.PopulateDTERP(Utilities.SqlString);
                Utilities.WriteFile(Newtonsoft.Json.JsonConvert.SerializeObject(Utilities._dt), Utilities.fileFOFM);
                dblCurrentProgress += ((1.0 / dblProgressDivider));
                progBar.Progress = dblCurrentProgress;
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "FOFM", Record = (Utilities._dt.Rows.Count).ToString() + " Record(s)" });
                await Task.Delay(1000);
                await GeneralData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task GeneralData()
        {
            try
            {
                progInfo.Text = "Fetching app data.";
                Utilities.SqlString = "Select EPortalVersion from tblDB";
                // These scalars go into Settings rather than a file. GeneralData does not advance
                // the progress bar.
                Settings.AppVersion = DBContext.ExecQrySclrERP(Utilities.SqlString);

                Utilities.SqlString = "Select EPortalVersionCritical from tblDB";
                // The scalar must be text that Convert.ToBoolean accepts. Any other value throws
                // and ends the chain through the catch blocks.
                Settings.AppCriticalChange = Convert.ToBoolean(DBContext.ExecQrySclrERP(Utilities.SqlString));

                Utilities.SetGlobalIDs();
                await Task.Delay(1000);
                await PullDataCompleted();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        async Task PullDataCompleted()
        {
            try
            {
                progInfo.Text = "Distributing fetched information into application.";
                // Runs only after every step above has written its file.
                Utilities.LoadDataFromFiles();
                await Task.Delay(1000);
                progInfo.Text = "Fetching advertisement pictures";
                Settings.Advertisement = DBContext.ExecQrySclrERP("Select Advertisement from tblAdvertisement");
                await Utilities.DownloadData(true);
                await Task.Delay(1000);
                // The bar jumps from 14/15 to full, then is reset and hidden after the success
                // message.
                progBar.Progress = 1.0;
                await Task.Delay(1000);
                progInfo.Text = "Data pulled successfully from server.";
                progBar.Progress = 0.0;
                progBar.IsVisible = false;
                await Task.Delay(1000);
                progInfo.Text = "";
                await DisplayData();
                // The button is re-enabled only on the success path, after DisplayData returns.
                // Failures re-enable it in PullData_Clicked.
                btnPullData.IsEnabled = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task DisplayData()
        {
            try
            {
                // Added last, so the schedule count appears at the end of the list. It counts the
                // whole merged table, which can include rows from earlier pulls.
                lstPullDataFromServer.Add(new PullDataFromServer() { Name = "Schedule", Record = (Utilities._dtScheduleDataForExecution.Rows.Count).ToString() + " Record(s)" });

                // A plain List raises no change notifications. Clearing ItemsSource and assigning
                // it again makes the ListView read the list anew.
                myList.ItemsSource = null;
                myList.ItemsSource = lstPullDataFromServer;

                await Utilities.UpdateCheck();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, and turns null
        /// into an empty string. For example, a'b becomes a''b.
        /// </summary>
        static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
    }
}
