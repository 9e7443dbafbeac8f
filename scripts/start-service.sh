#!/usr/bin/env bash
# Starts the service WeldeRen under mono-service, after the setup script (database, settings,
# stand-in servers), in the background. Its log entries go to run/eventlog, its output to run/service.log;
# stop it with: kill "$(cat run/WeldeRen.lock)"
set -euo pipefail
REPO=$(cd "$(dirname "$0")/.." && pwd)
bash "$REPO/scripts/setup.sh" "$REPO/bin"
[ -f "$REPO/bin/WeldeRen.exe" ] || dotnet build "$REPO/Fiscal.sln" -nologo -v q
# mono-service beside WeldeRen.exe, so that Application.ExecutablePath is the programs' folder
cp -u /usr/lib/mono/4.5/mono-service.exe "$REPO/bin/"
mkdir -p "$REPO/run/eventlog"
# A lock left by a service that is gone would keep mono-service from starting.
LOCK="$REPO/run/WeldeRen.lock"
if [ -f "$LOCK" ] && ! kill -0 "$(cat "$LOCK")" 2>/dev/null; then rm -f "$LOCK"; fi
cd "$REPO/bin"
MONO_IOMAP=all MONO_EVENTLOG_TYPE=local:"$REPO/run/eventlog" setsid nohup \
  mono mono-service.exe -d:"$REPO/bin" -l:"$LOCK" -n:Service1 WeldeRen.exe > "$REPO/run/service.log" 2>&1 &
for i in $(seq 30); do [ -s "$LOCK" ] && break; sleep 1; done
echo "WeldeRen started, pid $(cat "$LOCK")"
