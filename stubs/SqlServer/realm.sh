#!/usr/bin/env bash
# Stand-in for the Windows domain that integrated security needs: a throwaway MIT Kerberos realm
# on loopback in a private folder, with a user ticket and the SQL Server stand-in's service
# principal. Source it: ". stubs/SqlServer/realm.sh start <sql-port>" exports KRB5_CONFIG,
# KRB5_KDC_PROFILE and KRB5CCNAME for the mono process; ". stubs/SqlServer/realm.sh stop" ends it.
# Needs Debian's krb5-kdc, krb5-admin-server and krb5-user.
realm_start() {
  local sqlport=$1 realm=LIVEHELP.TEST kdcport
  REALM_DIR=$(mktemp -d)
  kdcport=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
  cat > "$REALM_DIR/krb5.conf" <<CONF
[libdefaults]
  default_realm = $realm
  rdns = false
  dns_canonicalize_hostname = false
  dns_lookup_kdc = false
  dns_lookup_realm = false
  forwardable = true
[realms]
  $realm =
  {
    kdc = 127.0.0.1:$kdcport
  }
[domain_realm]
  localhost = $realm
CONF
  cat > "$REALM_DIR/kdc.conf" <<CONF
[kdcdefaults]
  kdc_ports = $kdcport
  kdc_tcp_ports = $kdcport
[realms]
  $realm =
  {
    database_name = $REALM_DIR/principal
    key_stash_file = $REALM_DIR/stash
    acl_file = $REALM_DIR/kadm5.acl
    kdc_ports = $kdcport
    kdc_tcp_ports = $kdcport
  }
CONF
  export KRB5_CONFIG=$REALM_DIR/krb5.conf KRB5_KDC_PROFILE=$REALM_DIR/kdc.conf KRB5CCNAME=FILE:$REALM_DIR/ccache
  local password
  password=$(head -c 12 /dev/urandom | base64)
  kdb5_util create -s -r "$realm" -P "$(head -c 12 /dev/urandom | base64)" >/dev/null 2>&1 || return 1
  kadmin.local -q "addprinc -pw $password $USER@$realm" >/dev/null 2>&1
  kadmin.local -q "addprinc -randkey MSSQLSvc/localhost:$sqlport@$realm" >/dev/null 2>&1
  krb5kdc -P "$REALM_DIR/kdc.pid" || return 1
  echo "$password" | kinit "$USER@$realm" >/dev/null || return 1
}

realm_stop() {
  [ -n "${REALM_DIR:-}" ] || return 0
  [ -f "$REALM_DIR/kdc.pid" ] && kill "$(cat "$REALM_DIR/kdc.pid")" 2>/dev/null
  rm -rf "$REALM_DIR"
  unset REALM_DIR KRB5_CONFIG KRB5_KDC_PROFILE KRB5CCNAME
}

USER=${USER:-$(id -un)}
PATH=$PATH:/usr/sbin
case "${1:-}" in
  start) realm_start "$2" ;;
  stop) realm_stop ;;
  *) echo "usage: . realm.sh start <sql-port> | stop" >&2 ;;
esac
