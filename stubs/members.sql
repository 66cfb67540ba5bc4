-- The member table of the sign-in stand-in (Members.cs), in the shop's database.
USE bralafen;
CREATE TABLE IF NOT EXISTS Member (
  UserName VARCHAR(100) NOT NULL PRIMARY KEY,
  Password VARCHAR(100) NOT NULL,
  Email VARCHAR(200) NOT NULL,
  Phone VARCHAR(50)
);
