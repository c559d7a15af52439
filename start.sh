#!/usr/bin/env bash
# Starts the portal on this machine: MariaDB (creating the database when it is missing), the SQL
# Server stand-in, Mono's FastCGI server and nginx, and serves it on http://127.0.0.1:$PORT/.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
RUN=/tmp/welrino
mkdir -p $RUN

mysqladmin -u root status >/dev/null 2>&1 || service mariadb start
mysql -u root -e 'USE WelriNo' 2>/dev/null || Database/create.sh

dotnet build WelriNo.csproj -nologo -v q
dotnet build stubs/SqlServer -nologo -v q -o $RUN/sqlserver
pkill -f "$RUN/sqlserver/SqlServer.dll" || true
[ -f $RUN/fastcgi.pid ] && kill $(cat $RUN/fastcgi.pid) 2>/dev/null || true
[ -f $RUN/nginx.pid ] && nginx -c $RUN/nginx.conf -s stop || true
sleep 1

nohup dotnet $RUN/sqlserver/SqlServer.dll > $RUN/sqlserver.log 2>&1 &
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$PWD/Web/" /socket=tcp:127.0.0.1:9100 > $RUN/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
cat > $RUN/nginx.conf <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
	access_log off;
	server {
		listen 127.0.0.1:$PORT;
		root $PWD/Web;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:9100;
		}
	}
}
CONF
nginx -c $RUN/nginx.conf
for i in $(seq 1 120); do
	curl -sf -o /dev/null http://127.0.0.1:$PORT/ && break
	sleep 1
done
echo "WelriNo portal: http://127.0.0.1:$PORT/"
