-- Sample rows for the stand-in's database AdventureWorks; the tables are read as Production.X.
CREATE TABLE Schemas (Name nvarchar(128));
INSERT INTO Schemas VALUES ('Production');

CREATE TABLE Product (ProductID int PRIMARY KEY, Name nvarchar(50), ProductNumber nvarchar(25), Color nvarchar(15), ListPrice money);
INSERT INTO Product VALUES
    (1, 'Adjustable Race', 'AR-5381', NULL, 0),
    (2, 'Bearing Ball', 'BA-8327', NULL, 0),
    (317, 'LL Crankarm', 'CA-5965', 'Black', 0),
    (680, 'Road Frame - Black, 58', 'FR-R92B-58', 'Black', 1431.5),
    (707, 'Sport Helmet, Red', 'HL-U509-R', 'Red', 34.99);

-- The photos are blank 40x30 bitmaps.
CREATE TABLE ProductPhoto (ProductPhotoID int PRIMARY KEY, ThumbNailPhoto varbinary, ThumbnailPhotoFileName nvarchar(50),
    LargePhoto varbinary, LargePhotoFileName nvarchar(50), ModifiedDate datetime);
INSERT INTO ProductPhoto
WITH blank(image) AS (SELECT CAST(X'424D460E000000000000360000002800000028000000'
    || X'1E0000000100180000000000100E0000130B0000130B00000000000000000000' || zeroblob(3600) AS BLOB))
SELECT 1, image, 'no_image_small.bmp', image, 'no_image_large.bmp', '2008-04-30 00:00:00' FROM blank
UNION ALL SELECT 69, image, 'racer_small.bmp', image, 'racer_large.bmp', '2008-04-30 00:00:00' FROM blank
UNION ALL SELECT 70, image, 'frame_small.bmp', image, 'frame_large.bmp', '2008-04-30 00:00:00' FROM blank;
