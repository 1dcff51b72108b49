#!/usr/bin/env bash
# Starts the program: builds, starts the Pulse/Feedback server stand-in in the background, then
# the host example with the analytics page (under Xvfb when there is no display).
set -u
cd "$(dirname "$0")"
dotnet build LiveHelp.sln -nologo -v q || exit 1
export MONO_IOMAP=all
port=${PULSE_PORT:-8123}
mono stubs/PulseServer/bin/Debug/net48/PulseServer.exe "$port" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
run=(); [ -n "${DISPLAY:-}" ] || run=(xvfb-run -a -s "-screen 0 1024x1100x24")
"${run[@]}" mono example/bin/Debug/net48/Example.exe "$@"
