# Starts and stops the SQL Server stand-in: MariaDB (data in var/mariadb) and the TDS listener on
# 127.0.0.1:1433 (stubs/SqlServer). Sourced by test.sh and start.sh; the listener must be built first.
#   sqlserver_start fresh   drops and reloads the databases msdb (msdb.sql) and PLUS (db/*.sql)
#   sqlserver_start keep    keeps the data under var/ (loads db/*.sql only into a new data dir)
#   sqlserver_stop
SQLSERVER_ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/../.." && pwd)"
SQLSERVER_VAR="$SQLSERVER_ROOT/var"
SQLSERVER_SOCK="$SQLSERVER_VAR/mariadb.sock"
SQLSERVER_MYPORT=3307

sqlserver_sql() {
	mariadb --socket="$SQLSERVER_SOCK" -u "$(id -un)" "$@"
}

sqlserver_start() {
	local mode="${1:-keep}" fresh_dir=0 i
	mkdir -p "$SQLSERVER_VAR"
	if [ ! -d "$SQLSERVER_VAR/mariadb/mysql" ]; then
		mariadb-install-db --user="$(id -un)" --datadir="$SQLSERVER_VAR/mariadb" \
			--auth-root-authentication-method=socket --skip-test-db >"$SQLSERVER_VAR/mariadb-install.log" 2>&1 || {
			cat "$SQLSERVER_VAR/mariadb-install.log"; return 1; }
		fresh_dir=1
	fi
	if ! sqlserver_sql -e "SELECT 1" >/dev/null 2>&1; then
		mariadbd --no-defaults --user="$(id -un)" --datadir="$SQLSERVER_VAR/mariadb" --socket="$SQLSERVER_SOCK" \
			--pid-file="$SQLSERVER_VAR/mariadb.pid" --bind-address=127.0.0.1 --port=$SQLSERVER_MYPORT \
			--lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
			--skip-name-resolve --log-error="$SQLSERVER_VAR/mariadb.log" >/dev/null 2>&1 &
		for i in $(seq 1 60); do
			sqlserver_sql -e "SELECT 1" >/dev/null 2>&1 && break
			sleep 0.5
		done
		sqlserver_sql -e "SELECT 1" >/dev/null || { tail -20 "$SQLSERVER_VAR/mariadb.log"; return 1; }
	fi
	sqlserver_sql -e "CREATE USER IF NOT EXISTS 'plus'@'%' IDENTIFIED BY 'plus';
		CREATE USER IF NOT EXISTS 'plus'@'localhost' IDENTIFIED BY 'plus';" || return 1
	if [ "$mode" = fresh ] || [ $fresh_dir = 1 ]; then
		sqlserver_sql -e "DROP DATABASE IF EXISTS PLUS; DROP DATABASE IF EXISTS msdb;" || return 1
	fi
	if ! sqlserver_sql -e "USE PLUS" >/dev/null 2>&1; then
		sqlserver_sql -e "CREATE DATABASE IF NOT EXISTS PLUS; CREATE DATABASE IF NOT EXISTS msdb;" || return 1
		for f in "$SQLSERVER_ROOT/stubs/SqlServer/msdb.sql" "$SQLSERVER_ROOT"/db/*.sql; do
			[ -f "$f" ] || continue
			sqlserver_sql PLUS <"$f" || { echo "error loading $f" >&2; return 1; }
		done
	fi
	sqlserver_sql -e "GRANT ALL ON PLUS.* TO 'plus'@'%'; GRANT ALL ON msdb.* TO 'plus'@'%';
		GRANT ALL ON PLUS.* TO 'plus'@'localhost'; GRANT ALL ON msdb.* TO 'plus'@'localhost';" || return 1
	if [ -f "$SQLSERVER_VAR/sqlserver.pid" ] && kill -0 "$(cat "$SQLSERVER_VAR/sqlserver.pid")" 2>/dev/null; then
		return 0
	fi
	SQLSERVER_MYSQL="Server=127.0.0.1;Port=$SQLSERVER_MYPORT" NTLM_USER_FILE="${NTLM_USER_FILE:-$SQLSERVER_ROOT/stubs/SqlServer/windows-users}" \
		mono "$SQLSERVER_ROOT/stubs/SqlServer/bin/SqlServer.exe" >>"$SQLSERVER_VAR/sqlserver.log" 2>&1 &
	echo $! >"$SQLSERVER_VAR/sqlserver.pid"
	for i in $(seq 1 60); do
		(exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && return 0
		sleep 0.5
	done
	echo "the SQL Server stand-in did not start; see var/sqlserver.log" >&2
	return 1
}

sqlserver_stop() {
	if [ -f "$SQLSERVER_VAR/sqlserver.pid" ]; then
		local pid; pid="$(cat "$SQLSERVER_VAR/sqlserver.pid")"
		kill "$pid" 2>/dev/null
		for i in $(seq 1 40); do kill -0 "$pid" 2>/dev/null || break; sleep 0.25; done
		rm -f "$SQLSERVER_VAR/sqlserver.pid"
	fi
	if [ -f "$SQLSERVER_VAR/mariadb.pid" ]; then
		kill "$(cat "$SQLSERVER_VAR/mariadb.pid")" 2>/dev/null
		for i in $(seq 1 40); do [ -f "$SQLSERVER_VAR/mariadb.pid" ] || break; sleep 0.5; done
	fi
}
