#!/usr/bin/env bash
# 构建并启动后端：fastcgi-mono-server4（127.0.0.1:$FCGI_PORT）在 nginx（http://127.0.0.1:$PORT/）之后；Ctrl-C 全部停止。
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
run="$root/.run"
mkdir -p "$run/tmp"

dotnet build src/DALMERO.ApplicationService.csproj -nologo -v q
dotnet build stubs/WeChatApi/WeChatApi.csproj -nologo -v q
# 微信服务器 API 的替代品，地址取自 Web.config 的 WeChatApiUrl
wechat=$(sed -n 's/.*key="WeChatApiUrl" value="\([^"]*\)".*/\1/p' web/Web.config)

cat > "$run/nginx.conf" <<CONF
$( [ "$(id -u)" = 0 ] && echo "user root;" )
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/tmp;
    fastcgi_temp_path $run/tmp;
    proxy_temp_path $run/tmp;
    uwsgi_temp_path $run/tmp;
    scgi_temp_path $run/tmp;
    server {
        listen 127.0.0.1:$PORT;
        client_max_body_size 4m;
        root $root/web;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap stop EXIT
trap 'exit 0' INT TERM

mono stubs/WeChatApi/bin/Debug/net48/WeChatApi.exe "$wechat" > "$run/wechat.log" 2>&1 &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$root/web" /socket=tcp:127.0.0.1:$FCGI_PORT > "$run/fastcgi.log" 2>&1 &
pids+=($!)
nginx -c "$run/nginx.conf" -p "$run" -g 'daemon off;' &
pids+=($!)
echo "Back end: http://127.0.0.1:$PORT/Gateway.ashx (Ctrl-C stops)"
wait
