#!/usr/bin/env bash
# Starts Debian's slapd on 127.0.0.1:<port> (default 3890) with the small directory in directory/
# (suffix dc=elberix,dc=test, admin cn=admin,dc=elberix,dc=test / secret) in a fresh folder <dir>;
# prints slapd's pid. Stop it with: kill <pid>.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-3890}
dir=${2:-$(mktemp -d)}
mkdir -p "$dir/db"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include /etc/ldap/schema/nis.schema
include $here/directory/ad.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $dir/slapd.pid
database mdb
suffix "dc=elberix,dc=test"
rootdn "cn=admin,dc=elberix,dc=test"
rootpw secret
directory $dir/db
CONF
/usr/sbin/slapadd -f "$dir/slapd.conf" -l "$here/directory/directory.ldif" >/dev/null 2>&1
/usr/sbin/slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/"
for _ in $(seq 50); do [[ -s $dir/slapd.pid ]] && break; sleep 0.1; done
cat "$dir/slapd.pid"
