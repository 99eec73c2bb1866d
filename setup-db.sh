#!/usr/bin/env bash
# Starts PostgreSQL 15 on localhost, creates the project's role and database, loads the schema
# and the example's suppliers. It can run again on a database that already exists.
set -euo pipefail
cd "$(dirname "$0")"
if [ ! -d /etc/postgresql/15/main ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE sgr LOGIN PASSWORD ''sgr''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'sgr')\gexec
SELECT 'CREATE DATABASE sgr OWNER sgr' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'sgr')\gexec
SQL
PGPASSWORD=sgr PGOPTIONS=--client-min-messages=warning psql -q -h localhost -U sgr -d sgr -v ON_ERROR_STOP=1 -f src/Database/schema.sql -f example/suppliers.sql
