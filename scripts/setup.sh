#!/bin/bash
# Brings up what the programs need on this machine (Debian, run as root): packages, MariaDB with the
# schema, the ODBC driver, a test certificate in Mono's CurrentUser My store, working folders under
# run/, and the settings files FNOCEFNTRA.DLL and bellelin.conf in the output folder.
# Usage: bash scripts/setup.sh [output folder, default <repo>/bin]. Safe to run again.
set -euo pipefail

REPO="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
OUT="$(mkdir -p "${1:-$REPO/bin}" && cd "${1:-$REPO/bin}" && pwd)"
RUN="$REPO/run"
DATADIR=/var/lib/mysql-braro
SOCK=/run/mysqld/braro.sock
DB=artnfe DBINT=dordadex DBUSER=braro DBPASS=braro
DRIVER="MySQL ODBC 5.3 Unicode Driver"
CNPJ=11222333000181 RAZAO="EMPRESA TESTE LTDA" UF=SP AMB=2 CERTPASS=braro

# 1. Packages (apt-get update once, only when something is missing; wait while apt is locked)
PKGS="mariadb-server mariadb-client unixodbc odbc-mariadb mono-complete openssl cups cups-client printer-driver-cups-pdf"
missing=$(for p in $PKGS; do [ "$(dpkg-query -W -f='${Status}' "$p" 2>/dev/null)" = "install ok installed" ] || echo "$p"; done)
apt_retry() { for i in $(seq 60); do "$@" && return 0; echo "apt busy, retrying ($i)"; sleep 10; done; return 1; }
if [ -n "$missing" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt_retry apt-get update
  apt_retry apt-get install -y --no-install-recommends $missing
  # a freshly installed server may have been started on the default datadir: stop it, ours takes port 3306
  if grep -qx mariadb-server <<< "$missing"; then
    mariadb-admin --no-defaults -uroot -S /run/mysqld/mysqld.sock shutdown >/dev/null 2>&1 || true
  fi
fi

# 2. MariaDB: own datadir with lower_case_table_names=1, socket $SOCK, TCP 127.0.0.1:3306
sql() { mariadb --no-defaults -uroot -S "$SOCK" "$@"; }
mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
if ! mariadb-admin --no-defaults -uroot -S "$SOCK" ping >/dev/null 2>&1; then
  if [ ! -d "$DATADIR/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$DATADIR" --user=mysql --lower-case-table-names=1 \
      --auth-root-authentication-method=socket --skip-test-db >/dev/null
  fi
  setsid nohup mariadbd --no-defaults --user=mysql --datadir="$DATADIR" --socket="$SOCK" --port=3306 \
    --bind-address=127.0.0.1 --lower-case-table-names=1 --character-set-server=utf8mb4 \
    --collation-server=utf8mb4_general_ci --pid-file="$DATADIR/braro.pid" --log-error="$DATADIR/error.log" \
    </dev/null >/dev/null 2>&1 &
  for i in $(seq 60); do mariadb-admin --no-defaults -uroot -S "$SOCK" ping >/dev/null 2>&1 && break; sleep 1; done
  mariadb-admin --no-defaults -uroot -S "$SOCK" ping >/dev/null 2>&1 || { tail -20 "$DATADIR/error.log"; exit 1; }
fi

# 3. Databases, user, schema (integration tables go to their own database), rows the runs need
sql -e "CREATE DATABASE IF NOT EXISTS $DB CHARACTER SET utf8mb4; CREATE DATABASE IF NOT EXISTS $DBINT CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS '$DBUSER'@'localhost' IDENTIFIED BY '$DBPASS'; CREATE USER IF NOT EXISTS '$DBUSER'@'%' IDENTIFIED BY '$DBPASS';
  GRANT ALL ON *.* TO '$DBUSER'@'localhost'; GRANT ALL ON *.* TO '$DBUSER'@'%';"
sed '/^-- @integracao/,$d' "$REPO/db/schema.sql" | sql "$DB"
sed -n '/^-- @integracao/,$p' "$REPO/db/schema.sql" | sql "$DBINT"
sql "$DB" < "$REPO/db/municipios.sql"

# 4. ODBC driver registered under a MySQL driver name (the code picks MySQL SQL by that name)
if ! odbcinst -q -d -n "$DRIVER" >/dev/null 2>&1; then
  SO=$(ls /usr/lib/*/odbc/libmaodbc.so | head -1)
  printf '[%s]\nDescription=MariaDB Connector/ODBC\nDriver=%s\n' "$DRIVER" "$SO" > /tmp/braro-odbc.ini
  odbcinst -i -d -f /tmp/braro-odbc.ini >/dev/null && rm -f /tmp/braro-odbc.ini
fi
echo "select count(*) from codigosmunicipios" | isql -b -k \
  "DRIVER={$DRIVER};SERVER=127.0.0.1;PORT=3306;DATABASE=$DB;UID=$DBUSER;PWD=$DBPASS" >/dev/null

# 5. Working folders and the test certificate (kept under run/, imported once into root's Mono store)
mkdir -p "$RUN"/{in,out,entrada,repositorio,pdf,cert}
C="$RUN/cert"
if [ ! -f "$C/teste.pfx" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout "$C/teste.key" -out "$C/teste.crt" \
    -subj "/C=BR/O=ICP-Brasil/CN=$RAZAO:$CNPJ" 2>/dev/null
  openssl pkcs12 -export -inkey "$C/teste.key" -in "$C/teste.crt" -out "$C/teste.pfx" -passout "pass:$CERTPASS" \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
fi
SERIAL=$(openssl x509 -in "$C/teste.crt" -noout -serial | cut -d= -f2 | tr a-f A-F)
# certmgr prints the serial with its bytes in reverse order
STORE=$(certmgr -list -c My 2>/dev/null || true)
if [[ "$STORE" != *"Serial Number: $(echo "$SERIAL" | fold -w2 | tac | tr -d '\n')"* ]]; then
  certmgr -add -c -p "$CERTPASS" My "$C/teste.pfx" >/dev/null
fi

# 6. Settings files (field order of Configs.getConfs/gravaConfs and registros.getConfs)
join() { local IFS='|'; echo "$*"; }
GERAL=("$RUN/in" 2 3306 127.0.0.1 $DB $DBUSER $DBPASS False "$OUT" "$RUN/out"        # 0-9
  True 127.0.0.1 "" "" 3128 "$RUN/entrada"                                           # 10-15 proxy, received notes
  127.0.0.1 127.0.0.1 teste teste 5 entrada@example.com False False                  # 16-23 (23 enviaNotas_)
  127.0.0.1 127.0.0.1 teste teste nfe@example.com False 1110 2525 1110 2525 False False  # 24-35 (29 ABRASF)
  "" 4.00 False erros@example.com False 900 False "" "$DRIVER"                       # 36-44 (42 contingencia)
  False "$RUN/repositorio" False $DBINT False False False "" "" False 15 False 0 False "")  # 45-59 (47 integracao)
CLIENTE=($CNPJ "$RAZAO" "$SERIAL" $CERTPASS $AMB $UF False "" 1 "$SERIAL" $CERTPASS $AMB APG ""
  False False False "" "" False 1 0123456789)
{ join "${GERAL[@]}"; join "${CLIENTE[@]}"; } > "$OUT/FNOCEFNTRA.DLL"
{ join 127.0.0.1 $DB $DBUSER $DBPASS False 3306 True "$DRIVER"
  join $CNPJ "$RAZAO" "" 1 "" "$RUN/pdf" "" 1 "" 1; } > "$OUT/bellelin.conf"

# Database copies of the settings (what gravaConfs writes; the windows read them), admin user, company name
q() { local s="" v; for v in "$@"; do s="$s,'${v//\'/\'\'}'"; done; echo "${s:1}"; }
sql "$DB" -e "DELETE FROM cnpj; DELETE FROM confs;
  INSERT INTO confs VALUES ($(q "${GERAL[@]}"));
  INSERT INTO cnpj VALUES ($(q "${CLIENTE[@]:0:16}" "${CLIENTE[@]:17}"));
  INSERT INTO usuarios SELECT 'admin','admin','admin','$CNPJ'$(printf ",'True'%.0s" $(seq 20)) FROM DUAL
    WHERE NOT EXISTS (SELECT * FROM usuarios WHERE usr = 'admin');
  INSERT INTO nfs_imp_dados SELECT '$RAZAO' FROM DUAL WHERE NOT EXISTS (SELECT * FROM nfs_imp_dados);"

# 7. Printers: CUPS with a PDF printer (files in ~/PDF), the machine's default
running() { lpstat -r 2>/dev/null | grep -q "is running"; }
running || { cupsd; for i in $(seq 40); do running && break; sleep 0.5; done; }
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_noopt.ppd
lpadmin -d PDF

# 8. Stand-in servers (SOAP proxy, mail), when present
if [ -f "$REPO/stubs/start-stubs.sh" ]; then bash "$REPO/stubs/start-stubs.sh"; fi
echo "setup done: settings in $OUT, folders in $RUN, certificate serial $SERIAL"
