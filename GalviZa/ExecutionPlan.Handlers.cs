/*
 * Drives an entry form for planning a meeting's execution. It reacts to picker, date and button
 * events, keeps three in-memory row lists (farmers, franchisees and FOFM entries) that feed three
 * list views, and resets form fields in different scopes. The region, zone, territory and
 * meeting-type pickers each ask for confirmation before a change would discard rows. On refusal,
 * the picker goes back to its last accepted index, and a per-picker guard flag stops that reset
 * from being handled as a user change. Each add or delete re-assigns the matching view's
 * ItemsSource, and every event handler catches its own exceptions and shows them in a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalviZa.Common;
using Rg.Plugins.Popup.Services;

namespace GalviZa
{
    public partial class ExecutionPlan : ContentPage
    {
        /// <summary>
        /// Last execution date the user was allowed to keep. DateSelected puts ExecutionDate back
        /// to it when a change is refused and updates it once a change is accepted. It starts at
        /// today, matching what CP_Appearing writes into ExecutionDate.
        /// </summary>
        private DateTime ExecDate = DateTime.Today;
        /// <summary>
        /// Rows behind the FarmerDetail, FranchiseeDetail and FOFMDetail views. Each row's EntryID
        /// is kept equal to its index, and the clearing methods replace these lists with new
        /// instances rather than emptying them.
        /// </summary>
        private List<FMP> lstFarmerDetail = new List<FMP>();
        private List<FMP> lstFranchiseeDetail = new List<FMP>();
        private List<FMP> lstFOFMDetail = new List<FMP>();

        /// <summary>
        /// Resets the whole form to its starting state, including the meeting-type, farmer and
        /// territory pickers and their remembered indexes, and empties all three row lists.
        /// </summary>
        private void ClearDocument()
        {
           
            ScheduleID = 0;
            NextScheduleTime.Time = DateTime.Now.TimeOfDay;
            NextScheduleDate.Date = DateTime.Today.Date;
            rbFarmerFB.SelectedIndex = -1;
            rbProductResult.SelectedIndex = -1;
            FirstProduct.Text = "";
            FirstCompany.Text = "";
            CropIssueSolution.Text = "";
            CropIssue.Text = "";
            CropAge.Text = "";
            // Setting the crop picker may raise CropSelectedIndexChanged, which writes CropName
            // and the grid's visibility; the next two lines then overwrite both, whatever crop
            // sits at index 0.
            pkrCrop.SelectedIndex = 0;
            CropName.Text = "";
            grdCropName.IsVisible = false;

            ProblemDetail.Text = "";
            // Each list is replaced and its view's ItemsSource set to null, so the view shows
            // nothing until a new list is assigned.
            lstFarmerDetail = new List<FMP>();
            FarmerDetail.ItemsSource = null;

            lstFranchiseeDetail = new List<FMP>();
            FranchiseeDetail.ItemsSource = null;

            lstFOFMDetail = new List<FMP>();
            FOFMDetail.ItemsSource = null;

            Remarks.Text = "";
            Venu.Text = "";
            ExecutionTime.Time = DateTime.Now.TimeOfDay;
            // The row lists are already empty at this point, so FarmerSelectedIndexChanged, if
            // this raises it, does not refuse the reset because of existing rows.
            pkrFarmer.SelectedIndex = 0;
            indxFarmer = 0;
            ExecutionDate.Date = DateTime.Today.Date;

            // With exactly two territory items, index 1 (the only item after index 0) is
            // preselected; with any other count, index 0. Example: two items → index 1 and
            // indxTerritory = 1. indxTerritory is set alongside so that a later refused territory
            // change reverts to this index.
            if (pkrTerritory.Items.Count() == 2)
            {
                pkrTerritory.SelectedIndex = 1;
                indxTerritory = 1;
            }
            else
            {
                pkrTerritory.SelectedIndex = 0;
                indxTerritory = 0;
            }

            HostFarmerName.Text = "";
            HostFarmerCNIC.Text = "";
            HostFarmerPhone.Text = "";
            pkrFranchisee.SelectedIndex = 0;
            pkrFOFM.SelectedIndex = 0;

            FarmerName.Text = "";
            FarmerCNIC.Text = "";
            FarmerPhone.Text = "";
            OwnedAcreage.Text = "";
            LeasedAcreage.Text = "";
            FarmerCount.Text = "";
            // Because the lists were emptied earlier, a MeetinTypeSelectedIndexChanged raised by
            // this reset finds no rows and shows no confirmation dialog.
            pkrMeetinType.SelectedIndex = 0;
            indxMeeting = 0;
        }

        /// <summary>
        /// This is the same as ClearDocument, except the meeting type, farmer and territory pickers
        /// and their remembered indexes keep their values.
        /// </summary>
        private void ClearTextField()
        {
            ScheduleID = 0;
            NextScheduleTime.Time = DateTime.Now.TimeOfDay;
            NextScheduleDate.Date = DateTime.Today.Date;
            rbFarmerFB.SelectedIndex = -1;
            rbProductResult.SelectedIndex = -1;
            FirstProduct.Text = "";
            FirstCompany.Text = "";
            CropIssueSolution.Text = "";
            CropIssue.Text = "";
            CropAge.Text = "";
            pkrCrop.SelectedIndex = 0;
            CropName.Text = "";
            grdCropName.IsVisible = false;

            ProblemDetail.Text = "";
            lstFarmerDetail = new List<FMP>();
            FarmerDetail.ItemsSource = null;

            lstFranchiseeDetail = new List<FMP>();
            FranchiseeDetail.ItemsSource = null;

            lstFOFMDetail = new List<FMP>();
            FOFMDetail.ItemsSource = null;


            Remarks.Text = "";
            Venu.Text = "";
            ExecutionTime.Time = DateTime.Now.TimeOfDay;
            ExecutionDate.Date = DateTime.Today.Date;

            HostFarmerName.Text = "";
            HostFarmerCNIC.Text = "";
            HostFarmerPhone.Text = "";
            pkrFranchisee.SelectedIndex = 0;
            pkrFOFM.SelectedIndex = 0;

            FarmerName.Text = "";
            FarmerCNIC.Text = "";
            FarmerPhone.Text = "";
            OwnedAcreage.Text = "";
            LeasedAcreage.Text = "";
            FarmerCount.Text = "";
        }

        /// <summary>
        /// Resets only the schedule, crop, feedback, venue and time inputs plus the farmer picker.
        /// Unlike ClearDocument and ClearTextField, it leaves the three row lists, the host and
        /// farmer entry fields, and the franchisee, FOFM, meeting-type and territory pickers
        /// untouched. It is called from FarmerSelectedIndexChanged and DeleteFarmer_Clicked.
        /// </summary>
        private void ClearFASDetail()
        {
            ScheduleID = 0;
            NextScheduleTime.Time = DateTime.Now.TimeOfDay;
            NextScheduleDate.Date = DateTime.Today.Date;
            rbFarmerFB.SelectedIndex = -1;
            rbProductResult.SelectedIndex = -1;
            FirstProduct.Text = "";
            FirstCompany.Text = "";
            CropIssueSolution.Text = "";
            CropIssue.Text = "";
            CropAge.Text = "";
            pkrCrop.SelectedIndex = 0;
            CropName.Text = "";
            grdCropName.IsVisible = false;

            ProblemDetail.Text = "";

            Remarks.Text = "";
            Venu.Text = "";
            ExecutionTime.Time = DateTime.Now.TimeOfDay;
            pkrFarmer.SelectedIndex = 0;
            // indxFarmer follows the picker, so a later refused farmer change reverts to index 0.
            indxFarmer = 0;
            ExecutionDate.Date = DateTime.Today.Date;
        }

        /// <summary>
        /// Returns true when any of the three row lists holds at least one row; the cascade
        /// handlers use it to decide whether a picker change needs confirmation. Example: 0
        /// farmers, 1 franchisee and 0 FOFM rows give a count of 1, so the result is true.
        /// </summary>
        private bool GridHaveData()
        {
            try
            {
                int count = lstFarmerDetail.Count() + lstFranchiseeDetail.Count() + lstFOFMDetail.Count();
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
      
        /// <summary>
        /// Empties only the three row lists and their views and leaves every entry field as it is.
        /// The cascade handlers call it after the user confirms that rows may be lost.
        /// </summary>
        private void ClearGrid()
        {
            try { 
            lstFarmerDetail = new List<FMP>();
            FarmerDetail.ItemsSource = null;

            lstFranchiseeDetail = new List<FMP>();
            FranchiseeDetail.ItemsSource = null;
            
            lstFOFMDetail = new List<FMP>();
            FOFMDetail.ItemsSource = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the picker's selected item as an FMP, or a new FMP when nothing is selected, so
        /// callers can read ID fields without a null check. The cast expects the picker's items to
        /// be FMP instances; any other type throws InvalidCastException, which the calling
        /// handler's catch shows in a popup.
        /// </summary>
        private FMP PickerValues(Picker picker)
        {
            try
            {
                FMP objFMP = new FMP();
            

                if (picker.SelectedItem != null) { objFMP = (FMP)picker.SelectedItem; }

                return objFMP;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The item templates are set after InitializeComponent because the list views exist only
        /// once the XAML has been loaded. Data loading waits for the Appearing handler instead of
        /// running here.
        /// </summary>
        public ExecutionPlan()
        {
            try
            {
                InitializeComponent();
                FarmerDetail.ItemTemplate = CreateFarmerItemTemplate();
                FranchiseeDetail.ItemTemplate = CreateFranchiseeItemTemplate();
                FOFMDetail.ItemTemplate = CreateFOFMItemTemplate();

                // Appearing fires every time the page comes on screen, so CP_Appearing runs again
                // on each return to this page.
                this.Appearing += CP_Appearing;
            }
            catch (Exception ex)
            {
                // The popup push is not awaited, since a constructor cannot await.
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Calls MeetingTypes and then Region, and sets the execution date and time to now. Because
        /// it runs on every appearance, these are refreshed each time the page is shown.
        /// </summary>
        void CP_Appearing(object sender, EventArgs e)
        {
            try
            {
                MeetingTypes();
                Region();

                ExecutionDate.Date = DateTime.Today;

                ExecutionTime.Time = DateTime.Now.TimeOfDay;

            }
            catch (Exception ex)
            {

                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Runs when the meeting type changes. While bolMeeting is set, the change was made by
        /// code, and the handler only clears the flag. When rows exist, the user must confirm: on
        /// OK the rows are dropped, otherwise the picker is reverted to indxMeeting, the last index
        /// accepted.
        /// </summary>
        private async void MeetinTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!bolMeeting)
                {
                    Picker picker = (Picker)sender;
                    if (GridHaveData())
                    {
                        // The picker already shows the new value while this dialog is awaited; the
                        // revert below is what undoes it.
                        bool bolConfirm = await Utilities.ConfirmDialog.Show("Entered data will be lost." + Environment.NewLine + "Do you want to continue?", false, "OK", "Cancel", false);
                        if (bolConfirm)
                        {
                            ClearGrid();
                        }
                        else
                        {
                            // Setting SelectedIndex back raises this handler again, and with
                            // bolMeeting true that nested call only clears the flag. The flag is
                            // also cleared on the next line in case the index did not change and
                            // no nested call ran.
                            bolMeeting = true;
                            picker.SelectedIndex = indxMeeting;
                            bolMeeting = false;
                            return;
                        }
                    }

                    if (picker.SelectedItem != null)
                    {
                        // indxMeeting is recorded only after the change is accepted, so it holds
                        // the index that a later refusal returns to.
                        indxMeeting = picker.SelectedIndex;
                        FMP objMeet = (FMP)picker.SelectedItem;
                        MeetingTypeChange(objMeet.MeetingID);
                    }
                    
                }
                else
                {
                    bolMeeting = false;
                }

            }
            catch (Exception ex)
            {
                // Clearing the flag here keeps a failure from leaving the handler ignoring every
                // later change.
                bolMeeting = false;
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Uses the same confirm-or-revert steps as the meeting-type handler, guarded by bolRegion
        /// and indxRegion. An accepted region passes its RegionID to Zone.
        /// </summary>
        private async void RegionSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!bolRegion)
                {
                    Picker picker = (Picker)sender;
                    if (GridHaveData())
                    {
                        bool bolConfirm = await Utilities.ConfirmDialog.Show("Entered data will be lost." + Environment.NewLine + "Do you want to continue?", false, "OK", "Cancel", false);
                        if (bolConfirm)
                        {
                            ClearGrid();
                        }
                        else
                        {
                            bolRegion = true;
                            picker.SelectedIndex = indxRegion;
                            bolRegion = false;
                            return;
                        }
                    }

                    if (picker.SelectedItem != null)
                    {
                        indxRegion = picker.SelectedIndex;
                        FMP objFMP = (FMP)picker.SelectedItem;
                         Zone(objFMP.RegionID);
                    }

                }
                else
                {
                    bolRegion = false;
                }

            }
            catch (Exception ex)
            {
                bolRegion = false;
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }


        /// <summary>
        /// Uses the same steps for zones with bolZone and indxZone. An accepted zone calls
        /// Territory with its ZoneID, then FetchFarmer and Supervisor, in that order.
        /// </summary>
        private async void ZoneSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!bolZone)
                {
                    Picker picker = (Picker)sender;
                    if (GridHaveData())
                    {
                        bool bolConfirm = await Utilities.ConfirmDialog.Show("Entered data will be lost." + Environment.NewLine + "Do you want to continue?", false, "OK", "Cancel", false);
                        if (bolConfirm)
                        {
                            ClearGrid();
                        }
                        else
                        {
                            bolZone = true;
                            picker.SelectedIndex = indxZone;
                            bolZone = false;
                            return;
                        }
                    }

                    if (picker.SelectedItem != null)
                    {
                        indxZone = picker.SelectedIndex;
                        FMP objFMP = (FMP)picker.SelectedItem;
                         Territory(objFMP.ZoneID);
                        FetchFarmer();
                        Supervisor();      
                    }

                }
                else
                {
                    bolZone = false;
                }

            }
            catch (Exception ex)
            {
                bolZone = false;
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Uses the same steps for territories with bolTerritory and indxTerritory; ClearDocument
        /// also writes indxTerritory. An accepted territory calls FetchFarmer, Organizer,
        /// Franchisee and FOFM, in that order.
        /// </summary>
        private async void TerritorySelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!bolTerritory)
                {
                    Picker picker = (Picker)sender;
                    
                    if (GridHaveData())
                    {
                        bool bolConfirm = await Utilities.ConfirmDialog.Show("Entered data will be lost." + Environment.NewLine + "Do you want to continue?", false, "OK", "Cancel", false);
                        if (bolConfirm)
                        {
                            ClearGrid();
                        }
                        else
                        {
                            bolTerritory = true;
                            picker.SelectedIndex = indxTerritory;
                            bolTerritory = false;
                            return;
                        }
                    }

                    if (picker.SelectedItem != null)
                    {
                        indxTerritory = picker.SelectedIndex;
                        FMP objFMP = (FMP)picker.SelectedItem;
                        FetchFarmer();               
                          Organizer();
                        Franchisee();
                        FOFM();

                    }
                }
                else
                {
                    bolTerritory = false;
                }

            }
            catch (Exception ex)
            {
                bolTerritory = false;
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Copies the organizer's name into FarmerInviteBy only for a selection whose OrganizerID
        /// is not 0; otherwise the field keeps its earlier text. AddFarmer_Clicked later stores
        /// that text as a row's InviteBy.
        /// </summary>
        private void OrganizerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if(PickerValues(pkrOrganizer).OrganizerID != 0)
                {
                    FarmerInviteBy.Text = PickerValues(pkrOrganizer).OrganizerName;
                }      
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Handles execution date changes and is guarded by bolExecDate, like the picker handlers.
        /// For the meeting type with MeetingID 2, a date change is refused while farmer rows exist:
        /// ExecutionDate goes back to ExecDate and a popup asks the user to clear the grid.
        /// Otherwise the new date is kept as ExecDate.
        /// </summary>
        private void DateSelected(object sender, EventArgs e)
        {
            try
            {
                if (!bolExecDate)
                {

                    if (((FMP)pkrMeetinType.SelectedItem).MeetingID == 2)
                    {
                        if (lstFarmerDetail.Count > 0)
                        {
                            bolExecDate = true;
                            ExecutionDate.Date = ExecDate;
                            _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Please clear data from grid and then change date.", false), true);
                            bolExecDate = false ;
                            return;
                        }
                        // FetchFarmer runs when ExecutionDate already holds the new date but
                        // ExecDate has not yet been updated.
                        FetchFarmer();
                    }
               
                    ExecDate = ExecutionDate.Date;
                             
                }
                else
                {
                    bolExecDate = false;
                }

            }
            catch (Exception ex)
            {
                bolExecDate = false;
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Fills the schedule fields from a chosen farmer entry and adds that farmer as the single
        /// row in the farmer list. A change is refused while any row exists: the picker reverts to
        /// indxFarmer and a popup says only one farmer is allowed. An entry whose FarmerID is 0, or
        /// an empty selection, resets the schedule inputs through ClearFASDetail instead.
        /// </summary>
        private void FarmerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!bolFarmer)
                {
                    Picker picker = (Picker)sender;

                  if (lstFarmerDetail.Count > 0)
                    {
                        bolFarmer = true;
                        picker.SelectedIndex = indxFarmer;
                        _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "FAS allowed one farmer only.", false), true);
                        bolFarmer = false;
                        return;
                    }

                    if (picker.SelectedItem != null)
                    {
                        indxFarmer = picker.SelectedIndex;
                        FMP objFMP = (FMP)picker.SelectedItem;
                        if (objFMP.FarmerID == 0)
                        {
                            ClearFASDetail();
                          
                        }
                        else
                        {
                            // ScheduleID comes from the chosen entry and is copied into the new
                            // row. The next-schedule time starts equal to the execution time
                            // parsed from the entry's Time string.
                            ScheduleID = objFMP.ScheduleID;
                            Venu.Text = objFMP.Venu;
                            ProblemDetail.Text = objFMP.ScheduleDetail;
                            ExecutionTime.Time = Utilities.ConvertString2Time(objFMP.Time);
                            NextScheduleTime.Time = ExecutionTime.Time;
                              
                            // EntryID is the count before adding, which equals the new row's
                            // index. Here it is 0, because a non-empty list returned earlier.
                            lstFarmerDetail.Add(new FMP
                            {
                                EntryID = lstFarmerDetail.Count(),
                                FarmerName = objFMP.FarmerName,
                                CNIC = objFMP.CNIC,
                                Mobile = objFMP.Mobile,
                                InviteBy = "",
                                OwnedAcreage = objFMP.OwnedAcreage,
                                LeasedAcreage = objFMP.LeasedAcreage,
                                ScheduleID = ScheduleID
                            });
                            // Setting ItemsSource to null first makes the view rebind.
                            // Re-assigning the same List instance on its own would not change the
                            // property, and List<T> sends no change notifications.
                            FarmerDetail.ItemsSource = null;
                            FarmerDetail.ItemsSource = lstFarmerDetail;

                          
                        }
                    }
                    else
                    {
                        ClearFASDetail();
                    }
                }
                else
                {
                    bolFarmer = false;
                }

            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Removes the row whose index is the button's CommandParameter, then renumbers the rest so
        /// each EntryID equals its new index. Example: rows 0, 1 and 2 with row 1 removed leave the
        /// old row 2 as EntryID 1. A parameter outside the list throws ArgumentOutOfRangeException,
        /// which is shown in the popup.
        /// </summary>
        private void DeleteFarmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                int n = Convert.ToInt32(((Button)sender).CommandParameter);
                lstFarmerDetail.RemoveAt(n);
                for (int i = 0; i < lstFarmerDetail.Count(); i++)
                {
                    lstFarmerDetail[i].EntryID = i;
                }

                FarmerDetail.ItemsSource = null;
                FarmerDetail.ItemsSource = lstFarmerDetail;

                // For MeetingID 2, once the last row is gone, ClearFASDetail resets the schedule
                // inputs and the farmer picker, which lifts the one-row refusal in
                // FarmerSelectedIndexChanged.
                if (PickerValues(pkrMeetinType).MeetingID == 2 && lstFarmerDetail.Count <= 0)
                {
                    ClearFASDetail();
                }
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Adds the selected franchisee as a row. A selection with FranchiseeID 0 (or none) is
        /// refused, as is a FranchiseeID already in the list, so this method adds each franchisee
        /// at most once. After adding, the picker returns to index 0, ready for the next choice.
        /// </summary>
        private void AddFranchisee_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (PickerValues(pkrFranchisee).FranchiseeID == 0)
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Select Franchisee", false), true);
                    return;
                }

                // PickerValues is called again for each row inside the lambda. It yields the same
                // selection each time, since nothing changes the picker during the search.
                if (lstFranchiseeDetail.FirstOrDefault(Franchisee => Franchisee.FranchiseeID == PickerValues(pkrFranchisee).FranchiseeID) != null)
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Franchisee already added", false), true);
                    return;
                }

                lstFranchiseeDetail.Add(new FMP
                {
                    EntryID = lstFranchiseeDetail.Count(),
                    FranchiseeName = PickerValues(pkrFranchisee).FranchiseeName,
                    FranchiseeID = PickerValues(pkrFranchisee).FranchiseeID
                });
                FranchiseeDetail.ItemsSource = null;
                FranchiseeDetail.ItemsSource = lstFranchiseeDetail;
                pkrFranchisee.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Does the same removal and renumbering as DeleteFarmer_Clicked, without resetting any
        /// other field.
        /// </summary>
        private void DeleteFranchisee_Clicked(object sender, EventArgs e)
        {
            try
            {
                int n = Convert.ToInt32(((Button)sender).CommandParameter);
                lstFranchiseeDetail.RemoveAt(n);
                for (int i = 0; i < lstFranchiseeDetail.Count(); i++)
                {
                    lstFranchiseeDetail[i].EntryID = i;
                }

                FranchiseeDetail.ItemsSource = null;
                FranchiseeDetail.ItemsSource = lstFranchiseeDetail;
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Checks the manual farmer fields in order and stops at the first empty one, showing a
        /// message that names it.
        /// </summary>
        private void AddFarmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Each field must hold text; an empty or unset (null) field is refused.
                if (string.IsNullOrEmpty(FarmerName.Text))
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter farmer name", false), true);
                    return;
                }
                if (string.IsNullOrEmpty(FarmerCNIC.Text))
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter farmer CNIC", false), true);
                    return;
                }
                if (string.IsNullOrEmpty(FarmerPhone.Text))
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter farmer phone", false), true);
                    return;
                }
                if (string.IsNullOrEmpty(OwnedAcreage.Text))
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter owned acreage", false), true);
                    return;
                }
                if (string.IsNullOrEmpty(LeasedAcreage.Text))
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Enter leased acreage", false), true);
                    return;
                }

                // For MeetingID 4 only one farmer row is allowed, so a second add is refused.
                // Other meeting types have no row limit here.
                if (PickerValues(pkrMeetinType).MeetingID == 4 && lstFarmerDetail.Count >= 1)
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Demo meeting allowed one farmer only.", false), true);
                    return;
                }

                // Acreage text must parse as a whole number: "12" gives 12, while "12.5" or "abc"
                // makes Convert.ToInt32 throw FormatException, which the popup shows, and the
                // fields then stay as typed. InviteBy takes FarmerInviteBy's current text.
                // ScheduleID is 0 here, unlike rows from FarmerSelectedIndexChanged, which carry
                // the entry's ScheduleID.
                lstFarmerDetail.Add(new FMP
                {
                    EntryID = lstFarmerDetail.Count(),
                    FarmerName = FarmerName.Text,
                    CNIC = FarmerCNIC.Text,
                    Mobile = FarmerPhone.Text,
                    InviteBy = FarmerInviteBy.Text,
                    OwnedAcreage = Convert.ToInt32(OwnedAcreage.Text),
                    LeasedAcreage = Convert.ToInt32(LeasedAcreage.Text),
                    ScheduleID = 0
                });
                FarmerDetail.ItemsSource = null;
                FarmerDetail.ItemsSource = lstFarmerDetail;
                // Only the per-farmer fields are cleared, so FarmerInviteBy keeps its text for the
                // next farmer.
                FarmerName.Text = "";
                FarmerCNIC.Text = "";
                FarmerPhone.Text = "";
                OwnedAcreage.Text = "";
                LeasedAcreage.Text = "";
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Works like AddFranchisee_Clicked for FOFM entries: FOFMID 0 or a duplicate FOFMID is
        /// refused, and the picker returns to index 0 after adding.
        /// </summary>
        private void AddFOFM_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (PickerValues(pkrFOFM).FOFMID == 0)
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "Select FOFM", false), true);
                    return;
                }

                if (lstFOFMDetail.FirstOrDefault(FOFM => FOFM.FOFMID == PickerValues(pkrFOFM).FOFMID) != null)
                {
                    _ = PopupNavigation.Instance.PushAsync(new Popup("stop", "FOFM already added", false), true);
                    return;
                }

                lstFOFMDetail.Add(new FMP
                {
                    EntryID = lstFOFMDetail.Count(),
                    FOFMName = PickerValues(pkrFOFM).FOFMName,
                    FOFMID = PickerValues(pkrFOFM).FOFMID
                });
                FOFMDetail.ItemsSource = null;
                FOFMDetail.ItemsSource = lstFOFMDetail;
                pkrFOFM.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Does the same removal and renumbering as DeleteFranchisee_Clicked, for the FOFM list.
        /// </summary>
        private void DeleteFOFM_Clicked(object sender, EventArgs e)
        {
            try
            {
                int n = Convert.ToInt32(((Button)sender).CommandParameter);
                lstFOFMDetail.RemoveAt(n);
                for (int i = 0; i < lstFOFMDetail.Count(); i++)
                {
                    lstFOFMDetail[i].EntryID = i;
                }

                FOFMDetail.ItemsSource = null;
                FOFMDetail.ItemsSource = lstFOFMDetail;
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }

        /// <summary>
        /// Shows the free-text crop name grid only when the chosen crop is named "other" in any
        /// letter case, and blanks CropName so the user can type a name. Any other crop hides the
        /// grid and copies its name into CropName. Example: "Other" → grid visible, CropName empty;
        /// any other name → grid hidden, CropName set to that name.
        /// </summary>
        private void CropSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = (Picker)sender;
                if (picker.SelectedItem != null)
                {
                    FMP objCrop = (FMP)picker.SelectedItem;

                    if (objCrop.CropName.ToLower() == "other")
                    {
                        grdCropName.IsVisible = true;
                        CropName.Text = "";
                    }
                    else
                    {
                        grdCropName.IsVisible = false;
                        CropName.Text = objCrop.CropName;
                    }
                }
            }
            catch (Exception ex)
            {
                _ = PopupNavigation.Instance.PushAsync(new Popup("exception", ex.Message, false), true);
            }
        }
    }
}
