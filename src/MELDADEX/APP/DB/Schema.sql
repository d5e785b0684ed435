-- Schema of the store database that the program reads; DatabaseManager applies it to a database that lacks it.
CREATE TABLE schema_version (module INT NOT NULL, version INT NOT NULL);
CREATE TABLE app_role_member (login_name NVARCHAR(128) NOT NULL);
CREATE TABLE app_module (number INT NOT NULL, enabled BIT NOT NULL);
CREATE TABLE cashier (id INTEGER PRIMARY KEY, number INT NOT NULL, name NVARCHAR(50) NOT NULL, login NVARCHAR(50), password NVARCHAR(50),
    email NVARCHAR(100), online_hrid NVARCHAR(50), report_to NVARCHAR(50), dept_id NVARCHAR(50), role_id INT NOT NULL, is_admin BIT NOT NULL);
CREATE TABLE cashier_right (cashier_id INT NOT NULL, right_name NVARCHAR(100) NOT NULL, view_only BIT NOT NULL);
CREATE TABLE time_card (mig INTEGER PRIMARY KEY, created_date DATETIMEOFFSET NOT NULL, terminal_id INT NOT NULL, created_by NVARCHAR(50),
    user_id INT NOT NULL, user_login NVARCHAR(50), user_name NVARCHAR(50), password NVARCHAR(50), user_email NVARCHAR(100),
    user_online_hrid NVARCHAR(50), user_report_to NVARCHAR(50), user_dept_id NVARCHAR(50), time_card_entity NVARCHAR(50),
    isIN BIT NOT NULL, time_card_active BIT NOT NULL, customer BIT NOT NULL, cashing_cheque BIT NOT NULL);
CREATE TABLE import_customer (id INTEGER PRIMARY KEY, account_number NVARCHAR(20) NOT NULL, first_name NVARCHAR(50), last_name NVARCHAR(50));
CREATE TABLE customer (id INTEGER PRIMARY KEY, account_number NVARCHAR(20) NOT NULL, first_name NVARCHAR(50), last_name NVARCHAR(50));
CREATE TABLE module_license (module INT NOT NULL, name NVARCHAR(50) NOT NULL, license_key NVARCHAR(100), expires DATETIME);
-- The store's first cashier administers it.
INSERT INTO cashier (number, name, login, role_id, is_admin) VALUES (1, 'Administrator', 'admin', 0, 1);
