-- Schema of the ERP web API stand-in: the tables and columns that the app reads and writes.
-- Dates are kept as yyyy-MM-dd text; BIT columns read back as booleans, as SQL Server gives them.
CREATE TABLE AspNetUsers (UserID TEXT COLLATE NOCASE, Email TEXT COLLATE NOCASE, EmailConfirmed INTEGER, UserPassword TEXT, sa_Pa TEXT, Hr_Pa TEXT,
    AccessFailedCount INTEGER, isPswChange INTEGER, EmployeeID INTEGER, TabSimNo TEXT, ProfilePicUrl TEXT, DisplayName TEXT, StartUpID INTEGER);
CREATE TABLE ASPUserLogin (Email TEXT COLLATE NOCASE, UID TEXT, RememberMe INTEGER, LoginTime TEXT, FetchData TEXT);
CREATE TABLE ASPUserRights (Email TEXT COLLATE NOCASE, rLocationEP TEXT, rRegionEP TEXT, rZoneEP TEXT, rTerritoryEP TEXT);
CREATE TABLE ASPNotifyCheck (wrkStation TEXT);
CREATE TABLE tblNetSaleNew (wrkStation TEXT);
CREATE TABLE tblNetTarget (wrkStation TEXT);
CREATE TABLE tblNetVouchers (wrkStation TEXT);
CREATE TABLE tblDB (EPortalVersion TEXT, EPortalVersionCritical BIT, ZoneDegID TEXT, TerrDegID TEXT, FOFMDegID TEXT, ZoneEmpID TEXT, TerrEmpID TEXT);
CREATE TABLE tblPSF (PSFNo TEXT, psfFrom TEXT);
CREATE TABLE tblEEREntryBlock (AppraisalFyear TEXT, maxDaysToApplyLeave INTEGER);
CREATE TABLE tblEvaluationSetting (isEvaluationStart INTEGER, isSelfAssess INTEGER);
CREATE TABLE tblAdvertisement (Advertisement TEXT);
CREATE TABLE tblHrEmpInfo (EmployeeID INTEGER PRIMARY KEY, EmpCode TEXT, FirstName TEXT, DesignationID INTEGER, MainDeptID INTEGER, Businessid INTEGER,
    RegionID INTEGER, ZoneID INTEGER, TerritoryID INTEGER, ReportingEmpID INTEGER, InActive INTEGER, FOFM INTEGER);
CREATE TABLE tblhrDesignation (DesignationID INTEGER PRIMARY KEY, Description TEXT);
CREATE TABLE tblHrDepartment (DeptID INTEGER PRIMARY KEY, Description TEXT);
CREATE TABLE Business (BusinessID INTEGER PRIMARY KEY, Abbr TEXT);
CREATE TABLE ERPRegion (RegionID INTEGER PRIMARY KEY, Name TEXT, BusinessID INTEGER, isClosed INTEGER);
CREATE TABLE ERPZone (ZoneID INTEGER PRIMARY KEY, Name TEXT, RegionID INTEGER, isClosed INTEGER);
CREATE TABLE TerritoryHeader (TerritotyID INTEGER PRIMARY KEY, Name TEXT, ZoneID INTEGER, isClosed INTEGER);
CREATE TABLE tblFMPMeetingType (id_MeetingType INTEGER PRIMARY KEY, MeetingName TEXT, isActive INTEGER, isSchedule INTEGER);
CREATE TABLE tblBISfarmer (farmerID INTEGER PRIMARY KEY, farmerName TEXT, fatherName TEXT, Phone TEXT, CNIC TEXT, Address TEXT,
    ownedAcrage INTEGER, leasedAcrage INTEGER, locID INTEGER, isActive INTEGER);
CREATE TABLE tblBIScrop (crpID INTEGER PRIMARY KEY, crpName TEXT, crpStatus INTEGER);
CREATE TABLE Party_Main (PartyID INTEGER PRIMARY KEY, Party_nme TEXT, TerritoryID INTEGER, isactive INTEGER, BusinessCategoryID INTEGER);
CREATE TABLE tblFieldActivitySchedule (ID INTEGER PRIMARY KEY AUTOINCREMENT, trID INTEGER, empID INTEGER, ScheduleDate TEXT, ScheduleTime TEXT, Detail TEXT,
    metID INTEGER, FarmerName TEXT, MobileNo TEXT, cBy TEXT, cDate TEXT, farmerID INTEGER);
CREATE TABLE tblFMP (FMPNo TEXT, fmpStatus INTEGER, rgnID INTEGER, znID INTEGER, trID INTEGER, Orginzer INTEGER, Period INTEGER, fmpDate TEXT, Time TEXT,
    Venue TEXT, Remarks TEXT, Arrangements TEXT, cBy TEXT, cDate TEXT, HostName TEXT, HostCNIC TEXT, HostPhone TEXT, FMPImages TEXT, MeetingType INTEGER,
    issues TEXT, arrngmntProb TEXT, Supervisor INTEGER, mhpFarmerCount INTEGER);
CREATE TABLE tblFMPFarmer (FMPNo TEXT, Name TEXT, CNIC TEXT, Phone TEXT, InvitedBy TEXT, Acreage INTEGER, AcreageLeased INTEGER, Attended INTEGER, ScheduleID INTEGER);
CREATE TABLE tblFMPFASQuestion (FMPNo TEXT, Q1 TEXT, Q2 TEXT, Q3 TEXT, Q4 TEXT, Q5 TEXT, Q6 TEXT, Q7 TEXT, Q8 TEXT, Q9 TEXT);
CREATE TABLE tblFMPFrnchz (FMPNo TEXT, PartyID INTEGER, Attended INTEGER);
CREATE TABLE tblFMPFOFM (FMPNo TEXT, FOFMID INTEGER, Attended INTEGER);
CREATE TABLE tblEmpGPSLocation (EmpID INTEGER, MSISDN TEXT, UserName TEXT, LocDate TEXT, LocTime TEXT, Longitude TEXT, Latitude TEXT, GoogleMapLink TEXT,
    Address TEXT, flgTicket TEXT, eDate TEXT, isConsumed INTEGER, FMPNo TEXT);
