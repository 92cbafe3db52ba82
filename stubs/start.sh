#!/usr/bin/env bash
# Starts what the DataProvider needs on this machine: MariaDB (installed from Debian's packages when
# missing) with the database lm made afresh from DataProvider/LicenceDB.sql, and the SQL Server
# stand-in (stubs/SqlServer) in the background on 127.0.0.1:${SQLSTUB_PORT:-14330}, its output in
# stubs/SqlServer/standin.log and its process id in stubs/SqlServer/standin.pid. Returns once it listens.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    (mariadbd-safe >/dev/null 2>&1 &)
    for _ in $(seq 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "DROP DATABASE IF EXISTS lm; CREATE DATABASE lm;
    CREATE OR REPLACE USER 'lm'@'localhost' IDENTIFIED BY 'lm'; GRANT ALL ON lm.* TO 'lm'@'localhost';"
mariadb lm < DataProvider/LicenceDB.sql

pidfile=stubs/SqlServer/standin.pid
[ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
dotnet build stubs/SqlServer -v q -nologo >/dev/null
nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll > stubs/SqlServer/standin.log 2>&1 &
echo $! > "$pidfile"
for _ in $(seq 60); do
    (echo > "/dev/tcp/127.0.0.1/${SQLSTUB_PORT:-14330}") 2>/dev/null && exit 0
    sleep 1
done
echo "the SQL Server stand-in did not start: see stubs/SqlServer/standin.log" >&2
exit 1
