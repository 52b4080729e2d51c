-- Tables of the EFT database that the program uses. Names are the entity classes and
-- properties of Core.DAL.EFTModel in lower case (unquoted identifiers fold to lower case).
DROP TABLE IF EXISTS EFTSetting, BankAccount, Bank, Branch, EdrIn, EdrOut, EdrOutExtra, ReqResponse,
    IncomingMessage, SettResponse, SettEvent, BankAccountBalance, BankAccountEntry, BankAccountBalance052,
    Sm, AccountMobile, ReturnReason, AckNak, ScheduledTask CASCADE;
DROP SEQUENCE IF EXISTS InstrSeq;

CREATE SEQUENCE InstrSeq;

CREATE TABLE EFTSetting (Id serial PRIMARY KEY, Name text NOT NULL UNIQUE, Value text);

CREATE TABLE Bank (BankCode text PRIMARY KEY, BankName text, ShortName text, SwiftCode text);

CREATE TABLE Branch (
    BranchId serial PRIMARY KEY, BankCode text NOT NULL REFERENCES Bank, RoutingNumber text NOT NULL UNIQUE,
    BranchName text, BranchIdCbs text, IsDefault boolean NOT NULL DEFAULT false);

CREATE TABLE BankAccount (
    Id serial PRIMARY KEY, Number text NOT NULL UNIQUE, Currency text NOT NULL, AcType text NOT NULL,
    Balance numeric(18,2), BalanceType text, BalanceTime timestamp);

CREATE TABLE EdrIn (
    EdrInId bigserial PRIMARY KEY, ItemType int NOT NULL, Status int NOT NULL, BranchId int REFERENCES Branch,
    OtherBank text, OtherBic text, OtherRtNo text, ReceiverBranch text, MsgId text, TransactionId text,
    EndToEndId text, InstructionId text, Amount numeric(18,2) NOT NULL, Currency text,
    SettlementDate timestamp NOT NULL, CreationDate timestamp NOT NULL, ReceiverAccount text, ReceiverName text,
    SenderAccount text, SenderName text, CategoryPurpose text, LocalInstrument int NOT NULL DEFAULT 0,
    ServiceLevel text, Purpose text, CreatedBy text, CbsStatus int NOT NULL DEFAULT 0, CbsTxId text,
    ReturnCode text, ReturnReason text, Remarks text, ParentId bigint REFERENCES EdrIn);

CREATE TABLE EdrOut (
    EdrOutId bigserial PRIMARY KEY, ItemType int NOT NULL, Status int NOT NULL, StatusCode text, StatusReason text,
    BranchId int REFERENCES Branch, OtherBranch text, MsgId text, TransactionId text NOT NULL, ReceiverName text,
    ReceiverAccount text, SenderName text, SenderAccount text, Amount numeric(18,2) NOT NULL, Currency text,
    CreationDate timestamp NOT NULL, SettlementDate timestamp NOT NULL, CategoryPurpose text,
    InstructionForNextAgent text, CbsTxIdParking text, RemittanceInfo text, ParentId bigint REFERENCES EdrOut);

CREATE TABLE EdrOutExtra (EdrOutId bigint PRIMARY KEY REFERENCES EdrOut, SenderEmail text, ReceiverEmail text);

CREATE TABLE ReqResponse (
    Id bigserial PRIMARY KEY, RequestId text NOT NULL, EventType smallint NOT NULL, RequestTime timestamp NOT NULL,
    Response smallint, ResponseCode text, ResponseReason text, ResponseTime timestamp);

CREATE TABLE IncomingMessage (
    Id bigserial PRIMARY KEY, Code text, Text text, Reference text, IsIncoming boolean NOT NULL,
    MessageTime timestamp NOT NULL);

CREATE TABLE SettResponse (Id bigserial PRIMARY KEY, ResponseMsgId text, CreationTime timestamp NOT NULL, SettDate timestamp NOT NULL);

CREATE TABLE SettEvent (
    Id bigserial PRIMARY KEY, SettResponseId bigint NOT NULL REFERENCES SettResponse, Name text,
    Scheduled timestamp NOT NULL, Started timestamp, Ended timestamp);

CREATE TABLE BankAccountBalance (
    Id bigserial PRIMARY KEY, AccountNumber text, SeqNum bigint NOT NULL, StatementId text, PageNo int NOT NULL,
    AmountCLAV numeric(18,2), AmountCLBD numeric(18,2), AmountPRCD numeric(18,2), AmountRESV numeric(18,2),
    AmountOPBD numeric(18,2), TypeCLAV boolean NOT NULL, TypeCLBD boolean NOT NULL, TypePRCD boolean NOT NULL,
    TypeRESV boolean NOT NULL, TypeOPBD boolean NOT NULL, TypeFWAV boolean NOT NULL,
    DateBalance timestamp NOT NULL, CreationTime timestamp NOT NULL);

CREATE TABLE BankAccountEntry (
    Id bigserial PRIMARY KEY, BankAccountBalanceId bigint NOT NULL REFERENCES BankAccountBalance,
    Amount numeric(18,2) NOT NULL, Status text, DrCr boolean NOT NULL, DateBalance timestamp NOT NULL, TxCode text,
    TxId text, EndToEndId text, AccSvcRef text, InstrId text);

CREATE TABLE BankAccountBalance052 (
    Id bigserial PRIMARY KEY, AccountNumber text, SeqNum bigint NOT NULL, AmountCLAV numeric(18,2),
    AmountCLBD numeric(18,2), AmountFWAV numeric(18,2), AmountRESV numeric(18,2), AmountOPBD numeric(18,2),
    TypeCLAV boolean NOT NULL, TypeCLBD boolean NOT NULL, TypePRCD boolean NOT NULL, TypeFWAV boolean NOT NULL,
    TypeRESV boolean NOT NULL, TypeOPBD boolean NOT NULL, DateBalance timestamp NOT NULL,
    CreationTime timestamp NOT NULL, CrAmount numeric(18,2) NOT NULL, DrAmount numeric(18,2) NOT NULL,
    CrCount int NOT NULL, DrCount int NOT NULL);

CREATE TABLE Sm (
    Id bigserial PRIMARY KEY, RequestId text NOT NULL UNIQUE, Receiver text, Account text, Text text,
    Status smallint NOT NULL, CreationTime timestamp NOT NULL, ResponseId text, StatusPrime text, ErrorCode text,
    Channel text, ResponseTime timestamp);

CREATE TABLE AccountMobile (AccountNumber text PRIMARY KEY, Mobile text);

CREATE TABLE ReturnReason (Id serial PRIMARY KEY, GroupName text NOT NULL, Code text NOT NULL, Name text);

CREATE TABLE AckNak (
    Id bigserial PRIMARY KEY, Category text, Property text, OriginalMessageType text, OriginalMessageId text,
    RbacValidity text, Status text, ReceivedTime timestamp NOT NULL);

CREATE TABLE ScheduledTask (
    Id bigserial PRIMARY KEY, TaskType text NOT NULL, Param text, Value text, Reference text,
    CreationTime timestamp NOT NULL);
