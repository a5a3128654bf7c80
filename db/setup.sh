#!/usr/bin/env bash
# Starts PostgreSQL 15 and makes the BankDocFirm database ready: role and database bankdocfirm
# (or the name given, e.g. bankdocfirm_test) with DateStyle ISO, MDY, then db/schema.sql and
# db/data.sql. Run as root. It keeps what is in the database, so it can run before every start.
set -e
name=${1:-bankdocfirm}
here=$(cd "$(dirname "$0")" && pwd)
pg_ctlcluster 15 main start >/dev/null 2>&1 || true
for i in $(seq 60); do pg_isready -q -h localhost && break; sleep 0.5; done
pg() { runuser -u postgres -- psql -q -tA -v ON_ERROR_STOP=1 "$@"; }
if [ -z "$(pg -c "SELECT 1 FROM pg_roles WHERE rolname = 'bankdocfirm'")" ]; then
	pg -c "CREATE ROLE bankdocfirm LOGIN PASSWORD 'bankdocfirm'"
fi
if [ -z "$(pg -c "SELECT 1 FROM pg_database WHERE datname = '$name'")" ]; then
	pg -c "CREATE DATABASE $name OWNER bankdocfirm"
	pg -c "ALTER DATABASE $name SET DateStyle = 'ISO, MDY'"
fi
PGPASSWORD=bankdocfirm PGOPTIONS="-c client_min_messages=warning" psql -q -h localhost -U bankdocfirm -d "$name" -v ON_ERROR_STOP=1 \
	-f "$here/schema.sql" -f "$here/data.sql"
