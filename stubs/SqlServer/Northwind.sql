-- Sample rows for the stand-in's database Northwind.
CREATE TABLE Categories (CategoryID int PRIMARY KEY, CategoryName nvarchar(15), Description ntext);
INSERT INTO Categories VALUES
    (1, 'Beverages', 'Soft drinks, coffees, teas, beers, and ales'),
    (2, 'Condiments', 'Sweet and savory sauces, relishes, spreads, and seasonings'),
    (4, 'Dairy Products', 'Cheeses'),
    (12, 'Seafood', 'Seaweed and fish');

CREATE TABLE Products (ProductID int PRIMARY KEY, ProductName nvarchar(40), CategoryID int, UnitPrice money);
INSERT INTO Products VALUES
    (1, 'Chai', 1, 18),
    (2, 'Chang', 1, 19),
    (3, 'Aniseed Syrup', 2, 10),
    (4, 'Cajun Seasoning', 2, 22),
    (11, 'Queso Cabrales', 4, 21),
    (12, 'Queso Manchego', 4, 38),
    (13, 'Konbu', 12, 6),
    (18, 'Carnarvon Tigers', 12, 62.5);
