#!/usr/bin/env bash
# Installs what the build and the tests need, starts the local MariaDB server and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
packages=(mono-devel libmono-system-servicemodel4.0a-cil mariadb-server sqlite3)
if ! dpkg -s "${packages[@]}" >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${packages[@]}"
fi
bash stubs/mariadb.sh
dotnet test tests/DatabaseManager.Tests
