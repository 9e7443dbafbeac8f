#!/usr/bin/env bash
# Starts the STAND-INS used by local runs and tests (they are not the real services):
#  - SefazStub (stubs/SefazStub): stand-in for the tax authority's web services, the licence server and the
#    storage server, reached as the settings' HTTP proxy on 127.0.0.1:3128 (usaProxy True, endProxy 127.0.0.1,
#    portaProxy 3128). For https it ends TLS with certificates signed by a local test CA, which this script
#    makes once (run/ca, not committed) and adds to the machine's and Mono's trust.
#  - stubs/mailserver.py: SMTP on 127.0.0.1:2525 and POP3 on 127.0.0.1:1110, any login, mail kept in run/mail/.
# Idempotent: what is already there or already listening is left alone. Needs root (trust stores), openssl,
# mono, dotnet and python3. Logs and pid files: run/sefazstub.{log,pid}, run/mailserver.{log,pid}.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
RUN="$ROOT/run"
CA="$RUN/ca"
mkdir -p "$CA" "$RUN/mail"

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_port() {
  for _ in $(seq 1 100); do listening "$1" && return 0; sleep 0.2; done
  echo "start-stubs: nothing listens on 127.0.0.1:$1 (see $2)" >&2
  return 1
}

# 1. Test CA, trusted by the machine (update-ca-certificates) and by Mono (cert-sync).
if [ ! -s "$CA/ca.crt" ] || [ ! -s "$CA/ca.key" ]; then
  rm -rf "$CA/hosts" "$CA/leaf.key"
  openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -keyout "$CA/ca.key" -out "$CA/ca.crt" \
    -subj "/O=Local stand-in/CN=Local stand-in test CA" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
fi
TRUSTED=/usr/local/share/ca-certificates/local-standin-test-ca.crt
if ! cmp -s "$CA/ca.crt" "$TRUSTED"; then
  cp "$CA/ca.crt" "$TRUSTED"
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1 || cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
fi

# 2. The web services stand-in (built when its sources are newer than the build).
EXE="$ROOT/bin/stubs/SefazStub.exe"
if [ ! -f "$EXE" ] || [ -n "$(find "$ROOT/stubs/SefazStub" -name '*.cs*' -newer "$EXE" -print -quit)" ]; then
  dotnet build "$ROOT/stubs/SefazStub/SefazStub.csproj" -c Debug -nologo -v q >"$RUN/sefazstub-build.log" 2>&1 \
    || { cat "$RUN/sefazstub-build.log" >&2; exit 1; }
fi
if ! listening 3128; then
  nohup mono "$EXE" 3128 "$CA" "$RUN" >>"$RUN/sefazstub.log" 2>&1 </dev/null &
  echo $! >"$RUN/sefazstub.pid"
  wait_port 3128 "$RUN/sefazstub.log"
fi

# 3. The mail stand-in.
if ! listening 2525 || ! listening 1110; then
  nohup python3 "$ROOT/stubs/mailserver.py" --dir "$RUN/mail" --smtp 2525 --pop3 1110 >>"$RUN/mailserver.log" 2>&1 </dev/null &
  echo $! >"$RUN/mailserver.pid"
  wait_port 2525 "$RUN/mailserver.log" && wait_port 1110 "$RUN/mailserver.log"
fi
echo "stand-ins up: proxy 127.0.0.1:3128, SMTP 127.0.0.1:2525, POP3 127.0.0.1:1110 (CA $CA/ca.crt)"
