/*
 * A Xamarin.Forms page where the user builds a list of meeting schedules in memory and then writes
 * the list to a file. When the page appears, the meeting-type and territory pickers are filled
 * from DataTables held in Utilities. Choosing a territory refills the employee and farmer pickers,
 * and choosing a farmer loads the farmer's phone number and name. Add validates the pickers and
 * appends an FMP entry to ScheduleData, Delete removes one entry, and Submit serializes the whole
 * list as JSON to Utilities.fileSchedule and starts a new one. Each filter step overwrites the
 * shared Utilities._dt table.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Schedule : ContentPage
    {
        #region Variable Declaration
        /// <summary>
        /// Set by the farmer handler from the farmerName column alone, so the name saved by Add has
        /// no " S/O " father part, unlike the picker text.
        /// </summary>
        string strFarmerName;
        /// <summary>
        /// Entries waiting for Submit; each EntryID equals the entry's index in this list, and
        /// Delete depends on that.
        /// </summary>
        List<FMP> ScheduleData = new List<FMP>();

        #endregion

        #region Dropdown Data
        //Fill dropdown data for method to get from Utilities class
        void MeetingTypes()
        {
            // Helpers in this region rethrow their exceptions, so the event handler that called
            // them shows the popup.
            try
            {
                //MeetingTypes Data
                var query = from a in Utilities._dtMeetingTypeData.AsEnumerable()
                            where Convert.ToString(a["isActive"]) == "1" && Convert.ToString(a["isSchedule"]) == "1"
                            select a;
                // CopyToDataTable throws on a sequence with no rows, so an empty query gives a new
                // empty table instead.
                if (query.Count() > 0) { Utilities._dt = query.CopyToDataTable(); }
                else { Utilities._dt = new DataTable(); }
                // Index 0 is always a placeholder with ID 0; Add treats SelectedIndex <= 0 as no
                // choice made.
                List<FMP> ItemSource = new List<FMP>();
                ItemSource.Add(new FMP
                {
                    MeetingID = 0,
                    MeetingName = "Select Meeting Type",
                });

                // Only rows with isActive and isSchedule both "1" reach here; Convert.ToString
                // turns DBNull into "", so rows with null flags are left out.
                for (int i = 0; i <= Utilities._dt.Rows.Count - 1; i++)
                {
                    ItemSource.Add(new FMP
                    {
                        MeetingID = Convert.ToInt32(Utilities._dt.Rows[i]["id_MeetingType"]),
                        MeetingName = Utilities._dt.Rows[i]["MeetingName"].ToString()
                    });
                }
                pkrMeetinType.ItemsSource = ItemSource;
            }
            catch (Exception ex) { throw ex; }
        }

        void Territory()
        {
            try
            {
                List<FMP> ItemSource = new List<FMP>();
                // A user is zone-level if their designation ID or employee ID is in the matching
                // comma-separated list; such users get zones keyed by ZoneID, and others get
                // territories keyed by the TerritotyID column.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(','), Settings.DesignationID) || Utilities.FindInArray(Utilities.strZoneEmpID.Split(','), Settings.EmployeeID))
                {
                    ItemSource.Add(new FMP
                    {
                        TerritoryID = 0,
                        TerritoryName = "Select Zone"
                    });
                    // The zone ID is stored in TerritoryID, so Employee and Farmer receive a
                    // single ID whichever list was built.
                    for (int i = 0; i <= Utilities._dtTerritorySchedule.Rows.Count - 1; i++)
                    {
                        ItemSource.Add(new FMP
                        {
                            TerritoryID = Convert.ToInt32(Utilities._dtTerritorySchedule.Rows[i]["ZoneID"]),
                            TerritoryName = Utilities._dtTerritorySchedule.Rows[i]["Name"].ToString()
                        });
                    }
                }
                else
                {
                    ItemSource.Add(new FMP
                    {
                        TerritoryID = 0,
                        TerritoryName = "Select Territory",
                    });
                    // Same table as the zone branch, but read by its territory column.
                    for (int i = 0; i <= Utilities._dtTerritorySchedule.Rows.Count - 1; i++)
                    {
                        ItemSource.Add(new FMP
                        {
                            TerritoryID = Convert.ToInt32(Utilities._dtTerritorySchedule.Rows[i]["TerritotyID"]),
                            TerritoryName = Utilities._dtTerritorySchedule.Rows[i]["Name"].ToString()
                        });
                    }
                }
                pkrTerritory.ItemsSource = ItemSource;
                // A count of 2 means one real row plus the placeholder, so that row is
                // preselected; changing SelectedIndex raises the picker's SelectedIndexChanged
                // event.
                if (ItemSource.Count() == 2)
                {
                    pkrTerritory.SelectedIndex = 1; // 0 is for select option
                }
                else { pkrTerritory.SelectedIndex = 0; }
            }
            catch (Exception ex) { throw ex; }
        }

        //Employee
        void Employee(int zone_territoryID)
        {
            try
            {
                List<FMP> ItemSource = new List<FMP>();
                ItemSource.Add(new FMP
                {
                    EmployeeID = 0,
                    EmployeeName = "Select Employee",
                });

                // Repeats the zone test from Territory, so the ID is matched against the same kind
                // of column that filled the territory picker.
                if (Utilities.FindInArray(Utilities.strZoneDegID.Split(','), Settings.DesignationID)|| Utilities.FindInArray(Utilities.strZoneEmpID.Split(','), Settings.EmployeeID))
                {
                    //Employee Data
                    var query = from a in Utilities._dtEmployeeData.AsEnumerable()
                                where Convert.ToInt32(a["ZoneID"]) == zone_territoryID
                                select a;
                    // The count check avoids the exception CopyToDataTable throws on an empty
                    // sequence; no match leaves only the placeholder.
                    if (query.Count() > 0) { Utilities._dt = query.CopyToDataTable(); }
                    else { Utilities._dt = new DataTable(); }
                }
                else
                {
                    //Employee Data
                    var query = from a in Utilities._dtEmployeeData.AsEnumerable()
                                where Convert.ToInt32(a["TerritoryID"]) == zone_territoryID
                                select a;
                    if (query.Count() > 0) { Utilities._dt = query.CopyToDataTable(); }
                    else { Utilities._dt = new DataTable(); }
                }

                // The picker shows only FirstName, so employees with the same first name look
                // alike.
                for (int i = 0; i <= Utilities._dt.Rows.Count - 1; i++)
                {
                    ItemSource.Add(new FMP
                    {
                        EmployeeID = Convert.ToInt32(Utilities._dt.Rows[i]["EmployeeID"]),
                        EmployeeName = Utilities._dt.Rows[i]["FirstName"].ToString()
                    });
                }
                pkrEmployee.ItemsSource = ItemSource;
                // As in Territory, a single real employee is chosen automatically, and otherwise
                // the placeholder is selected.
                if (ItemSource.Count() == 2)
                {
                    pkrEmployee.SelectedIndex = 1; // 0 is for select option
                }
                else { pkrEmployee.SelectedIndex = 0; }
            }
            catch (Exception ex) { throw ex; }
        }

        //Farmer
        void Farmer(int zone_territoryID)
        {
            try
            {
                List<FMP> ItemSource = new List<FMP>();
                ItemSource.Add(new FMP
                {
                    FarmerID = 0,
                    FarmerName = "Select Farmer",
                });

                //Farmer Data
                var query = from a in Utilities._dtFarmerData.AsEnumerable()
                            where Convert.ToInt32(a["locID"]) == zone_territoryID
                            select a;
                if (query.Count() > 0) { Utilities._dt = query.CopyToDataTable(); }
                else { Utilities._dt = new DataTable(); }

                for (int i = 0; i <= Utilities._dt.Rows.Count - 1; i++)
                {
                    ItemSource.Add(new FMP
                    {
                        FarmerID = Convert.ToInt32(Utilities._dt.Rows[i]["farmerID"]),
                        FarmerName = Utilities._dt.Rows[i]["farmerName"].ToString() + " S/O " + Utilities._dt.Rows[i]["fatherName"].ToString()
                    });
                }
                pkrFarmer.ItemsSource = ItemSource;
                // Always reset to the placeholder, so a farmer from the previously chosen
                // territory is not kept.
                pkrFarmer.SelectedIndex = 0;
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region Events
        public Schedule()
        {
            try
            {
                InitializeComponent();
                // Appearing runs on every display of the page, so the pickers are rebuilt and the
                // form cleared each time.
                this.Appearing += CP_Appearing;
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void CP_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Meeting types are loaded before territories; Territory may preselect a row and
                // so trigger loading of employees and farmers.
                MeetingTypes();
                Territory();
                // Dates can be chosen from today through seven days ahead.
                ScheduleDate.MinimumDate = DateTime.Today;
                ScheduleDate.MaximumDate = DateTime.Today.AddDays(7);
                ScheduleTime.Time = DateTime.Now.TimeOfDay;
                ScheduleDetail.Text = "";
                FarmerPhone.Text = "";
                // List<FMP> sends no change notifications, and setting ItemsSource to null first
                // makes the ListView read the list again.
                myList.ItemsSource = null;
                myList.ItemsSource = ScheduleData;
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void MeetinTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                if (picker.SelectedItem != null)
                {
                    FMP selectedItemValues = (FMP)picker.SelectedItem;
                }
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void TerritorySelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                if (picker.SelectedItem != null)
                {
                    FMP selectedItemValues = (FMP)picker.SelectedItem;
                    // Both dependent pickers are filtered by the same ID; selecting the
                    // placeholder passes 0.
                    Employee(selectedItemValues.TerritoryID);
                    Farmer(selectedItemValues.TerritoryID);
                }
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void EmployeeSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                if (picker.SelectedItem != null)
                {
                    FMP selectedItemValues = (FMP)picker.SelectedItem;
                }
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void FarmerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                if (picker.SelectedItem != null)
                {
                    FMP selectedItemValues = (FMP)picker.SelectedItem;

                    // The lookup runs over all farmer data by farmerID, not over the table
                    // filtered by territory.
                    var farmerDetails = from a in Utilities._dtFarmerData.AsEnumerable()
                                        where Convert.ToInt32(a["farmerID"]) == selectedItemValues.FarmerID
                                        select a;
                    // With no match, such as the placeholder's ID 0, an empty table makes the else
                    // branch clear the name and phone.
                    if (farmerDetails.Count() > 0) { Utilities._dt = farmerDetails.CopyToDataTable(); }
                    else { Utilities._dt = new DataTable(); }

                    if (Utilities._dt.Rows.Count > 0)
                    {
                        // If several rows share the ID, the first row wins.
                        strFarmerName = Utilities._dt.Rows[0]["farmerName"].ToString();
                        FarmerPhone.Text = Utilities._dt.Rows[0]["Phone"].ToString();
                    }
                    else
                    {
                        strFarmerName = "";
                        FarmerPhone.Text = "";
                    }
                }
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void Add_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks run in this order, and only the first failure is reported; an index of -1
                // (nothing selected) fails too.
                if (pkrMeetinType.SelectedIndex <= 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Select Meeting Type"));
                    return;
                }
                if (pkrTerritory.SelectedIndex <= 0)
                {
                    // The message says territory even when the picker holds zones.
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Select Territory"));
                    return;
                }
                if (pkrFarmer.SelectedIndex <= 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Select Farmer"));
                    return;
                }
                if (pkrEmployee.SelectedIndex <= 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Select Employee"));
                    return;
                }
                // EntryID is the count before adding, e.g. a list of 2 gives the new entry ID 2,
                // which is its index after adding.
                ScheduleData.Add(new FMP
                {
                    EntryID = ScheduleData.Count(),
                    MeetingID = (pkrMeetinType.SelectedItem as FMP).MeetingID,
                    MeetingName = (pkrMeetinType.SelectedItem as FMP).MeetingName,
                    TerritoryID = (pkrTerritory.SelectedItem as FMP).TerritoryID,
                    TerritoryName = (pkrTerritory.SelectedItem as FMP).TerritoryName,
                    FarmerID = (pkrFarmer.SelectedItem as FMP).FarmerID,
                    FarmerName = strFarmerName,
                    Mobile = FarmerPhone.Text,
                    EmployeeID = (pkrEmployee.SelectedItem as FMP).EmployeeID,
                    EmployeeName = (pkrEmployee.SelectedItem as FMP).EmployeeName,
                    Date = ScheduleDate.Date.ToString("dd-MMM-yyyy"),
                    Time = Utilities.ConvertTime24_12(ScheduleTime.Time.ToString()),
                    ScheduleDetail = ScheduleDetail.Text,
                    isSent = 0,
                });

                myList.ItemsSource = null;
                myList.ItemsSource = ScheduleData;
                // Only the farmer is reset; meeting type, territory and employee stay selected, so
                // several farmers can be scheduled with the same settings.
                pkrFarmer.SelectedIndex = 0;

                // Date, time and detail go back to their defaults for the next entry.
                ScheduleDate.Date = DateTime.Today;
                ScheduleTime.Time = DateTime.Now.TimeOfDay;
                ScheduleDetail.Text = "";
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }
        private void Delete_Clicked(object sender, EventArgs e)
        {
            try
            {
                var buttonDelete = sender as Button;
                // The CommandParameter is used directly as a list index, so it must hold the row's
                // EntryID.
                int selectedItemIndex = Convert.ToInt32(buttonDelete.CommandParameter);

                ScheduleData.RemoveAt(selectedItemIndex);
                // Renumbering keeps EntryID equal to the index, e.g. deleting entry 1 from 0, 1, 2
                // leaves entries numbered 0 and 1.
                for (int i = 0; i < ScheduleData.Count(); i++)
                {
                    ScheduleData[i].EntryID = i;
                }
                myList.ItemsSource = null;
                myList.ItemsSource = ScheduleData;
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }

        private void Submit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An empty list is never written.
                if (ScheduleData.Count() <= 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "No data to save"));
                    return;
                }
                // The whole list is serialized as one JSON array.
                Utilities.WriteFile(JsonConvert.SerializeObject(ScheduleData), Utilities.fileSchedule, false);
                // A new list replaces the old one; the ListView is pointed at it further down.
                ScheduleData = new List<FMP>();
                //Clear Values
                pkrMeetinType.SelectedIndex = 0;
                // Matches the preselection done in Territory: a single real zone or territory is
                // selected again, otherwise the placeholder.
                if (pkrTerritory.Items.Count() == 2)
                {
                    pkrTerritory.SelectedIndex = 1;
                }
                else
                {
                    pkrTerritory.SelectedIndex = 0;
                }

                // The employee and farmer pickers are not reset here; they follow the territory
                // picker.
                ScheduleDate.Date = DateTime.Today;
                ScheduleTime.Time = DateTime.Now.TimeOfDay;
                FarmerPhone.Text = "";
                ScheduleDetail.Text = "";
                myList.ItemsSource = null;
                myList.ItemsSource = ScheduleData;
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("success", "Data save successfully"));
            }
            catch (Exception ex) { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message)); }
        }

        #endregion
    }
}
