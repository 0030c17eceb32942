#!/usr/bin/env bash
# Starts the Database Manager on the sample databases: builds it, starts the local MariaDB server,
# loads the samples when they are not there yet, and has Mono write event log entries under
# eventlog/. Ends with the program's exit code.
set -euo pipefail
cd "$(dirname "$0")"
build=$(dotnet build src -c Release -v q -nologo 2>&1) || { echo "$build" >&2; exit 1; }
bash stubs/mariadb.sh
bash stubs/load-samples.sh
MONO_EVENTLOG_TYPE="local:$PWD/eventlog" exec mono src/bin/Release/net48/DatabaseManager.exe </dev/null
