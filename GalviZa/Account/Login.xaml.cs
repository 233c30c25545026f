/*
 * Drives the sign-in screen. The constructor prefills a remembered user ID, and a tap on the login
 * button checks connectivity, shows a loader and runs an asynchronous chain. That chain validates
 * the input, compares the app version with the server and checks the account through a series of
 * scalar database queries. A successful check fills many Settings values (identity, rights, start
 * page, device number) in a fixed order, clears and refreshes per-login server data, and replaces
 * the main page with AppStartPage. Each rejection shows a popup and hides the loader, which also
 * re-enables the button, while the shared Utilities.SqlString and a growing parameter dictionary
 * carry state from query to query.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalviZa;
using System.Linq;
using Xamarin.Essentials;
using Newtonsoft.Json;
using GalviZa.Common;

namespace GalviZa.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Prefills the user ID saved by an earlier sign-in and focuses the password box, otherwise
        /// the user ID box; a failure while building the page is shown as a popup instead of
        /// escaping the constructor.
        /// </summary>
        public Login()
        {
            try
            {
                InitializeComponent();
                if (Settings.LoginID != "")
                {
                    userID.Text = Settings.LoginID;
                    userPassword.Focus();
                }
                else
                {
                    userID.Focus();
                }
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }

        /// <summary>
        /// Without connectivity the whole main page is swapped for NoNetwork and no login runs.
        /// Otherwise the loader is shown and LoginProcess is started without being awaited, so this
        /// catch only sees failures raised before that method's first await; later ones are handled
        /// inside LoginProcess.
        /// </summary>
        void Login_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (!Utilities.CheckConnectivity())
                {
                    App.Current.MainPage = new NoNetwork();
                }
                else
                {
                    Loader_Dialog(true);
                    LoginProcess();
                }
            }
            catch (Exception ex)
            {
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }

        /// <summary>
        /// Being async void, nothing above can observe its exceptions, so it catches them itself,
        /// re-enables the button and shows a popup. The two-second delay runs before the button is
        /// disabled, with the loader already on screen, and the button then stays disabled while
        /// LoginVerification runs.
        /// </summary>
        [Obsolete]
        async void LoginProcess()
        {
            try
            {
                await Task.Delay(2000);
                btnLogIn.IsEnabled = false;
                await LoginVerification();
            }
            catch (Exception ex)
            {
                btnLogIn.IsEnabled = true;
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }

        /// <summary>
        /// Sends the user ID and the password field's text to the Encrypt_Decrypt endpoint with
        /// AuthTye set to true; on a success status the body is parsed as a JSON string and written
        /// back into the password field. A non-success status leaves the field as it was, and
        /// exceptions from the request or parsing propagate to the caller.
        /// </summary>
        private async Task DecryptPass()
        {
            try
            {
                string sData = "";
                var content = new StringContent(JsonConvert.SerializeObject(
                                new AuthRequest
                                {
                                    UserID = userID.Text,
                                    AuthCode = userPassword.Text,
                                    AuthTye = true
                                }, Formatting.Indented));

                using (var client = Utilities.CreateHttpClient())
                {
                    var response = await client.PostAsync("Encrypt_Decrypt", content);

                    if (response.IsSuccessStatusCode)
                    {
                        sData = await response.Content.ReadAsStringAsync();
                        // The body is a JSON-encoded string, so it is deserialized to get the
                        // plain text without its surrounding quotes and escapes.
                        sData = JsonConvert.DeserializeObject<string>(sData);
                        userPassword.Text = sData;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null.
        /// </summary>
        static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Runs the whole account check in this order: empty fields, app version, existence of the
        /// user ID, confirmed email, stored password state, password match, disabled account,
        /// password-change flag and the HR special-rights list. Only after all of them pass does it
        /// load session data and navigate. The nested if/else means at most one rejection message
        /// appears per attempt.
        /// </summary>
        [Obsolete]
        async Task LoginVerification()
        {
            try
            {
                // Trimming writes back into the entry fields, so what the user sees is what gets
                // checked and later saved to Settings.
                userID.Text = userID.Text.Trim();
                userPassword.Text = userPassword.Text.Trim();

                // The field keeps what the user typed, so a second tap does not apply the cipher again.
                string strPassword = Utilities.Encrypt_Decrypt(userPassword.Text);

                // The empty checks come after trimming, so a field of only spaces counts as empty,
                // and an empty form never reaches the database queries below.
                if (userID.Text == "")
                {
                    Loader_Dialog(false);
                    PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Please enter user id."), true);
                }
                else if (userPassword.Text == "")
                {
                    Loader_Dialog(false);
                    PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Please enter password."), true);
                }
                else
                {
                    //Version Check from server
                    Utilities.SqlString = "Select EPortalVersion from tblDB";
                    // The server's version string is kept in Settings before the comparison.
                    Settings.AppVersion = DBContext.ExecQrySclrERP(Utilities.SqlString);

                    string sAppVersion = VersionTracking.CurrentVersion;
                    // Any difference between the server's string and the installed version, older
                    // or newer, is treated as an update being available.
                    if (Settings.AppVersion != sAppVersion)
                    {
                        Loader_Dialog(false);
                        bool answer = await Utilities.ConfirmDialog.Show("App update is available, Do you want to update?");
                        if (answer == true)
                        {
                            // On acceptance the store page opens and the process ends at once, so
                            // nothing after this runs.
                            Device.OpenUri(new System.Uri("https://play.google.com/store/apps/details?id=com.taragroup.galviza"));
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                        else
                        {
                            // Declining stops the attempt; the loader was already hidden above and
                            // the button is re-enabled before returning.
                            PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Please update application for new features."), true);
                            btnLogIn.IsEnabled = true;
                            return;
                        }
                    }

                    // LoginID and LoginPassword are written here, before the account checks, so
                    // they hold the typed ID and the Encrypt_Decrypt result even when a later
                    // check rejects the attempt.
                    Utilities.SetGlobalIDs();
                    Settings.LoginID = userID.Text;
                    Settings.LoginPassword = strPassword;

                    // The user ID is put into the SQL text by concatenation with its quotes
                    // escaped by SqlText; the email it finds is then used as a parameter in later
                    // account queries. An empty result, including a NULL email turned into '' by
                    // isnull, is reported as an unknown user.
                    Utilities.SqlString = "Select isnull(Email,'')Email from AspNetUsers where userid='" + SqlText(userID.Text) + "'";
                    string strEmail = DBContext.ExecQrySclrERP(Utilities.SqlString);

                    if (strEmail == "")
                    {
                        Loader_Dialog(false);
                        PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "User ID not exist."), true);
                    }
                    else
                    {
                        Settings.UserEmail = strEmail;
                        // pUser starts with only @Email; @EmployeeID and @LoginEmailID are added
                        // to the same dictionary later, each before the first query that
                        // references it.
                        var pUser = new Dictionary<string, string> { { "@Email", strEmail } };

                        // strEmail is reused: after this query it holds the email only if
                        // EmailConfirmed is 1, otherwise it is empty.
                        Utilities.SqlString = "Select isnull(Email,'')Email from AspNetUsers where Email=@Email and EmailConfirmed=1";
                        strEmail = Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pUser);
                        if (strEmail == "")
                        {
                            Loader_Dialog(false);
                            PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Your email is not verified.Please contact to administrator."), true);
                        }
                        else
                        {
                            SignInStatus UserStatus = SignInStatus.Failure;

                            bool isFirst = false;
                            // This query returns a row only when the stored UserPassword is null.
                            // An empty result sets isFirst to true and lets the password check
                            // proceed; a returned email means no password is stored, and the
                            // attempt stops with the expired-password message.
                            Utilities.SqlString = "Select Email from AspNetUsers where Email = @Email and UserPassword is null";
                            if (Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pUser) == "")
                            {
                                isFirst = true;
                            }
                            else
                            {
                                isFirst = false;
                            }

                            if (isFirst == false)
                            {
                                Loader_Dialog(false);
                                PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Your password is expired.Please contact to administrator."), true);
                            }
                            else
                            {
                                // pPassword copies pUser as it is now, so it holds only @Email and
                                // @Password; later additions to pUser do not reach it.
                                var pPassword = new Dictionary<string, string>(pUser) { { "@Password", strPassword } };
                                // Counts rows whose UserPassword equals the Encrypt_Decrypt
                                // result; one or more counts as success.
                                Utilities.SqlString = "Select count(Email)Email from AspNetUsers where Email =@Email and UserPassword =@Password";
                                if (Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pPassword)) >= 1)
                                {
                                    UserStatus = SignInStatus.Success;
                                }
                                else
                                {
                                    UserStatus = SignInStatus.Failure;
                                }

                                // Both role flags are cleared before the fallback checks so values
                                // from an earlier session cannot carry over.
                                Settings.isHR = false;
                                Settings.isSpecialLogin = false;
                                // The same password is tried against sa_Pa, then Hr_Pa, each only
                                // while the earlier comparisons failed. A match on sa_Pa sets
                                // isSpecialLogin and a match on Hr_Pa sets isHR, so at most one of
                                // them ends up true.
                                if (UserStatus == SignInStatus.Failure)
                                {
                                    Utilities.SqlString = "Select count(Email)Email from AspNetUsers where Email =@Email and sa_Pa =@Password";
                                    if (Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pPassword)) >= 1)
                                    {
                                        UserStatus = SignInStatus.Success;
                                        Settings.isSpecialLogin = true;
                                    }
                                    else
                                    {
                                        UserStatus = SignInStatus.Failure;
                                    }
                                }
                                if (UserStatus == SignInStatus.Failure)
                                {
                                    Utilities.SqlString = "Select count(Email)Email from AspNetUsers where Email =@Email and Hr_Pa =@Password";
                                    if (Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pPassword)) >= 1)
                                    {
                                        UserStatus = SignInStatus.Success;
                                        Settings.isHR = true;
                                    }
                                    else
                                    {
                                        UserStatus = SignInStatus.Failure;
                                    }
                                }

                                // Only normal logins (neither flag set) are checked for
                                // AccessFailedCount, and the check runs before the status is
                                // examined. A count of one or more therefore blocks the user with
                                // this message whether or not the password matched.
                                if (Settings.isHR == false)
                                {
                                    if (Settings.isSpecialLogin == false)
                                    {
                                        Utilities.SqlString = "Select isnull(AccessFailedCount,'')AccessFailedCount from AspNetUsers where Email =@Email";
                                        if (Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, Utilities.SqlString, pUser)) >= 1)
                                        {
                                            Loader_Dialog(false);
                                            PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Login disabled.Contact to IT department."), true);
                                            btnLogIn.IsEnabled = true;
                                            return;
                                        }
                                    }
                                }

                                if (UserStatus == SignInStatus.Success)
                                {
                                    // isPswChange reads as 0 when null; any value other than 1
                                    // blocks a normal login, while special and HR logins skip this
                                    // rule.
                                    int isPasChng = Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select isnull(isPswChange,0) from AspNetUsers where Email = @Email", pUser));

                                    if (isPasChng != 1)
                                    {
                                        if (Settings.isSpecialLogin == false)
                                        {
                                            if (Settings.isHR == false)
                                            {
                                                Loader_Dialog(false);
                                                PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Your password is expired.Please contact to administrator."), true);
                                                btnLogIn.IsEnabled = true;
                                                return;
                                            }
                                        }
                                    }

                                    // Looks up the PSF record whose period starts on 1 January of
                                    // the current year by building the date text from '01-Jan-'
                                    // and the year. The prefix is removed and the rest read as an
                                    // integer, so 500-PSF-0012 becomes %12 with leading zeros
                                    // dropped; no record leaves PsfNoCurrent empty.
                                    Utilities.SqlString = "Select top 1 PSFNo from tblPSF where psfFrom ='01-Jan-" + DateTime.Now.Year + "'";
                                    string StrPSF = DBContext.ExecQrySclrERP(Utilities.SqlString);
                                    Settings.PsfNoCurrent = StrPSF == "" ? "" : "%" + Convert.ToInt32(StrPSF.Replace("500-PSF-", ""));

                                    // @EmployeeID is added right after it is read because the
                                    // subordinate count and business lookups below use it; the
                                    // designation query instead concatenates the employee ID into
                                    // its text.
                                    Settings.EmployeeID = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select EmployeeID  from AspNetUsers  where Email =@Email", pUser);
                                    pUser["@EmployeeID"] = Settings.EmployeeID;
                                    Settings.DesignationID = DBContext.ExecQrySclrERP("Select DesignationID  from tblHRempinfo  where EmployeeID ='" + Settings.EmployeeID + "'");

                                    if (Settings.isHR == true)
                                    {
                                        // An HR-password login is refused when the employee is on
                                        // the special-rights list.
                                        if (Utilities.sArrSpecialRights.Contains(Settings.EmployeeID))
                                        {
                                            Loader_Dialog(false);
                                            PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Invalid login attempt."), true);
                                            btnLogIn.IsEnabled = true;
                                            return;
                                        }
                                    }

                                    btnLogIn.IsEnabled = false;


                                    Settings.AppraisalFyear = DBContext.ExecQrySclrERP("Select isnull(AppraisalFyear,'1900') from tblEEREntryBlock");

                                    Settings.maxDaysToApplyLeave = DBContext.ExecQrySclrERP("Select isnull(maxDaysToApplyLeave,0)maxDaysToApplyLeave from tblEEREntryBlock");

                                    // Normalises the stored device number: dashes and plus signs
                                    // are removed, then one leading 0 or a leading 92 is dropped,
                                    // an 11-digit remainder loses its first digit, and a 10-digit
                                    // result gets 92 in front. For example, an 11-digit number
                                    // starting with 0 loses the 0, leaving 10 digits, and ends up
                                    // as a 12-digit number starting with 92; any other remaining
                                    // length is stored as is.
                                    string strSim = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select TabSimNo  from AspNetUsers  where Email =@Email", pUser);
                                    strSim = strSim.Replace("-", "");
                                    strSim = strSim.Replace("+", "");
                                    if (strSim.StartsWith("0"))
                                    {
                                        strSim = strSim.Substring(1, strSim.Length - 1);
                                    }
                                    else if (strSim.StartsWith("92"))
                                    {
                                        strSim = strSim.Substring(2, strSim.Length - 2);
                                    }

                                    if (strSim.Length == 11)
                                    {
                                        strSim = strSim.Substring(1, strSim.Length - 1);
                                    }
                                    if (strSim.Length == 10)
                                    {
                                        strSim = "92" + strSim;
                                    }

                                    Settings.TabSimNo = strSim;

                                    string str_UserImage = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select ProfilePicUrl from AspNetUsers where Email =@Email", pUser);
                                    // An empty or blank ProfilePicUrl falls back to the default
                                    // avatar path; otherwise every tilde is removed, so ~/x
                                    // becomes /x.
                                    if (str_UserImage.ToString().Trim() == "")
                                    {
                                        Settings.UserImage = "\\UsersAvatar\\tempAvatar.png";
                                    }
                                    else
                                    {
                                        Settings.UserImage = str_UserImage.Replace("~", "");
                                    }
                                    Settings.UserName = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select DisplayName from AspNetUsers where Email =@Email", pUser);
                                    Settings.DepartmentID = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select MainDeptID from AspNetUsers a inner join tblHrEmpInfo b on a.EmployeeID =b.EmployeeID  where a.Email =@Email", pUser);

                                    // Both evaluation settings are read as integers and turned
                                    // into booleans, so 0 is false and any other integer is true.
                                    Settings.isEvaluationStart = Convert.ToBoolean(Convert.ToInt32(DBContext.ExecQrySclrERP("Select isEvaluationStart from tblEvaluationSetting ")));
                                    Settings.isSelfAssess = Convert.ToBoolean(Convert.ToInt32(DBContext.ExecQrySclrERP("Select isSelfAssess from tblEvaluationSetting ")));

                                    // Counts reports whose ReportingEmpID is this employee and
                                    // whose InActive and FOFM values are not 1.
                                    int intSub = Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select count(EmployeeID)EmployeeID from tblHrEmpInfo where InActive <> 1 And FOFM <> 1 And  ReportingEmpID = @EmployeeID", pUser));

                                    // MasterRights is true for special and HR logins and for
                                    // employees on the special-rights list.
                                    if (Settings.isSpecialLogin || Settings.isHR || Utilities.sArrSpecialRights.Contains(Settings.EmployeeID))
                                    {
                                        Settings.MasterRights = true;
                                    }
                                    else
                                    {
                                        Settings.MasterRights = false;
                                    }

                                    // haveSubOrdinates is only ever set to true here; with no
                                    // reports and no master rights it keeps whatever value
                                    // Settings already held.
                                    if (intSub > 0 || Settings.MasterRights)
                                    {
                                        Settings.haveSubOrdinates = true;
                                    }

                                    // StartUpID values 1 to 4 pick the landing page and
                                    // controller; 0 (the null default) or any other number leaves
                                    // both Settings values unchanged.
                                    int iStart = Convert.ToInt32(Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select isnull(StartUpID,0)StartUpID from AspNetUsers where Email =@Email", pUser));

                                    if (iStart == 1)
                                    {
                                        Settings.DefaultPage = "Index";
                                        Settings.DefaultController = "DashBoard";
                                    }
                                    else if (iStart == 2)
                                    {
                                        Settings.DefaultPage = "Sale";
                                        Settings.DefaultController = "Sale";
                                    }
                                    else if (iStart == 3)
                                    {
                                        Settings.DefaultPage = "SvsT";
                                        Settings.DefaultController = "SvsT";
                                    }
                                    else if (iStart == 4)
                                    {
                                        Settings.DefaultPage = "Index";
                                        Settings.DefaultController = "EER";
                                    }

                                    Settings.BusinessID = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select Businessid from tblHrEmpInfo where EmployeeID =@EmployeeID", pUser);

                                    // The report viewer page is chosen by the Utilities.bolIsRDLC
                                    // switch.
                                    if (Utilities.bolIsRDLC)
                                    {
                                        Settings.ReportViewer = "../ReportViewer/ReportViewer.aspx";
                                    }
                                    else
                                    {
                                        Settings.ReportViewer = "../ReportViewer/ReportDisplayV.aspx";
                                    }

                                    // The remember-me choice is passed to userLogin as "1" or "0";
                                    // its result becomes LoginEmailID, which is added to pUser for
                                    // the cleanup statements below.
                                    if (RememeberMe.IsChecked)
                                    {
                                        Settings.LoginEmailID = Utilities.userLogin(strEmail, "1");


                                    }
                                    else
                                    {
                                        Settings.LoginEmailID = Utilities.userLogin(strEmail, "0");

                                    }
                                    pUser["@LoginEmailID"] = Settings.LoginEmailID;
                                    // The four rights lists are stored with tildes turned into
                                    // commas, and each empty list is replaced by -1.
                                    Settings.rightsLocation = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select Replace(isnull(rLocationEP,''),'~',',')rLocationEP from ASPUserRights where Email =@Email", pUser);
                                    Settings.rightsRegion = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select Replace(isnull(rRegionEP,''),'~',',')rRegion from ASPUserRights where Email =@Email", pUser);
                                    Settings.rightsZone = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select Replace(isnull(rZoneEP,''),'~',',')rZone from ASPUserRights where Email =@Email", pUser);
                                    Settings.rightsTerritory = Utilities.WithParameters(DBContext.ExecQrySclrERP, "Select Replace(isnull(rTerritoryEP,''),'~',',')rTerritory from ASPUserRights where Email =@Email", pUser);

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

                                    Settings.Advertisement = DBContext.ExecQrySclrERP("Select Advertisement from tblAdvertisement");
                                    // Rows left under this login key in the net sale, target,
                                    // voucher and notification tables are deleted before the
                                    // refresh. ASPUserLogin's FetchData is then stamped with the
                                    // server time for the row whose Email and UID joined together
                                    // equal LoginEmailID.
                                    Utilities.WithParameters(DBContext.ExecQryERP, "delete from tblNetSaleNew where wrkStation =@LoginEmailID", pUser);
                                    Utilities.WithParameters(DBContext.ExecQryERP, "delete from tblNetTarget where wrkStation =@LoginEmailID", pUser);
                                    Utilities.WithParameters(DBContext.ExecQryERP, "delete from tblNetVouchers where wrkStation =@LoginEmailID", pUser);
                                    Utilities.WithParameters(DBContext.ExecQryERP, "delete from ASPNotifyCheck where wrkStation =@LoginEmailID", pUser);
                                    Utilities.SqlString = "update ASPUserLogin set FetchData=GETDATE() where Email+UID =@LoginEmailID";
                                    Utilities.WithParameters(DBContext.ExecQryERP, Utilities.SqlString, pUser);
                                    // The refresh runs in order: fetch from the server, load local
                                    // files, then await DownloadData(false); the advertisement
                                    // list is then written to its file as JSON. Navigation waits
                                    // for all of these.
                                    Utilities.FetchDataFromServer();
                                    Utilities.LoadDataFromFiles();
                                    await Utilities.DownloadData(false);
                                    Utilities.WriteFile(JsonConvert.SerializeObject(Utilities.lstAdvertisement), Utilities.fileAdvertisement);
                                    Loader_Dialog(false);
                                    // RememberMe and IsAuthenticated are written only after all
                                    // loading succeeds; an exception above skips both.
                                    if (RememeberMe.IsChecked)
                                    {
                                        Settings.RememberMe = true;
                                    }
                                    else
                                    {
                                        Settings.RememberMe = false;
                                    }

                                    Settings.IsAuthenticated = true;
                                    // Replacing MainPage takes this page out of view; the method
                                    // still continues and re-enables the button below.
                                    Application.Current.MainPage = new AppStartPage();
                                }
                                else if (UserStatus != SignInStatus.LockedOut && UserStatus != SignInStatus.RequiresVerification)
                                {
                                    // UserStatus only ever holds Success or Failure in this
                                    // method, so every failed password match reaches this message.
                                    Loader_Dialog(false);
                                    PopupNavigation.Instance.PushAsync(new Common.Popup("stop", "Invalid login password."), true);
                                }
                            }
                        }
                    }
                }
                // Reached after every path that did not return early, including the success path
                // and each rejection above.
                btnLogIn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Hiding the loader also re-enables the button, so an error anywhere leaves the
                // form usable for another try.
                Loader_Dialog(false);
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message), true);
            }
        }

        /// <summary>
        /// Shows or hides the shared loader popup; hiding it also re-enables the login button,
        /// which is how each rejection path above gets the button back.
        /// </summary>
        async void Loader_Dialog(bool IsShow)
        {
            Utilities.LoaderDialog.Loader_Popup(IsShow);
            if (IsShow == false)
                btnLogIn.IsEnabled = true;
        }

        /// <summary>
        /// Reports a download result by its FileSaved flag, as a success popup or an exception
        /// popup.
        /// </summary>
        void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            if (e.FileSaved)
                PopupNavigation.Instance.PushAsync(new Common.Popup("success", "File Saved Successfully"), true);
            else
                PopupNavigation.Instance.PushAsync(new Common.Popup("exception", "Error while saving the file"), true);
        }
    }
}
