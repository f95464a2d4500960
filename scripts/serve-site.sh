#!/usr/bin/env bash
# Serves an ASP.NET site folder with fastcgi-mono-server4 behind nginx on 127.0.0.1, for
# start-services.sh and start-web.sh: serve-site.sh <site folder> <run folder> <port> <fastcgi port>.
# The nginx config, pids and logs go to the run folder; stop with stop-site.sh <run folder>.
set -euo pipefail
SITE="$1"
RUN="$2"
PORT="$3"
FASTCGI_PORT="$4"
mkdir -p "$RUN/nginx"

cat > "$RUN/nginx/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 256; }
http {
  access_log $RUN/nginx/access.log;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 100m;
  fastcgi_read_timeout 600s;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF

cd "$SITE"
MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$FASTCGI_PORT \
  > "$RUN/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx"
