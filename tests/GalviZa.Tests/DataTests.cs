/*
 * Drives the Receive Data and Send Data pages against a local server started by Phone, then checks
 * what lands in the app's files, its in-memory tables and the server's database. Each test signs
 * in first, because Go picks a flyout item of the shell that appears once sign-in is done. Meeting
 * builds one unsent meeting record shaped by meeting type, and Seed writes such records into the
 * per-type files. Send taps Send Data and waits for the button to come back enabled. The two
 * failure tests repoint GALVIZA_API_URL after opening the page, so sign-in still reaches the
 * server but the transfer does not.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;
using static GalviZa.Tests.Phone;

namespace GalviZa.Tests
{
    public class DataTests
    {
        [Fact]
        public void ReceiveDataFillsFilesAndTablesAndListsTheCounts()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                var page = Go<PullData>("Receive Data");
                Ui(() => Named<Button>(page, "btnPullData").SendClicked());
                // The list gets an ItemsSource once the pull finishes, so a null source means it
                // is still working; the wait allows up to 60 seconds.
                WaitFor(() => Named<ListView>(page, "myList").ItemsSource != null, 60);
                // Each list row is turned into JSON so the test can read its Name and Record
                // properties without knowing the row's type.
                var counts = Ui(() => ((System.Collections.IEnumerable)Named<ListView>(page, "myList").ItemsSource).Cast<object>()
                    .Select(r => JsonConvert.SerializeObject(r)).ToList());
                // Each Record text ends in " Record(s)", which is stripped, so a Region row with
                // "1 Record(s)" compares as "Region:1"; order matters, because Assert.Equal walks
                // both sequences in step.
                Assert.Equal(new[] { "Meeting Types:6", "Region:1", "Zone:1", "Territory:2", "Employee:2", "Organizer:6", "Farmer List:3", "Schedule Location:2",
                    "Crop:4", "Supervisor:1", "Franchisee:2", "FOFM:2", "Schedule:2" },
                    counts.Select(c => JsonConvert.DeserializeAnonymousType(c, new { Name = "", Record = "" })).Select(c => c.Name + ":" + c.Record.Replace(" Record(s)", "")));
                // The pull both writes the franchisee file and loads the Utilities tables, so disk
                // and memory are each checked.
                Assert.True(System.IO.File.Exists(File(Utilities.fileFranchisee)));
                Assert.Equal("Al-Rehman Traders", Utilities._dtFranchisee.Rows[0]["PartyName"]);
                Assert.Equal(2, Utilities._dtScheduleDataForExecution.Rows.Count);
                Assert.Equal(DateTime.Today, Convert.ToDateTime(Utilities._dtScheduleDataForExecution.Rows[0]["ScheduleDate"]));
                // The button coming back enabled shows the page let the user pull again after
                // success.
                Assert.True(Ui(() => Named<Button>(page, "btnPullData").IsEnabled));
            }
        }

        [Fact]
        public void SendDataInsertsEveryKindOfUnsentRowAndEmptiesTheFiles()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                // One meeting of each type 1 to 5, all in December 2026; only the FAS meeting
                // carries schedule ID 9001.
                Seed(Meeting(2, "13-Dec-2026", 9001), Meeting(1, "13-Dec-2026"), Meeting(3, "13-Dec-2026"), Meeting(4, "13-Dec-2026"), Meeting(5, "13-Dec-2026"));
                // An unsent schedule row goes straight into the schedule file, which Send is
                // expected to push as well.
                Utilities.WriteFile(JsonConvert.SerializeObject(new[] { new { isSent = 0, TerritoryID = 100, EmployeeID = 1001, FarmerID = 502, MeetingID = 2, Date = "14-Dec-2026", Time = "10:00 AM", ScheduleDetail = "visit", FarmerName = "Rashid Ali", Mobile = "0300" } }), Utilities.fileSchedule);
                Send();
                // All five meetings fall in the same month, so their FMP numbers share one prefix
                // and run 00001 to 00005 in seeding order.
                Assert.Equal("FMP-QC00001,FMP-QC00002,FMP-QC00003,FMP-QC00004,FMP-QC00005", DBContext.ExecQrySclrERP("Select group_concat(FMPNo) from tblFMP"));
                Assert.Equal("2", DBContext.ExecQrySclrERP("Select count(*) from tblFieldActivitySchedule where ID > 9002"));
                Assert.Equal("1", DBContext.ExecQrySclrERP("Select count(*) from tblFMPFASQuestion"));
                Assert.Equal("1", DBContext.ExecQrySclrERP("Select count(*) from tblFMPFrnchz"));
                Assert.Equal("1", DBContext.ExecQrySclrERP("Select count(*) from tblFMPFOFM"));
                Assert.Equal("4", DBContext.ExecQrySclrERP("Select count(*) from tblFMPFarmer"));
                // One GPS location row is expected per seeded meeting.
                Assert.Equal("5", DBContext.ExecQrySclrERP("Select count(*) from tblEmpGPSLocation"));
                // After a successful send each of these six files reads back as empty text, the
                // schedule file included.
                foreach (var file in new[] { Utilities.fileSchedule, Utilities.fileFASMeeting, Utilities.fileFarmerMeeting, Utilities.fileFOFMMeeting, Utilities.fileDemoMeeting, Utilities.fileM_H_ProfileMeeting })
                    Assert.Equal("", Utilities.ReadFile(file));
            }
        }

        [Fact]
        public void FmpNumbersTakeYearAndMonthLettersAndRunPerPeriod()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                // Two meetings in October 2026 and one each in November 2025, March 2026 and
                // December 2010 check that numbering restarts per period.
                Seed(Meeting(4, "05-Oct-2026"), Meeting(4, "06-Oct-2026"), Meeting(4, "05-Nov-2025"), Meeting(4, "05-Mar-2026"), Meeting(4, "07-Dec-2010"));
                Send();
                // As the expected list shows, the two October 2026 meetings share QA and count
                // 00001 and 00002, while each other period starts at 00001; year 2026 reads Q,
                // 2025 P and 2010 A, and October to December read A to C while March reads 3.
                Assert.Equal("FMP-QA00001,FMP-QA00002,FMP-PB00001,FMP-Q300001,FMP-AC00001", DBContext.ExecQrySclrERP("Select group_concat(FMPNo) from tblFMP"));
            }
        }

        [Fact]
        public void SendingThatFailsKeepsTheRows()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                Seed(Meeting(1, "13-Dec-2026"));
                var page = Go<PushData>("Send Data");
                // GALVIZA_API_URL is repointed to loopback port 9 only after the page is open, so
                // the send goes there instead of to the running server.
                Environment.SetEnvironmentVariable("GALVIZA_API_URL", "http://127.0.0.1:9/");
                Ui(() => Named<Button>(page, "btnPushData").SendClicked());
                // A Common.Popup on top means the page has reported back; the wait gives it 20
                // seconds.
                WaitFor(() => TopPopup is Common.Popup, 20);
                Assert.StartsWith("Exception! ", Message);
                Assert.True(Ui(() => Named<Button>(page, "btnPushData").IsEnabled));
                // The seeded meeting is still marked isSent 0 in its file, so a failed send leaves
                // it for the next try.
                Assert.Contains("\"isSent\":0", Utilities.ReadFile(Utilities.fileFarmerMeeting));
            }
        }

        [Fact]
        public void ReceivingThatFailsSaysSoAndLetsTheUserTryAgain()
        {
            using (var phone = new Phone(server: true))
            {
                phone.SignIn();
                var page = Go<PullData>("Receive Data");
                Environment.SetEnvironmentVariable("GALVIZA_API_URL", "http://127.0.0.1:9/");
                Ui(() => Named<Button>(page, "btnPullData").SendClicked());
                WaitFor(() => TopPopup is Common.Popup, 20);
                Assert.StartsWith("Exception! ", Message);
                // The pull button must be enabled again so the user can retry.
                Assert.True(Ui(() => Named<Button>(page, "btnPullData").IsEnabled));
            }
        }

        /// <summary>
        /// Types 2 and 4 get one FarmerDetail object plus a FASQuestionnaire, problem detail, next
        /// schedule and farmer and location IDs; every other type gets host farmer fields and
        /// arrays of franchisees, farmers and FOFMs. Both shapes carry a timestamp and a fixed
        /// latitude and longitude.
        /// </summary>
        static object Meeting(int type, string date, int scheduleID = 0)
        {
            var farmer = new { FarmerName = "Ahmad Khan", CNIC = "35202-1234567-1", Mobile = "0300", OwnedAcreage = 12, LeasedAcreage = 3, ScheduleID = scheduleID, InvitedBy = "Ali" };
            var location = new { Timestamp = DateTimeOffset.Now, Latitude = 31.5, Longitude = 74.3 };
            if (type == 2 || type == 4)
                return new { isSent = 0, MeetingID = type, RegionID = 1, ZoneID = 10, TerritoryID = 100, OrganizerID = 1001, ExecutionDate = date, ExecutionTime = "10:30 AM", Venu = "Chak 12", Remarks = "", ProblemDetail = "rust",
                    FarmerDetail = farmer, FASQuestionnaire = new { Q1 = "Wheat", Q2 = "40", Q3 = "rust", Q4 = "spray", Q5 = "0", Q6 = "1", Q7 = date, Q8 = "", Q9 = "" },
                    NextScheduleDate = "20-Dec-2026", NextScheduleTime = "10:30 AM", LocationID = 100, FarmerID = 501, location.Timestamp, location.Latitude, location.Longitude };
            return new { isSent = 0, MeetingID = type, RegionID = 1, ZoneID = 10, TerritoryID = 100, OrganizerID = 1001, ExecutionDate = date, ExecutionTime = "10:30 AM", Venu = "Chak 12", Remarks = "", SupervisorID = 1002,
                HostFarmerName = "Gul", HostCNIC = "35202-1234567-1", HostMobile = "0300", FranchiseeDetail = new[] { new { FranchiseeID = 701, FranchiseeName = "Al-Rehman Traders" } },
                FarmerDetail = new[] { farmer }, FOFMDetail = new[] { new { FOFMID = 1004, FOFMName = "Kamran Iqbal" } }, FarmerCount = 30, location.Timestamp, location.Latitude, location.Longitude };
        }

        /// <summary>
        /// Each meeting goes into its type's file, a line each, as Submit writes them.
        /// </summary>
        static void Seed(params object[] meetings)
        {
            // dynamic lets the loop read MeetingID from whichever anonymous shape Meeting
            // returned.
            foreach (dynamic meeting in meetings)
            {
                int type = meeting.MeetingID;
                // The array is indexed by meeting type: slot 0 is null, types 1 to 4 each have
                // their own file, and 5 and 6 share the profile file; a type above 6 throws
                // IndexOutOfRangeException.
                string file = new[] { null, Utilities.fileFarmerMeeting, Utilities.fileFASMeeting, Utilities.fileFOFMMeeting, Utilities.fileDemoMeeting, Utilities.fileM_H_ProfileMeeting, Utilities.fileM_H_ProfileMeeting }[type];
                Utilities.WriteFile(JsonConvert.SerializeObject(new[] { meeting }), file, false);
            }
        }

        static void Send()
        {
            var page = Go<PushData>("Send Data");
            Ui(() => Named<Button>(page, "btnPushData").SendClicked());
            // The button coming back enabled is taken as the end of the send, and a null Message
            // then shows no popup was left behind.
            WaitFor(() => Named<Button>(page, "btnPushData").IsEnabled, 60);
            Assert.Null(Message);
        }
    }
}
