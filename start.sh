#!/usr/bin/env bash
# Starts the game: the server stand-in in the background, then the Player in the foreground.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v quiet -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
