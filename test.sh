#!/usr/bin/env bash
# The one test command: installs what is missing, builds, starts a fresh database and the web server,
# runs the tests, stops what it started and exits with the tests' status.
source "$(dirname "$0")/scripts/env.sh"
source "$ROOT/stubs/SqlServer/service.sh"
install_packages
dotnet build "$ROOT/Program.sln" -nologo -v q || exit 1
rm -rf "$ROOT/var/eventlog"
setup
stop_all() { web_stop; updateserver_stop; sqlserver_stop; }
trap stop_all EXIT
sqlserver_start fresh || exit 1
web_stop; web_start
updateserver_start
status=0
xvfb-run -a dotnet test "$ROOT/Program.sln" --no-build -nologo -m:1 || status=$?
exit $status
