-- Test database of the ODBC data extension's tests; .ci/run loads it as the postgres user.
DROP DATABASE IF EXISTS boldreports_test WITH (FORCE);
DROP ROLE IF EXISTS boldreports;
CREATE ROLE boldreports LOGIN PASSWORD 'boldreports';
CREATE DATABASE boldreports_test OWNER boldreports;
\connect boldreports_test
CREATE TABLE orders (region varchar(20), year integer, amount numeric(10,2));
INSERT INTO orders VALUES ('East', 2023, 120.50), ('West', 2023, 80.00), ('East', 2024, 99.25);
GRANT SELECT ON orders TO boldreports;
CREATE TABLE stock (category text, item text, qty int, price numeric);
INSERT INTO stock VALUES ('Kitchen', 'Knife', 5, 9.50), ('Kitchen', 'Pan', 8, 24.00), ('Tools', 'Hammer', 12, 15.00), ('Tools', 'Saw', 4, 21.00), ('Tools', 'Drill', 3, 89.00), ('Garden', 'Hose', 7, 18.00);
GRANT SELECT ON stock TO boldreports;
-- SQL Server's default schema, for the SQL Server data extension's tests through the TDS stand-in (stubs/SqlServer);
-- a function that returns rows stands for a stored procedure there.
CREATE SCHEMA dbo;
CREATE TABLE dbo.regions (region varchar(20) PRIMARY KEY, manager varchar(40));
INSERT INTO dbo.regions VALUES ('East', 'Ann'), ('West', 'Bob');
CREATE TABLE dbo.orders (region varchar(20) REFERENCES dbo.regions, year integer, amount numeric(10,2));
INSERT INTO dbo.orders VALUES ('East', 2023, 120.50), ('West', 2023, 80.00), ('East', 2024, 99.25);
CREATE VIEW dbo.east_orders AS SELECT * FROM dbo.orders WHERE region = 'East';
CREATE FUNCTION dbo.orders_of_year(year integer) RETURNS SETOF dbo.orders LANGUAGE sql AS 'SELECT * FROM dbo.orders WHERE orders.year = $1';
GRANT USAGE ON SCHEMA dbo TO boldreports;
GRANT SELECT ON ALL TABLES IN SCHEMA dbo TO boldreports;
