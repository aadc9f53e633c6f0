#!/bin/bash
# Serves an ASP.NET Web Forms site folder on 127.0.0.1 with fastcgi-mono-server4 behind nginx.
# Usage: ./serve.sh SITE_FOLDER [PORT]   (a free port is taken when none is given; Ctrl-C stops it)
set -e
[ -d "$1" ] || { echo "usage: $0 SITE_FOLDER [PORT]" >&2; exit 2; }
site=$(cd "$1" && pwd)
free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
port=${2:-$(free_port)}
fcgi=$(free_port)
work=$(mktemp -d)
mkdir -p "$work/logs"
cat > "$work/nginx.conf" <<CONF
worker_processes 1;
pid $work/nginx.pid;
error_log $work/logs/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $work/body;
  fastcgi_temp_path $work/fastcgi;
  proxy_temp_path $work/proxy;
  uwsgi_temp_path $work/uwsgi;
  scgi_temp_path $work/scgi;
  server {
    listen 127.0.0.1:$port;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$fcgi;
    }
    root $site;
  }
}
CONF
pids=()
cleanup() { kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; rm -rf "$work"; }
trap cleanup EXIT
trap 'exit 0' INT TERM
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi /printlog=false >"$work/logs/mono.log" 2>&1 &
pids+=($!)
nginx -p "$work" -c "$work/nginx.conf" -g 'daemon off;' &
pids+=($!)
echo "Serving $site at http://127.0.0.1:$port/"
wait -n "${pids[@]}"
