/*
 * Reads unsent field-activity records from six local files, shows a count per category, and on
 * request writes them to an ERP database as SQL insert statements built as text. When the page
 * appears, FetchData fills six lists and binds a summary list. The button handler adds up the
 * counts, disables itself and calls ShowProgress, which runs one submitter per category in a fixed
 * order and then PushDataCompleted, which reloads the lists. The submitters share the progress
 * counters, RecordNotSubmit and docPeriod; getFMPno sets docPeriod just before each meeting header
 * insert reads it. An exception in one category stops every category after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushData : ContentPage
    {
        /// <summary>
        /// Pending schedule entries, loaded by FetchData from the schedule file; only entries whose
        /// isSent is 0 get in.
        /// </summary>
        List<FMP> lstScheduleData;
        /// <summary>
        /// Summary rows shown in myList, one per category, each holding a name and an "N Record(s)"
        /// label.
        /// </summary>
        List<PushDataToServer> lstPushDataToServer;
        /// <summary>
        /// Pending FAS meetings; FetchData admits one only with a non-zero MeetingID, a non-zero
        /// FarmerDetail.ScheduleID and isSent 0.
        /// </summary>
        List<clsFAS_DemoMeeting> lstFASMeetingData;
        /// <summary>
        /// Pending farmer meetings; each carries a list of farmers (FarmerDetail) and a list of
        /// franchisees (FranchiseeDetail).
        /// </summary>
        List<clsFarmerMeeting> lstFarmerMeetingData;
        /// <summary>
        /// Pending FOFM meetings; they share the farmer-meeting type, but only their FOFMDetail
        /// list is sent along with the header.
        /// </summary>
        List<clsFarmerMeeting> lstFOFMMeetingData;
        /// <summary>
        /// Pending demo meetings; they share the FAS type, with a single FarmerDetail object
        /// instead of a list.
        /// </summary>
        List<clsFAS_DemoMeeting> lstDemoMeetingData;
        /// <summary>
        /// Pending medium and high profile meetings; like farmer meetings, but the header also
        /// carries FarmerCount.
        /// </summary>
        List<clsFarmerMeeting> lstM_H_ProfileMeetingData;

        /// <summary>
        /// The counters are doubles so that iSubmitRecords / iTotalRecords gives a fraction; for
        /// example, 3 of 12 gives 0.25 and not integer 0.
        /// </summary>
        double iTotalRecords = 0;
        double iSubmitRecords = 0;
        double iCurrentProgress = 0;
        /// <summary>
        /// Shared by all six submitters; each resets it to 0 before counting the entries still left
        /// with isSent 0 in its own list.
        /// </summary>
        int RecordNotSubmit = 0;
        /// <summary>
        /// Milliseconds to wait after each record is inserted; it is 0 here, so each await
        /// completes at once.
        /// </summary>
        int WaitRecordInsert = 0;
        /// <summary>
        /// The yyyyMM period of the meeting being sent, e.g. "202403". getFMPno writes it and the
        /// next tblFMP insert reads it, unquoted, as the Period value.
        /// </summary>
        private string docPeriod = "";

        /// <summary>
        /// Builds the page only when Utilities.CheckConnectivity reports a connection; otherwise it
        /// replaces the app's main page with the no-network page.
        /// </summary>
        public PushData()
        {
            try
            {
                // Offline, InitializeComponent is never called and the Appearing handler is never
                // attached, so none of the page's controls exist.
                if (Utilities.CheckConnectivity() == false)
                    Application.Current.MainPage = new Account.NoNetwork();
                else
                {
                    InitializeComponent();
                    // Every time the page appears, the pending data is read again from the files,
                    // so counts stay current after returning from other pages.
                    this.Appearing += CP_Appearing;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a popup rather than thrown out of the constructor;
                // PushAsync is started but not awaited.
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }
        #region "Local Function"
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each single quote; for
        /// example, O'Neil becomes O''Neil. Convert.ToString turns a null value into an empty
        /// string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
        /// <summary>
        /// Handles Appearing: reloads the pending data and shows any failure, such as a malformed
        /// JSON line, in an exception popup.
        /// </summary>
        private void CP_Appearing(object sender, EventArgs e)
        {
            try
            {
                FetchData();
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }
        /// <summary>
        /// Rebuilds all six pending lists from their files, then binds one summary row per category
        /// to myList. Each file holds one JSON array per line; the lines are read in order, and
        /// entries failing the category's filter are skipped. Errors go back to the caller.
        /// </summary>
        private void FetchData()
        {
            try
            {
                // New lists each time, so a reload never keeps entries from an earlier load or
                // from an earlier submit.
                lstScheduleData = new List<FMP>();
                lstPushDataToServer = new List<PushDataToServer>();
                lstFASMeetingData = new List<clsFAS_DemoMeeting>();
                lstFarmerMeetingData = new List<clsFarmerMeeting>();
                lstDemoMeetingData = new List<clsFAS_DemoMeeting>();
                lstM_H_ProfileMeetingData = new List<clsFarmerMeeting>();
                lstFOFMMeetingData = new List<clsFarmerMeeting>();

                string fileContent = "";
                #region "Fetch Data"
                // An empty read leaves the category empty and skips the parsing below.
                fileContent = Utilities.ReadFile(Utilities.fileSchedule);
                if (fileContent != "")
                {
                    // Splits on the platform newline, so a file written as several appended
                    // batches gives one JSON array per line; blank lines, such as a trailing one,
                    // are skipped below.
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            // Each non-empty line must be a complete JSON array of FMP objects; a
                            // malformed line throws and stops the whole load.
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FMP>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                // Entries already marked sent (isSent 1) stay in the file but are
                                // not offered again.
                                if (listObj[j].isSent == 0)
                                    lstScheduleData.Add(listObj[j]);
                            }
                        }
                    }
                }
                // FAS meetings: the check below reads FarmerDetail.ScheduleID, so an entry with a
                // null FarmerDetail throws here instead of being skipped.
                fileContent = Utilities.ReadFile(Utilities.fileFASMeeting);
                if (fileContent != "")
                {
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<clsFAS_DemoMeeting>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                // All three conditions must hold; an entry tied to no schedule
                                // (ScheduleID 0) is left out even when unsent.
                                if (listObj[j].MeetingID != 0 && listObj[j].FarmerDetail.ScheduleID != 0 && listObj[j].isSent == 0)
                                    lstFASMeetingData.Add(listObj[j]);
                            }
                        }
                    }
                }
                // Farmer meetings need at least one attending farmer; an empty FarmerDetail list
                // excludes the entry.
                fileContent = Utilities.ReadFile(Utilities.fileFarmerMeeting);
                if (fileContent != "")
                {
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<clsFarmerMeeting>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                // FarmerDetail is a list here, so Count is tested; a null list
                                // throws instead.
                                if (listObj[j].MeetingID != 0 && listObj[j].FarmerDetail.Count != 0 && listObj[j].isSent == 0)
                                    lstFarmerMeetingData.Add(listObj[j]);
                            }
                        }
                    }
                }
                fileContent = Utilities.ReadFile(Utilities.fileDemoMeeting);
                if (fileContent != "")
                {
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<clsFAS_DemoMeeting>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                // Demo meetings are admitted only when their single farmer has a
                                // non-empty name.
                                if (listObj[j].MeetingID != 0 && listObj[j].FarmerDetail.FarmerName != "" && listObj[j].isSent == 0)
                                    lstDemoMeetingData.Add(listObj[j]);
                            }
                        }
                    }
                }
                fileContent = Utilities.ReadFile(Utilities.fileM_H_ProfileMeeting);
                if (fileContent != "")
                {
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<clsFarmerMeeting>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                if (listObj[j].MeetingID != 0 && listObj[j].FarmerDetail.Count != 0 && listObj[j].isSent == 0)
                                    lstM_H_ProfileMeetingData.Add(listObj[j]);
                            }
                        }
                    }
                }
                // FOFM meetings use the farmer-meeting type but are filtered on their FOFMDetail
                // list instead of FarmerDetail.
                fileContent = Utilities.ReadFile(Utilities.fileFOFMMeeting);
                if (fileContent != "")
                {
                    var lnArr = fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    for (var i = 0; i < lnArr.Count(); i++)
                    {
                        if (lnArr[i] != "")
                        {
                            var listObj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<clsFarmerMeeting>>(lnArr[i]);
                            for (var j = 0; j < listObj.Count(); j++)
                            {
                                // An FOFM meeting with no FOFM entries is not loaded, even when
                                // its MeetingID is set and it is unsent.
                                if (listObj[j].MeetingID != 0 && listObj[j].FOFMDetail.Count != 0 && listObj[j].isSent == 0)
                                    lstFOFMMeetingData.Add(listObj[j]);
                            }
                        }
                    }
                }
                #endregion

                // The rows are shown in this order, which differs from the order ShowProgress
                // sends them in (there FOFM goes last).
                lstPushDataToServer.Add(new PushDataToServer() { Name = "Schedule", Record = lstScheduleData.Count().ToString() + " Record(s)" });
                lstPushDataToServer.Add(new PushDataToServer() { Name = "FAS Meeting", Record = lstFASMeetingData.Count().ToString() + " Record(s)" });
                lstPushDataToServer.Add(new PushDataToServer() { Name = "Farmer Meeting", Record = lstFarmerMeetingData.Count().ToString() + " Record(s)" });
                lstPushDataToServer.Add(new PushDataToServer() { Name = "FOFM Meeting", Record = lstFOFMMeetingData.Count().ToString() + " Record(s)" });
                lstPushDataToServer.Add(new PushDataToServer() { Name = "Demo Meeting", Record = lstDemoMeetingData.Count().ToString() + " Record(s)" });
                lstPushDataToServer.Add(new PushDataToServer() { Name = "Medium & High Profile", Record = lstM_H_ProfileMeetingData.Count().ToString() + " Record(s)" });
                // The source is cleared and then set to the new list; a plain List raises no
                // change events, so the view shows a new summary only when ItemsSource is assigned
                // again.
                myList.ItemsSource = null;
                myList.ItemsSource = lstPushDataToServer;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs when the push button is pressed. It totals all pending entries for the progress
        /// fraction, stops with a popup when there are none, then disables the button and runs the
        /// whole upload. On failure it re-enables the button, hides the bar and shows the error.
        /// </summary>
        private async void PushData_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Reset before each run so the progress bar starts from zero, even after a run
                // that failed partway.
                iSubmitRecords = 0;
                // The total is fixed here, before any submitter runs, so progress stays relative
                // to the counts at the moment of the click.
                iTotalRecords = lstScheduleData.Count();
                iTotalRecords += lstFASMeetingData.Count();
                iTotalRecords += lstFarmerMeetingData.Count();
                iTotalRecords += lstFOFMMeetingData.Count();
                iTotalRecords += lstDemoMeetingData.Count();
                iTotalRecords += lstM_H_ProfileMeetingData.Count();

                // With nothing pending, the button stays enabled and no database work starts.
                if (iTotalRecords <= 0)
                {
                    PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "No data to save"), true);
                    return;
                }

                // Disabled for the whole run so a second tap cannot start an overlapping upload
                // over the same lists; PushDataCompleted or the catch below turns it back on.
                btnPushData.IsEnabled = false;

                // When this completes normally, PushDataCompleted has already re-enabled the
                // button and reloaded the lists.
                await ShowProgress();
            }
            catch (Exception ex)
            {
                // Reached when any submitter throws. That submitter has already rewritten its file
                // with the current isSent flags. Categories after it are not attempted, and the
                // summary is not reloaded here.
                btnPushData.IsEnabled = true;
                progBar.IsVisible = false;
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }
        /// <summary>
        /// Shows the progress bar, runs each non-empty category's submitter in turn (schedule, FAS,
        /// farmer, demo, medium and high profile, FOFM), then finishes with PushDataCompleted. The
        /// first exception stops the sequence and is passed back to the click handler.
        /// </summary>
        private async Task ShowProgress()
        {
            try
            {
                // Progress starts at 0 and each submitter raises it by one record's share of
                // iTotalRecords.
                progBar.IsVisible = true;
                progBar.Progress = 0;
                progInfo.Text = "";
                await Task.Delay(0);

                // Schedules go first, so the schedule rows they insert are in the database before
                // the FAS meetings read schedule rows by ID.
                if (lstScheduleData.Count() > 0)
                    await ScheduleDataSubmit();
                if (lstFASMeetingData.Count() > 0)
                    await FASMeetingData();
                if (lstFarmerMeetingData.Count() > 0)
                    await FarmerMeetingData();
                if (lstDemoMeetingData.Count() > 0)
                    await DemoMeetingData();
                if (lstM_H_ProfileMeetingData.Count() > 0)
                    await M_H_ProfileMeetingData();
                if (lstFOFMMeetingData.Count() > 0)
                    await FOFMMeetingData();

                // Only reached when every submitter finished without throwing.
                await PushDataCompleted();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Inserts one tblFieldActivitySchedule row per pending schedule and marks each entry sent
        /// once its insert returns. The schedule file is then deleted, and written again only if
        /// some entry is still unsent. If an insert throws, the catch writes the whole list back
        /// with its current flags, so entries already sent are not offered again.
        /// </summary>
        private async Task ScheduleDataSubmit()
        {
            try
            {
                // Starts at zero, because RecordNotSubmit may still hold a count from an earlier
                // category.
                RecordNotSubmit = 0;
                for (var j = 0; j < lstScheduleData.Count(); j++)
                {
                    // Shows a 1-based position; for example, the third of five schedules reads
                    // "3/5".
                    progInfo.Text = "Schedule data transferring to server => " + (j + 1).ToString() + "/" + lstScheduleData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    // Progress is over all categories together; for example, with 4 schedules and
                    // 6 meetings, the second schedule gives 2/10 = 0.2. The cap at 1 keeps the bar
                    // within its 0 to 1 range.
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // The statement is built in the shared Utilities.SqlString. Text values go
                    // through SqlText, while numeric IDs are inserted as they are, inside quotes.
                    Utilities.SqlString = "insert into tblFieldActivitySchedule(trID,empID,ScheduleDate,ScheduleTime,Detail,metID,FarmerName,MobileNo,cBy,cDate,farmerID)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstScheduleData[j].TerritoryID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstScheduleData[j].EmployeeID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstScheduleData[j].Date.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstScheduleData[j].Time.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstScheduleData[j].ScheduleDetail.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstScheduleData[j].MeetingID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstScheduleData[j].FarmerName.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstScheduleData[j].Mobile.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    // cDate uses the database server's clock through GETDATE(), not the device
                    // time.
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstScheduleData[j].FarmerID.ToString() + "')";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    // Marked only after ExecQryERP returns; if it throws, this entry keeps isSent
                    // 0 and is written back as pending by the catch.
                    lstScheduleData[j].isSent = 1;
                    await Task.Delay(WaitRecordInsert);
                }

                // Counts the entries still unsent after the loop; these decide whether the file is
                // written back.
                for (var i = 0; i < lstScheduleData.Count(); i++)
                {
                    if (lstScheduleData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileSchedule);
                // When unsent entries remain, the whole list (sent and unsent, each with its flag)
                // is saved as one JSON line, and the in-memory list is emptied until the next
                // FetchData.
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstScheduleData), Utilities.fileSchedule);
                    lstScheduleData = new List<FMP>();
                }
                // The one-second pause keeps the completion message on screen before the next
                // category replaces it.
                progInfo.Text = "Schedule data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                // Writes the list back with the flags as they stand; entries inserted before the
                // failure carry isSent 1, so FetchData skips them on the next load.
                Utilities.DeleteFile(Utilities.fileSchedule);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstScheduleData), Utilities.fileSchedule);
                lstScheduleData = new List<FMP>();
                throw ex;
            }
        }
        /// <summary>
        /// Sends each pending FAS meeting as several rows sharing one generated FMP number: a
        /// tblFMP header, an optional farmer row plus a follow-up schedule, an optional
        /// questionnaire row, and a GPS location row. Each entry is marked sent after its last
        /// insert. The file is then handled as in the schedule submitter.
        /// </summary>
        private async Task FASMeetingData()
        {
            try
            {
                RecordNotSubmit = 0;
                for (var j = 0; j < lstFASMeetingData.Count(); j++)
                {
                    progInfo.Text = "Executed FAS meeting data transferring to server => " + (j + 1).ToString() + "/" + lstFASMeetingData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // Must run before the header is built, because getFMPno also sets docPeriod
                    // from this execution date. Convert.ToDateTime throws on an ExecutionDate it
                    // cannot parse, which sends the list to the catch.
                    string fmpNo = getFMPno(Convert.ToDateTime(lstFASMeetingData[j].ExecutionDate));
                    // Values follow the column list in order; the four empty strings after cDate
                    // fill HostName, HostCNIC, HostPhone and FMPImages, which FAS meetings do not
                    // use.
                    Utilities.SqlString = "insert into tblFMP(FMPNo,fmpStatus,rgnID,znID,trID,Orginzer,Period,fmpDate,Time,Venue,Remarks,Arrangements,cBy,cDate,HostName,HostCNIC,HostPhone,FMPImages,MeetingType,issues,arrngmntProb,Supervisor,mhpFarmerCount)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].RegionID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].ZoneID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].TerritoryID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].OrganizerID.ToString() + ",";
                    // The period is added without quotes; it is the yyyyMM text set by the
                    // getFMPno call just above, e.g. 202403.
                    Utilities.SqlString = Utilities.SqlString + docPeriod + ",";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].ExecutionDate) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].ExecutionTime) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].Venu) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].Remarks) + "',";
                    // Arrangements is always '0' for this meeting type.
                    Utilities.SqlString = Utilities.SqlString + "'0',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    // The MeetingID value goes into the MeetingType column.
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].MeetingID.ToString() + "',";
                    // The problem detail fills the issues column; the last three values, '', 0 and
                    // 0, are arrngmntProb, Supervisor and mhpFarmerCount.
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].ProblemDetail) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',0,0";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);

                    // The single farmer is written only when named, with Attended 1 and the
                    // ScheduleID of the schedule the meeting came from.
                    if (lstFASMeetingData[j].FarmerDetail.FarmerName != "")
                    {
                        Utilities.SqlString = "insert into tblFMPFarmer(FMPNo,Name,CNIC,Phone,InvitedBy,Acreage,AcreageLeased,Attended,ScheduleID)Values(";
                        Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FarmerDetail.FarmerName) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FarmerDetail.CNIC) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FarmerDetail.Mobile) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'',";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].FarmerDetail.OwnedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].FarmerDetail.LeasedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "1,";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].FarmerDetail.ScheduleID.ToString() + "'";
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);

                        // Reads the employee of the originating schedule row, so the follow-up
                        // schedule below is assigned to the same employee.
                        var empID = DBContext.ExecQrySclrERP("Select empID from tblFieldActivitySchedule where ID=" + lstFASMeetingData[j].FarmerDetail.ScheduleID.ToString());
                        // Adds the next scheduled visit for the same farmer, using
                        // NextScheduleDate and NextScheduleTime; this entry's LocationID goes into
                        // trID, and Detail is left empty.
                        Utilities.SqlString = "insert into tblFieldActivitySchedule(trID,empID,ScheduleDate,ScheduleTime,Detail,metID,FarmerName,MobileNo,cBy,cDate,farmerID)Values(";
                        Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].LocationID.ToString() + ",";
                        Utilities.SqlString = Utilities.SqlString + empID + ",";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].NextScheduleDate) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].NextScheduleTime) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'',";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].MeetingID.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FarmerDetail.FarmerName) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FarmerDetail.Mobile) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                        Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                        Utilities.SqlString = Utilities.SqlString + lstFASMeetingData[j].FarmerID.ToString();
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    // The questionnaire row is written only when the first answer is non-empty; Q1
                    // through Q9 are stored as text.
                    if (lstFASMeetingData[j].FASQuestionnaire.Q1 != "")
                    {
                        Utilities.SqlString = "insert into tblFMPFASQuestion(FMPNo,Q1,Q2,Q3,Q4,Q5,Q6,Q7,Q8,Q9)Values(";
                        Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q1) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q2) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q3) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q4) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q5) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q6) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q7) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q8) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFASMeetingData[j].FASQuestionnaire.Q9) + "'";
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    // Every meeting also records a GPS row for the logged-in employee, linked to
                    // the meeting through FMPNo; MSISDN and Address are left empty and isConsumed
                    // is set to 1.
                    Utilities.SqlString = "insert into tblEmpGPSLocation (EmpID,MSISDN,UserName,LocDate,LocTime,Longitude,Latitude,GoogleMapLink,Address,flgTicket,eDate,isConsumed,FMPNo)Values(";
                    Utilities.SqlString = Utilities.SqlString + Settings.EmployeeID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.UserName.ToString()) + "',";
                    // The meeting's own timestamp gives LocDate and LocTime, while eDate uses the
                    // server clock.
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].Timestamp.ToString("yyyy-MM-dd") + "',";
                    // 12-hour time with an AM/PM marker; for example, 14:05:09 becomes "02:05:09
                    // PM" in a culture whose designator is PM.
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].Timestamp.ToString("hh:mm:ss tt") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].Longitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFASMeetingData[j].Latitude.ToString() + "',";
                    // The map link puts latitude before longitude, the reverse of the column order
                    // above.
                    Utilities.SqlString = Utilities.SqlString + "'https://www.google.com/maps/@" + lstFASMeetingData[j].Latitude.ToString() + "," + lstFASMeetingData[j].Longitude.ToString() + ",15z',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'app',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "'";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    // Set only after all rows for this meeting are inserted; a failure partway
                    // through leaves it unsent, so the whole meeting is offered again.
                    lstFASMeetingData[j].isSent = 1;
                    await Task.Delay(WaitRecordInsert);
                }

                for (var i = 0; i < lstFASMeetingData.Count(); i++)
                {
                    if (lstFASMeetingData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileFASMeeting);
                // Same write-back rule as for schedules: the file is written again only when
                // unsent entries remain.
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstFASMeetingData), Utilities.fileFASMeeting);
                    lstFASMeetingData = new List<clsFAS_DemoMeeting>();
                }
                progInfo.Text = "Executed FAS meeting data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                // Saves the current flags so meetings already inserted are not sent twice on the
                // next attempt.
                Utilities.DeleteFile(Utilities.fileFASMeeting);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstFASMeetingData), Utilities.fileFASMeeting);
                lstFASMeetingData = new List<clsFAS_DemoMeeting>();
                throw ex;
            }
        }
        /// <summary>
        /// Sends each pending farmer meeting as a tblFMP header with host details and supervisor,
        /// one tblFMPFarmer row per farmer, one tblFMPFrnchz row per franchisee, and a GPS row, all
        /// under one generated FMP number. The sent flags and the file are handled as in the other
        /// submitters.
        /// </summary>
        private async Task FarmerMeetingData()
        {
            try
            {
                RecordNotSubmit = 0;
                for (var j = 0; j < lstFarmerMeetingData.Count(); j++)
                {
                    progInfo.Text = "Executed farmer meeting data transferring to server => " + (j + 1).ToString() + "/" + lstFarmerMeetingData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // Sets docPeriod for this meeting's execution month before the header below
                    // reads it.
                    string fmpNo = getFMPno(Convert.ToDateTime(lstFarmerMeetingData[j].ExecutionDate));
                    Utilities.SqlString = "insert into tblFMP(FMPNo,fmpStatus,rgnID,znID,trID,Orginzer,Period,fmpDate,Time,Venue,Remarks,Arrangements,cBy,cDate,HostName,HostCNIC,HostPhone,FMPImages,MeetingType,issues,arrngmntProb,Supervisor,mhpFarmerCount)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + lstFarmerMeetingData[j].RegionID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFarmerMeetingData[j].ZoneID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFarmerMeetingData[j].TerritoryID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFarmerMeetingData[j].OrganizerID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + docPeriod + ",";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].ExecutionDate) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].ExecutionTime) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].Venu) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].Remarks) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'0',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    // Unlike the FAS and demo headers, this one fills HostName, HostCNIC and
                    // HostPhone from the host farmer.
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].HostFarmerName) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].HostCNIC) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFarmerMeetingData[j].HostMobile) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].MeetingID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    // SupervisorID fills Supervisor, and mhpFarmerCount is 0 for this type.
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].SupervisorID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "0";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);

                    // One row per farmer, possibly several per meeting; InvitedBy is stored as
                    // given.
                    foreach (var f in lstFarmerMeetingData[j].FarmerDetail)
                    {
                        Utilities.SqlString = "insert into tblFMPFarmer(FMPNo,Name,CNIC,Phone,InvitedBy,Acreage,AcreageLeased,Attended,ScheduleID)Values(";
                        Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.FarmerName) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.CNIC) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.Mobile) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.InvitedBy) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + f.OwnedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + f.LeasedAcreage.ToString() + "',";
                        // Attended and ScheduleID are both 0 for these farmer rows, unlike the FAS
                        // row, which sets Attended 1 and links a schedule.
                        Utilities.SqlString = Utilities.SqlString + "0,";
                        Utilities.SqlString = Utilities.SqlString + "0";
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    // Each franchisee becomes a tblFMPFrnchz row with Attended 0; an empty list
                    // adds no rows.
                    foreach (var f in lstFarmerMeetingData[j].FranchiseeDetail)
                    {
                        Utilities.SqlString = "insert into tblFMPFrnchz(FMPNo,PartyID,Attended)Values('" + fmpNo + "','" + SqlText(f.FranchiseeID.ToString()) + "',0)";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    // The GPS row follows the same layout as for FAS meetings and is linked by
                    // FMPNo.
                    Utilities.SqlString = "insert into tblEmpGPSLocation (EmpID,MSISDN,UserName,LocDate,LocTime,Longitude,Latitude,GoogleMapLink,Address,flgTicket,eDate,isConsumed,FMPNo)Values(";
                    Utilities.SqlString = Utilities.SqlString + Settings.EmployeeID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.UserName.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].Timestamp.ToString("yyyy-MM-dd") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].Timestamp.ToString("hh:mm:ss tt") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].Longitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFarmerMeetingData[j].Latitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'https://www.google.com/maps/@" + lstFarmerMeetingData[j].Latitude.ToString() + "," + lstFarmerMeetingData[j].Longitude.ToString() + ",15z',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'app',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "'";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    // Marked after the GPS insert, the last insert for this meeting.
                    lstFarmerMeetingData[j].isSent = 1;
                    await Task.Delay(WaitRecordInsert);
                }

                for (var i = 0; i < lstFarmerMeetingData.Count(); i++)
                {
                    if (lstFarmerMeetingData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileFarmerMeeting);
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstFarmerMeetingData), Utilities.fileFarmerMeeting);
                    lstFarmerMeetingData = new List<clsFarmerMeeting>();
                }
                progInfo.Text = "Executed farmer meeting data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                // Rewrites the farmer-meeting file from memory with the current flags before
                // passing the error on.
                Utilities.DeleteFile(Utilities.fileFarmerMeeting);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstFarmerMeetingData), Utilities.fileFarmerMeeting);
                lstFarmerMeetingData = new List<clsFarmerMeeting>();
                throw ex;
            }
        }
        /// <summary>
        /// Sends each pending demo meeting as a tblFMP header, an optional single farmer row and a
        /// GPS row under one generated FMP number. The header uses the same layout as FAS meetings,
        /// but no follow-up schedule or questionnaire is written. The sent flags and the file are
        /// handled as in the other submitters.
        /// </summary>
        private async Task DemoMeetingData()
        {
            try
            {
                RecordNotSubmit = 0;
                for (var j = 0; j < lstDemoMeetingData.Count(); j++)
                {
                    progInfo.Text = "Executed demo meeting data transferring to server => " + (j + 1).ToString() + "/" + lstDemoMeetingData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // Sets docPeriod for this meeting's execution month before the header below
                    // reads it.
                    string fmpNo = getFMPno(Convert.ToDateTime(lstDemoMeetingData[j].ExecutionDate));
                    Utilities.SqlString = "insert into tblFMP(FMPNo,fmpStatus,rgnID,znID,trID,Orginzer,Period,fmpDate,Time,Venue,Remarks,Arrangements,cBy,cDate,HostName,HostCNIC,HostPhone,FMPImages,MeetingType,issues,arrngmntProb,Supervisor,mhpFarmerCount)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + lstDemoMeetingData[j].RegionID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstDemoMeetingData[j].ZoneID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstDemoMeetingData[j].TerritoryID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstDemoMeetingData[j].OrganizerID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + docPeriod + ",";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].ExecutionDate) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].ExecutionTime) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].Venu) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].Remarks) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'0',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].MeetingID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].ProblemDetail) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',0,0";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);

                    // The farmer row is written only when the farmer has a name.
                    if (lstDemoMeetingData[j].FarmerDetail.FarmerName != "")
                    {
                        Utilities.SqlString = "insert into tblFMPFarmer(FMPNo,Name,CNIC,Phone,InvitedBy,Acreage,AcreageLeased,Attended,ScheduleID)Values(";
                        Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].FarmerDetail.FarmerName) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].FarmerDetail.CNIC) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstDemoMeetingData[j].FarmerDetail.Mobile) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'',";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].FarmerDetail.OwnedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].FarmerDetail.LeasedAcreage.ToString() + "',";
                        // Attended is 1, as for FAS farmers, but ScheduleID is 0 because demo
                        // meetings have no originating schedule.
                        Utilities.SqlString = Utilities.SqlString + "1,";
                        Utilities.SqlString = Utilities.SqlString + "0";
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    Utilities.SqlString = "insert into tblEmpGPSLocation (EmpID,MSISDN,UserName,LocDate,LocTime,Longitude,Latitude,GoogleMapLink,Address,flgTicket,eDate,isConsumed,FMPNo)Values(";
                    Utilities.SqlString = Utilities.SqlString + Settings.EmployeeID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.UserName.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].Timestamp.ToString("yyyy-MM-dd") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].Timestamp.ToString("hh:mm:ss tt") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].Longitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstDemoMeetingData[j].Latitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'https://www.google.com/maps/@" + lstDemoMeetingData[j].Latitude.ToString() + "," + lstDemoMeetingData[j].Longitude.ToString() + ",15z',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'app',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "'";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    lstDemoMeetingData[j].isSent = 1;
                    // The per-record wait is WaitRecordInsert milliseconds, 0 here.
                    await Task.Delay(WaitRecordInsert);
                }

                for (var i = 0; i < lstDemoMeetingData.Count(); i++)
                {
                    if (lstDemoMeetingData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileDemoMeeting);
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstDemoMeetingData), Utilities.fileDemoMeeting);
                    lstDemoMeetingData = new List<clsFAS_DemoMeeting>();
                }
                progInfo.Text = "Executed demo meeting data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                Utilities.DeleteFile(Utilities.fileDemoMeeting);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstDemoMeetingData), Utilities.fileDemoMeeting);
                lstDemoMeetingData = new List<clsFAS_DemoMeeting>();
                throw ex;
            }
        }
        /// <summary>
        /// Sends each pending medium and high profile meeting as a tblFMP header carrying the
        /// farmer count, one tblFMPFarmer row per farmer, and a GPS row. The sent flags and the
        /// file are handled as in the other submitters.
        /// </summary>
        private async Task M_H_ProfileMeetingData()
        {
            try
            {
                RecordNotSubmit = 0;
                for (var j = 0; j < lstM_H_ProfileMeetingData.Count(); j++)
                {
                    progInfo.Text = "Executed medium & high profile meeting data transferring to server => " + (j + 1).ToString() + "/" + lstM_H_ProfileMeetingData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // Sets docPeriod for this meeting's execution month before the header below
                    // reads it.
                    string fmpNo = getFMPno(Convert.ToDateTime(lstM_H_ProfileMeetingData[j].ExecutionDate));
                    Utilities.SqlString = "insert into tblFMP(FMPNo,fmpStatus,rgnID,znID,trID,Orginzer,Period,fmpDate,Time,Venue,Remarks,Arrangements,cBy,cDate,HostName,HostCNIC,HostPhone,FMPImages,MeetingType,issues,arrngmntProb,Supervisor,mhpFarmerCount)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + lstM_H_ProfileMeetingData[j].RegionID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstM_H_ProfileMeetingData[j].ZoneID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstM_H_ProfileMeetingData[j].TerritoryID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstM_H_ProfileMeetingData[j].OrganizerID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + docPeriod + ",";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstM_H_ProfileMeetingData[j].ExecutionDate) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstM_H_ProfileMeetingData[j].ExecutionTime) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstM_H_ProfileMeetingData[j].Venu) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstM_H_ProfileMeetingData[j].Remarks) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'0',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstM_H_ProfileMeetingData[j].MeetingID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    // Supervisor is 0 for this type.
                    Utilities.SqlString = Utilities.SqlString + "0,";
                    // The only meeting type that fills mhpFarmerCount; the count is taken from
                    // FarmerCount as stored and not from the number of farmer rows.
                    Utilities.SqlString = Utilities.SqlString + lstM_H_ProfileMeetingData[j].FarmerCount.ToString();
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);

                    // Farmer rows use the same layout as farmer meetings, with Attended 0 and
                    // ScheduleID 0.
                    foreach (var f in lstM_H_ProfileMeetingData[j].FarmerDetail)
                    {
                        Utilities.SqlString = "insert into tblFMPFarmer(FMPNo,Name,CNIC,Phone,InvitedBy,Acreage,AcreageLeased,Attended,ScheduleID)Values(";
                        Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.FarmerName) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.CNIC) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.Mobile) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + SqlText(f.InvitedBy) + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + f.OwnedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "'" + f.LeasedAcreage.ToString() + "',";
                        Utilities.SqlString = Utilities.SqlString + "0,";
                        Utilities.SqlString = Utilities.SqlString + "0";
                        Utilities.SqlString = Utilities.SqlString + ")";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    Utilities.SqlString = "insert into tblEmpGPSLocation (EmpID,MSISDN,UserName,LocDate,LocTime,Longitude,Latitude,GoogleMapLink,Address,flgTicket,eDate,isConsumed,FMPNo)Values(";
                    Utilities.SqlString = Utilities.SqlString + Settings.EmployeeID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.UserName.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstM_H_ProfileMeetingData[j].Timestamp.ToString("yyyy-MM-dd") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstM_H_ProfileMeetingData[j].Timestamp.ToString("hh:mm:ss tt") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstM_H_ProfileMeetingData[j].Longitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstM_H_ProfileMeetingData[j].Latitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'https://www.google.com/maps/@" + lstM_H_ProfileMeetingData[j].Latitude.ToString() + "," + lstM_H_ProfileMeetingData[j].Longitude.ToString() + ",15z',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'app',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "'";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    lstM_H_ProfileMeetingData[j].isSent = 1;
                    await Task.Delay(WaitRecordInsert);
                }

                for (var i = 0; i < lstM_H_ProfileMeetingData.Count(); i++)
                {
                    if (lstM_H_ProfileMeetingData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileM_H_ProfileMeeting);
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstM_H_ProfileMeetingData), Utilities.fileM_H_ProfileMeeting);
                    lstM_H_ProfileMeetingData = new List<clsFarmerMeeting>();
                }
                progInfo.Text = "Executed medium & high profile meeting data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                Utilities.DeleteFile(Utilities.fileM_H_ProfileMeeting);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstM_H_ProfileMeetingData), Utilities.fileM_H_ProfileMeeting);
                lstM_H_ProfileMeetingData = new List<clsFarmerMeeting>();
                throw ex;
            }
        }
        /// <summary>
        /// Sends each pending FOFM meeting as a tblFMP header, one tblFMPFOFM row per FOFM entry
        /// and a GPS row under one generated FMP number. It runs last in ShowProgress. The sent
        /// flags and the file are handled as in the other submitters.
        /// </summary>
        private async Task FOFMMeetingData()
        {
            try
            {
                RecordNotSubmit = 0;
                for (var j = 0; j < lstFOFMMeetingData.Count(); j++)
                {
                    progInfo.Text = "Executed FOFM meeting data transferring to server => " + (j + 1).ToString() + "/" + lstFOFMMeetingData.Count().ToString() + " record(s).";
                    iSubmitRecords++;
                    iCurrentProgress = iSubmitRecords / iTotalRecords;
                    if (iCurrentProgress > 1)
                        iCurrentProgress = 1;
                    progBar.Progress = iCurrentProgress;

                    // Sets docPeriod for this meeting's execution month before the header below
                    // reads it.
                    string fmpNo = getFMPno(Convert.ToDateTime(lstFOFMMeetingData[j].ExecutionDate));
                    Utilities.SqlString = "insert into tblFMP(FMPNo,fmpStatus,rgnID,znID,trID,Orginzer,Period,fmpDate,Time,Venue,Remarks,Arrangements,cBy,cDate,HostName,HostCNIC,HostPhone,FMPImages,MeetingType,issues,arrngmntProb,Supervisor,mhpFarmerCount)Values(";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "',";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + lstFOFMMeetingData[j].RegionID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFOFMMeetingData[j].ZoneID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFOFMMeetingData[j].TerritoryID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + lstFOFMMeetingData[j].OrganizerID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + docPeriod + ",";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFOFMMeetingData[j].ExecutionDate) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFOFMMeetingData[j].ExecutionTime) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFOFMMeetingData[j].Venu) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(lstFOFMMeetingData[j].Remarks) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'0',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.LoginID) + "',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFOFMMeetingData[j].MeetingID.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    // Supervisor and mhpFarmerCount are both 0 for this type.
                    Utilities.SqlString = Utilities.SqlString + "0,";
                    Utilities.SqlString = Utilities.SqlString + "0";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);

                    // Each FOFM entry becomes a row with Attended 0; FetchData has already left
                    // out meetings with no entries.
                    foreach (var f in lstFOFMMeetingData[j].FOFMDetail)
                    {
                        Utilities.SqlString = "insert into tblFMPFOFM(FMPNo,FOFMID,Attended)Values('" + fmpNo + "','" + SqlText(f.FOFMID.ToString()) + "',0)";
                        DBContext.ExecQryERP(Utilities.SqlString);
                    }

                    Utilities.SqlString = "insert into tblEmpGPSLocation (EmpID,MSISDN,UserName,LocDate,LocTime,Longitude,Latitude,GoogleMapLink,Address,flgTicket,eDate,isConsumed,FMPNo)Values(";
                    Utilities.SqlString = Utilities.SqlString + Settings.EmployeeID.ToString() + ",";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'" + SqlText(Settings.UserName.ToString()) + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFOFMMeetingData[j].Timestamp.ToString("yyyy-MM-dd") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFOFMMeetingData[j].Timestamp.ToString("hh:mm:ss tt") + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFOFMMeetingData[j].Longitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'" + lstFOFMMeetingData[j].Latitude.ToString() + "',";
                    Utilities.SqlString = Utilities.SqlString + "'https://www.google.com/maps/@" + lstFOFMMeetingData[j].Latitude.ToString() + "," + lstFOFMMeetingData[j].Longitude.ToString() + ",15z',";
                    Utilities.SqlString = Utilities.SqlString + "'',";
                    Utilities.SqlString = Utilities.SqlString + "'app',";
                    Utilities.SqlString = Utilities.SqlString + "GETDATE(),";
                    Utilities.SqlString = Utilities.SqlString + "1,";
                    Utilities.SqlString = Utilities.SqlString + "'" + fmpNo + "'";
                    Utilities.SqlString = Utilities.SqlString + ")";
                    DBContext.ExecQryERP(Utilities.SqlString);
                    lstFOFMMeetingData[j].isSent = 1;
                    await Task.Delay(WaitRecordInsert);
                }

                for (var i = 0; i < lstFOFMMeetingData.Count(); i++)
                {
                    if (lstFOFMMeetingData[i].isSent == 0)
                        RecordNotSubmit++;
                }
                //Update File
                Utilities.DeleteFile(Utilities.fileFOFMMeeting);
                if (RecordNotSubmit > 0)
                {
                    Utilities.WriteFile(JsonConvert.SerializeObject(lstFOFMMeetingData), Utilities.fileFOFMMeeting);
                    lstFOFMMeetingData = new List<clsFarmerMeeting>();
                }
                progInfo.Text = "Executed FOFM meeting data transferred successfully.";
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                Utilities.DeleteFile(Utilities.fileFOFMMeeting);
                Utilities.WriteFile(JsonConvert.SerializeObject(lstFOFMMeetingData), Utilities.fileFOFMMeeting);
                lstFOFMMeetingData = new List<clsFarmerMeeting>();
                throw ex;
            }
        }

        /// <summary>
        /// Runs only after every category succeeded. It shows a success message for a second, hides
        /// the bar, then reloads the pending lists from the files and re-enables the button.
        /// </summary>
        private async Task PushDataCompleted()
        {
            try
            {
                progInfo.Text = "Data successfully submit to server";
                // Resetting the bar here means the next run starts from zero even before the click
                // handler resets the counters.
                progBar.Progress = 0;
                progBar.IsVisible = false;
                await Task.Delay(1000);
                progInfo.Text = "";
                // Reloading rebuilds the summary, so fully sent categories now show 0 records.
                FetchData();
                // Enabled only after the reload, so a new push always uses freshly read lists.
                btnPushData.IsEnabled = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Makes the next meeting number for fmpDate's month, in the form "FMP-" + year letter +
        /// month code + a five-digit counter. The counter continues the highest FMPNo stored for
        /// that yyyyMM period, which means each header must be inserted before the next number is
        /// requested. As a side effect it sets docPeriod.
        /// </summary>
        private string getFMPno(DateTime fmpDate)
        {
            try
            {
                string NewNumber = "";
                // Year plus two-digit month; March 2024 gives "202403". The headers store this
                // same value as their Period.
                docPeriod = fmpDate.Year.ToString() + fmpDate.Month.ToString("00");
                // Takes the greatest existing number for the period in text order; the five-digit
                // zero padding keeps text order equal to numeric order up to 99999.
                Utilities.SqlString = "Select top 1 isnull(FMPNo,'')FMPNo from tblFMP where period='" + docPeriod + "' order by FMPNo Desc";
                NewNumber = DBContext.ExecQrySclrERP(Utilities.SqlString);
                // An empty result (no meeting yet in this period) starts the counter at 1.
                if (NewNumber == "")
                    NewNumber = "1";
                else
                {
                    // Removes the prefix and the two code characters; for example, "FMP-O300042"
                    // becomes "O300042", then "00042", and the counter becomes 43. This relies on
                    // the year letter and month code each being one character.
                    NewNumber = NewNumber.Replace("FMP-", "");
                    NewNumber = NewNumber.Substring(2);
                    NewNumber = (Convert.ToInt32(NewNumber) + 1).ToString();
                }
                var iMonth = "";
                // Months 10, 11 and 12 become A, B and C so that every month code is one
                // character; months 1 to 9 stay digits.
                if (fmpDate.Month == 10)
                    iMonth = "A";
                else if (fmpDate.Month == 11)
                    iMonth = "B";
                else if (fmpDate.Month == 12)
                    iMonth = "C";
                else
                    iMonth = fmpDate.Month.ToString();

                // The year letter starts at 'A' (code 65) for two-digit year 10 and goes up by one
                // per year.
                int yearIndex = 10;
                int asci = 65;
                int y = fmpDate.Year;
                // Keeps the last two digits of a four-digit year; 2024 gives 24.
                y = Convert.ToInt32(y.ToString().Substring(2));
                // For 24 the loop runs from 10 to 23, fourteen steps, so the code becomes 79
                // ('O'). Years with last two digits of 9 or less skip the loop and stay 'A'.
                if (y > 9)
                {
                    for (; yearIndex != y; yearIndex++)
                        asci++;
                }

                // ChrW turns the character code into its character.
                string ch = Microsoft.VisualBasic.Strings.ChrW(asci).ToString();
                // March 2024 with a previous "FMP-O300042" gives "FMP-O300043"; the first meeting
                // of that month gives "FMP-O300001".
                NewNumber = "FMP-" + ch + iMonth + Convert.ToInt32(NewNumber).ToString("00000");
                return NewNumber;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
