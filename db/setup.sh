#!/bin/sh
# Starts the local PostgreSQL cluster when it is down, creates the role and the database of
# src/App.config and (re)loads db/exporttask.sql. Safe to run again: the schema is rebuilt.
set -e
cd "$(dirname "$0")"
if ! pg_lsclusters -h | grep -q online; then
	pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1 {print $1}')" "$(pg_lsclusters -h | awk 'NR==1 {print $2}')" start
fi
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE exporttask LOGIN PASSWORD ''exporttask''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'exporttask') \gexec
SELECT 'CREATE DATABASE exporttask OWNER exporttask' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'exporttask') \gexec
SQL
PGPASSWORD=exporttask psql -q -v ON_ERROR_STOP=1 -h localhost -U exporttask -d exporttask -f exporttask.sql
