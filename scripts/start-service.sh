#!/usr/bin/env bash
# Starts the service WeldeRen under mono-service, after the setup script (database, settings,
# stand-in servers). Its log entries go to run/eventlog; stop it with: kill "$(cat run/WeldeRen.lock)"
set -euo pipefail
REPO=$(cd "$(dirname "$0")/.." && pwd)
bash "$REPO/scripts/setup.sh" "$REPO/bin"
[ -f "$REPO/bin/WeldeRen.exe" ] || dotnet build "$REPO/Fiscal.sln" -nologo -v q
# mono-service beside WeldeRen.exe, so that Application.ExecutablePath is the programs' folder
cp -u /usr/lib/mono/4.5/mono-service.exe "$REPO/bin/"
mkdir -p "$REPO/run/eventlog"
cd "$REPO/bin"
MONO_IOMAP=all MONO_EVENTLOG_TYPE=local:"$REPO/run/eventlog" \
  mono mono-service.exe -d:"$REPO/bin" -l:"$REPO/run/WeldeRen.lock" -n:Service1 WeldeRen.exe
