#!/usr/bin/env bash
# Serves the web API on 127.0.0.1: builds it when a source is newer than bin/BRAVATO.API.dll, starts
# PostgreSQL (a private cluster on 127.0.0.1:55432, database and user "bravato", loaded with
# App_Data/AuditLog.sql), fastcgi-mono-server4 and nginx, and prints the URL.
#   run.sh [port]   start (port: the argument, else $API_PORT, else 8080)
#   run.sh stop     stop all three
# Works as root (PostgreSQL then runs as the postgres user). Logs and state: $API_RUN_DIR, by default a folder
# in /tmp named after this checkout.
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(dirname "$HERE")"
RUN="${API_RUN_DIR:-/tmp/bravato-api-$(printf %s "$HERE" | md5sum | cut -c1-8)}"
PGPORT=55432
PGBIN="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
AS_PG=()
[ "$(id -u)" = 0 ] && AS_PG=(runuser -u postgres --)

stop() {
  for service in nginx fastcgi; do
    [ -f "$RUN/$service.pid" ] && kill "$(cat "$RUN/$service.pid")" 2>/dev/null || true
    rm -f "$RUN/$service.pid"
  done
  [ -f "$RUN/pg/data/postmaster.pid" ] && "${AS_PG[@]}" "$PGBIN/pg_ctl" -D "$RUN/pg/data" -m fast -w stop >/dev/null || true
}

if [ "${1:-}" = stop ]; then stop; echo "stopped"; exit 0; fi
PORT="${1:-${API_PORT:-8080}}"
stop

# Build when the assembly is missing or older than a source file of any part.
if [ ! -f "$HERE/bin/BRAVATO.API.dll" ] || [ -n "$(find "$ROOT" \( -name bin -o -name obj -o -name .git \) -prune -o \
    \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' -o -name '*.props' \) -newer "$HERE/bin/BRAVATO.API.dll" -print -quit)" ]; then
  dotnet build "$HERE/BRAVATO.API.csproj" -nologo -v q
fi

# PostgreSQL: the cluster is made once; the schema is (re)loaded into a new database when AuditLog.sql changes.
mkdir -p "$RUN/pg" "$RUN/eventlog" "$RUN/nginx"
[ "$(id -u)" = 0 ] && chmod 755 "$RUN" && chown postgres: "$RUN/pg"
if [ ! -f "$RUN/pg/data/PG_VERSION" ]; then
  "${AS_PG[@]}" "$PGBIN/initdb" -D "$RUN/pg/data" -U bravato --auth=trust -E UTF8 >"$RUN/pg/initdb.log"
fi
"${AS_PG[@]}" "$PGBIN/pg_ctl" -D "$RUN/pg/data" -l "$RUN/pg/postgres.log" -w \
  -o "-c listen_addresses=127.0.0.1 -p $PGPORT -c unix_socket_directories='$RUN/pg'" start >/dev/null
SCHEMA="$(md5sum <"$HERE/App_Data/AuditLog.sql")"
if [ "$(cat "$RUN/schema.md5" 2>/dev/null)" != "$SCHEMA" ]; then
  export PGOPTIONS="-c client_min_messages=warning"
  psql=("$PGBIN/psql" -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p $PGPORT -U bravato)
  "${psql[@]}" -d postgres -c "DROP DATABASE IF EXISTS bravato" -c "CREATE DATABASE bravato"
  "${psql[@]}" -d bravato -f "$HERE/App_Data/AuditLog.sql" >/dev/null
  echo "$SCHEMA" >"$RUN/schema.md5"
fi

# The application, run from this folder (Web.config's relative paths); MONO_IOMAP for the code's backslash paths;
# the event log goes to files.
rm -f "$RUN/fcgi.sock"
cd "$HERE"
MONO_IOMAP=all MONO_EVENTLOG_TYPE="local:$RUN/eventlog" nohup fastcgi-mono-server4 --applications="/:$HERE" \
  --socket=unix --filename="$RUN/fcgi.sock" </dev/null >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"

cat >"$RUN/nginx.conf" <<EOF
$([ "$(id -u)" = 0 ] && echo "user root;")
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 50m;
  fastcgi_read_timeout 300s;
  server {
    listen 127.0.0.1:$PORT;
    root $HERE;
    location ~ ^/(bin|obj|src|App_Data)/|\.(sh|cs|csproj|config|sql|asax)$ { return 404; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass unix:$RUN/fcgi.sock;
    }
  }
}
EOF
nginx -e "$RUN/nginx-error.log" -p "$RUN/nginx" -c "$RUN/nginx.conf"

# Wait for the application's first answer (it compiles Global.asax and starts on the first request).
for _ in $(seq 120); do
  code="$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/swagger/docs/v1" || true)"
  [ "$code" = 200 ] && { echo "BRAVATO.API: http://127.0.0.1:$PORT/ (stop: $0 stop; logs: $RUN)"; exit 0; }
  sleep 0.5
done
echo "BRAVATO.API did not answer on port $PORT (last status $code); see $RUN/fastcgi.log and $RUN/nginx-error.log" >&2
exit 1
