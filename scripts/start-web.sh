#!/usr/bin/env bash
# Serves the web app (007) at http://127.0.0.1:8080/ (start page /LogOn/LogOn) with
# fastcgi-mono-server4 behind nginx, beside the business services on 127.0.0.1:8081, which it
# starts first with scripts/start-services.sh. Build before: dotnet build Torrador.sln.
# Stop with scripts/stop-web.sh. Runtime files (nginx config, pids, logs) go to $TORRADOR_WEB_RUN.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
WEBROOT="$ROOT/Torrador.Healthcare.Spark.Web"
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

"$ROOT/scripts/serve-site.sh" "$WEBROOT" "$RUN" "$PORT" "$FASTCGI_PORT"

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
