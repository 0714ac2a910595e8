# Sourced by test.sh and start.sh: the environment, the packages, the setup and the web server.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$ROOT/var/registry"
export MONO_EVENTLOG_TYPE="local:$ROOT/var/eventlog"
export NTLM_USER_FILE="$ROOT/stubs/SqlServer/windows-users"	# Windows sign-in (integrated security) to the SQL Server stand-in
CONN="Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus"
# virtual path, part folder, fastcgi port, basic auth (the Windows sign-in stand-in)
SITES="/:003_FenmeFen:9003:auth /GARROLIA:001_DraroRoUpdateServicesGARROLIA:9001: /IntegrationPoint:007_IntegrationPoint:9007: /VelraVel:014_VelraVelPLUSXWS:9014: /AgentCenter:004_AgentCenter:9004: /Infragistics:002_InfragisticsWebUI:9002:"

install_packages() {
	local need=""
	command -v mono >/dev/null || need="$need mono-complete"
	command -v fastcgi-mono-server4 >/dev/null || need="$need mono-fastcgi-server4"
	command -v nginx >/dev/null || need="$need nginx-light"
	command -v mariadbd >/dev/null || need="$need mariadb-server"
	command -v xvfb-run >/dev/null || need="$need xvfb xauth"
	[ -e /etc/gss/mech.d/mech.ntlmssp.conf ] || need="$need gss-ntlmssp"
	[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/libgdiplus.so.0 ] || need="$need libgdiplus"
	command -v openssl >/dev/null || need="$need openssl"
	command -v cert-sync >/dev/null || need="$need ca-certificates-mono"
	if [ -n "$need" ]; then
		apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
	fi
}

# Registry values the parts read (Mono keeps the registry in files); a value is merged into its key.
reg_put() { # key (under LocalMachine, lower case, / separated) name value
	local f="$MONO_REGISTRY_PATH/LocalMachine/$1/values.xml"
	mkdir -p "$(dirname "$f")"
	{
		echo "<values>"
		[ -f "$f" ] && tr '\n' ' ' <"$f" | sed 's|</value>|</value>\n|g' | grep -o '<value name="[^"]*".*</value>' | grep -v "^<value name=\"$2\""
		printf '<value name="%s" type="string">%s</value>\n' "$2" "$3"
		echo "</values>"
	} >"$f.new" && mv "$f.new" "$f"
}

setup() {
	mkdir -p "$ROOT/var/log" "$ROOT/var/run/sites" "$ROOT/var/eventlog/Application/Application"	# Windows' own Application log
	reg_put software/draroro.com/gravitix sNetConnect "$CONN"
	source "$ROOT/013_DalriVan/setup.sh"
}

site_start() { # virtual path, part folder, fastcgi port, auth
	local vpath=$1 part=$2 port=$3 auth=$4 loc=$1 n=${2%%_*}
	[ "$loc" = / ] || loc="$vpath/"
	[ -f "$ROOT/var/run/$n.pid" ] && kill "$(cat "$ROOT/var/run/$n.pid")" 2>/dev/null
	local i; for i in $(seq 1 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null || break; sleep 0.2; done
	{
		echo "location $loc {"
		[ -n "$auth" ] && echo "	auth_basic \"PLUS\"; auth_basic_user_file $ROOT/web/htpasswd;"
		echo "	fastcgi_pass 127.0.0.1:$port; include /etc/nginx/fastcgi_params;"
		echo "	fastcgi_param PATH_INFO \"\"; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param LOGON_USER \$remote_user; fastcgi_param SERVER_NAME \$host; fastcgi_index Default.aspx;"
		echo "}"
		[ "$vpath" = / ] || echo "location = $vpath { return 301 $vpath/; }"
	} > "$ROOT/var/run/sites/$n.conf"
	(cd "$ROOT/$part/site" && exec fastcgi-mono-server4 --applications="$vpath:$ROOT/$part/site" \
		--socket="tcp:127.0.0.1:$port" --logfile="$ROOT/var/log/$n.log" --loglevels=Standard \
		>>"$ROOT/var/log/$n.out" 2>&1) &
	echo $! > "$ROOT/var/run/$n.pid"
	echo "http://localhost$loc  ($part)"
}

web_start() {
	local site
	rm -f "$ROOT"/var/run/sites/*.conf
	for site in $SITES; do
		IFS=: read vpath part port auth <<< "$site"
		[ -d "$ROOT/$part/site/bin" ] && site_start "$vpath" "$part" "$port" "$auth"
	done
	sed "s|@ROOT@|$ROOT|g" "$ROOT/web/nginx.conf" > "$ROOT/var/run/nginx.conf"
	nginx -c "$ROOT/var/run/nginx.conf"
}

# The update server that 013 checks: its web side (8013) and its Windows service (8014), both stand-ins.
updateserver_start() {
	updateserver_stop
	mono "$ROOT/stubs/UpdateServer/bin/UpdateServer.exe" isapi 8013 "$ROOT/var/updateserver.pfx" >>"$ROOT/var/log/updateserver.log" 2>&1 &
	mono "$ROOT/stubs/UpdateServer/bin/UpdateServer.exe" service 8014 >>"$ROOT/var/log/updateserver.log" 2>&1 &
}

updateserver_stop() {
	pkill -f "$ROOT/stubs/UpdateServer/bin/UpdateServer.exe" 2>/dev/null
	return 0
}

web_stop() {
	[ -f "$ROOT/var/run/nginx.pid" ] && nginx -c "$ROOT/var/run/nginx.conf" -s stop 2>/dev/null
	local p
	for p in "$ROOT"/var/run/[0-9]*.pid; do
		[ -f "$p" ] && kill "$(cat "$p")" 2>/dev/null; rm -f "$p"
	done
	pkill -f "fastcgi-mono-server4.*$ROOT" 2>/dev/null
	return 0
}
