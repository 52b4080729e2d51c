#!/usr/bin/env bash
# Installs what this machine lacks (Debian's packages), starts PostgreSQL and creates the rtgs
# database with db/schema.sql and db/seed.sql when it is not there yet, and makes the folders
# of src/App.config. Sourced by test.sh and start.sh.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v xvfb-run >/dev/null || need+=(xvfb)
/usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null || need+=(python3-pyftpdlib)
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

export PGOPTIONS="-c client_min_messages=warning"
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
psql_pg() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA $*"; }
if [ -z "$(psql_pg "-c \"SELECT 1 FROM pg_roles WHERE rolname='rtgs'\"")" ]; then
    psql_pg "-c \"CREATE ROLE rtgs LOGIN PASSWORD 'rtgs'\""
fi
if [ -z "$(psql_pg "-c \"SELECT 1 FROM pg_database WHERE datname='rtgs'\"")" ]; then
    psql_pg "-c \"CREATE DATABASE rtgs OWNER rtgs\""
    PGPASSWORD=rtgs psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U rtgs -d rtgs -f "$ROOT/db/schema.sql" -f "$ROOT/db/seed.sql"
fi

mkdir -p /tmp/rtgs/inward /tmp/rtgs/backup /tmp/rtgs/outward/complete /tmp/rtgs/stp /tmp/rtgs/ftp/inbox /tmp/rtgs/ftp/complete
touch /tmp/rtgs/stp/stp.log
