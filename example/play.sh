#!/usr/bin/env bash
# Builds the game, starts the game server stand-in on 127.0.0.1:8080 (the settings' "Server") and
# plays on the console; the server stops when the game ends. Saves go to $UNITY_PERSISTENT_DATA_PATH,
# the game's log to example/bin/Player.log.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Player.csproj -nologo -v q
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q
mono stubs/GameServer/bin/Debug/GameServer.exe 8080 > /dev/null 2>&1 &
server=$!
trap 'kill $server 2> /dev/null' EXIT
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/example/bin/persistent}"
mono example/bin/Debug/Player.exe 2>> example/bin/Player.log
