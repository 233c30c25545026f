/*
 * Persists the app's login, user, role and page values as static properties over the
 * Plugin.Settings key-value store. Each getter reads a fixed string key and falls back to a
 * default when that key was never written: an empty string, false, "-1" for the rights properties,
 * or the current value of a Utilities field for the zone, territory and FOFM IDs. Each setter
 * writes its key at once, so the next read returns the new value. LoginPassword is the one
 * property kept in Xamarin.Essentials SecureStorage instead.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace GalviZa
{
    public static class Settings
    {
        /// <summary>
        /// Fetched from CrossSettings.Current on every access; this class caches no instance.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region App Versioning for compulsory update


        /// <summary>
        /// The key string, not the property name, is what gets persisted, so changing a key here
        /// would leave earlier saved values unread.
        /// </summary>
        public static bool AppCriticalChange
        {
            get
            {
                return AppSettings.GetValueOrDefault("AppCriticalChange", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("AppCriticalChange", value);
            }
        }

        /// <summary>
        /// Returns "" rather than null before anything is stored.
        /// </summary>
        public static string AppVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault("AppVersion", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("AppVersion", value);
            }
        }


        #endregion

        /// <summary>
        /// The fallback is read from Utilities.strZoneDegID on each call, so until the setter runs
        /// this property follows that field; once a value is written, the stored value wins. The
        /// stored key carries an "s" prefix that the property name lacks.
        /// </summary>
        public static string ZoneDegID
        {
            get
            {
                return AppSettings.GetValueOrDefault("sZoneDegID", Utilities.strZoneDegID);
            }
            set
            {
                AppSettings.AddOrUpdateValue("sZoneDegID", value);
            }
        }

        /// <summary>
        /// Follows the same scheme, with "sTerrDegID" as the key and Utilities.strTerrDegID as the
        /// live fallback.
        /// </summary>
        public static string TerrDegID
        {
            get
            {
                return AppSettings.GetValueOrDefault("sTerrDegID", Utilities.strTerrDegID);
            }
            set
            {
                AppSettings.AddOrUpdateValue("sTerrDegID", value);
            }
        }

        public static string FOFMDegID
        {
            get
            {
                return AppSettings.GetValueOrDefault("sFOFMDegID", Utilities.strFOFMDegID);
            }
            set
            {
                AppSettings.AddOrUpdateValue("sFOFMDegID", value);
            }
        }


        /// <summary>
        /// Employee IDs work like the degree IDs above, and their setters write only to the store,
        /// never back to the Utilities fields.
        /// </summary>
        public static string ZoneEmpID
        {
            get
            {
                return AppSettings.GetValueOrDefault("sZoneEmpID", Utilities.strZoneEmpID);
            }
            set
            {
                AppSettings.AddOrUpdateValue("sZoneEmpID", value);
            }
        }

        public static string TerrEmpID
        {
            get
            {
                return AppSettings.GetValueOrDefault("sTerrEmpID", Utilities.strTerrEmpID);
            }
            set
            {
                AppSettings.AddOrUpdateValue("sTerrEmpID", value);
            }
        }

        /// <summary>
        /// Reads false on a fresh install and after it has been set to false; nothing here clears
        /// it automatically.
        /// </summary>
        public static bool IsAuthenticated
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsAuthenticated", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsAuthenticated", value);
            }
        }

        public static string LoginID
        {
            get
            {
                return AppSettings.GetValueOrDefault("LoginID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("LoginID", value);
            }
        }

        // Kept in the phone's secure storage; the plain settings keep no copy.
        public static string LoginPassword
        {
            // Blocks on SecureStorage.GetAsync; a key that was never stored comes back null, which
            // becomes "".
            get
            {
                return Xamarin.Essentials.SecureStorage.GetAsync("LoginPassword").GetAwaiter().GetResult() ?? strSettingsDefault;
            }
            set
            {
                // Written to secure storage first, so if SetAsync throws, the plain
                // "LoginPassword" key below is left as it was.
                Xamarin.Essentials.SecureStorage.SetAsync("LoginPassword", value).GetAwaiter().GetResult();
                AppSettings.AddOrUpdateValue("LoginPassword", strSettingsDefault);
            }
        }

        /// <summary>
        /// UserEmail and LoginEmailID are separate keys; writing one leaves the other unchanged.
        /// </summary>
        public static string UserEmail
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserEmail", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserEmail", value);
            }
        }

        /// <summary>
        /// Like every bool here, this reads false until a value is written.
        /// </summary>
        public static bool isHR
        {
            get
            {
                return AppSettings.GetValueOrDefault("isHR", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isHR", value);
            }
        }

        public static bool isSpecialLogin
        {
            get
            {
                return AppSettings.GetValueOrDefault("isSpecialLogin", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isSpecialLogin", value);
            }
        }

        public static string LoginEmailID
        {
            get
            {
                return AppSettings.GetValueOrDefault("LoginEmailID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("LoginEmailID", value);
            }
        }


        public static string PsfNoCurrent
        {
            get
            {
                return AppSettings.GetValueOrDefault("PsfNoCurrent", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("PsfNoCurrent", value);
            }
        }

        /// <summary>
        /// EmployeeID, DesignationID and DepartmentID are stored as strings, so any numeric use
        /// needs parsing, and an unset value parses as nothing.
        /// </summary>
        public static string EmployeeID
        {
            get
            {
                return AppSettings.GetValueOrDefault("EmployeeID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("EmployeeID", value);
            }
        }

        public static string DesignationID
        {
            get
            {
                return AppSettings.GetValueOrDefault("DesignationID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("DesignationID", value);
            }
        }

        /// <summary>
        /// Holds whatever string the caller stores, and "" when never set.
        /// </summary>
        public static string AppraisalFyear
        {
            get
            {
                return AppSettings.GetValueOrDefault("AppraisalFyear", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("AppraisalFyear", value);
            }
        }


        /// <summary>
        /// Stored as a string although it holds a day count, so callers must parse it; the unset
        /// default "" is not a number.
        /// </summary>
        public static string maxDaysToApplyLeave
        {
            get
            {
                return AppSettings.GetValueOrDefault("maxDaysToApplyLeave", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("maxDaysToApplyLeave", value);
            }
        }

        public static string TabSimNo
        {
            get
            {
                return AppSettings.GetValueOrDefault("TabSimNo", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("TabSimNo", value);
            }
        }


        public static string UserImage
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserImage", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserImage", value);
            }
        }

        public static string UserName
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserName", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserName", value);
            }
        }

        public static string DepartmentID
        {
            get
            {
                return AppSettings.GetValueOrDefault("DepartmentID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("DepartmentID", value);
            }
        }

        /// <summary>
        /// isEvaluationStart and isSelfAssess are independent flags, and each defaults to false.
        /// </summary>
        public static bool isEvaluationStart
        {
            get
            {
                return AppSettings.GetValueOrDefault("isEvaluationStart", boolSettingsDefault);

            }
            set
            {
                AppSettings.AddOrUpdateValue("isEvaluationStart", value);
            }
        }

        public static bool isSelfAssess
        {
            get
            {
                return AppSettings.GetValueOrDefault("isSelfAssess", boolSettingsDefault);

            }
            set
            {
                AppSettings.AddOrUpdateValue("isSelfAssess", value);
            }
        }

        /// <summary>
        /// Reads false until stored, so an unset store reports no master rights.
        /// </summary>
        public static bool MasterRights
        {
            get
            {
                return AppSettings.GetValueOrDefault("MasterRights", boolSettingsDefault);

            }
            set
            {
                AppSettings.AddOrUpdateValue("MasterRights", value);
            }
        }

        public static bool haveSubOrdinates
        {
            get
            {
                return AppSettings.GetValueOrDefault("haveSubOrdinates", boolSettingsDefault);

            }
            set
            {
                AppSettings.AddOrUpdateValue("haveSubOrdinates", value);
            }
        }

        /// <summary>
        /// DefaultController and DefaultPage are separate keys; each reads "" until its own setter
        /// runs.
        /// </summary>
        public static string DefaultController
        {
            get
            {
                return AppSettings.GetValueOrDefault("DefaultController", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("DefaultController", value);
            }
        }

        public static string DefaultPage
        {
            get
            {
                return AppSettings.GetValueOrDefault("DefaultPage", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("DefaultPage", value);
            }
        }

        /// <summary>
        /// Kept in the persistent store, so it stays true across app restarts until it is set to
        /// false.
        /// </summary>
        public static bool RememberMe
        {
            get
            {
                return AppSettings.GetValueOrDefault("RememberMe", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("RememberMe", value);
            }
        }



        /// <summary>
        /// Defaults to false like the other flags.
        /// </summary>
        public static bool isPswChanged
        {
            get
            {
                return AppSettings.GetValueOrDefault("isPswChanged", boolSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isPswChanged", value);
            }
        }

        /// <summary>
        /// PagePrefix, ReportViewer and BusinessID all default to "".
        /// </summary>
        public static string PagePrefix
        {
            get
            {
                return AppSettings.GetValueOrDefault("PagePrefix", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("PagePrefix", value);
            }

        }

        public static string ReportViewer
        {
            get
            {
                return AppSettings.GetValueOrDefault("ReportViewer", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("ReportViewer", value);
            }

        }

        public static string BusinessID
        {
            get
            {
                return AppSettings.GetValueOrDefault("BusinessID", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("BusinessID", value);
            }

        }

        /// <summary>
        /// The four rights properties default to "-1" instead of "", so an unset value reads as
        /// "-1" and cannot be confused with one stored as empty.
        /// </summary>
        public static string rightsLocation
        {
            get
            {
                return AppSettings.GetValueOrDefault("rightsLocation", strRightsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("rightsLocation", value);
            }

        }

        public static string rightsRegion
        {
            get
            {
                return AppSettings.GetValueOrDefault("rightsRegion", strRightsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("rightsRegion", value);
            }

        }

        public static string rightsZone
        {
            get
            {
                return AppSettings.GetValueOrDefault("rightsZone", strRightsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("rightsZone", value);
            }

        }
        public static string rightsTerritory
        {
            get
            {
                return AppSettings.GetValueOrDefault("rightsTerritory", strRightsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("rightsTerritory", value);
            }

        }

        /// <summary>
        /// Defaults to "" when never written.
        /// </summary>
        public static string Advertisement
        {
            get
            {
                return AppSettings.GetValueOrDefault("Advertisement", strSettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue("Advertisement", value);
            }
        }


        /// <summary>
        /// These defaults are declared after the properties, but as static readonly initializers
        /// they are assigned before any getter can read them.
        /// </summary>
        private static readonly string strSettingsDefault = string.Empty;
        /// <summary>
        /// Used only by the four rights properties.
        /// </summary>
        private static readonly string strRightsDefault = "-1" ;
        private static readonly bool boolSettingsDefault = false;
    }
}
