#!/usr/bin/env bash
# Stops what serve-site.sh started for the run folder given (its nginx and its
# fastcgi-mono-server4), and waits until the server has gone, so a new start finds its port free.
RUN="$1"
if [ -f "$RUN/nginx/nginx.pid" ]; then
  nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" -s stop 2>/dev/null || kill "$(cat "$RUN/nginx/nginx.pid")" 2>/dev/null
  rm -f "$RUN/nginx/nginx.pid"
fi
if [ -f "$RUN/fastcgi.pid" ]; then
  PID="$(cat "$RUN/fastcgi.pid")"
  kill "$PID" 2>/dev/null
  for _ in $(seq 1 50); do
    kill -0 "$PID" 2>/dev/null || break
    sleep 0.2
  done
  rm -f "$RUN/fastcgi.pid"
fi
exit 0
