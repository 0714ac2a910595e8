#!/usr/bin/env bash
# Starts the system for use: the database (MariaDB behind the SQL Server stand-in, data kept in var/)
# and the web server, then prints the addresses. ./start.sh stop stops them.
source "$(dirname "$0")/scripts/env.sh"
source "$ROOT/stubs/SqlServer/service.sh"
if [ "$1" = stop ]; then
	web_stop
	updateserver_stop
	sqlserver_stop
	exit 0
fi
install_packages
dotnet build "$ROOT/Program.sln" -nologo -v q || exit 1
setup
sqlserver_start keep || exit 1; echo "SQL Server stand-in: 127.0.0.1:1433 ($CONN)"
web_stop
web_start
updateserver_start
echo "update server stand-in: http://127.0.0.1:8013/ (service on 8014)"
