#!/usr/bin/env bash
# Stops the web app started by scripts/start-web.sh (its nginx and its fastcgi-mono-server4).
RUN="${TORRADOR_WEB_RUN:-/tmp/torrador-web}"
if [ -f "$RUN/nginx/nginx.pid" ]; then
  nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" -s stop 2>/dev/null || kill "$(cat "$RUN/nginx/nginx.pid")" 2>/dev/null
  rm -f "$RUN/nginx/nginx.pid"
fi
if [ -f "$RUN/fastcgi.pid" ]; then
  PID="$(cat "$RUN/fastcgi.pid")"
  kill "$PID" 2>/dev/null
  # Wait until it has gone, so a new start finds its port free.
  for _ in $(seq 1 50); do
    kill -0 "$PID" 2>/dev/null || break
    sleep 0.2
  done
  rm -f "$RUN/fastcgi.pid"
fi
exit 0
