#!/usr/bin/env bash
# Installs what is missing, starts MariaDB with the shop's schema, builds the site and serves it at
# http://127.0.0.1:8080/ with fastcgi-mono-server4 behind nginx. ./stop.sh ends what this started.
set -eu
cd "$(dirname "$0")"
mkdir -p run/tmp src/App_Data/mail src/Uploads

missing=$(for p in mono-complete mono-fastcgi-server4 nginx-light mariadb-server libgdiplus; do
    dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

if ! mariadb-admin ping >/dev/null 2>&1; then
    install -d -o mysql -g mysql /run/mysqld
    nohup mariadbd --user=mysql --bind-address=127.0.0.1 --port=3306 >run/mariadb.log 2>&1 &
    echo $! >run/mariadb.pid
    for i in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb <db/schema.sql
mariadb <stubs/members.sql

dotnet build src/Cart.csproj -nologo -v q

nohup fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 >run/fastcgi.log 2>&1 &
echo $! >run/fastcgi.pid
nohup nginx -p "$PWD" -c conf/nginx.conf >run/nginx.log 2>&1 &
echo $! >run/nginx.pid

# The first request compiles the pages.
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/_Cart/CheckOut.aspx && exit 0
    sleep 1
done
echo "the site did not answer; see run/*.log" >&2
exit 1
