-- Tables of the SMS module, in types that SQL Server and SQLite both take.
CREATE TABLE Sms_Log (
    Vip VARCHAR(50),
    VipName VARCHAR(50),
    Customer_ID VARCHAR(50),
    SmsType VARCHAR(50),
    Tel VARCHAR(50),
    Operator VARCHAR(50),
    OccurTime DATETIME,
    MsgContent NVARCHAR(1000),
    Succeed BIT,
    [Status] VARCHAR(500),
    [Account] VARCHAR(50)
);

CREATE TABLE CustomerVip (
    Vip VARCHAR(50) PRIMARY KEY,
    Customer_ID VARCHAR(50)
);

CREATE TABLE Customer (
    Customer_ID VARCHAR(50) PRIMARY KEY,
    Abbrev VARCHAR(50)
);

CREATE TABLE DictSmsType (
    SmsType VARCHAR(50) PRIMARY KEY
);

CREATE TABLE SmsProvider (
    ProviderID INT PRIMARY KEY,
    ClassName VARCHAR(200)
);
