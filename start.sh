#!/usr/bin/env bash
# Starts the game: the sign-in stand-in on loopback, then the example host with http_proxy pointed at it.
# The sign-in stand-in is stopped when the host ends. Usage: ./start.sh [port]
set -eu
cd "$(dirname "$0")"
port="${1:-8085}"
dotnet build Game.slnx -v q -nologo >/dev/null
dotnet stubs/SignIn/bin/Debug/net10.0/SignIn.dll "$port" accounts.json >signin.log 2>&1 &
signin=$!
trap 'kill $signin 2>/dev/null' EXIT
sleep 1
http_proxy="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
