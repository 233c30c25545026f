/*
 * Handles the Submit button of the execution plan page: it fetches the device location, checks the
 * form fields that apply to the chosen meeting type, and builds one meeting record from the
 * pickers, text fields and the page's farmer, franchisee or FOFM lists. The record is wrapped in a
 * one-item list, serialized with Json.NET and written through Utilities.WriteFile to a file chosen
 * by meeting type. The location read into CurrentLocation is stamped on every saved record. Checks
 * run in a fixed order, and the first one that fails shows a "stop" popup and returns before
 * anything is written. The page is cleared only after a record is saved, and any exception ends in
 * an "exception" popup instead.
 */
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using GalviZa.Common;
using GalviZa.CustomControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    public partial class ExecutionPlan : ContentPage
    {
        /// <summary>
        /// Meeting IDs 1 to 6 pick the branch below: 1 farmer meeting, 2 FAS demo, 3 FOFM, 4 demo,
        /// and 5 or 6 a shared branch. A nonzero ID outside that range passes the shared checks and
        /// matches no branch, so no file is written, but the page is still cleared and the success
        /// popup is shown.
        /// </summary>
        private void Submit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Blocks until the location lookup finishes, because the next line reads
                // Utilities.UserLocation, which that lookup fills as a JSON string. Deserializing
                // before the lookup ends would read an older or empty value.
                Utilities.GetLocation().Wait();
                CurrentLocation = JsonConvert.DeserializeObject<LocationModel>(Utilities.UserLocation);
                // The location check runs before any form check, so the user is told first that
                // the device location is off. The PushAsync call is not awaited, so the method
                // returns as soon as the popup starts opening.
                if (!CurrentLocation.IsEnable)
                {
                    PopupNavigation.Instance.PushAsync(new Popup("stop", "Device location is off." +Environment.NewLine+ "Can't submit data.", false), true);
                    return;
                }

                // PickerValues is read once here and the ID kept, so the later branch tests all
                // use the same meeting type. A value of 0 means no meeting type is chosen.
                int MeetingID = PickerValues(pkrMeetinType).MeetingID;
                if (MeetingID == 0)
                {
                    PopupNavigation.Instance.PushAsync(new Popup("stop", "Select meeting type", false), true);
                    return;
                }

                if (PickerValues(pkrRegion).RegionID == 0)
                {
                    PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Region", false), true);
                    return;
                }

                if (PickerValues(pkrRegion).RegionID == 0)
                {
                    PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Region", false), true);
                    return;
                }

                // Every type except 3 (FOFM) needs a zone. Type 3 still reads ZoneID from the
                // picker when it builds its record, so the saved value may be 0.
                if (MeetingID == 1 || MeetingID == 2 || MeetingID == 4 || MeetingID == 5 || MeetingID == 6)
                {
                    if (PickerValues(pkrZone).ZoneID == 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Zone", false), true);
                        return;
                    }
                }

                // Only the farmer meeting needs a territory. Other types copy TerritoryID as it
                // stands, and types 2 and 4 may use it as their LocationID.
                if (MeetingID == 1) // Farmer Meeting
                {
                    if (PickerValues(pkrTerritory).TerritoryID == 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Territory", false), true);
                        return;
                    }
                }

                // Only an exact empty string is rejected here, so a venue made only of spaces
                // passes.
                if (Venu.Text == "")
                {
                    PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Venue", false), true);
                    return;
                }

                // The same set of types as the zone check needs at least one farmer entry. This
                // check is what lets branches 2 and 4 read lstFarmerDetail[0] without going out of
                // range.
                if (MeetingID == 1 || MeetingID == 2 || MeetingID == 4 || MeetingID == 5 ||  MeetingID == 6)
                {
                    if (lstFarmerDetail.Count() <= 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Farmer detail to save", false), true);
                        return;
                    }
                }

                if (MeetingID == 1)
                {
                    if (HostFarmerName.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter host farmer name", false), true);
                        return;
                    }

                    if (HostFarmerCNIC.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter host farmer CNIC", false), true);
                        return;
                    }

                    // The host CNIC must be at least 15 characters: 14 is rejected and 15 or more
                    // passes. Only the length is checked, not the content.
                    if (HostFarmerCNIC.Text.Length < 15)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid host CNIC length", false), true);
                        return;
                    }

                    if (HostFarmerPhone.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter host farmer phone", false), true);
                        return;
                    }

                    // Host farmer fields are checked only in this branch, so only farmer-meeting
                    // records carry HostFarmerName, HostCNIC and HostMobile.
                    clsFarmerMeeting MData = new clsFarmerMeeting();
                    MData.isSent = 0;
                    MData.MeetingID = MeetingID;
                    MData.RegionID = PickerValues(pkrRegion).RegionID;
                    MData.ZoneID = PickerValues(pkrZone).ZoneID;
                    MData.TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                    MData.OrganizerID = PickerValues(pkrOrganizer).OrganizerID;
                    // Dates are written with day, abbreviated month name and four-digit year
                    // joined by hyphens. The same format is used for every date this method saves.
                    MData.ExecutionDate = ExecutionDate.Date.ToString("dd-MMM-yyyy");
                    // The time picker's value is turned into a string and passed to
                    // Utilities.ConvertTime24_12 before it is stored. Each branch does the same
                    // for its execution time.
                    MData.ExecutionTime = Utilities.ConvertTime24_12(ExecutionTime.Time.ToString());
                    MData.Venu = Venu.Text;
                    MData.Remarks = Remarks.Text;
                    MData.SupervisorID = PickerValues(pkrSupervisor).SupervisorID;
                    MData.HostFarmerName = HostFarmerName.Text;
                    MData.HostCNIC = HostFarmerCNIC.Text;
                    MData.HostMobile = HostFarmerPhone.Text;

                    // Franchisee entries are copied into new objects holding only ID and name. An
                    // empty franchisee list is allowed and saves an empty list.
                    List<clsFranchiseeDetail> lstFranchisees = new List<clsFranchiseeDetail>();
                    for (int i = 0; i < lstFranchiseeDetail.Count(); i++)
                    {
                        lstFranchisees.Add(new clsFranchiseeDetail
                        {
                            FranchiseeID = lstFranchiseeDetail[i].FranchiseeID,
                            FranchiseeName = lstFranchiseeDetail[i].FranchiseeName,
                        });
                    }
                    MData.FranchiseeDetail = lstFranchisees;


                    // Every farmer row is copied, and each one gets the selected organizer's name
                    // as InvitedBy and ScheduleID 0, whatever ScheduleID the page's row holds.
                    List<clsFarmerDetail> lstFarmers = new List<clsFarmerDetail>();
                    for (int i = 0; i < lstFarmerDetail.Count(); i++)
                    {
                        lstFarmers.Add(new clsFarmerDetail
                        {
                            FarmerName = lstFarmerDetail[i].FarmerName,
                            CNIC = lstFarmerDetail[i].CNIC,
                            Mobile = lstFarmerDetail[i].Mobile,
                            OwnedAcreage = lstFarmerDetail[i].OwnedAcreage,
                            LeasedAcreage = lstFarmerDetail[i].LeasedAcreage,
                            InvitedBy = PickerValues(pkrOrganizer).OrganizerName,
                            ScheduleID = 0
                        });
                    }
                    MData.FarmerDetail = lstFarmers;

                    MData.Timestamp = CurrentLocation.Timestamp;
                    MData.Latitude = CurrentLocation.Latitude;
                    MData.Longitude = CurrentLocation.Longitude;

                    // Each save serializes a new list holding only this record, so the file
                    // content passed to WriteFile is a JSON array with one element.
                    Utilities.WriteFile(JsonConvert.SerializeObject(new List<clsFarmerMeeting>() { MData }), Utilities.fileFarmerMeeting, false);
                }
                else if (MeetingID == 2)   // FAS Demo Meeting
                {
                    // From here on, the FAS demo checks show their messages with the popup's third
                    // argument set to true, while the shared checks above pass false.
                    if (PickerValues(pkrCrop).CropID == 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "فصل کا نام لازمی ہے", true), true);
                        return;
                    }

                    // The comparison lowercases the picker's crop name, so "Other" and "OTHER"
                    // both require the typed crop name.
                    if (PickerValues(pkrCrop).CropName.ToLower() == "other")
                    {
                        if (CropName.Text == "")
                        {
                            PopupNavigation.Instance.PushAsync(new Popup("stop", "فصل کا نام لازمی ہے", true), true);
                            return;
                        }
                    }

                    if (CropAge.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "فصل کی عمر لازمی ہے", true), true);
                        return;
                    }

                    if (CropIssue.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "فصل کو پیش بیماری/مسئلہ لازمی ہے", true), true);
                        return;
                    }

                    if (CropIssueSolution.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "علاج/حل لازمی ہے", true), true);
                        return;
                    }

                    // A result for the previously used product is required only when a first
                    // product or a first company was entered. For example, a product name with no
                    // result selected is rejected.
                    if (FirstProduct.Text != "" || FirstCompany.Text != "")
                    {
                        if (rbProductResult.SelectedIndex < 0)
                        {
                            PopupNavigation.Instance.PushAsync(new Popup("stop", "پہلےاستعمال کی گئ پروڈکٹ کے نتائج لازمی ہے", true), true);
                            return;
                        }
                    }

                    if (rbFarmerFB.SelectedIndex < 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "کسان کا فیڈبیک لازمی ہے", true), true);
                        return;
                    }
                    // Branch 2 saves a single farmer object, not a list. Only the first row of
                    // lstFarmerDetail is copied, including its own ScheduleID, and any further
                    // rows are dropped.
                    clsFAS_DemoMeeting MData = new clsFAS_DemoMeeting();
                    MData.isSent = 0;
                    MData.MeetingID = MeetingID;
                    MData.RegionID = PickerValues(pkrRegion).RegionID;
                    MData.ZoneID = PickerValues(pkrZone).ZoneID;
                    MData.TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                    MData.OrganizerID = PickerValues(pkrOrganizer).OrganizerID;
                    MData.ExecutionDate = ExecutionDate.Date.ToString("dd-MMM-yyyy");
                    MData.ExecutionTime = Utilities.ConvertTime24_12(ExecutionTime.Time.ToString());
                    MData.Venu = Venu.Text;
                    MData.Remarks = Remarks.Text;
                    MData.ProblemDetail = ProblemDetail.Text;

                    clsFarmerDetail objFarmerDetail = new clsFarmerDetail();
                    objFarmerDetail.FarmerName = lstFarmerDetail[0].FarmerName;
                    objFarmerDetail.CNIC = lstFarmerDetail[0].CNIC;
                    objFarmerDetail.Mobile = lstFarmerDetail[0].Mobile;
                    objFarmerDetail.OwnedAcreage = lstFarmerDetail[0].OwnedAcreage;
                    objFarmerDetail.LeasedAcreage = lstFarmerDetail[0].LeasedAcreage;
                    objFarmerDetail.ScheduleID = lstFarmerDetail[0].ScheduleID;
                    MData.FarmerDetail = objFarmerDetail;

                    clsFASQuestionnaire Q = new clsFASQuestionnaire();
                    // Q1 always takes the typed crop name, even when a named crop was picked, so
                    // it may be an empty string in that case.
                    Q.Q1 = CropName.Text;
                    Q.Q2 = CropAge.Text;
                    Q.Q3 = CropIssue.Text;
                    Q.Q4 = CropIssueSolution.Text;
                    // Radio indexes are stored one-based as text. Choosing the first option gives
                    // "1". If no product or company was entered and no result was picked, the
                    // index is -1, so "0" is saved.
                    Q.Q5 = (rbProductResult.SelectedIndex + 1).ToString();
                    // rbFarmerFB was checked to be at least 0 above, so Q6 is always "1" or
                    // higher.
                    Q.Q6 = (rbFarmerFB.SelectedIndex + 1).ToString();
                    Q.Q7 = NextScheduleDate.Date.ToString("dd-MMM-yyyy");
                    Q.Q8 = FirstCompany.Text;
                    Q.Q9 = FirstProduct.Text;
                    MData.FASQuestionnaire = Q;

                    MData.NextScheduleDate = NextScheduleDate.Date.ToString("dd-MMM-yyyy");
                    MData.NextScheduleTime = Utilities.ConvertTime24_12(NextScheduleTime.Time.ToString());

                    // LocationID takes the zone when the user's designation ID appears in the
                    // comma-separated Utilities.strZoneDegID list, or the employee ID appears in
                    // Utilities.strZoneEmpID. Otherwise it takes the territory. For example, a
                    // list "3,7" and a DesignationID of 7 selects ZoneID.
                    if (Utilities.FindInArray(Utilities.strZoneDegID.Split(','), Settings.DesignationID) || Utilities.FindInArray(Utilities.strZoneEmpID.Split(','), Settings.EmployeeID))
                    {
                        MData.LocationID = MData.ZoneID;
                    }
                    else
                    {
                        MData.LocationID = MData.TerritoryID;
                    }
                    
                    MData.FarmerID = PickerValues(pkrFarmer).FarmerID;
                    MData.Timestamp = CurrentLocation.Timestamp;
                    MData.Latitude = CurrentLocation.Latitude;
                    MData.Longitude = CurrentLocation.Longitude;
                    // The FAS demo record is written before the schedule table is updated. If the
                    // schedule update throws, the meeting file has still been written, but the
                    // page is not cleared.
                    Utilities.WriteFile(JsonConvert.SerializeObject(new List<clsFAS_DemoMeeting>() { MData }), Utilities.fileFASMeeting, false);

                    // mark the schedule as executed
                    for (int i = 0; i <= Utilities._dtScheduleDataForExecution.Rows.Count - 1; i++)
                    {
                        // Every row whose ScheduleID matches the page's ScheduleID is set to
                        // isExecuted = 1, so duplicate rows are all marked. If no row matches, the
                        // table is written back unchanged.
                        if (Convert.ToInt32(Utilities._dtScheduleDataForExecution.Rows[i]["ScheduleID"]) == ScheduleID)
                        {
                            Utilities._dtScheduleDataForExecution.Rows[i]["isExecuted"] = 1;
                        }
                    }
                    // The whole shared schedule table is serialized and written back, and this
                    // call passes true as WriteFile's last argument while the meeting writes pass
                    // false. Only branch 2 touches this table.
                    Utilities.WriteFile(JsonConvert.SerializeObject(Utilities._dtScheduleDataForExecution), Utilities.fileScheduleForExecution, true);
                }
                else if (MeetingID == 3)  // FOFM Meeting
                {
                    // FOFM meetings need at least one FOFM entry instead of farmer entries. They
                    // skip the zone and farmer-list checks, which exclude type 3.
                    if (lstFOFMDetail.Count() <= 0)
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid FOFM detail to save", false), true);
                        return;
                    }

                    // FOFM meetings reuse the farmer-meeting record type but fill FOFMDetail, and
                    // write to their own file.
                    clsFarmerMeeting MData = new clsFarmerMeeting();
                    MData.isSent = 0;
                    MData.MeetingID = MeetingID;
                    MData.RegionID = PickerValues(pkrRegion).RegionID;
                    MData.ZoneID = PickerValues(pkrZone).ZoneID;
                    MData.TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                    MData.OrganizerID = PickerValues(pkrOrganizer).OrganizerID;
                    MData.ExecutionDate = ExecutionDate.Date.ToString("dd-MMM-yyyy");
                    MData.ExecutionTime = Utilities.ConvertTime24_12(ExecutionTime.Time.ToString());
                    MData.Venu = Venu.Text;
                    MData.Remarks = Remarks.Text;

                    List<clsFOFMDetail> lstFOFMs = new List<clsFOFMDetail>();
                    for (int i = 0; i < lstFOFMDetail.Count(); i++)
                    {
                        // Only the FOFM ID and name are copied from each page entry.
                        lstFOFMs.Add(new clsFOFMDetail
                        {
                            FOFMID = lstFOFMDetail[i].FOFMID,
                            FOFMName = lstFOFMDetail[i].FOFMName,
                        });
                    }
                    MData.FOFMDetail = lstFOFMs;

                    MData.Timestamp = CurrentLocation.Timestamp;
                    MData.Latitude = CurrentLocation.Latitude;
                    MData.Longitude = CurrentLocation.Longitude;
                    Utilities.WriteFile(JsonConvert.SerializeObject(new List<clsFarmerMeeting>() { MData }), Utilities.fileFOFMMeeting, false);
                }
                else if (MeetingID == 4)    // Demo
                {
                    // The demo branch has no checks of its own beyond the shared ones. It builds
                    // the same record type as branch 2 but without a questionnaire or
                    // next-schedule fields, and writes to a separate file.
                    clsFAS_DemoMeeting MData = new clsFAS_DemoMeeting();
                    MData.isSent = 0;
                    MData.MeetingID = MeetingID;
                    MData.RegionID = PickerValues(pkrRegion).RegionID;
                    MData.ZoneID = PickerValues(pkrZone).ZoneID;
                    MData.TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                    MData.OrganizerID = PickerValues(pkrOrganizer).OrganizerID;
                    MData.ExecutionDate = ExecutionDate.Date.ToString("dd-MMM-yyyy");
                    MData.ExecutionTime = Utilities.ConvertTime24_12(ExecutionTime.Time.ToString());
                    MData.Venu = Venu.Text;
                    MData.Remarks = Remarks.Text;
                    MData.ProblemDetail = ProblemDetail.Text;

                    // As in branch 2, only the first farmer row is saved. It is guaranteed to
                    // exist by the farmer-list check above.
                    clsFarmerDetail objFarmerDetail = new clsFarmerDetail();
                    objFarmerDetail.FarmerName = lstFarmerDetail[0].FarmerName;
                    objFarmerDetail.CNIC = lstFarmerDetail[0].CNIC;
                    objFarmerDetail.Mobile = lstFarmerDetail[0].Mobile;
                    objFarmerDetail.OwnedAcreage = lstFarmerDetail[0].OwnedAcreage;
                    objFarmerDetail.LeasedAcreage = lstFarmerDetail[0].LeasedAcreage;
                    objFarmerDetail.ScheduleID = lstFarmerDetail[0].ScheduleID;
                    MData.FarmerDetail = objFarmerDetail;

                    // The rule for choosing LocationID is the same zone-or-territory test used in
                    // branch 2.
                    if (Utilities.FindInArray(Utilities.strZoneDegID.Split(','), Settings.DesignationID) || Utilities.FindInArray(Utilities.strZoneEmpID.Split(','), Settings.EmployeeID))
                    {
                        MData.LocationID = MData.ZoneID;
                    }
                    else
                    {
                        MData.LocationID = MData.TerritoryID;
                    }

                    MData.Timestamp = CurrentLocation.Timestamp;
                    MData.Latitude = CurrentLocation.Latitude;
                    MData.Longitude = CurrentLocation.Longitude;
                    Utilities.WriteFile(JsonConvert.SerializeObject(new List<clsFAS_DemoMeeting>() { MData }), Utilities.fileDemoMeeting, false);
                }
                else if (MeetingID == 5 || MeetingID == 6)
                {
                    // Types 5 and 6 share this branch and one output file. MeetingID keeps the two
                    // apart in the saved record.
                    if (FarmerCount.Text == "")
                    {
                        PopupNavigation.Instance.PushAsync(new Popup("stop", "invalid Farmer count", false), true);
                        return;
                    }

                    clsFarmerMeeting MData = new clsFarmerMeeting();
                    MData.isSent = 0;
                    MData.MeetingID = MeetingID;
                    MData.RegionID = PickerValues(pkrRegion).RegionID;
                    MData.ZoneID = PickerValues(pkrZone).ZoneID;
                    MData.TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                    MData.OrganizerID = PickerValues(pkrOrganizer).OrganizerID;
                    MData.ExecutionDate = ExecutionDate.Date.ToString("dd-MMM-yyyy");
                    MData.ExecutionTime = Utilities.ConvertTime24_12(ExecutionTime.Time.ToString());
                    MData.Venu = Venu.Text;
                    MData.Remarks = Remarks.Text;

                    List<clsFarmerDetail> lstFarmers = new List<clsFarmerDetail>();
                    for (int i = 0; i < lstFarmerDetail.Count(); i++)
                    {
                        // Unlike the farmer meeting, these rows get no InvitedBy value, and
                        // ScheduleID is again forced to 0.
                        lstFarmers.Add(new clsFarmerDetail
                        {
                            FarmerName = lstFarmerDetail[i].FarmerName,
                            CNIC = lstFarmerDetail[i].CNIC,
                            Mobile = lstFarmerDetail[i].Mobile,
                            OwnedAcreage = lstFarmerDetail[i].OwnedAcreage,
                            LeasedAcreage = lstFarmerDetail[i].LeasedAcreage,
                            ScheduleID = 0
                        });
                    }
                    MData.FarmerDetail = lstFarmers;

                    // FarmerCount is checked only for being non-empty. Text that is not a whole
                    // number makes Convert.ToInt32 throw, which goes to the catch below before
                    // WriteFile runs, so nothing is saved.
                    MData.FarmerCount = Convert.ToInt32(FarmerCount.Text);
                    MData.Timestamp = CurrentLocation.Timestamp;
                    MData.Latitude = CurrentLocation.Latitude;
                    MData.Longitude = CurrentLocation.Longitude;
                    Utilities.WriteFile(JsonConvert.SerializeObject(new List<clsFarmerMeeting>() { MData }), Utilities.fileM_H_ProfileMeeting, false);
                }

                // Reached only when no check returned early and no exception was thrown. Clearing
                // happens before the success popup is pushed.
                ClearDocument();
                PopupNavigation.Instance.PushAsync(new Popup("success", "Data save successfully", false), true);
            }
            catch (Exception ex)
            {
                // Any exception from location lookup, parsing, conversion or file writing shows
                // its message. The form is left as it was, so the user can correct it and submit
                // again.
                PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message,false), true);
            }
        }
    }
}
