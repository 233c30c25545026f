/*
 * Exercises the Execution Plan page, where a user records one meeting of a chosen type and Submit
 * saves it as a one-row JSON array in that type's file. Open seeds a remembered session from
 * MasterData.json through Phone.Remembered, launches the app and keeps the page in the page field.
 * The Picker, Entry, Pick, Submit and AddFarmer helpers all read that field, so Open must run
 * first in every test. No server is started. Most tests walk the page's checks in the order it
 * raises them, reading each refusal through Answer, which taps a button, returns the popup text
 * and closes it.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class ExecutionPlanTests
    {
        /// <summary>
        /// Names of the page's optional sections in a fixed order; MeetingTypeShowsItsGroups lists
        /// the visible ones in this order, so its expected strings must follow it.
        /// </summary>
        static readonly string[] Groups = { "pkrFarmer", "pkrOrganizer", "ProblemDetail", "FASQuestionnaire", "pkrSupervisor", "grdHostFarmer", "grdFranchisee", "grdFarmerDetail", "grdFarmer", "FarmerCount", "grdFOFM" };

        /// <summary>
        /// Set by Open and read by every helper below.
        /// </summary>
        ExecutionPlan page;

        ExecutionPlan Open(Phone phone)
        {
            phone.Remembered();
            return page = Go<ExecutionPlan>("Execution Plan");
        }

        Picker Picker(string name) => Named<Picker>(page, name);
        Entry Entry(string name) => Named<Entry>(page, name);
        void Pick(string name, int index) => Ui(() => Picker(name).SelectedIndex = index);
        string Submit() => Answer(page, "Submit");

        /// <summary>
        /// Submit is expected to leave exactly one meeting in the file; Single throws if there are
        /// none or several.
        /// </summary>
        static JObject Saved(string file)
        {
            return (JObject)JArray.Parse(Utilities.ReadFile(file).Trim()).Single();
        }

        /// <summary>
        /// Name, phone and acreages are set directly, but the CNIC is typed one character at a
        /// time, as a keyboard would, before Add Farmer is tapped.
        /// </summary>
        void AddFarmer(string name)
        {
            Ui(() =>
            {
                Entry("FarmerName").Text = name;
                Entry("FarmerPhone").Text = "0300";
                Entry("OwnedAcreage").Text = "5";
                Entry("LeasedAcreage").Text = "2";
            });
            Type(Entry("FarmerCNIC"), "3520212345671");
            Tap(page, "Add Farmer");
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "pkrOrganizer pkrSupervisor grdHostFarmer grdFranchisee grdFarmerDetail grdFarmer")]
        [InlineData(2, "pkrFarmer ProblemDetail FASQuestionnaire grdFarmer")]
        [InlineData(3, "pkrOrganizer grdFOFM")]
        [InlineData(4, "ProblemDetail grdFarmerDetail grdFarmer")]
        [InlineData(5, "pkrOrganizer grdFarmerDetail grdFarmer FarmerCount")]
        [InlineData(6, "pkrOrganizer grdFarmerDetail grdFarmer FarmerCount")]
        public void MeetingTypeShowsItsGroups(int type, string shown)
        {
            using (var phone = new Phone())
            {
                Open(phone);
                // Picks 6 - type before the target type, so for type 1 the picker goes 5 then 1,
                // and for type 0 it goes 6 then 0, where no section should be visible.
                Pick("pkrMeetinType", 6 - type);
                Pick("pkrMeetinType", type);
                Assert.Equal(shown, string.Join(" ", Groups.Where(g => Ui(() => Named<VisualElement>(page, g).IsVisible))));
            }
        }

        [Fact]
        public void FarmerMeetingChecksRefuseInOrderThenSave()
        {
            using (var phone = new Phone())
            {
                Open(phone);
                // Clearing DEVICE_LOCATION makes the location check the first refusal, ahead of
                // any missing field.
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", null);
                Assert.Equal("Stop! Device location is off." + Environment.NewLine + "Can't submit data.", Submit());
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", "31.5,74.3");
                Assert.Equal("Stop! Select meeting type", Submit());
                Pick("pkrMeetinType", 1);
                // Choosing the farmer meeting preselects region 1 and zone 1 but leaves territory
                // at 0, hence the territory refusal next.
                Assert.Equal((1, 1, 0), Ui(() => (Picker("pkrRegion").SelectedIndex, Picker("pkrZone").SelectedIndex, Picker("pkrTerritory").SelectedIndex)));
                Assert.Equal("Stop! invalid Territory", Submit());
                Pick("pkrTerritory", 1);
                // Picking a territory fills Invited By with Settings.UserName, which Remembered
                // set to Ali Raza.
                Assert.Equal("Ali Raza", Entry("FarmerInviteBy").Text);
                Assert.Equal("Stop! invalid Venue", Submit());
                Ui(() => Entry("Venu").Text = "Hall");
                Assert.Equal("Stop! invalid Farmer detail to save", Submit());
                // Add Farmer on an empty form refuses on the name first.
                Assert.Equal("Stop! Enter farmer name", Answer(page, "Add Farmer"));
                AddFarmer("Ahmad Khan");
                Assert.Equal("Stop! Enter host farmer name", Submit());
                Ui(() => Entry("HostFarmerName").Text = "Gul Khan");
                Assert.Equal("Stop! Enter host farmer CNIC", Submit());
                // Eight digits fail the length check; the thirteen typed next pass and are saved
                // with dashes as 35202-1234567-1.
                Type(Entry("HostFarmerCNIC"), "35202123");
                Assert.Equal("Stop! invalid host CNIC length", Submit());
                Type(Entry("HostFarmerCNIC"), "3520212345671");
                Assert.Equal("Stop! Enter host farmer phone", Submit());
                Ui(() => Entry("HostFarmerPhone").Text = "0301");
                Assert.Equal("Stop! Select Franchisee", Answer(page, "Add Franchisee"));
                Pick("pkrFranchisee", 1);
                Tap(page, "Add Franchisee");
                // Picking the same franchisee again after adding it makes the second add a
                // duplicate.
                Pick("pkrFranchisee", 1);
                Assert.Equal("Stop! Franchisee already added", Answer(page, "Add Franchisee"));
                Assert.Equal("Success! Data save successfully", Submit());
                var saved = Saved(Utilities.fileFarmerMeeting);
                Assert.Equal("35202-1234567-1", (string)saved["HostCNIC"]);
                Assert.Equal(("Ahmad Khan", "Ali Raza"), ((string)saved["FarmerDetail"][0]["FarmerName"], (string)saved["FarmerDetail"][0]["InvitedBy"]));
                // Latitude 31.5 comes from DEVICE_LOCATION set to 31.5,74.3 above; the franchisee,
                // supervisor and territory IDs come from the remembered master data.
                Assert.Equal((701, 1002, 100, 31.5), ((int)saved["FranchiseeDetail"][0]["FranchiseeID"], (int)saved["SupervisorID"], (int)saved["TerritoryID"], (double)saved["Latitude"]));
                // A successful save resets the meeting type picker to 0.
                Assert.Equal(0, Ui(() => Picker("pkrMeetinType").SelectedIndex));
            }
        }

        [Fact]
        public void FasMeetingTakesOneScheduledFarmerAndItsQuestionnaire()
        {
            using (var phone = new Phone())
            {
                Open(phone);
                Pick("pkrMeetinType", 2);
                Pick("pkrTerritory", 1);
                // The farmer picker lists the territory's farmers after a Select Farmer
                // placeholder.
                Assert.Equal(new[] { "Select Farmer", "Ahmad Khan", "Rashid Ali" }, Picker("pkrFarmer").Items);
                Pick("pkrFarmer", 1);
                // Choosing a farmer fills venue, problem detail and execution time from that
                // farmer's schedule entry.
                Assert.Equal(("Chak 12", "Wheat rust visit", new TimeSpan(10, 30, 0)), Ui(() => (Entry("Venu").Text, Entry("ProblemDetail").Text, Named<TimePicker>(page, "ExecutionTime").Time)));
                // A second farmer is refused and the picker returns to the first.
                Pick("pkrFarmer", 2);
                Assert.Equal("Stop! FAS allowed one farmer only.", Message);
                Dismiss();
                Assert.Equal(1, Ui(() => Picker("pkrFarmer").SelectedIndex));
                // Changing the date while a farmer is listed is refused and the date goes back to
                // today.
                Ui(() => Named<DatePicker>(page, "ExecutionDate").Date = DateTime.Today.AddDays(1));
                Assert.Equal("Stop! Please clear data from grid and then change date.", Message);
                Dismiss();
                Assert.Equal(DateTime.Today, Ui(() => Named<DatePicker>(page, "ExecutionDate").Date));

                // The questionnaire checks come in a fixed order, each raised by Submit until its
                // field is filled.
                Assert.Equal("Stop! فصل کا نام لازمی ہے", Submit());
                // Crop index 2 shows the extra crop name entry, which is then required; its text,
                // Maize, is what Q1 saves.
                Pick("pkrCrop", 2);
                Assert.True(Ui(() => Named<Grid>(page, "grdCropName").IsVisible));
                Assert.Equal("Stop! فصل کا نام لازمی ہے", Submit());
                Ui(() => Entry("CropName").Text = "Maize");
                Assert.Equal("Stop! فصل کی عمر لازمی ہے", Submit());
                Ui(() => { Entry("CropAge").Text = "40 days"; Entry("CropIssue").Text = "rust"; Entry("CropIssueSolution").Text = "spray"; Entry("FirstProduct").Text = "Tilt"; });
                Assert.Equal("Stop! پہلےاستعمال کی گئ پروڈکٹ کے نتائج لازمی ہے", Submit());
                Ui(() => Named<RadioButtonGroupView>(page, "rbProductResult").SelectedIndex = 0);
                Assert.Equal("Stop! کسان کا فیڈبیک لازمی ہے", Submit());
                // The third radio button of the feedback group is checked directly; with product
                // result index 0 they save as Q6 "3" and Q5 "1", one more than each zero-based
                // position.
                Ui(() => ((Plugin.InputKit.Shared.Controls.RadioButton)Named<RadioButtonGroupView>(page, "rbFarmerFB").Children[2]).IsChecked = true);
                Assert.Equal("Success! Data save successfully", Submit());

                var saved = Saved(Utilities.fileFASMeeting);
                Assert.Equal(("Maize", "1", "3", "Tilt"), ((string)saved["FASQuestionnaire"]["Q1"], (string)saved["FASQuestionnaire"]["Q5"], (string)saved["FASQuestionnaire"]["Q6"], (string)saved["FASQuestionnaire"]["Q9"]));
                // ScheduleID 9001, location 100 and farmer 501 come from the chosen schedule
                // entry, and the time is saved as 10:30 AM text.
                Assert.Equal((9001, 100, 501, "10:30 AM"), ((int)saved["FarmerDetail"]["ScheduleID"], (int)saved["LocationID"], (int)saved["FarmerID"], (string)saved["ExecutionTime"]));
                // The executed schedule row is flagged isExecuted 1 while the other stays 0.
                Assert.Equal(new[] { 1, 0 }, JArray.Parse(Utilities.ReadFile(Utilities.fileScheduleForExecution)).Select(r => (int)r["isExecuted"]));
            }
        }

        [Fact]
        public void FofmDemoAndProfileMeetingsSaveToTheirFiles()
        {
            using (var phone = new Phone())
            {
                Open(phone);
                Pick("pkrMeetinType", 3);
                Ui(() => Entry("Venu").Text = "Office");
                // A venue alone is not enough: with no FOFM listed Submit refuses.
                Assert.Equal("Stop! invalid FOFM detail to save", Submit());
                Pick("pkrTerritory", 1);
                Pick("pkrFOFM", 1);
                Tap(page, "Add FOFM");
                Pick("pkrFOFM", 1);
                Assert.Equal("Stop! FOFM already added", Answer(page, "Add FOFM"));
                Assert.Equal("Success! Data save successfully", Submit());
                // FOFM 1004 is the one picked at index 1.
                Assert.Equal(1004, (int)Saved(Utilities.fileFOFMMeeting)["FOFMDetail"][0]["FOFMID"]);

                Pick("pkrMeetinType", 4);
                Ui(() => Entry("Venu").Text = "Field");
                AddFarmer("Ahmad Khan");
                // The second farmer is refused for a demo meeting, and its message stays open
                // until Dismiss.
                AddFarmer("Rashid Ali");
                Assert.Equal("Stop! Demo meeting allowed one farmer only.", Message);
                Dismiss();
                Assert.Equal("Success! Data save successfully", Submit());
                // The demo meeting saves FarmerDetail as one object, not an array.
                Assert.Equal("Ahmad Khan", (string)Saved(Utilities.fileDemoMeeting)["FarmerDetail"]["FarmerName"]);

                Pick("pkrMeetinType", 6);
                Ui(() => Entry("Venu").Text = "Hall");
                AddFarmer("Ahmad Khan");
                // Type 6 needs a farmer count besides its farmer list.
                Assert.Equal("Stop! invalid Farmer count", Submit());
                Ui(() => Entry("FarmerCount").Text = "30");
                Assert.Equal("Success! Data save successfully", Submit());
                // Types 5 and 6 share one file, so MeetingID tells them apart.
                Assert.Equal((6, 30), ((int)Saved(Utilities.fileM_H_ProfileMeeting)["MeetingID"], (int)Saved(Utilities.fileM_H_ProfileMeeting)["FarmerCount"]));
            }
        }

        [Fact]
        public void ChangingTheZoneOrTerritoryWithRowsListedAsksFirst()
        {
            using (var phone = new Phone())
            {
                Open(phone);
                Pick("pkrMeetinType", 3);
                Pick("pkrTerritory", 1);
                Pick("pkrFOFM", 1);
                Tap(page, "Add FOFM");
                // With one FOFM row listed, a territory change asks before going on.
                Pick("pkrTerritory", 2);
                Assert.Equal("Confirm! Entered data will be lost." + Environment.NewLine + "Do you want to continue?", Message);
                Tap(TopPopup, "Cancel");
                // Settle after the popup closes lets the main thread finish queued work, so the
                // reads below see the final picker and list state.
                WaitFor(() => TopPopup == null);
                Settle();
                // Cancel restores territory 1 and keeps the row.
                Assert.Equal((1, 1), Ui(() => (Picker("pkrTerritory").SelectedIndex, Rows(Named<ListView>(page, "FOFMDetail")).Count)));
                // A zone change asks the same way.
                Pick("pkrZone", 0);
                Tap(TopPopup, "Cancel");
                WaitFor(() => TopPopup == null);
                Settle();
                Assert.Equal((1, 1), Ui(() => (Picker("pkrZone").SelectedIndex, Rows(Named<ListView>(page, "FOFMDetail")).Count)));
                Pick("pkrTerritory", 2);
                // OK applies the new territory and empties the FOFM list.
                Tap(TopPopup, "OK");
                WaitFor(() => TopPopup == null);
                Settle();
                Assert.Equal((2, 0), Ui(() => (Picker("pkrTerritory").SelectedIndex, Rows(Named<ListView>(page, "FOFMDetail")).Count)));
            }
        }

        [Fact]
        public void DeletingARowRenumbersTheRest()
        {
            using (var phone = new Phone())
            {
                Open(phone);
                // Type 5 takes several farmers, so three can be listed.
                Pick("pkrMeetinType", 5);
                foreach (var name in new[] { "A", "B", "C" })
                    AddFarmer(name);
                var list = Named<ListView>(page, "FarmerDetail");
                // Tap counts from 1, so this deletes the first row, A; the rest renumber, B to
                // EntryID 0 and C to 1.
                Tap(list, "Delete", 1);
                Assert.Equal(new[] { (0, "B"), (1, "C") }, Rows(list).Select(r => ((int)r["EntryID"], (string)r["FarmerName"])));
                // The second Delete button now belongs to C, leaving B alone at EntryID 0.
                Tap(list, "Delete", 2);
                Assert.Equal(new[] { (0, "B") }, Rows(list).Select(r => ((int)r["EntryID"], (string)r["FarmerName"])));
            }
        }
    }
}
