-- Sample data for PIC: the tables and columns that the program's SQL names, with a few rows of
-- each. make_data.py loads this into PIC.db3.
create table ICMfg (ManufacturerID integer primary key, Manufacturer text);
create table ICMod (ModelID integer primary key, ManufacturerID integer, Model text);
create table ICSmf (SeriesManufacturerID integer primary key, SeriesID integer, ManufacturerID integer, ModelID integer,
  YearStart integer, YearFinish integer, SeriesManufacturerNoteID integer);
create table ICSmn (SeriesManufacturerNoteID integer primary key, Notes text);
create table ICSer (SeriesID integer primary key, SeriesDescription text, CardIDA integer, SeriesType integer,
  SeriesStart text, SeriesEnd text, Mask text, BittingSplit text, ValidCharacters text, SpecialBittingData text,
  StorageType text, DirectCodeReverse text, TableNumber1 integer, TableNumber2 integer, CutsDesc text, StorageIcon text,
  SSN integer, SeriesNoteID integer, SeriesManufacturingID integer, FramonBlockID integer, FramonCutterID integer,
  CurtisCamSetID integer, CurtisCarriageID integer, CurtisCutterID integer, A1QuickChangeKitID integer, A1PunchAndDieID integer);
create table ICSnt (SeriesNoteID integer primary key, Notes text);
create table ICSma (SeriesManufacturingID integer primary key, Notes text);
create table ICMis (MiscID integer primary key, Description text);
create table ICLnk (SeriesID integer, LinkedSeriesID integer);
create table ICCrd2 (CardID integer primary key, ICCardNumber text, HPCCardNumber text, SilcaCardNumber text,
  HCPunchCardNumber text, HPCDSDCardNumber text, KeyType integer, KeyAlignment text, Symmetry text, CardNoteID integer);
create table ICCnt (CardNoteID integer primary key, Notes text);
create table ICCAx2 (CardAxisID integer primary key, CardID integer, AxisNo integer, NoOfCuts integer, NoOfSymmetries integer,
  AllowBlanks text, Symmetries text, SpaceSymbols text, Spaces text, Flats text, CutModes text, CutTypes text,
  FixedDepths text, Symbols text, Depths text, Rotations text);
create table ICCAM2 (CardAxisID integer, Machine integer, JawSide text, JawPosition text, CutterID integer,
  AlternateCutterID integer, Params text);
create table ICCut2 (CutterID integer primary key, Cutter text);
create table ICKmf (KeyBlankManufacturerID integer primary key, Manufacturer text, Original text);
create table ICKey (KeyBlankManufacturerID integer, KeyBlankName text, KeyBlankGroupID integer);
create table ICKgr (KeyBlankGroupID integer primary key, BlankPictureNo integer, ProfilePictureNo integer,
  Transponder text, Plastic text, TransponderNote text, KeyGroupNote text, KeyGroupUseNote text);
create table ICSkb (SeriesManufacturerID integer, SeriesID integer, KeyBlankGroupID integer, Notes text);
create table ICAsp (AspID integer primary key, ModelID integer, ParentID integer, NodeType integer, Description text,
  PictureNo integer);

insert into ICMfg values (1, 'Ford'), (2, 'Toyota'), (3, 'Yale');
insert into ICMod values (1, 1, 'Transit'), (2, 1, 'Focus'), (3, 2, 'Corolla'), (4, 3, 'Padlocks');

-- SeriesType: 1 cylinder, 2 padlock, 3 vehicle, 5 combination. StorageType: 0 data version,
-- 1 one table, T two tables, M Medeco, D direct code, L lookup, P positional lookup, S double-sided.
insert into ICSer (SeriesID, SeriesDescription, CardIDA, SeriesType, SeriesStart, SeriesEnd, Mask, BittingSplit,
  ValidCharacters, SpecialBittingData, StorageType, DirectCodeReverse, TableNumber1, TableNumber2, CutsDesc, StorageIcon,
  SSN, SeriesNoteID, SeriesManufacturingID, FramonBlockID, FramonCutterID, CurtisCamSetID, CurtisCarriageID,
  CurtisCutterID, A1QuickChangeKitID, A1PunchAndDieID) values
  (1, 'Sample data 2026-12', null, 0, null, null, null, null, null, null, '0', null, null, null, null, null, null, null, null, null, null, null, null, null, null, null),
  (2, 'Ford F001-F024', 1, 3, 'F001', 'F024', '0PPP', '1111', '', null, '1', 'F', 1, null, '5', 'T', 101, 1, 1, 1, 2, 3, 4, 5, 6, 7),
  (3, 'Toyota AA11-AC14', 2, 3, 'AA11', 'AC14', '0000', '0122', '', null, 'T', 'F', 2, 3, '4-4', 'T', 102, 2, null, null, null, null, null, null, null, null),
  (4, 'Medeco 1A-3C', 3, 1, '1A', '3C', '00', '12', '', null, 'M', 'F', 4, 5, '6', 'M', 103, null, null, null, null, null, null, null, null, null),
  (5, 'Yale 11111-66666', 1, 2, '11111', '66666', '11111', '', '123456', null, 'D', 'F', null, null, '5', 'D', 104, null, null, null, null, null, null, null, null, null),
  (6, 'Toyota lookup AAAA-FFFF', 1, 3, 'AAAA', 'FFFF', '1111', '', 'ABCDEF', 'A=1 B=2 C=3 D=4 E=5 F=6', 'L', 'F', null, null, '4', 'D', 105, null, null, null, null, null, null, null, null, null),
  (7, 'Yale positional AAAA-DDDD', 1, 2, 'AAAA', 'DDDD', '1111', '', 'ABCD', 'A=1234 B=2341 C=3412 D=4123', 'P', 'F', null, null, '4', 'D', 106, null, null, null, null, null, null, null, null, null),
  (8, 'Toyota double AAAA-DDDD', 2, 3, 'AAAA', 'DDDD', '1111', '', 'ABCD', 'A=12 B=23 C=34 D=41', 'S', 'F', null, null, '4-4', 'D', 107, null, null, null, null, null, null, null, null, null),
  (9, 'Yale combination 0000-9999', 4, 5, '0000', '9999', '1111', '', '0123456789', null, 'D', 'F', null, null, '4', 'D', 108, 3, null, null, null, null, null, null, null, null),
  (10, 'Ford G001-G024', 1, 3, 'G001', 'G024', '0PPP', '1111', '', null, '1', 'F', 6, null, '5', 'T', 109, null, null, null, null, null, null, null, null, null);
insert into ICSnt values (1, 'Ford vans and cars'), (2, 'Door and ignition'), (3, 'Set the combination with the shackle open');
insert into ICSma values (1, 'Cut from the tip');
insert into ICMis values (1, 'Block 12'), (2, 'Cutter F-3'), (3, 'Cam CX-7'), (4, 'Carriage 3'), (5, 'Cutter 1-12'),
  (6, 'Kit QC-4'), (7, 'Punch 8');
insert into ICLnk values (2, 10), (10, 2);

insert into ICSmf values (1, 2, 1, 1, 2000, 2006, 1), (2, 2, 1, 2, 2004, null, null), (3, 10, 1, 1, 2007, 2012, null),
  (4, 3, 2, 3, 1998, 2004, null), (5, 6, 2, 3, 2005, 2009, null), (6, 8, 2, 3, 2010, null, null),
  (7, 5, 3, 4, null, null, null), (8, 7, 3, 4, null, null, null), (9, 9, 3, 4, null, null, null), (10, 4, 3, 4, null, null, null);
insert into ICSmn values (1, 'Transit from 2000');

-- KeyType: 0 none, 1 single sided, 2 double sided.
insert into ICCrd2 values (1, 'IC101', 'CX101', 'S101', 'P101', 'D101', 1, '0', 'None', 1),
  (2, 'IC102', 'CX102', 'S102', 'N/A', 'D102', 2, '1', 'Symmetric', null),
  (3, 'IC103', 'CX103', 'S103', '-', 'D103', 1, '0', 'None', null),
  (4, 'IC104', 'N/A', 'N/A', 'N/A', 'N/A', 0, '', '', 2);
insert into ICCnt values (1, 'Five pin cylinder'), (2, 'Four dial combination');
-- Spaces and depths in thousandths of an inch.
insert into ICCAx2 values
  (1, 1, 0, 5, 1, 'F', '0', '1;2;3;4;5', '250;400;550;700;850', '0;0;0;0;0', '', 'D', '', '1;2;3;4;5;6', '335;310;285;260;235;210', '0;0;0;0;0;0'),
  (2, 2, 0, 4, 1, 'F', '0', '1;2;3;4', '200;300;400;500', '0;0;0;0', '', 'D', '', '1;2;3;4', '300;270;240;210', '0;0;0;0'),
  (3, 2, 1, 4, 1, 'F', '0', '1;2;3;4', '200;300;400;500', '0;0;0;0', '', 'D', '', '1;2;3;4', '300;270;240;210', '0;0;0;0'),
  (4, 3, 0, 6, 1, 'F', '0', '1;2;3;4;5;6', '244;414;584;754;924;1094', '0;0;0;0;0;0', '', 'D', '',
     '1;2;3;4;5;6;K;B;Q;M;D;S', '272;247;222;197;172;147;0;0;0;0;0;0', '0;0;0;0;0;0;-20;0;20;-20;0;20'),
  (5, 4, 0, 4, 1, 'F', '0', '1;2;3;4', '0;0;0;0', '0;0;0;0', '', 'D', '', '0;1;2;3;4;5;6;7;8;9', '0;0;0;0;0;0;0;0;0;0', '0;0;0;0;0;0;0;0;0;0');
-- Machine: 3 HPC 1200 Blitz, 4 HPC CodeMax, 5 ITL, 6 HPC 1200 Punch, 7 UnoCode, 8 Silca UnoCode, 9 KOJI.
insert into ICCAM2 values (1, 3, 'A', '2', 1, 2, null), (1, 4, 'B', '1', 1, 2, null), (1, 5, null, null, null, null, 'ITLMfgID=12 ITLInsert=B'),
  (1, 6, null, null, 1, null, null), (1, 7, null, null, null, null, null), (1, 8, null, null, null, null, null),
  (1, 9, null, null, null, null, null), (2, 3, 'C', '3', 1, null, null), (3, 3, 'C', '3', 1, null, null);
insert into ICCut2 values (1, 'CW-1011'), (2, '01');

insert into ICKmf values (1, 'Original', 'T'), (2, 'Silca', 'F'), (3, 'JMA', 'F'), (4, 'Taylor', 'F');
insert into ICKey values (1, 'F-STD', 1), (2, 'FO21', 1), (3, 'FO-6D', 1), (1, 'T-STD', 2), (2, 'TOY43', 2),
  (3, 'TOY-15', 2), (2, 'YA1', 3), (3, 'YA-1', 3), (2, 'MED1', 4), (4, 'TF6', 1), (4, 'TT7', 2);
insert into ICKgr values (1, 1, 2, 'F', 'F', '', 'Ford cylinder', 'Door and ignition'),
  (2, 3, null, 'T', 'T', 'Texas 4C chip', 'Toyota cylinder', 'Ignition'), (3, null, null, 'F', 'F', '', 'Padlock', ''),
  (4, null, null, 'F', 'F', '', 'Medeco', '');
insert into ICSkb values (1, 2, 1, ''), (2, 2, 1, ''), (2, 2, 2, 'Late Focus'), (3, 10, 1, ''), (4, 3, 2, ''),
  (5, 6, 2, ''), (6, 8, 2, ''), (7, 5, 3, ''), (8, 7, 3, ''), (10, 4, 4, '');

-- NodeType: 0 folder, 1 note, 2 info, 3 info2.
insert into ICAsp values (1, 1, null, 0, 'Key programming', null), (2, 1, 1, 1, 'Insert both keys within 10 seconds', null),
  (3, 1, 1, 2, 'Transponder location', 1), (4, 1, null, 0, 'Lock removal', null), (5, 1, 4, 3, 'Door lock disassembly', 2);
