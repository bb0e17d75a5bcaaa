-- Sample clinic data. It stands in for the clinic's own back office, which fills these tables;
-- the program runs it on a new database when the SeedFile setting names this file.
-- No patient users: RegisterByMobile makes them and links a known mobile to its patient.

-- Clinic 1
INSERT INTO ClinicBranches (ClinicBranchId, ClinicId, Code, Name, IsDeleted) VALUES
 (1, 1, 1, 'Main Branch', 0),
 (2, 1, 2, 'North Branch', 0);
INSERT INTO ClinicLockers (ClinicLockerId, ClinicId, Code, Name, ClinicBranchId, AvailableToPatient, IsDeleted) VALUES
 (1, 1, 1, 'Visa Locker', 1, 1, 0),
 (2, 1, 2, 'Loyalty Locker', 1, 0, 0),
 (3, 1, 3, 'Cash Locker', 1, 0, 0);
INSERT INTO ClinicConfigurations (ClinicConfigurationId, ClinicId, Type, Value) VALUES
 (1, 1, 0, '{"EnableLogin":true}'),
 (2, 1, 1, '{"EnableLoyalty":true,"RedemptionClinicLockerId":2,"PointsPerEGPToRedeem":10}');
INSERT INTO Doctors (DoctorId, ClinicId, Name, IsActive, ShowToPatient) VALUES
 (1, 1, 'Dr. Ahmed Samir', 1, 1),
 (2, 1, 'Dr. Mona Adel', 1, 1),
 (3, 1, 'Dr. Hany Staff', 1, 0),
 (4, 1, 'Dr. Retired Fathy', 0, 1);
-- Doctor 1 works at the main branch every day 09:00-12:00; doctor 2 only at the north branch.
INSERT INTO DoctorWorkingTimes (ClinicId, DoctorId, ClinicBranchId, DayOfWeek, StartTime, EndTime) VALUES
 (1, 1, 1, 0, '09:00:00', '12:00:00'), (1, 1, 1, 1, '09:00:00', '12:00:00'),
 (1, 1, 1, 2, '09:00:00', '12:00:00'), (1, 1, 1, 3, '09:00:00', '12:00:00'),
 (1, 1, 1, 4, '09:00:00', '12:00:00'), (1, 1, 1, 5, '09:00:00', '12:00:00'),
 (1, 1, 1, 6, '09:00:00', '12:00:00'),
 (1, 2, 2, 0, '14:00:00', '16:00:00'), (1, 2, 2, 3, '14:00:00', '16:00:00');
INSERT INTO OperationCategories (OperationCategoryId, ClinicId, Name) VALUES
 (1, 1, 'Dental'),
 (2, 1, 'Skin');
INSERT INTO Operations (OperationId, ClinicId, Name, Cost, ShowToPatient, IsActive, OperationCategoryId) VALUES
 (1, 1, 'Teeth Cleaning', 500, 1, 1, 1),
 (2, 1, 'Tooth Filling', 800, 1, 1, 1),
 (3, 1, 'Laser Session', 1200, 1, 1, 2),
 (4, 1, 'Sterilisation', 100, 0, 1, NULL),
 (5, 1, 'Old Whitening', 900, 1, 0, 1);
-- Minutes per treatment; doctor 1 has none set for the laser session.
INSERT INTO DoctorOperationTimes (ClinicId, DoctorId, OperationId, Minutes) VALUES
 (1, 1, 1, 25),
 (1, 1, 2, 60),
 (1, 2, 1, 30);
INSERT INTO Bundles (BundleId, ClinicId, Name, Price, ShowToPatient, IsActive) VALUES
 (1, 1, 'Smile Bundle', 2000, 1, 1),
 (2, 1, 'Glow Bundle', 3000, 1, 1),
 (3, 1, 'Staff Bundle', 1000, 0, 1),
 (4, 1, 'Summer Bundle', 1500, 1, 0);
INSERT INTO Patients (PatientId, ClinicId, Code, FirstName, FourthName, FullName, SearchName, GenderId, Birthdate, Mobile, Mobile2, Email, CreatedId, CreatedDate) VALUES
 (1, 1, 1, 'Sara', 'Hassan', 'Sara Hassan', '+201012345678', 2, '1990-05-14 00:00:00', '+201012345678', NULL, 'sara@example.com', 'reception-1', '2026-09-01 10:00:00'),
 (2, 1, 2, 'Omar', 'Ali', 'Omar Ali', '01198765432', 1, '1985-03-02 00:00:00', '01198765432', NULL, NULL, 'reception-1', '2026-09-02 10:00:00');

-- Sara's history.
INSERT INTO OperationRecords (OperationRecordId, ClinicId, Code, PatientId, ClinicBranchId, DoctorId, OperationId, OperationDate, OperationTime, Notes, FinalTotal) VALUES
 (1, 1, 1, 1, 1, 1, 1, '2026-10-05 00:00:00', '10:00', 'First cleaning', 500),
 (2, 1, 2, 1, 1, 1, 2, '2026-11-10 00:00:00', '11:00', 'Upper left filling', 800),
 (3, 1, 3, 2, 1, 1, 1, '2026-11-11 00:00:00', '09:00', 'Omar cleaning', 500);
INSERT INTO PatientFiles (PatientFileId, ClinicId, Code, Name, OperationRecordId) VALUES
 (1, 1, 1, 'xray-upper-left.png', 2);
-- A booking the reception made by phone for Sara, and one of Omar's.
INSERT INTO Bookings (BookingId, ClinicId, Code, ClinicBranchId, DoctorId, Date, StartTime, EndTime, PatientId, PatientPhone, PatientName, BookingStatusId, CreatedId, CreatedDate, CreatedByType) VALUES
 (1, 1, 1, 1, 1, '2026-11-20 00:00:00', '09:00', '09:25', NULL, '201012345678', 'Sara Hassan', 1, 'reception-1', '2026-11-18 12:00:00', 0),
 (2, 1, 2, 1, 1, '2026-11-21 00:00:00', '10:00', '10:25', 2, '01198765432', 'Omar Ali', 1, 'reception-1', '2026-11-18 12:00:00', 0);
INSERT INTO BookingOperations (BookingId, OperationId) VALUES (1, 1), (2, 1);
-- Points earned (type 1) on Sara's treatments.
INSERT INTO PatientLoyaltyPointTransactions (ClinicId, PatientId, ClinicBranchId, TransactionTypeId, PointsIn, PointsOut, TransactionDate, Notes, OperationRecordReceiptId, SalesBillReceiptId, CreatedId, CreatedDate) VALUES
 (1, 1, 1, 1, 200, 0, '2026-10-05 00:00:00', 'Earned on First cleaning', NULL, NULL, 'reception-1', '2026-10-05 12:00:00'),
 (1, 1, 1, 1, 100, 0, '2026-11-10 00:00:00', 'Earned on Upper left filling', NULL, NULL, 'reception-1', '2026-11-10 12:00:00');
INSERT INTO PatientMoneyTransactions (ClinicId, PatientId, TransactionDate, "In", "Out", Notes) VALUES
 (1, 1, '2026-10-01 00:00:00', 1500, 0, 'Cash deposit'),
 (1, 1, '2026-10-05 00:00:00', 0, 500, 'First cleaning'),
 (1, 1, '2026-11-10 00:00:00', 0, 800, 'Upper left filling'),
 (1, 2, '2026-11-11 00:00:00', 500, 0, 'Omar deposit');
INSERT INTO PatientBundles (ClinicId, PatientId, BundleId, TransactionDate) VALUES
 (1, 1, 1, '2026-10-01 00:00:00');

-- Clinic 2: patient sign-in is off and loyalty is not configured.
INSERT INTO ClinicBranches (ClinicBranchId, ClinicId, Code, Name, IsDeleted) VALUES
 (3, 2, 1, 'Clinic Two Branch', 0);
INSERT INTO ClinicConfigurations (ClinicId, Type, Value) VALUES
 (2, 0, '{"EnableLogin":false}');
INSERT INTO Patients (PatientId, ClinicId, Code, FirstName, FourthName, FullName, SearchName, GenderId, Birthdate, Mobile, Mobile2, Email, CreatedId, CreatedDate) VALUES
 (3, 2, 1, 'Khaled', 'Nabil', 'Khaled Nabil', '01000000002', 1, '1992-07-20 00:00:00', '01000000002', NULL, NULL, 'reception-2', '2026-09-03 10:00:00');
