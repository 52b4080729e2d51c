-- Reference rows the jobs need. CBSInputerPass and CBSAuthorizerPass are base64 of
-- AESEncrypter.Encrypt with ProcessConstants' key and IV (the stand-in gateway's rss passwords).
INSERT INTO EFTSetting (Name, Value) VALUES
    ('CBSInputerPass', 'eBRID9jU0uH6t/+0T7GO7Q=='),
    ('CBSAuthorizerPass', 'Yp8FgTP9Dy+OQpW6Ulw6pg=='),
    ('BalanceEnquiryInterval', '300'),
    ('ResetPasswordDefault', 'Welcome@123');

INSERT INTO Bank (BankCode, BankName, ShortName, SwiftCode) VALUES
    ('105', 'Northwind Finance Co.', 'NWFC', 'NWFCBDDH'),
    ('001', 'Central Bank', 'CB', 'CBBKBDDH'),
    ('120', 'Contoso Bank', 'CONT', 'CONTBDDH');

INSERT INTO Branch (BankCode, RoutingNumber, BranchName, BranchIdCbs, IsDefault) VALUES
    ('105', '105260001', 'Head Office', 'BD0010001', true),
    ('105', '105260002', 'Gulshan', 'BD0010002', false),
    ('001', '001260001', 'Motijheel', NULL, true),
    ('120', '120270002', 'Dhanmondi', NULL, true);

INSERT INTO BankAccount (Number, Currency, AcType) VALUES
    ('0105BDT0001', 'BDT', 'Settlement'),
    ('0105USD0001', 'USD', 'Settlement');

INSERT INTO AccountMobile (AccountNumber, Mobile) VALUES
    ('1051000000011', '01711000011'),
    ('1051000000022', '01711000022');

INSERT INTO ReturnReason (GroupName, Code, Name) VALUES
    ('ExternalReturnReason1Code', 'AC01', 'Incorrect Account Number'),
    ('ExternalReturnReason1Code', 'AC03', 'Invalid Creditor Account Number'),
    ('ExternalReturnReason1Code', 'AC04', 'Closed Account Number'),
    ('ExternalReturnReason1Code', 'AM05', 'Duplication'),
    ('ExternalReturnReason1Code', 'BE01', 'Inconsistent With End Customer');
