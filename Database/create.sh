#!/bin/sh
# Creates the database WelriNo afresh on the local MariaDB (root over the socket), the user
# welrino/welrino, then loads Database/*.sql in order and stubs/SqlServer/aspnet.sql if present.
set -e
cd "$(dirname "$0")"
mysql -u root <<'SQL'
DROP DATABASE IF EXISTS WelriNo;
CREATE DATABASE WelriNo CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE OR REPLACE USER 'welrino'@'localhost' IDENTIFIED BY 'welrino';
CREATE OR REPLACE USER 'welrino'@'127.0.0.1' IDENTIFIED BY 'welrino';
GRANT ALL ON WelriNo.* TO 'welrino'@'localhost', 'welrino'@'127.0.0.1';
SQL
for f in *.sql ../stubs/SqlServer/aspnet.sql; do
	if [ -f "$f" ]; then mysql -u root WelriNo < "$f"; fi
done
