#!/usr/bin/env bash
# Stand-in for the MySQL archive server: starts a private MariaDB server on 127.0.0.1:3307 with its
# own data folder (MARIADB_DIR, default /tmp/dbmanager-mariadb), root with an empty password over
# TCP, table names case-insensitive, utf8mb4 and no strict SQL mode, as the archive SQL expects.
# Does nothing when the server already answers.
set -euo pipefail
dir="${MARIADB_DIR:-/tmp/dbmanager-mariadb}"
port=3307
ping() { mariadb-admin --protocol=tcp -h 127.0.0.1 -P "$port" -u root ping >/dev/null 2>&1; }
ping && exit 0
if [ ! -d "$dir/data/mysql" ]; then
  mkdir -p "$dir/data"
  mariadb-install-db --no-defaults --user=root --datadir="$dir/data" --auth-root-authentication-method=normal \
    --lower-case-table-names=1 >"$dir/install.log" 2>&1
fi
setsid nohup mariadbd --no-defaults --user=root --datadir="$dir/data" --port="$port" --bind-address=127.0.0.1 \
  --socket="$dir/mariadb.sock" --pid-file="$dir/mariadb.pid" --log-error="$dir/error.log" \
  --lower-case-table-names=1 --sql-mode=NO_ENGINE_SUBSTITUTION --character-set-server=utf8mb4 </dev/null >/dev/null 2>&1 &
for _ in $(seq 60); do ping && exit 0; sleep 1; done
echo "MariaDB did not start; see $dir/error.log" >&2
exit 1
