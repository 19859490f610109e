#!/usr/bin/env bash
# Serves one site's folder on 127.0.0.1:PORT until stopped: fastcgi-mono-server4 (on PORT+1000)
# behind nginx, both in the working directory this is started from.
# Usage: ./serve.sh 003_NewMetatags/src 8003
set -eu
site=$(cd "$1" && pwd)
port=$2
fcgi=$((port + 1000))
tmp=$(mktemp -d)
cat > "$tmp/nginx.conf" <<CONF
daemon off;
user root;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $tmp/body;
  fastcgi_temp_path $tmp/fastcgi;
  proxy_temp_path $tmp/proxy;
  uwsgi_temp_path $tmp/uwsgi;
  scgi_temp_path $tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
fastcgi-mono-server4 "/applications=/:$site" "/socket=tcp:127.0.0.1:$fcgi" &
fcgi_pid=$!
nginx -p "$tmp" -c "$tmp/nginx.conf" &
nginx_pid=$!
trap 'kill $fcgi_pid $nginx_pid 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 0' TERM INT
wait
