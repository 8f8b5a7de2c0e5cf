CREATE TABLE IF NOT EXISTS CarType (Id TEXT PRIMARY KEY, NameTh TEXT, NameEn TEXT);
CREATE TABLE IF NOT EXISTS Province (Id TEXT PRIMARY KEY, NameTh TEXT, NameEn TEXT);
CREATE TABLE IF NOT EXISTS Insurer (Id TEXT PRIMARY KEY, NameTh TEXT, NameEn TEXT, Email TEXT);
CREATE TABLE IF NOT EXISTS PictureType (Id TEXT PRIMARY KEY, NameTh TEXT, NameEn TEXT);

CREATE TABLE IF NOT EXISTS Account (AccId TEXT PRIMARY KEY, Email TEXT UNIQUE, PasswordHash TEXT, FirstName TEXT, LastName TEXT, Tel TEXT,
    FacebookId TEXT UNIQUE, LineId TEXT UNIQUE, ImageLink TEXT, App TEXT, CreateDate TEXT);
CREATE TABLE IF NOT EXISTS PasswordReset (AccId TEXT PRIMARY KEY, PasswordHash TEXT);
CREATE TABLE IF NOT EXISTS Device (AccId TEXT, Token TEXT, DeviceType TEXT, PRIMARY KEY (AccId, Token));
CREATE TABLE IF NOT EXISTS SubscribeLog (Id INTEGER PRIMARY KEY AUTOINCREMENT, AccId TEXT, Token TEXT, DeviceType TEXT, LogDate TEXT);

CREATE TABLE IF NOT EXISTS Car (CarId TEXT PRIMARY KEY, AccId TEXT, CarRegis TEXT, ProvinceId TEXT, Brand TEXT, Model TEXT, CarTypeId TEXT,
    PolicyNo TEXT, InsurerId TEXT, PolicyEndDate TEXT);

CREATE TABLE IF NOT EXISTS Task (TaskId TEXT PRIMARY KEY, TaskTypeId TEXT, Status TEXT, AccId TEXT, Channel TEXT, CarRegis TEXT, ProvinceId TEXT,
    Brand TEXT, Model TEXT, CarTypeId TEXT, PolicyNo TEXT, PolicyHolderName TEXT, InsurerId TEXT, AccidentDate TEXT, AccidentDesc TEXT,
    IsUploadPicture INTEGER NOT NULL DEFAULT 0, BikeAccId TEXT, OwnerTokenId TEXT, NoticeCode TEXT, NoticeDate TEXT, CreateDate TEXT);
CREATE TABLE IF NOT EXISTS TaskPicture (PictureId INTEGER PRIMARY KEY AUTOINCREMENT, TaskId TEXT, PictureTypeId TEXT, PictureParentId INTEGER,
    PictureDesc TEXT, PicturePath TEXT, Sequence INTEGER, Latitude TEXT, Longitude TEXT, DamageLevelCode TEXT, PictureName TEXT,
    PictureToken TEXT, PictureTakenDate TEXT);

CREATE TABLE IF NOT EXISTS RequestK4KLog (TokenId TEXT PRIMARY KEY, AccId TEXT, CarId TEXT, Status TEXT, IsAccept INTEGER NOT NULL DEFAULT 0,
    MatchTokenId TEXT, TaskId TEXT, CreateDate TEXT);

CREATE TABLE IF NOT EXISTS ILertULog (Id INTEGER PRIMARY KEY AUTOINCREMENT, AccId TEXT, LertType TEXT, Place TEXT, Description TEXT, CaseNo TEXT, CreateDate TEXT);

INSERT OR IGNORE INTO CarType VALUES ('CT01', 'รถเก๋ง', 'Sedan'), ('CT02', 'รถกระบะ', 'Pickup'), ('CT03', 'รถจักรยานยนต์', 'Motorcycle');
INSERT OR IGNORE INTO Province VALUES ('10', 'กรุงเทพมหานคร', 'Bangkok'), ('50', 'เชียงใหม่', 'Chiang Mai'), ('83', 'ภูเก็ต', 'Phuket');
INSERT OR IGNORE INTO Insurer VALUES ('INS01', 'ประกันภัยหนึ่ง', 'First Insurance', 'notice@first-insurance.example'),
    ('INS02', 'ประกันภัยสอง', 'Second Insurance', 'notice@second-insurance.example');
INSERT OR IGNORE INTO PictureType VALUES ('PT01', 'ด้านหน้า', 'Front'), ('PT02', 'ด้านหลัง', 'Back'), ('PT03', 'ด้านซ้าย', 'Left side'),
    ('PT04', 'ด้านขวา', 'Right side'), ('PT05', 'ใบขับขี่', 'Driving licence');
