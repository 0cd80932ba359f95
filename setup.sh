#!/usr/bin/env bash
# Installs what DOCGEN needs from Debian's packages (after apt-get update), starts MariaDB on this
# machine and loads the EDOKA schema into the database and user that the tests and the example use.
set -euo pipefail
cd "$(dirname "$0")"
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete libgdiplus mariadb-server fonts-dejavu-core
service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS edoka; CREATE USER IF NOT EXISTS 'edoka'@'localhost' IDENTIFIED BY 'edoka'; GRANT ALL ON edoka.* TO 'edoka'@'localhost';"
mysql edoka < src/EDOKA_Database/edoka.sql
