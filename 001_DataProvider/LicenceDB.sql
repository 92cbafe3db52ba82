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

DELIMITER ;
