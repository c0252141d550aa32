#!/usr/bin/env bash
# Builds the game, starts the game server stand-in on 127.0.0.1:8080 (the settings' "Server") and
# the news stand-in on 127.0.0.1:8090 (news and image in example/news, reports printed), and plays on
# the console; the servers stop when the game ends. Saves go to $UNITY_PERSISTENT_DATA_PATH, the
# game's log to example/bin/Player.log.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Player.csproj -nologo -v q
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q
dotnet build stubs/NewsServer/NewsServer.csproj -nologo -v q
mono stubs/GameServer/bin/Debug/GameServer.exe 8080 > /dev/null 2>&1 &
server=$!
mono stubs/NewsServer/bin/Debug/NewsServer.exe 8090 example/news/news.json example/news &
news=$!
trap 'kill $server $news 2> /dev/null' EXIT
for i in $(seq 50); do (: > /dev/tcp/127.0.0.1/8090) 2> /dev/null && break; sleep 0.1; done
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/example/bin/persistent}"
mono example/bin/Debug/Player.exe 2>> example/bin/Player.log
