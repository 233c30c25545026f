/*
 * Fills the cascading pickers of the execution form, and shows or hides its sections to match the
 * chosen meeting type. Each loader reads one shared DataTable and filters it by the parent
 * picker's current ID. It copies the matches into the shared `_dt` scratch table, then binds a
 * list of `FMP` items that starts with a placeholder whose ID is 0. Because every loader
 * overwrites `_dt`, the table only holds the rows of the loader that ran last. The order is
 * region, then zone, then territory, and after that the territory- or zone-dependent farmer,
 * organizer, supervisor, franchisee and FOFM lists. `MeetingTypeChange` decides which of those
 * pickers and grids are visible.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Data;
using System.Linq;
using static GalviZa.Utilities;
using System.Collections.Generic;
using GalviZa.CustomControls;
using System.Net.NetworkInformation;
using Xamarin.Essentials;

namespace GalviZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExecutionPlan : ContentPage
    {
        
        /// <summary>
        /// In these loaders, indxRegion, indxZone and indxTerritory are set to 1 only when a list
        /// holds the placeholder plus exactly one real entry and that entry is preselected.
        /// </summary>
        int indxMeeting = 0;
        bool bolMeeting = false;
        int indxRegion = 0;
        bool bolRegion = false;
        int indxZone = 0;
        bool bolZone = false;
        int indxTerritory = 0;
        bool bolTerritory = false;
        int indxFarmer = 0;
        bool bolFarmer = false;
        bool bolExecDate = false;
        int ScheduleID;
        LocationModel CurrentLocation;
        /// <summary>
        /// Hides every optional section first and then reveals only the set for the given ID, so no
        /// earlier type's sections stay visible. An ID outside 1 to 6, including the placeholder's
        /// 0, leaves all of them hidden. For example, ID 3 shows just the organizer picker and the
        /// FOFM grid.
        /// </summary>
        private void MeetingTypeChange(int MeetingTypeID)
        {
            try
            {
                ClearTextField();
                pkrFarmer.IsVisible = false;
                pkrOrganizer.IsVisible = false;
                ProblemDetail.IsVisible = false;
                FASQuestionnaire.IsVisible = false;
                pkrSupervisor.IsVisible = false;
                grdHostFarmer.IsVisible = false;
                grdFranchisee.IsVisible = false;
                grdFarmerDetail.IsVisible = false;
                grdFarmer.IsVisible = false;
                FarmerCount.IsVisible = false;
                grdFOFM.IsVisible = false;
                // Type 1 is the only one that shows the supervisor picker and the host farmer and
                // franchisee grids.
                if (MeetingTypeID == 1)
                {
                    pkrOrganizer.IsVisible = true;
                    pkrSupervisor.IsVisible = true;
                    grdHostFarmer.IsVisible = true;
                    grdFranchisee.IsVisible = true;
                    grdFarmer.IsVisible = true;
                    grdFarmerDetail.IsVisible = true;
                }
                else if (MeetingTypeID == 2)
                {
                    grdFarmer.IsVisible = true;
                    pkrFarmer.IsVisible = true;
                    ProblemDetail.IsVisible = true;
                    FASQuestionnaire.IsVisible = true;
                    // Type 2 resets the next-schedule date and time pickers to the current day and
                    // time each time it is chosen.
                    NextScheduleDate.Date = DateTime.Today;
                    NextScheduleTime.Time = DateTime.Now.TimeOfDay;
                }
                else if (MeetingTypeID == 3)
                {
                    pkrOrganizer.IsVisible = true;
                    grdFOFM.IsVisible = true;
                }
                else if (MeetingTypeID == 4)
                {
                    grdFarmer.IsVisible = true;
                    grdFarmerDetail.IsVisible = true;
                    ProblemDetail.IsVisible = true;
                }
                else if (MeetingTypeID == 5 || MeetingTypeID == 6)
                {
                    pkrOrganizer.IsVisible = true;
                    grdFarmer.IsVisible = true;
                    grdFarmerDetail.IsVisible = true;
                    FarmerCount.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Fetch Data

        /// <summary>
        /// Lists only meeting types whose isActive value converts to the string "1". A numeric 1 or
        /// the text "1" matches, while a boolean true converts to "True" and is dropped.
        /// </summary>
        private void MeetingTypes()
        {
            try
            {
                var dt1 = from a in _dtMeetingTypeData.AsEnumerable()
                          where Convert.ToString(a["isActive"]) == "1"
                          select a;

                // CopyToDataTable throws when its source has no rows, so an empty result is
                // replaced by a new empty table. The loop then adds nothing, and the picker holds
                // only the placeholder. The same guard recurs in every filtered loader below.
                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP()
                {
                    MeetingID = 0,
                    MeetingName = "Select Meeting Type"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        MeetingID = Convert.ToInt32(_dt.Rows[i]["id_MeetingType"]),
                        MeetingName = _dt.Rows[i]["MeetingName"].ToString()
                    });
                }
                pkrMeetinType.ItemsSource = collection;
                // The placeholder is always selected here, even when exactly one meeting type is
                // active.
                pkrMeetinType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Regions are not filtered, so `_dt` is pointed at `_dtRegionData` itself rather than at a
        /// filtered copy.
        /// </summary>
        private void Region()
        {
            try
            {
                _dt = _dtRegionData;
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    RegionID = 0,
                    RegionName = "Select Region"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        RegionID = Convert.ToInt32(_dt.Rows[i]["RegionID"]),
                        RegionName = _dt.Rows[i]["Name"].ToString()
                    });
                }
                pkrRegion.ItemsSource = collection;
                // A count of 2 means the placeholder plus one region, which is then preselected.
                // With zero regions or two or more, the picker stays on the placeholder for the
                // user to choose.
                if (collection.Count() == 2)
                {
                    pkrRegion.SelectedIndex = 1;
                    indxRegion = 1;
                }
                else
                {
                    pkrRegion.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Keeps only zones whose RegionID equals the argument. Passing the placeholder's 0 matches
        /// only rows whose RegionID is 0. Convert.ToInt32 throws on a row value that cannot be
        /// converted to an integer.
        /// </summary>
        private void Zone(int RegionID)
        {
            try
            {
                var dt1 = from a in _dtZoneData.AsEnumerable()
                          where Convert.ToInt32(a["RegionID"]) == RegionID
                          select a;
                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    ZoneID = 0,
                    ZoneName = "Select Zone"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        ZoneID = Convert.ToInt32(_dt.Rows[i]["ZoneID"]),
                        ZoneName = _dt.Rows[i]["Name"].ToString()
                    });
                }
                pkrZone.ItemsSource = collection;
                // A single real zone (placeholder plus one row) is preselected and indxZone records index 1.
                if (collection.Count() == 2)
                {
                    pkrZone.SelectedIndex = 1;
                    indxZone = 1;
                }
                else
                {
                    pkrZone.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Keeps only territories whose ZoneID equals the argument, in the same way that Zone
        /// filters by region.
        /// </summary>
        private void Territory(int ZoneID)
        {
            try
            {
                var dt1 = from a in _dtTerritoryData.AsEnumerable()
                          where Convert.ToInt32(a["ZoneID"]) == ZoneID
                          select a;
                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    TerritoryID = 0,
                    TerritoryName = "Select Territory"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        TerritoryID = Convert.ToInt32(_dt.Rows[i]["TerritotyID"]),
                        TerritoryName = _dt.Rows[i]["Name"].ToString()
                    });
                }
                pkrTerritory.ItemsSource = collection;
                // This preselects a lone territory the same way as a lone region or zone.
                if (collection.Count() == 2)
                {
                    pkrTerritory.SelectedIndex = 1;
                    indxTerritory = 1;
                }
                else
                {
                    pkrTerritory.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lists the unexecuted schedules for the chosen execution date. Each matching schedule row
        /// becomes one farmer entry, so a farmer with two such schedules appears twice.
        /// </summary>
        private void FetchFarmer()
        {
            try
            {
                int ZoneID = PickerValues(pkrZone).ZoneID;
                int TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                EnumerableRowCollection<DataRow> dt1;
                // When FindInArray finds the user's designation or employee ID in the
                // comma-separated zone lists, schedule rows are matched on trID against the zone.
                // Otherwise trID is matched against the territory.
                if (FindInArray(strZoneDegID.Split(','), Settings.DesignationID) || FindInArray(strZoneEmpID.Split(','), Settings.EmployeeID))
                {
                    // ScheduleDate must equal ExecutionDate.Date exactly, time part included, so a
                    // stored value that carries a time of day other than midnight never matches.
                    dt1 = from a in _dtScheduleDataForExecution.AsEnumerable()
                          where Convert.ToInt32(a["trID"]) == ZoneID && Convert.ToInt32(a["isExecuted"]) == 0 && Convert.ToDateTime(a["ScheduleDate"]) == ExecutionDate.Date
                          select a;
                }
                else
                {
                    dt1 = from a in _dtScheduleDataForExecution.AsEnumerable()
                          where Convert.ToInt32(a["trID"]) == TerritoryID && Convert.ToInt32(a["isExecuted"]) == 0 && Convert.ToDateTime(a["ScheduleDate"]) == ExecutionDate.Date
                          select a;
                }
                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    FarmerID = 0,
                    FarmerName = "Select Farmer"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    // Each item carries the schedule's ID, time, venue, detail, contact and
                    // acreage values, so the selected entry itself holds everything about that
                    // schedule.
                    collection.Add(new FMP()
                    {
                        FarmerID = Convert.ToInt32(_dt.Rows[i]["farmerID"]),
                        FarmerName = _dt.Rows[i]["farmerName"].ToString(),
                        ScheduleID = Convert.ToInt32(_dt.Rows[i]["ScheduleID"]),
                        Time = _dt.Rows[i]["ScheduleTime"].ToString(),
                        Venu = _dt.Rows[i]["Address"].ToString(),
                        ScheduleDetail = _dt.Rows[i]["Detail"].ToString(),
                        CNIC = _dt.Rows[i]["CNIC"].ToString(),
                        Mobile = _dt.Rows[i]["Phone"].ToString(),
                        OwnedAcreage = Convert.ToInt32(_dt.Rows[i]["ownedAcrage"]),
                        LeasedAcreage = Convert.ToInt32(_dt.Rows[i]["leasedAcrage"]),
                        Date = _dt.Rows[i]["ScheduleDate"].ToString()
                    });
                }
                // Setting the source to null first drops the old items and selection before the
                // new list is bound.
                pkrFarmer.ItemsSource = null;
                pkrFarmer.ItemsSource = collection;
                pkrFarmer.SelectedItem = 0;
                // Reloading farmers also rebuilds the crop list, which returns the crop picker to
                // its placeholder.
                FetchCrop();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Crops are not filtered by any other selection, and the picker always starts on the
        /// placeholder.
        /// </summary>
        private void FetchCrop()
        {
            try
            {
                _dt = _dtCropData;
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    CropID = 0,
                    CropName = "Select Crop"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        CropID = Convert.ToInt32(_dt.Rows[i]["crpID"]),
                        CropName = _dt.Rows[i]["crpName"].ToString()
                    });
                }
                pkrCrop.ItemsSource = null;
                pkrCrop.ItemsSource = collection;
                pkrCrop.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds the organizer list from employees of the territory, or of the whole zone when the
        /// meeting type is 3 and no territory is chosen. For example, type 3 with zone 7 and
        /// territory 0 lists zone 7's organizers. Type 1 with territory 0 lists only rows whose
        /// TerritoryID is 0.
        /// </summary>
        private void Organizer()
        {
            try
            {
                int intMeetingTypeID = PickerValues(pkrMeetinType).MeetingID;
                int ZoneID = PickerValues(pkrZone).ZoneID;
                int TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    OrganizerID = 0,
                    OrganizerName = "Select Organizer"
                });
                EnumerableRowCollection<DataRow> dt1;
                // Only meeting type 3 falls back to the zone. Every other type filters by the
                // territory ID, even when that ID is the placeholder's 0.
                if (intMeetingTypeID == 3 && TerritoryID == 0)
                {
                    dt1 = from a in _dtOrganizer.AsEnumerable()
                          where Convert.ToInt32(a["ZoneID"]) == ZoneID
                          select a;

                    if (dt1.Count() > 0)
                    {
                        _dt = dt1.CopyToDataTable();
                    }
                    else
                    {
                        _dt = new DataTable();
                    }
                }
                else
                {
                    dt1 = from a in _dtOrganizer.AsEnumerable()
                          where Convert.ToInt32(a["TerritoryID"]) == TerritoryID
                          select a;
                    if (dt1.Count() > 0)
                    {
                        _dt = dt1.CopyToDataTable();
                    }
                    else
                    {
                        _dt = new DataTable();
                    }
                }
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        OrganizerID = Convert.ToInt32(_dt.Rows[i]["EmployeeID"]),
                        OrganizerName = _dt.Rows[i]["FirstName"].ToString()
                    });
                }
                pkrOrganizer.ItemsSource = null;
                pkrOrganizer.ItemsSource = collection;

                // Unlike the other loaders, this preselects the first real organizer whenever at
                // least one exists. With three organizers, index 1 is still chosen.
                if (collection.Count >= 2)
                 {
                   pkrOrganizer.SelectedIndex = 1;
                 }
                 else
                 {
                   pkrOrganizer.SelectedIndex = 0;
                 }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Supervisors are filtered by zone only, so changing the territory does not change this
        /// list.
        /// </summary>
        private void Supervisor()
        {
            try
            {
                int ZoneID = PickerValues(pkrZone).ZoneID;
                var dt1 = from a in _dtSupervisor.AsEnumerable()
                          where Convert.ToInt32(a["ZoneID"]) == ZoneID
                          select a;

                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    SupervisorID = 0,
                    SupervisorName = "Select Supervisor"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        SupervisorID = Convert.ToInt32(_dt.Rows[i]["EmployeeID"]),
                        SupervisorName = _dt.Rows[i]["FirstName"].ToString()
                    });
                }
                pkrSupervisor.ItemsSource = collection;
                // A single supervisor is preselected. Otherwise the picker starts on the
                // placeholder.
                if (collection.Count() == 2)
                {
                    pkrSupervisor.SelectedIndex = 1;
                }
                else
                {
                    pkrSupervisor.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lists the parties whose TerritoryID matches the chosen territory, reading their IDs and
        /// names from PartyID and PartyName.
        /// </summary>
        private void Franchisee()
        {
            try
            {
                int TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                var dt1 = from a in _dtFranchisee.AsEnumerable()
                          where Convert.ToInt32(a["TerritoryID"]) == TerritoryID
                          select a;

                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    FranchiseeID = 0,
                    FranchiseeName = "Select Franchisee"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        FranchiseeID = Convert.ToInt32(_dt.Rows[i]["PartyID"]),
                        FranchiseeName = _dt.Rows[i]["PartyName"].ToString()
                    });
                }
                pkrFranchisee.ItemsSource = collection;
                // The placeholder is always selected, even when the territory has exactly one
                // franchisee.
                pkrFranchisee.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Filters `_dtFOFM` by territory and reads the same EmployeeID and FirstName columns as
        /// the organizer and supervisor lists.
        /// </summary>
        private void FOFM()
        {
            try
            {
                int TerritoryID = PickerValues(pkrTerritory).TerritoryID;
                var dt1 = from a in _dtFOFM.AsEnumerable()
                          where Convert.ToInt32(a["TerritoryID"]) == TerritoryID
                          select a;

                if (dt1.Count() > 0)
                {
                    _dt = dt1.CopyToDataTable();
                }
                else
                {
                    _dt = new DataTable();
                }
                List<FMP> collection = new List<FMP>();
                collection.Add(new FMP
                {
                    FOFMID = 0,
                    FOFMName = "Select FOFM"
                });
                for (int i = 0; i <= _dt.Rows.Count - 1; i += 1)
                {
                    collection.Add(new FMP()
                    {
                        FOFMID = Convert.ToInt32(_dt.Rows[i]["EmployeeID"]),
                        FOFMName = _dt.Rows[i]["FirstName"].ToString()
                    });
                }
                pkrFOFM.ItemsSource = collection;
                // As with franchisees, no FOFM entry is preselected, whatever the count.
                pkrFOFM.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    
    }
}
