#!/usr/bin/env bash
# Serves the business services (012) with fastcgi-mono-server4 behind nginx on 127.0.0.1:
# http://127.0.0.1:$TORRADOR_SERVICES_PORT/<Service>.svc/<Operation> (POST, JSON), port 8081 by
# default. Creates the SQLite database Torrador.Healthcare.Spark.Business/App_Data/spark.db
# from db/ when it does not exist yet. Build before: dotnet build Torrador.sln.
# Stop with scripts/stop-services.sh. Settings (environment):
#   TORRADOR_SERVICES_PORT          nginx port (default 8081)
#   TORRADOR_SERVICES_FASTCGI_PORT  fastcgi-mono-server4 port (default 9081)
#   TORRADOR_SERVICES_RUN           folder for the nginx config, pids and logs (default /tmp/torrador-services)
#   TORRADOR_SERVICES_OWN_DATABASE  when set, serves the site from $TORRADOR_SERVICES_RUN/site (links to
#                                   the real one) with a new database of its own in its App_Data
#   TORRADOR_SERVICES_REPORT_WINDOW when set (start-end, e.g. 00:00-23:59), serves the site from
#                                   $TORRADOR_SERVICES_RUN/site too, its Web.config sending due report
#                                   schedules in that window (ReportScheduleStartTime, ReportScheduleEndTime)
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
SITE="$ROOT/Torrador.Healthcare.Spark.Business"
RUN="${TORRADOR_SERVICES_RUN:-/tmp/torrador-services}"
PORT="${TORRADOR_SERVICES_PORT:-8081}"
FASTCGI_PORT="${TORRADOR_SERVICES_FASTCGI_PORT:-9081}"

if [ ! -f "$SITE/bin/Torrador.Healthcare.Spark.Business.dll" ]; then
  echo "build first: dotnet build Torrador.sln" >&2
  exit 1
fi

TORRADOR_SERVICES_RUN="$RUN" "$ROOT/scripts/stop-services.sh" >/dev/null 2>&1 || true
mkdir -p "$RUN/nginx" "$RUN/logs" "$RUN/reports" "$SITE/App_Data" "$SITE/ExcelFileUpload" /tmp/torrador-services/logs /tmp/torrador-services/reports
WINDOW="${TORRADOR_SERVICES_REPORT_WINDOW:-}"
if [ -n "${TORRADOR_SERVICES_OWN_DATABASE:-}$WINDOW" ]; then
  rm -rf "$RUN/site" && mkdir -p "$RUN/site"
  for entry in "$SITE"/*; do ln -s "$entry" "$RUN/site/"; done
  [ -z "${TORRADOR_SERVICES_OWN_DATABASE:-}" ] || { rm "$RUN/site/App_Data" && mkdir "$RUN/site/App_Data"; }
  [ -z "$WINDOW" ] || { rm "$RUN/site/Web.config" && sed -e "/\"ReportScheduleStartTime\"/s/value=\"[^\"]*\"/value=\"${WINDOW%-*}\"/" \
    -e "/\"ReportScheduleEndTime\"/s/value=\"[^\"]*\"/value=\"${WINDOW#*-}\"/" "$SITE/Web.config" > "$RUN/site/Web.config"; }
  SITE="$RUN/site"
fi
if [ ! -f "$SITE/App_Data/spark.db" ]; then
  # Made under another name and moved in, so instances started side by side share one database.
  "$ROOT/db/create.sh" "$SITE/App_Data/spark.db.$$"
  mv -n "$SITE/App_Data/spark.db.$$" "$SITE/App_Data/spark.db"
  rm -f "$SITE/App_Data/spark.db.$$"
fi

"$ROOT/scripts/serve-site.sh" "$SITE" "$RUN" "$PORT" "$FASTCGI_PORT"

# The first request starts the application and builds the service host.
for _ in $(seq 1 120); do
  code="$(curl -s -m 60 -o /dev/null -w '%{http_code}' -X POST -H 'Content-Type: application/json' -d '{}' "http://127.0.0.1:$PORT/UserAuthentication.svc/GetAuthenticationMode" || true)"
  if [ "$code" = 200 ]; then
    echo "business services: http://127.0.0.1:$PORT/<Service>.svc"
    exit 0
  fi
  sleep 1
done
echo "business services did not answer; see $RUN/fastcgi.log" >&2
exit 1
