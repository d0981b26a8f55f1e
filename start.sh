#!/usr/bin/env bash
# Starts the game: the server stand-in in the background, then the Player in the foreground.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo -clp:ErrorsOnly
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/7780) 2>/dev/null && break; sleep 0.1; done
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
