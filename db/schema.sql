-- The shop's database: the tables and columns that Bralafen.DAL uses, its user, and the staff
-- member "website" who records the enquiries from the Internet. Loading it again changes nothing.
CREATE DATABASE IF NOT EXISTS bralafen;
CREATE USER IF NOT EXISTS 'bralafen'@'localhost' IDENTIFIED BY 'bralafen';
CREATE USER IF NOT EXISTS 'bralafen'@'127.0.0.1' IDENTIFIED BY 'bralafen';
GRANT ALL ON bralafen.* TO 'bralafen'@'localhost';
GRANT ALL ON bralafen.* TO 'bralafen'@'127.0.0.1';
USE bralafen;

CREATE TABLE IF NOT EXISTS LegalEntity (
  LegalEntityId INT AUTO_INCREMENT PRIMARY KEY,
  ContactEmail VARCHAR(200) NOT NULL
);

CREATE TABLE IF NOT EXISTS StockItem (
  ItemId INT AUTO_INCREMENT PRIMARY KEY,
  LegalEntityId INT NOT NULL,
  Name VARCHAR(200) NOT NULL,
  SellingPricePerUnit DECIMAL(18, 2),
  CostPerUnit DECIMAL(18, 2),
  SpecialPrice DECIMAL(18, 2),
  SpecialStart DATE,
  SpecialEnd DATE
);

CREATE TABLE IF NOT EXISTS Service (
  ServiceId INT AUTO_INCREMENT PRIMARY KEY,
  LegalEntityId INT NOT NULL,
  Name VARCHAR(200) NOT NULL,
  Price DECIMAL(18, 2),
  SpecialPrice DECIMAL(18, 2),
  SpecialStart DATE,
  SpecialEnd DATE
);

CREATE TABLE IF NOT EXISTS Photo (
  PhotoId INT AUTO_INCREMENT PRIMARY KEY,
  ItemId INT NOT NULL,
  Filename VARCHAR(200) NOT NULL,
  Path VARCHAR(400) NOT NULL
);

CREATE TABLE IF NOT EXISTS PhotoService (
  PhotoServiceId INT AUTO_INCREMENT PRIMARY KEY,
  ServiceId INT NOT NULL,
  Filename VARCHAR(200) NOT NULL,
  Path VARCHAR(400) NOT NULL
);

CREATE TABLE IF NOT EXISTS Staff (
  StaffId INT AUTO_INCREMENT PRIMARY KEY,
  Username VARCHAR(100) NOT NULL UNIQUE
);
INSERT IGNORE INTO Staff (Username) VALUES ('website');

CREATE TABLE IF NOT EXISTS Individual (
  IndividualId INT AUTO_INCREMENT PRIMARY KEY,
  LegalEntityId INT NOT NULL,
  Firstname VARCHAR(100),
  Email VARCHAR(200),
  ContactNumber VARCHAR(50),
  CreatedBy VARCHAR(100),
  Identifier VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS Sale (
  SaleId INT AUTO_INCREMENT PRIMARY KEY,
  SaleClientId INT NOT NULL,
  ClientTypeId INT NOT NULL,
  SalesPersonId INT NOT NULL,
  LegalEntityId INT NOT NULL,
  DiscountPercent VARCHAR(10),
  StatusId INT NOT NULL,
  TotalPrice DECIMAL(18, 2),
  AmountReceivable DECIMAL(18, 2),
  Notes VARCHAR(1000),
  BranchId INT NOT NULL,
  Reserved VARCHAR(100),
  CreatedBy VARCHAR(100),
  ModifiedBy VARCHAR(100),
  Identifier VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS SaleItem (
  SaleItemId INT AUTO_INCREMENT PRIMARY KEY,
  SaleId INT NOT NULL,
  ItemId INT NOT NULL,
  Quantity INT NOT NULL,
  Cost DECIMAL(18, 2),
  Price DECIMAL(18, 2),
  DiscountPercent VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS SaleService (
  SaleServiceId INT AUTO_INCREMENT PRIMARY KEY,
  SaleId INT NOT NULL,
  ServiceId INT NOT NULL,
  Quantity INT NOT NULL,
  Price DECIMAL(18, 2),
  DiscountPercent VARCHAR(10)
);
