#!/usr/bin/env bash
# Builds everything and runs all tests under Xvfb; installs Mono and Xvfb when missing.
# Prints the runner's totals as its last line: "N passed, N failed".
set -u
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-devel libmono-system-windows-forms4.0-cil libmono-system-data4.0-cil)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
PATH=$PATH:/usr/sbin command -v krb5kdc >/dev/null || need+=(krb5-kdc krb5-admin-server krb5-user)
if [ ${#need[@]} -gt 0 ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -qq && DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq "${need[@]}" >/dev/null || exit 1
fi
dotnet build LiveHelp.sln -nologo -v q || exit 1
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net48*' | head -n 1)
# A fresh home for the run: registry, password safe and documents start empty.
unset XDG_CONFIG_HOME
export HOME=$(mktemp -d) MONO_IOMAP=all
# SQL Server stand-in's port, with its service principal in a throwaway Kerberos realm.
export LIVEHELP_SQL_PORT=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
. stubs/SqlServer/realm.sh start "$LIVEHELP_SQL_PORT" || { echo "0 passed, 1 failed"; exit 1; }
trap '. stubs/SqlServer/realm.sh stop' EXIT
log=$(mktemp)
timeout 900 xvfb-run -a -s "-screen 0 1024x800x24" mono "$runner" tests/bin/Debug/net48/LiveHelp.Tests.dll -noshadow 2>&1 | tee "$log"
total=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' "$log" | tail -n 1)
if [ -z "$total" ]; then echo "0 passed, 1 failed"; exit 1; fi
read -r t e f <<<"$(echo "$total" | grep -oE '[0-9]+' | tr '\n' ' ')"
echo "$((t - e - f)) passed, $((e + f)) failed"
[ "$((e + f))" = 0 ]
