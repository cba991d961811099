#!/usr/bin/env bash
# The start: builds, starts the server stand-in on a free loopback port, runs the game's start against
# it (saves under $UNITY_PERSISTENT_DATA_PATH, default ./persistent) and stops the server.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
url="http://127.0.0.1:$port/"
server_out=$(mktemp)
dotnet stubs/SSAPIServer/bin/Debug/net10.0/SSAPIServer.dll "$url" "${SSAPI_LOG:-$PWD/ssapi-writelog.txt}" > "$server_out" &
server=$!
trap 'kill $server; rm -f "$server_out"' EXIT
for _ in $(seq 100); do grep -q listening "$server_out" && break; sleep 0.1; done
SSAPI_URL="$url" UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/persistent}" dotnet host/bin/Debug/net10.0/Host.dll
