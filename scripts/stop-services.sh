#!/usr/bin/env bash
# Stops the business services started by scripts/start-services.sh (its nginx and its
# fastcgi-mono-server4), for the same TORRADOR_SERVICES_RUN folder.
exec "$(dirname "$0")/stop-site.sh" "${TORRADOR_SERVICES_RUN:-/tmp/torrador-services}"
