#!/usr/bin/env bash
# Builds everything, lays out the run folder run/ (bin/ with the program, the toolchain stand-ins,
# the firmware images and hzk16.mask; work/ with app1, com, pic and font; out/), starts the update
# server stand-in on 127.0.0.2:80 and runs the program from run/bin with Mono.
set -e
cd "$(dirname "$0")"
command -v mono >/dev/null && fc-list | grep -qi wqy || { apt-get update; apt-get install -y mono-devel xvfb fonts-wqy-microhei; }
dotnet build all.sln -v q
gcc -shared -fPIC -o stubs/panel/ptyfix.so stubs/panel/ptyfix.c -ldl
R=$PWD/run
mkdir -p $R/bin $R/work/app1 $R/work/com $R/work/pic $R/work/font $R/out
cp src/bin/Debug/net48/*.exe src/bin/Debug/net48/*.dll src/bin/Debug/net48/hzk16.mask $R/bin/
for s in compile run HttpServer; do cp stubs/$s/bin/Debug/net48/$s.exe $R/bin/; done
for g in 1:ND 2:NA 3:NC 5:PW; do python3 stubs/panel/panel.py firmware $R/bin/firmware${g%%:*}.bin --phd ${g##*:} --ver 6 --len 8192; done
grep -q "updates.example" /etc/hosts || echo "127.0.0.2 updates.example download.example" >> /etc/hosts
if ! curl -sf -o /dev/null http://download.example/ser.json; then
    mono stubs/updateserver/bin/Debug/net48/UpdateServer.exe > $R/updateserver.log 2>&1 &
    sleep 2
fi
# A new run folder gets the widget package, as an installer would.
if [ -z "$(ls $R/work/com)" ]; then
    sercom=$(curl -sf http://download.example/ser.json | python3 -c 'import json,sys; print(json.load(sys.stdin)["sercom"])')
    curl -sf -o $R/package.zip http://updates.example/shmictrl/$sercom
    python3 -m zipfile -e $R/package.zip $R/work/com
fi
cd $R/bin
LD_PRELOAD=$OLDPWD/stubs/panel/ptyfix.so MONO_IOMAP=all exec mono PanelDesigner.exe
