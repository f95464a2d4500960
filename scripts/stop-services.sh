#!/usr/bin/env bash
# Stops the business services started by scripts/start-services.sh (its nginx and its
# fastcgi-mono-server4), for the same TORRADOR_SERVICES_RUN folder.
RUN="${TORRADOR_SERVICES_RUN:-/tmp/torrador-services}"
if [ -f "$RUN/nginx/nginx.pid" ]; then
  nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" -s stop 2>/dev/null || kill "$(cat "$RUN/nginx/nginx.pid")" 2>/dev/null
  rm -f "$RUN/nginx/nginx.pid"
fi
if [ -f "$RUN/fastcgi.pid" ]; then
  kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
  rm -f "$RUN/fastcgi.pid"
fi
exit 0
