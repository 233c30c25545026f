/*
 * Walks the Schedule page through its full flow against a phone started with server: true. It
 * checks the prefilled pickers, the validation messages in order, adding and deleting rows, and
 * submitting rows to the schedule file. It then pushes them from the Send Data page to the server
 * database. Pickers are reached through the local Picker helper, and every change to them runs
 * through Ui.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class ScheduleTests
    {
        [Fact]
        public void PlanAddDeleteSubmitAndSendSchedules()
        {
            using (var phone = new Phone(server: true))
            {
                phone.Remembered();
                var page = Go<Schedule>("Schedule");
                Picker Picker(string name) => Named<Picker>(page, name);
                Assert.Equal(new[] { "Select Meeting Type", "Farmer Meeting", "FAS Demo Meeting" }, Picker("pkrMeetinType").Items);
                // Territory and employee start at index 1. Later steps set them back to 0 to raise
                // their "Select" messages.
                Assert.Equal((1, 1), (Picker("pkrTerritory").SelectedIndex, Picker("pkrEmployee").SelectedIndex));
                Assert.Equal(new[] { "Select Farmer", "Ahmad Khan S/O Gul Khan", "Rashid Ali S/O Nazir Ali" }, Picker("pkrFarmer").Items);

                // Validation checks the fields in a fixed order: meeting type, territory, farmer,
                // then employee. Each step fixes one field and expects the message for the next
                // one.
                Assert.Equal("Stop! Select Meeting Type", Answer(page, "Add"));
                Ui(() => { Picker("pkrMeetinType").SelectedIndex = 2; Picker("pkrTerritory").SelectedIndex = 0; });
                Assert.Equal("Stop! Select Territory", Answer(page, "Add"));
                Ui(() => Picker("pkrTerritory").SelectedIndex = 1);
                Assert.Equal("Stop! Select Farmer", Answer(page, "Add"));
                Ui(() => { Picker("pkrFarmer").SelectedIndex = 1; Picker("pkrEmployee").SelectedIndex = 0; });
                // Picking a farmer fills FarmerPhone with that farmer's number before Add is
                // tapped.
                Assert.Equal("03001112233", Named<Entry>(page, "FarmerPhone").Text);
                Assert.Equal("Stop! Select Employee", Answer(page, "Add"));
                Ui(() => { Picker("pkrEmployee").SelectedIndex = 1; Named<Entry>(page, "ScheduleDetail").Text = "visit"; });
                Tap(page, "Add");
                Ui(() => Picker("pkrFarmer").SelectedIndex = 2);
                Tap(page, "Add");
                Tap(page, "Delete", 1);
                // Two rows were added and one deleted. The remaining row is Rashid Ali, the farmer
                // added second, and it now carries EntryID 0.
                Assert.Equal(new[] { (0, "Rashid Ali") }, Rows(Named<ListView>(page, "myList")).Select(r => ((int)r["EntryID"], (string)r["FarmerName"])));

                Assert.Equal("Success! Data save successfully", Answer(page, "Submit"));
                var saved = (JObject)JArray.Parse(Utilities.ReadFile(Utilities.fileSchedule)).Single();
                // The saved record holds MeetingID 2 from the chosen meeting type, territory 100,
                // employee 1001, farmer 502 and isSent 0.
                Assert.Equal((2, 100, 1001, 502, 0), ((int)saved["MeetingID"], (int)saved["TerritoryID"], (int)saved["EmployeeID"], (int)saved["FarmerID"], (int)saved["isSent"]));
                // Submit empties the list, so a second Submit finds nothing to save.
                Assert.Equal("Stop! No data to save", Answer(page, "Submit"));

                Ui(() => { Picker("pkrMeetinType").SelectedIndex = 1; Picker("pkrFarmer").SelectedIndex = 1; });
                Tap(page, "Add");
                Ui(() => Picker("pkrFarmer").SelectedIndex = 2);
                Tap(page, "Add");
                Assert.Equal("Success! Data save successfully", Answer(page, "Submit"));
                var send = Go<PushData>("Send Data");
                Ui(() => Named<Button>(send, "btnPushData").SendClicked());
                // The push counts as finished once btnPushData is enabled again, with a wait limit
                // of 60.
                WaitFor(() => Named<Button>(send, "btnPushData").IsEnabled, 60);
                // Rows past ID 9002 hold farmer 502 from the first submit and farmers 501 and 502
                // from the second, so both submitted batches reach the server.
                Assert.Equal("502,501,502", DBContext.ExecQrySclrERP("Select group_concat(farmerID) from tblFieldActivitySchedule where ID > 9002"));
            }
        }
    }
}
