#!/usr/bin/env bash
# Builds everything and runs the tests: MariaDB on 127.0.0.1:3306 with database awcs (user awcs / awcs1234),
# the stand-in server on 127.0.0.1:18080, the WPF project, then tests/AWCS.Tests.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
DATADIR=/var/lib/mysql

# 1. MariaDB from Debian's packages
if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server mariadb-client
fi

# 2. Start it if it does not answer. Table names are case-insensitive, as on Windows: the given SQL also
#    writes tb_dept_info, tb_citizen_info, tb_cust_group. The mode is not strict: the given SQL quotes numbers
#    and writes '' for an empty one. A server started otherwise is restarted.
if mariadb-admin -uroot ping >/dev/null 2>&1 \
   && [ "$(mariadb -uroot -N -e 'SELECT @@lower_case_table_names, @@GLOBAL.sql_mode')" != $'1\tNO_ENGINE_SUBSTITUTION' ]; then
    mariadb-admin -uroot shutdown
fi
if ! mariadb-admin -uroot ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld "$DATADIR"
    chown mysql:mysql /run/mysqld "$DATADIR"
    if [ ! -d "$DATADIR/mysql" ]; then
        mariadb-install-db --user=mysql --datadir="$DATADIR" >/tmp/awcs-mariadb-install.log 2>&1
    fi
    setsid mariadbd --user=mysql --datadir="$DATADIR" --bind-address=127.0.0.1 --port=3306 \
        --socket=/run/mysqld/mysqld.sock --lower-case-table-names=1 \
        --sql-mode=NO_ENGINE_SUBSTITUTION </dev/null >/tmp/awcs-mariadb.log 2>&1 &
    for _ in $(seq 1 60); do
        mariadb-admin -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb-admin -uroot ping >/dev/null || { cat /tmp/awcs-mariadb.log; exit 1; }
fi

# 3. Database, user, schema and code rows
mariadb -uroot <<'SQL'
DROP DATABASE IF EXISTS awcs;
CREATE DATABASE awcs DEFAULT CHARACTER SET euckr COLLATE euckr_korean_ci;
CREATE USER IF NOT EXISTS 'awcs'@'127.0.0.1' IDENTIFIED BY 'awcs1234';
CREATE USER IF NOT EXISTS 'awcs'@'localhost' IDENTIFIED BY 'awcs1234';
ALTER USER 'awcs'@'127.0.0.1' IDENTIFIED BY 'awcs1234';
ALTER USER 'awcs'@'localhost' IDENTIFIED BY 'awcs1234';
GRANT ALL PRIVILEGES ON awcs.* TO 'awcs'@'127.0.0.1';
GRANT ALL PRIVILEGES ON awcs.* TO 'awcs'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb -uroot --default-character-set=utf8mb4 awcs < db/schema.sql
mariadb -uroot --default-character-set=utf8mb4 awcs < db/data.sql

# 4. The stand-in server, serving a fresh copy of files/
SERVER_PID=
cleanup() {
    if [ -n "$SERVER_PID" ]; then kill -- "-$SERVER_PID" 2>/dev/null || kill "$SERVER_PID" 2>/dev/null || true; fi
    [ -n "${FILES_DIR:-}" ] && rm -rf "$FILES_DIR"
    return 0
}
trap cleanup EXIT
if [ -f stubs/Server/Server.csproj ]; then
    dotnet build stubs/Server/Server.csproj -nologo -v q
    FILES_DIR=$(mktemp -d)
    cp -r files/. "$FILES_DIR/"
    setsid dotnet run --no-build --project stubs/Server -- --url http://127.0.0.1:18080/ --files "$FILES_DIR" \
        --db "Server=127.0.0.1;Port=3306;Database=awcs;Uid=awcs;Pwd=awcs1234" </dev/null >/tmp/awcs-server.log 2>&1 &
    SERVER_PID=$!
    for _ in $(seq 1 60); do
        curl -s -o /dev/null http://127.0.0.1:18080/ && break
        sleep 1
    done
    curl -s -o /dev/null http://127.0.0.1:18080/ || { cat /tmp/awcs-server.log; exit 1; }
fi

# 5. The WPF program, then the tests
dotnet build AWCS.csproj -nologo
dotnet test tests/AWCS.Tests -nologo
