#!/usr/bin/env bash
# Starts MariaDB on this machine (when it is not running) and creates the iCapture database,
# its user and its tables. Name another database with ICAPTURE_DB (the tests use icapture_test).
set -e
DB="${ICAPTURE_DB:-icapture}"
if ! mysqladmin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --user=mysql >/dev/null 2>&1 &)
  for i in $(seq 1 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -uroot <<SQL
CREATE DATABASE IF NOT EXISTS $DB;
CREATE USER IF NOT EXISTS 'icapture'@'localhost' IDENTIFIED BY 'icapture';
GRANT ALL PRIVILEGES ON $DB.* TO 'icapture'@'localhost';
FLUSH PRIVILEGES;
SQL
mysql -uroot "$DB" < "$(dirname "$0")/schema.sql"
