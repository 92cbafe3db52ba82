-- The licence-management database in MariaDB's dialect: the tables and the stored procedures that the
-- DataProvider calls, with a few products as data. Each procedure takes the parameters its caller sends
-- plus OUT RowCount and OUT Output. A parameter hides a column of the same name, so columns are qualified.

CREATE TABLE Customer (
    CustomerID      INT AUTO_INCREMENT PRIMARY KEY,
    CustomerName    VARCHAR(50) NOT NULL,
    AddressLine1    VARCHAR(50) NULL,
    AddressLine2    VARCHAR(50) NULL,
    City            VARCHAR(30) NULL,
    PostCode        VARCHAR(10) NULL,
    ProvStateCode   VARCHAR(2) NULL,
    Country         VARCHAR(30) NULL,
    EmailAddress    VARCHAR(50) NULL
);

CREATE TABLE Component (
    ComponentID     INT PRIMARY KEY,
    ComponentName   VARCHAR(50) NOT NULL
);

CREATE TABLE Product (
    ProductID       INT PRIMARY KEY,
    ProductName     VARCHAR(50) NOT NULL,
    ProductVerNum   VARCHAR(20) NOT NULL,
    ProductLevelNum INT NOT NULL,
    ComponentID     INT NULL REFERENCES Component (ComponentID)
);

CREATE TABLE LicenceDetail (
    KeyDCID         VARCHAR(50) NOT NULL,
    ProductID       INT NOT NULL REFERENCES Product (ProductID),
    IsGUID          BOOLEAN NOT NULL DEFAULT 0,
    DealerName      VARCHAR(100) NULL,
    CustomerID      INT NULL REFERENCES Customer (CustomerID),
    ExpiryDate      DATETIME NOT NULL,
    LicenceCount    INT NOT NULL,
    LastRunDate     DATETIME NULL,
    MachineID       VARCHAR(30) NULL,
    Password        VARCHAR(50) NULL,
    PRIMARY KEY (KeyDCID, ProductID)
);

INSERT INTO Component (ComponentID, ComponentName) VALUES (1, 'CORE'), (2, 'DRAW');
INSERT INTO Product (ProductID, ProductName, ProductVerNum, ProductLevelNum, ComponentID) VALUES
    (1, 'Pro Suite', '2.1.0', 3, 1),
    (2, 'Designer', '1.4.2', 1, 2),
    (3, 'Viewer', '1.0.0', 0, NULL);

DELIMITER //

CREATE PROCEDURE ProductList_Get(OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT p.ProductID, p.ProductName FROM Product p ORDER BY p.ProductID;
    SET RowCount = FOUND_ROWS();
END //

-- What the key should hold, one row per partition: its licences in product order
CREATE PROCEDURE LicenceKeyUpdate_Get(IN KeyDCID TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT l.KeyDCID, ROW_NUMBER() OVER (ORDER BY l.ProductID) AS PartitionNum, p.ProductName,
           p.ProductVerNum, p.ProductLevelNum, c.ComponentName, l.ExpiryDate, l.LicenceCount
    FROM LicenceDetail l
    JOIN Product p ON p.ProductID = l.ProductID
    LEFT JOIN Component c ON c.ComponentID = p.ComponentID
    WHERE l.KeyDCID = KeyDCID
    ORDER BY l.ProductID;
    SET RowCount = FOUND_ROWS();
END //

-- Customers whose name contains CustName
CREATE PROCEDURE CustomerListByName_Get(IN CustName TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT c.CustomerID, c.CustomerName, c.AddressLine1, c.AddressLine2, c.City, c.PostCode, c.ProvStateCode, c.Country
    FROM Customer c WHERE LOCATE(CustName, c.CustomerName) > 0 ORDER BY c.CustomerName, c.CustomerID;
    SET RowCount = FOUND_ROWS();
END //

CREATE PROCEDURE CustomerByID_Get(IN CustID INT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT c.CustomerID, c.CustomerName, c.AddressLine1, c.AddressLine2, c.City, c.PostCode, c.ProvStateCode, c.Country
    FROM Customer c WHERE c.CustomerID = CustID;
    SET RowCount = FOUND_ROWS();
END //

-- Output = the new CustomerID
CREATE PROCEDURE CustomerDetail_Create(IN CustomerName TEXT, IN AddressLine1 TEXT, IN AddressLine2 TEXT, IN City TEXT,
    IN PostCode TEXT, IN ProvStateCode TEXT, IN Country TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    INSERT INTO Customer (CustomerName, AddressLine1, AddressLine2, City, PostCode, ProvStateCode, Country)
    VALUES (CustomerName, AddressLine1, AddressLine2, City, PostCode, ProvStateCode, Country);
    SET RowCount = ROW_COUNT(), Output = LAST_INSERT_ID();
END //

-- A web sign-up: address lines may be NULL; Output = the new CustomerID
CREATE PROCEDURE WebCustomerDetail_Create(IN CustomerName TEXT, IN AddressLine1 TEXT, IN AddressLine2 TEXT, IN City TEXT,
    IN Country TEXT, IN EmailAddress TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    INSERT INTO Customer (CustomerName, AddressLine1, AddressLine2, City, Country, EmailAddress)
    VALUES (CustomerName, AddressLine1, AddressLine2, City, Country, EmailAddress);
    SET RowCount = ROW_COUNT(), Output = LAST_INSERT_ID();
END //

-- Output = the rows changed
CREATE PROCEDURE CustomerDetail_Update(IN CustID INT, IN CustomerName TEXT, IN AddressLine1 TEXT, IN AddressLine2 TEXT,
    IN City TEXT, IN PostCode TEXT, IN ProvStateCode TEXT, IN Country TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    UPDATE Customer c
    SET c.CustomerName = CustomerName, c.AddressLine1 = AddressLine1, c.AddressLine2 = AddressLine2, c.City = City,
        c.PostCode = PostCode, c.ProvStateCode = ProvStateCode, c.Country = Country
    WHERE c.CustomerID = CustID;
    SET Output = ROW_COUNT(), RowCount = Output;
END //

-- Output = the rows deleted
CREATE PROCEDURE CustomerByID_Delete(IN CustID INT, OUT RowCount INT, OUT Output INT)
BEGIN
    DELETE FROM Customer WHERE Customer.CustomerID = CustID;
    SET Output = ROW_COUNT(), RowCount = Output;
END //

-- Output = the matching customer's ID, 0 when none
CREATE PROCEDURE CustomerExists_Lookup(IN CustomerName TEXT, IN City TEXT, IN Country TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT COUNT(*), COALESCE(MIN(c.CustomerID), 0) INTO RowCount, Output
    FROM Customer c WHERE c.CustomerName = CustomerName AND c.City = City AND c.Country = Country;
END //

-- Output = 1 when the customer holds a licence, else 0
CREATE PROCEDURE CustomerProductLicenseRecords_Exist(IN CustID INT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT COUNT(*) INTO RowCount FROM LicenceDetail l WHERE l.CustomerID = CustID;
    SET Output = RowCount > 0;
END //

-- The licences of one key, with their customer (there may be none) and product
CREATE PROCEDURE LicenceDetailByID_Get(IN KeyDCID TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT l.KeyDCID, l.IsGUID, l.DealerName, l.CustomerID, c.CustomerName, c.City, c.ProvStateCode, l.ProductID,
           p.ProductName, p.ProductVerNum, p.ProductLevelNum, l.ExpiryDate, l.LicenceCount, l.LastRunDate,
           p.ComponentID, l.MachineID, l.Password
    FROM LicenceDetail l
    JOIN Product p ON p.ProductID = l.ProductID
    LEFT JOIN Customer c ON c.CustomerID = l.CustomerID
    WHERE l.KeyDCID = KeyDCID
    ORDER BY l.ProductID;
    SET RowCount = FOUND_ROWS();
END //

-- Licences by selection: a NULL filter matches all, the dates bound the expiry date
CREATE PROCEDURE LicenceDetail_Get(IN StartDate DATETIME, IN EndDate DATETIME, IN DealerName TEXT, IN CustomerID INT,
    IN ProductID INT, IN MachineID TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT l.KeyDCID, c.CustomerName, c.City, c.ProvStateCode, p.ProductName, l.ExpiryDate, l.LicenceCount,
           l.DealerName, l.LastRunDate, l.MachineID, l.Password, p.ProductVerNum
    FROM LicenceDetail l
    JOIN Product p ON p.ProductID = l.ProductID
    LEFT JOIN Customer c ON c.CustomerID = l.CustomerID
    WHERE (StartDate IS NULL OR l.ExpiryDate >= StartDate) AND (EndDate IS NULL OR l.ExpiryDate <= EndDate)
      AND (DealerName IS NULL OR l.DealerName = DealerName) AND (CustomerID IS NULL OR l.CustomerID = CustomerID)
      AND (ProductID IS NULL OR l.ProductID = ProductID) AND (MachineID IS NULL OR l.MachineID = MachineID)
    ORDER BY l.KeyDCID, l.ProductID;
    SET RowCount = FOUND_ROWS();
END //

-- The licence of KeyDCID and ProductID takes the values sent, moving to NewProductID when one is given;
-- NewCustomer is taken and changes nothing. RowCount = the rows changed
CREATE PROCEDURE LicenceDetail_Update(IN KeyDCID TEXT, IN IsGUID BOOLEAN, IN DealerName TEXT, IN CustomerID INT,
    IN NewCustomer BOOLEAN, IN ProductID INT, IN NewProductID INT, IN ExpiryDate DATETIME, IN LicenceCount INT,
    IN MachineID TEXT, IN Password TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    UPDATE LicenceDetail l
    SET l.IsGUID = IsGUID, l.DealerName = DealerName, l.CustomerID = CustomerID,
        l.ProductID = IF(NewProductID > 0, NewProductID, l.ProductID), l.ExpiryDate = ExpiryDate,
        l.LicenceCount = LicenceCount, l.MachineID = MachineID, l.Password = Password
    WHERE l.KeyDCID = KeyDCID AND l.ProductID = ProductID;
    SET RowCount = ROW_COUNT(), Output = RowCount;
END //

-- GUIDCount new licences, each under a new GUID key, returned as NewGUID
CREATE PROCEDURE LicenceDetail_Create_Multiple_GUIDs(IN GUIDCount INT, IN DealerName TEXT, IN ProductID INT,
    IN CustomerID INT, IN ExpiryDate DATETIME, IN LicenceCount INT, IN MachineID TEXT, IN Password TEXT,
    OUT RowCount INT, OUT Output INT)
BEGIN
    DECLARE iMade INT DEFAULT 0;
    DECLARE sKey VARCHAR(36);
    DECLARE sKeys TEXT DEFAULT '';
    WHILE iMade < GUIDCount DO
        SET sKey = UUID();
        INSERT INTO LicenceDetail (KeyDCID, ProductID, IsGUID, DealerName, CustomerID, ExpiryDate, LicenceCount, MachineID, Password)
        VALUES (sKey, ProductID, 1, DealerName, CustomerID, ExpiryDate, LicenceCount, MachineID, Password);
        SET sKeys = CONCAT(sKeys, ',', sKey), iMade = iMade + 1;
    END WHILE;
    SELECT l.KeyDCID AS NewGUID FROM LicenceDetail l WHERE FIND_IN_SET(l.KeyDCID, sKeys) > 0 ORDER BY l.KeyDCID;
    SET RowCount = FOUND_ROWS();
END //

-- Output = the rows deleted
CREATE PROCEDURE LicenceDetail_Delete(IN KeyDCID TEXT, IN ProductID INT, OUT RowCount INT, OUT Output INT)
BEGIN
    DELETE FROM LicenceDetail WHERE LicenceDetail.KeyDCID = KeyDCID AND LicenceDetail.ProductID = ProductID;
    SET Output = ROW_COUNT(), RowCount = Output;
END //

-- Output = the number of licences under that key
CREATE PROCEDURE LicenceDetail_Lookup(IN KeyDCID TEXT, OUT RowCount INT, OUT Output INT)
BEGIN
    SELECT COUNT(*) INTO Output FROM LicenceDetail l WHERE l.KeyDCID = KeyDCID;
    SET RowCount = Output;
END //

DELIMITER ;
