#!/bin/bash
# 在本机启动站点：生成，启动 SQL Server 替代品（由 db/schema.sql 新建数据库，或用给出的数据库文件，
# 多次启动间保留）、短信网关、任务服务引擎与邮件服务器的替代品和 Web 宿主，并输出站点地址。
# Ctrl+C 全部停止。      ./start.sh [数据库文件]      （站点端口：PORT，默认 8080）
set -euo pipefail
cd "$(dirname "$0")"
SQL_PORT=14330   # web/Web.config 中连接字符串的端口
dotnet build src/Site.csproj
dotnet build stubs/SqlServer/SqlServer.csproj
dotnet build stubs/WebHost/WebHost.csproj
dotnet build stubs/SmsGateway/SmsGateway.csproj
dotnet build stubs/TaskServiceEngine/TaskServiceEngine.csproj
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe --port $SQL_PORT --schema db/schema.sql ${1:+--db "$1"} &
SQL_PID=$!
# 短信网关替代品，即 web/Web.config 中 system.net/defaultProxy 的代理
mono stubs/SmsGateway/bin/Debug/net48/SmsGateway.exe --port 14331 &
SMS_PID=$!
# 任务服务引擎替代品：web/Web.config 的 TaskServiceEnginePort（归档上传与步骤事件提交到这里）
mono stubs/TaskServiceEngine/bin/Debug/net48/TaskServiceEngine.exe --port 8011 &
TASK_PID=$!
# web/Web.config 中 mailSettings 的邮件服务器（Debian 的 aiosmtpd）：邮件存入 /tmp/JALSALIA/Mail/new
mkdir -p /tmp/JALSALIA/Mail/{tmp,new,cur}
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox /tmp/JALSALIA/Mail &
SMTP_PID=$!
trap 'kill $SQL_PID $SMS_PID $TASK_PID $SMTP_PID 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$SQL_PORT) 2>/dev/null; do
  kill -0 $SQL_PID
  sleep 0.2
done
mono stubs/WebHost/bin/Debug/net48/WebHost.exe --port "${PORT:-8080}" --root web
