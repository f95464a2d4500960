#!/usr/bin/env bash
# Serves the web app (007) at http://127.0.0.1:8080/ (start page /LogOn/LogOn) with
# fastcgi-mono-server4 behind nginx, beside the business services on 127.0.0.1:8081, which it
# starts first with scripts/start-services.sh. Build before: dotnet build Torrador.sln.
# Stop with scripts/stop-web.sh. Runtime files (nginx config, pids, logs) go to $TORRADOR_WEB_RUN.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
WEBROOT="$ROOT/007_TorradorHealthcareSparkWeb/src"
RUN="${TORRADOR_WEB_RUN:-/tmp/torrador-web}"
PORT=8080
FASTCGI_PORT=9080

if [ ! -f "$WEBROOT/bin/Torrador.Healthcare.Spark.Web.dll" ]; then
  echo "build first: dotnet build Torrador.sln" >&2
  exit 1
fi

if [ -x "$ROOT/scripts/start-services.sh" ]; then
  "$ROOT/scripts/start-services.sh"
fi

"$ROOT/scripts/stop-web.sh" >/dev/null 2>&1 || true
mkdir -p "$RUN/nginx" "$WEBROOT/Images/TempImages"

cat > "$RUN/nginx/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 256; }
http {
  access_log off;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 100m;
  fastcgi_read_timeout 600s;
  server {
    listen 127.0.0.1:$PORT;
    root $WEBROOT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF

cd "$WEBROOT"
MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$WEBROOT" --socket=tcp:127.0.0.1:$FASTCGI_PORT \
  > "$RUN/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx"

# The first request compiles the views, so it may take a while.
for _ in $(seq 1 120); do
  if [ "$(curl -s -m 60 -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/LogOn/LogOn")" = 200 ]; then
    echo "web app: http://127.0.0.1:$PORT/LogOn/LogOn"
    exit 0
  fi
  sleep 1
done
echo "web app did not answer; see $RUN/fastcgi.log" >&2
exit 1
