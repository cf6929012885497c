#!/usr/bin/env bash
# Builds everything (the program, the stand-ins, the tests) and runs the tests under Xvfb.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/panel/ptyfix.so stubs/panel/ptyfix.c -ldl
grep -q "updates.example" /etc/hosts || echo "127.0.0.2 updates.example download.example" >> /etc/hosts
LD_PRELOAD=$PWD/stubs/panel/ptyfix.so MONO_IOMAP=all xvfb-run -a dotnet test "$@"
