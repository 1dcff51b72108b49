#!/usr/bin/env bash
# Starts the program: builds, starts the Pulse/Feedback server stand-in in the background, then
# the host example with the analytics page (under Xvfb when there is no display).
set -u
cd "$(dirname "$0")"
dotnet build LiveHelp.sln -nologo -v q || exit 1
export MONO_IOMAP=all
run=(); [ -n "${DISPLAY:-}" ] || run=(xvfb-run -a -s "-screen 0 1024x800x24")
"${run[@]}" mono example/bin/Debug/net48/Example.exe "$@"
