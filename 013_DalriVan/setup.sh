# Registry values 013 (DalriVan) and its stand-ins read, in Mono's registry ($MONO_REGISTRY_PATH).
# Sourced by the setup in scripts/env.sh (reg_put merges a value into its key).
K=software/draroro.com
reg_put "$K/discovery agent" Status DONE
reg_put "$K/discovery agent" Host http://127.0.0.1:8013/
reg_put "$K/discovery agent" Proxy 127.0.0.1:8013
reg_put "$K/gravitix" Local_DNS_HostName 127.0.0.1:8013
reg_put "$K/gravitix" LocalDB YES
reg_put "$K/gravitix" SECURE_PREFIX http://
reg_put "$K/gravitix" Upload_DLL /update/gravitixisapi.dll
reg_put "$K/gravitix" sConnect "Provider=SQLOLEDB.1;Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus"
reg_put "$K/gravitix/agent" AccountID PLUS-0013
reg_put "$K/gravitix/agent" AgentID 0d1a7c2e-0013-4000-8000-000000000001
reg_put "$K/gravitix/agent" InstallText Success
reg_put "$K/gravitix/agent" Path "$ROOT/var/GravitixAgentEngine30.dll"
reg_put "$K/gravitix/subagent" AccountID PLUS-0013
reg_put "$K/gravitix/subagent" AgentID 0d1a7c2e-0013-4000-8000-000000000101
reg_put "$K/gravitix/subagent" InstallText Success
mkdir -p "$ROOT/var/storage"
reg_put "$K/update/isapi" Storage "$ROOT/var/storage"
reg_put "$K/update/isapi" ThreadLimit 25
reg_put "$K/update/isapi" ThreadLimitSP 5
reg_put "$K/update/isapi" ThreadPool 50

# Services for the service control stand-in: Port it listens on, ImagePath that starts it.
S=system/currentcontrolset/services
UPD="mono $ROOT/stubs/UpdateServer/bin/UpdateServer.exe"
reg_put "$S/draroro update" Port 8014
reg_put "$S/draroro update" ImagePath "$UPD service 8014"
reg_put "$S/w3svc" Port 8013
reg_put "$S/w3svc" ImagePath "$UPD isapi 8013 $ROOT/var/updateserver.pfx"
reg_put "$S/iisadmin" Port 8013
reg_put "$S/mssqlserver" Port 1433
reg_put "$S/sqlserveragent" Port 1433

# The certificate of the outside hosts 013 names, which the update server stand-in (isapi) answers over TLS
# after a proxy's CONNECT; Mono trusts it from the user's store. Its subject is new each time, as Mono's
# store keeps one certificate per subject.
C="$ROOT/var/updateserver"
if [ ! -f "$C.pfx" ]; then
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=www.draroro.com/OU=update server stand-in $(date +%s)" \
		-addext "subjectAltName=DNS:www.draroro.com,DNS:update.draroro.com" -keyout "$C.key" -out "$C.crt" 2>/dev/null
	openssl pkcs12 -export -in "$C.crt" -inkey "$C.key" -passout pass: -out "$C.pfx" \
		-keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1	# the PKCS#12 forms Mono reads
	cert-sync --user "$C.crt" >/dev/null
fi
