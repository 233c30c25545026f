/*
 * Holds the app's shared state in static fields, along with the helpers around it: cached tables
 * and profile fields, JSON files in the personal folder, server queries, picture downloads, the
 * update check, location and time conversions. Server data reaches memory in two steps.
 * FetchDataFromServer and SetGlobalIDs save their results, and LoadDataFromFiles then reads every
 * file into the tables and profile fields and copies the ID lists back from Settings. A saved
 * profile therefore shows only after that load runs. deleteData removes those files and reloads,
 * which leaves empty tables. Parameterized queries pass through WithParameters, which fills the
 * one shared objQueryContext for a single call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalviZa.Common;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalviZa
{
    public static class Utilities
    {
        #region Scratch and results
        /// <summary>
        /// Scratch values with one static copy each, so a value set by one caller stays until the
        /// next writer replaces it.
        /// </summary>
        public static string SqlString = "";
        public static DataTable _dt = new DataTable();
        public static int _intResult = 0;
        public static string _strResult = "";
        public static QueryContext objQueryContext = new QueryContext();
        #endregion

        #region Settings
        // SQL Server of the ERP, used only by the direct connections (DBConnectLocal, PopulateDSERP).
        public static string ConnectionString = "Data Source=erp-sql;Initial Catalog=ERP;Integrated Security=False;";
        public static bool bolIsRDLC = false;
        // Employee IDs that hold master rights.
        public static string[] sArrSpecialRights = new string[] { };
        // Comma separated ID lists; replaced from the server by SetGlobalIDs.
        public static string strZoneDegID = "-1";
        /// <summary>
        /// The "-1" defaults stand until LoadDataFromFiles copies the saved values from Settings or
        /// SetGlobalIDs fetches new ones.
        /// </summary>
        public static string strTerrDegID = "-1";
        public static string strFOFMDegID = "-1";
        public static string strZoneEmpID = "-1";
        public static string strTerrEmpID = "-1";

        // Root of the company portal and its web API; GALVIZA_API_URL points it elsewhere.
        public static string PortalRoot
        {
            get
            {
                // The variable is read on every access, so a change applies to the next client or
                // download built from PortalRoot.
                string url = Environment.GetEnvironmentVariable("GALVIZA_API_URL");
                if (string.IsNullOrEmpty(url))
                    url = "https://www.portal-company.example/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }
        #endregion

        #region Files
        public static string fileSchedule = "Schedule.txt";
        public static string fileFASMeeting = "FASMeeting.txt";
        public static string fileFarmerMeeting = "FarmerMeeting.txt";
        public static string fileFOFMMeeting = "FOFMMeeting.txt";
        public static string fileDemoMeeting = "DemoMeeting.txt";
        public static string fileM_H_ProfileMeeting = "M_H_ProfileMeeting.txt";
        public static string fileScheduleForExecution = "ScheduleForExecution.txt";
        public static string fileMeetingType = "MeetingType.txt";
        public static string fileRegion = "Region.txt";
        public static string fileZone = "Zone.txt";
        public static string fileTerritory = "Territory.txt";
        public static string fileTerritory4Schedule = "Territory4Schedule.txt";
        public static string fileEmployee = "Employee.txt";
        public static string fileOrganizer = "Organizer.txt";
        public static string fileFarmer = "Farmer.txt";
        public static string fileCrop = "Crop.txt";
        public static string fileSupervisor = "Supervisor.txt";
        public static string fileFranchisee = "Franchisee.txt";
        public static string fileFOFM = "FOFM.txt";
        public static string fileProfile = "Profile.txt";
        public static string fileAdvertisement = "Advertisement.txt";
        /// <summary>
        /// DownloadData reads this after each saved download as the local name of that file;
        /// nothing in this class sets it.
        /// </summary>
        public static string downloadedFile = "";
        #endregion

        #region Loaded data
        /// <summary>
        /// Each table starts empty rather than null, so code that reads it before LoadDataFromFiles
        /// finds no rows.
        /// </summary>
        public static DataTable _dtMeetingTypeData = new DataTable();
        public static DataTable _dtRegionData = new DataTable();
        public static DataTable _dtZoneData = new DataTable();
        public static DataTable _dtTerritoryData = new DataTable();
        public static DataTable _dtTerritorySchedule = new DataTable();
        public static DataTable _dtEmployeeData = new DataTable();
        public static DataTable _dtOrganizer = new DataTable();
        public static DataTable _dtFarmerData = new DataTable();
        public static DataTable _dtCropData = new DataTable();
        public static DataTable _dtSupervisor = new DataTable();
        public static DataTable _dtFranchisee = new DataTable();
        public static DataTable _dtFOFM = new DataTable();
        public static DataTable _dtScheduleDataForExecution = new DataTable();
        public static List<string> lstAdvertisement = new List<string>();
        public static string UserDesignation = "";
        public static string EmployeeCode = "";
        public static string Department = "";
        public static string Reporting = "";
        /// <summary>
        /// Starts as the JSON of a default LocationModel, so readers always find parseable text
        /// before GetLocation has run.
        /// </summary>
        public static string UserLocation = JsonConvert.SerializeObject(new LocationModel());
        #endregion

        #region Dialogs
        static Confirm _confirmDialog;
        static Loader _loaderDialog;
        /// <summary>
        /// Each dialog is created on first access and the same instance is reused afterwards.
        /// </summary>
        public static Confirm ConfirmDialog { get { return _confirmDialog ?? (_confirmDialog = new Confirm()); } }
        public static Loader LoaderDialog { get { return _loaderDialog ?? (_loaderDialog = new Loader()); } }
        #endregion

        #region Web API
        public static HttpClient CreateHttpClientAPI()
        {
            // Each call builds a new client, which the caller owns and disposes.
            return new HttpClient { BaseAddress = new Uri(PortalRoot) };
        }

        public static HttpClient CreateHttpClient()
        {
            return CreateHttpClientAPI();
        }

        // Runs a query with its values sent as parameters beside the SQL.
        public static T WithParameters<T>(Func<string, T> query, string sql, Dictionary<string, string> parameters)
        {
            // The context is one static object, so parameterized queries must not overlap if each
            // is to keep its own parameters.
            objQueryContext.Parameters = parameters;
            try
            {
                return query(sql);
            }
            finally
            {
                // The parameters are cleared even when the query throws, so a later query without
                // parameters, such as those in SetGlobalIDs, does not carry stale ones.
                objQueryContext.Parameters = null;
            }
        }
        #endregion

        #region Files
        static string FilePath(string file)
        {
            // Every file name used by this class is relative to the user's personal folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), file);
        }

        /// <summary>
        /// Replaces the file, or with overwrite false adds the data as a new line.
        /// </summary>
        public static void WriteFile(string data, string file, bool overwrite = true)
        {
            // Appending writes a newline before the data, so a first append to a missing file
            // creates it starting with an empty line.
            if (overwrite)
                File.WriteAllText(FilePath(file), data);
            else
                File.AppendAllText(FilePath(file), Environment.NewLine + data);
        }

        public static string ReadFile(string file)
        {
            // A missing file reads as "", which the loaders below turn into an empty table or a
            // default object.
            return File.Exists(FilePath(file)) ? File.ReadAllText(FilePath(file)) : "";
        }

        public static void DeleteFile(string file)
        {
            // File.Delete does not throw for a missing file, so deleteData can run on a fresh
            // install.
            File.Delete(FilePath(file));
        }

        public static DataTable LoadDataFromFiles_Deserialize_DataTable(string file)
        {
            string data = ReadFile(file);
            // An empty or missing file gives a new, empty table.
            if (data == "")
                return new DataTable();
            // File text of "null" deserializes to null, which is also replaced by an empty table.
            return JsonConvert.DeserializeObject<DataTable>(data) ?? new DataTable();
        }

        public static void LoadDataFromFiles()
        {
            _dtMeetingTypeData = LoadDataFromFiles_Deserialize_DataTable(fileMeetingType);
            _dtRegionData = LoadDataFromFiles_Deserialize_DataTable(fileRegion);
            _dtZoneData = LoadDataFromFiles_Deserialize_DataTable(fileZone);
            _dtTerritoryData = LoadDataFromFiles_Deserialize_DataTable(fileTerritory);
            _dtTerritorySchedule = LoadDataFromFiles_Deserialize_DataTable(fileTerritory4Schedule);
            _dtEmployeeData = LoadDataFromFiles_Deserialize_DataTable(fileEmployee);
            _dtOrganizer = LoadDataFromFiles_Deserialize_DataTable(fileOrganizer);
            _dtFarmerData = LoadDataFromFiles_Deserialize_DataTable(fileFarmer);
            _dtCropData = LoadDataFromFiles_Deserialize_DataTable(fileCrop);
            _dtSupervisor = LoadDataFromFiles_Deserialize_DataTable(fileSupervisor);
            _dtFranchisee = LoadDataFromFiles_Deserialize_DataTable(fileFranchisee);
            _dtFOFM = LoadDataFromFiles_Deserialize_DataTable(fileFOFM);
            _dtScheduleDataForExecution = LoadDataFromFiles_Deserialize_DataTable(fileScheduleForExecution);

            // The profile is stored as a list of one. A missing file ("" deserializes to null) or
            // an empty list both fall back to a new Profile.
            Profile profile = JsonConvert.DeserializeObject<List<Profile>>(ReadFile(fileProfile))?.FirstOrDefault() ?? new Profile();
            UserDesignation = profile.UserDesignation;
            EmployeeCode = profile.EmployeeCode;
            Department = profile.Department;
            Reporting = profile.Reporting;

            // A missing advertisement file likewise gives an empty list rather than null.
            lstAdvertisement = JsonConvert.DeserializeObject<List<string>>(ReadFile(fileAdvertisement)) ?? new List<string>();

            // The ID lists persist through Settings, not files, so deleteData's reload keeps them.
            strZoneDegID = Settings.ZoneDegID;
            strTerrDegID = Settings.TerrDegID;
            strFOFMDegID = Settings.FOFMDegID;
            strZoneEmpID = Settings.ZoneEmpID;
            strTerrEmpID = Settings.TerrEmpID;
        }

        /// <summary>
        /// Deletes what Receive Data and sign-in wrote; unsent schedules and meetings stay.
        /// </summary>
        public static void deleteData()
        {
            // fileSchedule and the meeting files are not in this list, so unsent entries survive.
            foreach (string file in new[] { fileMeetingType, fileRegion, fileZone, fileTerritory, fileTerritory4Schedule, fileEmployee, fileOrganizer, fileFarmer, fileCrop, fileSupervisor, fileFranchisee, fileFOFM, fileScheduleForExecution, fileProfile, fileAdvertisement })
            {
                DeleteFile(file);
            }
            // Reloading makes memory match the emptied files: empty tables, a default profile and
            // no advertisements.
            LoadDataFromFiles();
        }
        #endregion

        #region Server data
        public static void FetchDataFromServer()
        {
            // A single dictionary serves all four queries, so each query receives all three
            // parameters and uses the ones it names.
            var parameters = new Dictionary<string, string>
            {
                { "@DesignationID", Settings.DesignationID },
                { "@EmployeeID", Settings.EmployeeID },
                { "@DeptID", Settings.DepartmentID }
            };
            // Only the file is written; the profile fields change on the next LoadDataFromFiles.
            WriteFile(JsonConvert.SerializeObject(new List<Profile>() {
                new Profile() {
                    UserDesignation = WithParameters(DBContext.ExecQrySclrERP, "Select ISNULL(Description,'') from tblhrDesignation where DesignationID = @DesignationID", parameters),
                    EmployeeCode = WithParameters(DBContext.ExecQrySclrERP, "Select ISNULL(EmpCode,'') from tblHrEmpInfo where EmployeeID = @EmployeeID", parameters),
                    Department = WithParameters(DBContext.ExecQrySclrERP, "Select ISNULL(Description,'') from tblHrDepartment where DeptID = @DeptID", parameters),
                    Reporting = WithParameters(DBContext.ExecQrySclrERP, "Select ISNULL(b.FirstName,'') from tblHrEmpInfo a inner join tblHrEmpInfo b on a.ReportingEmpID =b.EmployeeID where a.EmployeeID = @EmployeeID", parameters)
                }
            }), fileProfile);
        }

        public static void SetGlobalIDs()
        {
            // Five separate queries each write both Settings and the static field, so the two
            // agree afterwards and the Settings copy is what LoadDataFromFiles restores.
            Settings.ZoneDegID = strZoneDegID = DBContext.ExecQrySclrERP("Select ZoneDegID from tblDB");
            Settings.TerrDegID = strTerrDegID = DBContext.ExecQrySclrERP("Select TerrDegID from tblDB");
            Settings.FOFMDegID = strFOFMDegID = DBContext.ExecQrySclrERP("Select FOFMDegID from tblDB");
            Settings.ZoneEmpID = strZoneEmpID = DBContext.ExecQrySclrERP("Select ZoneEmpID from tblDB");
            Settings.TerrEmpID = strTerrEmpID = DBContext.ExecQrySclrERP("Select TerrEmpID from tblDB");
        }

        /// <summary>
        /// Records this sign-in and returns Email+UID, the key of the login row.
        /// </summary>
        public static string userLogin(string email, string rememberFlag)
        {
            // A new GUID on every call makes each sign-in a separate row.
            string uid = Guid.NewGuid().ToString();
            WithParameters(DBContext.ExecQryERP, "insert into ASPUserLogin(Email,UID,RememberMe,LoginTime)Values(@Email,@UID,@RememberMe,GETDATE())",
                new Dictionary<string, string> { { "@Email", email }, { "@UID", uid }, { "@RememberMe", rememberFlag } });
            return email + uid;
        }

        /// <summary>
        /// Fetches the advertisement pictures, and first the user's picture when bolAdvertisementOnly
        /// is false. A picture that fails is left out.
        /// </summary>
        public static async Task DownloadData(bool bolAdvertisementOnly)
        {
            // The handler is attached to whatever instance DependencyService returns and detached
            // in finally, so repeated calls do not stack handlers.
            IDownloader downloader = DependencyService.Get<IDownloader>();
            bool saved = false;
            // saved is true only if the downloader raised OnFileDownloaded with FileSaved true
            // between the reset and the return of the await.
            EventHandler<DownloadEventArgs> onDownloaded = (sender, e) => saved = e.FileSaved;
            downloader.OnFileDownloaded += onDownloaded;
            try
            {
                if (!bolAdvertisementOnly)
                {
                    // The flag is reset before each download so that an earlier success is not
                    // counted for this one.
                    saved = false;
                    await downloader.DownloadFile(PortalRoot + Settings.UserImage.Replace("\\", "/").TrimStart('/'), "UserImage");
                    if (saved)
                        Settings.UserImage = downloadedFile;
                }
                // The list is rebuilt from scratch, so old entries vanish even when every download
                // fails.
                lstAdvertisement = new List<string>();
                // Empty entries from ",," or a trailing comma are dropped, and each remaining name
                // is trimmed before use.
                foreach (string picture in Settings.Advertisement.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    saved = false;
                    await downloader.DownloadFile(PortalRoot + picture.Trim().Replace("\\", "/").TrimStart('/'), "Advertisement");
                    if (saved)
                        lstAdvertisement.Add(downloadedFile);
                }
            }
            finally
            {
                downloader.OnFileDownloaded -= onDownloaded;
            }
        }

        public static async Task UpdateCheck()
        {
            // Any difference between the two versions prompts the user, not only an older install.
            if (Settings.AppVersion != VersionTracking.CurrentVersion)
            {
                bool answer = await ConfirmDialog.Show("App update is available, Do you want to update?");
                if (answer == true)
                {
                    Device.OpenUri(new System.Uri("https://play.google.com/store/apps/details?id=com.taragroup.galviza"));
                    // After the store opens, the app ends its own process.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else if (Settings.AppCriticalChange)
                {
                    // A declined update shows a stop popup only when AppCriticalChange is set;
                    // otherwise the app carries on.
                    await PopupNavigation.Instance.PushAsync(new Popup("stop", "Please update application for new features."), true);
                }
            }
        }

        public static void logout()
        {
            // Only the two flags are cleared; the cached files and tables stay until deleteData
            // runs.
            Settings.IsAuthenticated = false;
            Settings.RememberMe = false;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The password cipher: ROT47 over the printable characters, so applying it twice gives the
        /// text back.
        /// </summary>
        public static string Encrypt_Decrypt(string text)
        {
            // Only '!'..'~' (33..126) are shifted. 'A' (65) gives 33 + (32 + 47) % 94 = 112, which
            // is 'p', and 'p' maps back to 'A'. A space or any other character outside that range
            // is unchanged.
            return new string(text.Select(c => c >= '!' && c <= '~' ? (char)('!' + (c - '!' + 47) % 94) : c).ToArray());
        }

        public static bool FindInArray(string[] array, string value)
        {
            // The match is exact and case-sensitive, so an empty array such as the default
            // sArrSpecialRights gives false for every value.
            return array.Contains(value);
        }

        /// <summary>
        /// "14:05:30.1234567" gives "02:05 PM".
        /// </summary>
        public static string ConvertTime24_12(string text)
        {
            // Only the time of day is printed, so a day part is dropped: "1.02:00:00" lands on
            // tomorrow and gives "02:00 AM".
            return DateTime.Today.Add(TimeSpan.Parse(text, CultureInfo.InvariantCulture)).ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "02:05 PM" or "14:05:00" gives 14:05.
        /// </summary>
        public static TimeSpan ConvertString2Time(string text)
        {
            // Parsing yields a full DateTime, but only TimeOfDay is returned, so any date in the
            // text is ignored.
            return DateTime.Parse(text, CultureInfo.InvariantCulture).TimeOfDay;
        }

        public static bool CheckConnectivity()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Sets UserLocation; runs off the calling thread, since callers wait on it from the UI
        /// thread.
        /// </summary>
        public static Task GetLocation()
        {
            // Running on the thread pool keeps the awaits below from needing the UI thread, which
            // a caller blocking on this Task would otherwise hold.
            return Task.Run(async () =>
            {
                LocationModel location = new LocationModel();
                try
                {
                    // A failure or a null fix leaves the default LocationModel with IsEnable
                    // unset.
                    Location device = await Geolocation.GetLocationAsync();
                    if (device != null)
                    {
                        location.IsEnable = true;
                        location.Timestamp = device.Timestamp;
                        location.Latitude = device.Latitude;
                        location.Longitude = device.Longitude;
                    }
                }
                catch (Exception)
                {
                }
                // UserLocation is replaced on every run, so a failed run overwrites an earlier
                // good fix.
                UserLocation = JsonConvert.SerializeObject(location);
            });
        }
        #endregion
    }
}
