#!/usr/bin/env bash
# Stops the web app started by scripts/start-web.sh (its nginx and its fastcgi-mono-server4).
exec "$(dirname "$0")/stop-site.sh" "${TORRADOR_WEB_RUN:-/tmp/torrador-web}"
