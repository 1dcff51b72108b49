#!/usr/bin/env bash
# The topic-log example: starts the SQL Server stand-in and a throwaway Kerberos realm, logs two
# topic views through LiveHelpKeyController with integrated security and prints the rows read back.
set -u
cd "$(dirname "$0")"
dotnet build LiveHelp.sln -nologo -v q >/dev/null || exit 1
port=${SQL_PORT:-14330}
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe "$port" &
server=$!
. stubs/SqlServer/realm.sh start "$port" || exit 1
trap '. stubs/SqlServer/realm.sh stop; kill $server 2>/dev/null' EXIT
sleep 1
mono example/bin/Debug/net48/Example.exe topiclog "127.0.0.1,$port" LiveHelp
