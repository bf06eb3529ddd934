#!/bin/bash
# Starts the site on this machine: builds, starts the SQL Server stand-in (a fresh database from db/schema.sql,
# or the database file given, kept between starts) and the web host, and prints the site's address.
# Ctrl+C stops both.      ./start.sh [database-file]      (the site's port: PORT, default 8080)
set -euo pipefail
cd "$(dirname "$0")"
SQL_PORT=14330   # the port of web/Web.config's connection strings
dotnet build src/Site.csproj
dotnet build stubs/SqlServer/SqlServer.csproj
dotnet build stubs/WebHost/WebHost.csproj
dotnet build stubs/SmsGateway/SmsGateway.csproj
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe --port $SQL_PORT --schema db/schema.sql ${1:+--db "$1"} &
SQL_PID=$!
# the SMS gateway stand-in, the proxy of web/Web.config's system.net/defaultProxy
mono stubs/SmsGateway/bin/Debug/net48/SmsGateway.exe --port 14331 &
SMS_PID=$!
# the mail server of web/Web.config's mailSettings (Debian's aiosmtpd): messages land in /tmp/JALSALIA/Mail/new
mkdir -p /tmp/JALSALIA/Mail/{tmp,new,cur}
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox /tmp/JALSALIA/Mail &
SMTP_PID=$!
trap 'kill $SQL_PID $SMS_PID $SMTP_PID 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$SQL_PORT) 2>/dev/null; do
  kill -0 $SQL_PID
  sleep 0.2
done
mono stubs/WebHost/bin/Debug/net48/WebHost.exe --port "${PORT:-8080}" --root web
