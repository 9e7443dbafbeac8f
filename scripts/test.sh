#!/usr/bin/env bash
# Builds everything and runs the tests under Mono (inside Xvfb, since some jobs open windows).
set -euo pipefail
REPO=$(cd "$(dirname "$0")/.." && pwd)
cd "$REPO"
export MONO_IOMAP=all
[ -f scripts/setup.sh ] && bash scripts/setup.sh "$REPO/bin"
dotnet build Fiscal.sln -nologo -v q
cd bin
rm -f test-results.xml
xvfb-run -a mono xunit.console.exe Tests.dll -noappdomain -xml test-results.xml || true
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse("test-results.xml").getroot().find("assembly")
total, failed, skipped = int(a.get("total")), int(a.get("failed")) + int(a.get("errors", "0")), int(a.get("skipped"))
print(f"{total - failed - skipped} passed, {failed} failed, {skipped} skipped")
sys.exit(1 if failed or total == 0 else 0)
PY
