#!/bin/bash
# Starts the game server stand-in (with the login check) in the background, runs the game reading
# commands from stdin, and stops the server at the end.
# Usage: start/run.sh [persistent-dir [server options]]     (ARTIFACTS=<dir> to build elsewhere, default /tmp/art-run)
# The server options (--first-battle, --level N) go to the game server stand-in.
set -e
cd "$(dirname "$0")/.."
ART=${ARTIFACTS:-/tmp/art-run}
dotnet build start/Start.csproj --artifacts-path "$ART" -nologo -v q -clp:ErrorsOnly >&2
dotnet build stubs/GameServer/GameServer.csproj --artifacts-path "$ART" -nologo -v q -clp:ErrorsOnly >&2
dotnet "$ART/bin/GameServer/debug/GameServer.dll" "${@:2}" >&2 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
echo "server stand-in pid $SERVER" >&2
# wait until it listens on the port servers.txt names
PORT=$(head -1 Assets/res/servers.txt | cut -d, -f4)
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break; sleep 0.1; done
dotnet "$ART/bin/Start/debug/Start.dll" "${1:-/tmp/game-persistent}"
