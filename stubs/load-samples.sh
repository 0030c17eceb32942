#!/usr/bin/env bash
# Loads the sample databases when they are not there yet: the configuration database
# stubs/data/config.db under the working directory, listing the archive named $1 (default
# SampleArchive), and that archive with its 2022 binary database on the server of stubs/mariadb.sh.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
name="${1:-SampleArchive}"
mysql=(mariadb --protocol=tcp -h 127.0.0.1 -P 3307 -u root)
mkdir -p stubs/data
[ -f stubs/data/config.db ] || sed "s/SampleArchive/$name/g" "$here/config.sql" | sqlite3 stubs/data/config.db
"${mysql[@]}" -e "USE $name" 2>/dev/null || sed "s/SampleArchive/$name/g" "$here/archive.sql" | "${mysql[@]}"
