-- Demo data of the ERP web API stand-in. Passwords are stored as the app's cipher gives them:
-- ali signs in with ali@123; nadia's email is unverified, omar's password has expired, sara's
-- login is disabled. Schedules are for the day the server starts.
INSERT INTO AspNetUsers VALUES ('ali', 'ali@galviza.example', 1, '2=:o`ab', NULL, NULL, 0, 1, 1001, '0300-1234567', '~/UsersAvatar/ali.png', 'Ali Raza', 1);
INSERT INTO AspNetUsers VALUES ('nadia', 'nadia@galviza.example', 0, '?25:2o`ab', NULL, NULL, 0, 1, 1003, '', '', 'Nadia Khan', 1);
INSERT INTO AspNetUsers VALUES ('omar', 'omar@galviza.example', 1, NULL, NULL, NULL, 0, 1, 1003, '', '', 'Omar Farooq', 1);
INSERT INTO AspNetUsers VALUES ('sara', 'sara@galviza.example', 1, 'D2C2o`ab', NULL, NULL, 1, 1, 1003, '', '', 'Sara Malik', 1);
INSERT INTO ASPUserRights VALUES ('ali@galviza.example', '1', '1', '10', '100~101');
INSERT INTO tblDB VALUES ('1.0.0.0', 0, '2', '1', '3', '-1', '-1');
INSERT INTO tblPSF VALUES ('500-PSF-12', strftime('%Y', 'now', 'localtime') || '-01-01');
INSERT INTO tblEEREntryBlock VALUES ('2026', 10);
INSERT INTO tblEvaluationSetting VALUES (0, 0);
INSERT INTO tblAdvertisement VALUES ('/Advertisement/ad1.png,/Advertisement/ad2.png');
INSERT INTO tblhrDesignation VALUES (1, 'Territory Manager'), (2, 'Zone Manager'), (3, 'Field Officer');
INSERT INTO tblHrDepartment VALUES (5, 'Agri Services');
INSERT INTO Business VALUES (1, 'TG');
INSERT INTO ERPRegion VALUES (1, 'Punjab', 1, 0);
INSERT INTO ERPZone VALUES (10, 'Lahore Zone', 1, 0);
INSERT INTO TerritoryHeader VALUES (100, 'Lahore City', 10, 0), (101, 'Kasur', 10, 0);
INSERT INTO tblHrEmpInfo VALUES
    (1001, 'E-1001', 'Ali Raza', 1, 5, 1, 1, 10, 100, 1002, 0, 0),
    (1002, 'E-1002', 'Bilal Ahmed', 2, 5, 1, 1, 10, 0, 0, 0, 0),
    (1003, 'E-1003', 'Usman Tariq', 1, 5, 1, 1, 10, 101, 1002, 0, 0),
    (1004, 'E-1004', 'Kamran Iqbal', 3, 5, 1, 1, 10, 100, 1001, 0, 1),
    (1005, 'E-1005', 'Zahid Hussain', 3, 5, 1, 1, 10, 100, 1001, 0, 1);
INSERT INTO tblFMPMeetingType VALUES (1, 'Farmer Meeting', 1, 1), (2, 'FAS Demo Meeting', 1, 1), (3, 'FOFM Meeting', 1, 0),
    (4, 'Demo Meeting', 1, 0), (5, 'Medium Profile Meeting', 1, 0), (6, 'High Profile Meeting', 1, 0);
INSERT INTO tblBISfarmer VALUES
    (501, 'Ahmad Khan', 'Gul Khan', '03001112233', '35202-1234567-1', 'Chak 12', 12, 3, 100, 1),
    (502, 'Rashid Ali', 'Nazir Ali', '03004445566', '35202-7654321-3', 'Raiwind Road', 8, 0, 100, 1),
    (503, 'Javed Iqbal', 'Iqbal Din', '03007778899', '35102-1122334-5', 'Kasur Bypass', 20, 5, 101, 1);
INSERT INTO tblBIScrop VALUES (1, 'Wheat', 1), (2, 'Cotton', 1), (3, 'Rice', 1), (4, 'Other', 1);
INSERT INTO Party_Main VALUES (701, 'AL-REHMAN TRADERS', 100, 1, 1), (702, 'KHAN SEED CORPORATION', 100, 1, 2), (703, 'CITY DEPOT', 100, 1, 7);
INSERT INTO tblFieldActivitySchedule VALUES
    (9001, 100, 1001, date('now', 'localtime'), '10:30 AM', 'Wheat rust visit', 2, 'Ahmad Khan', '03001112233', 'ali', datetime('now', 'localtime'), 501),
    (9002, 100, 1001, date('now', 'localtime'), '02:00 PM', 'Soil test follow-up', 2, 'Rashid Ali', '03004445566', 'ali', datetime('now', 'localtime'), 502);
