-- Test database of the ODBC data extension's tests; .ci/run loads it as the postgres user.
DROP DATABASE IF EXISTS boldreports_test WITH (FORCE);
DROP ROLE IF EXISTS boldreports;
CREATE ROLE boldreports LOGIN PASSWORD 'boldreports';
CREATE DATABASE boldreports_test OWNER boldreports;
\connect boldreports_test
CREATE TABLE orders (region varchar(20), year integer, amount numeric(10,2));
INSERT INTO orders VALUES ('East', 2023, 120.50), ('West', 2023, 80.00), ('East', 2024, 99.25);
GRANT SELECT ON orders TO boldreports;
