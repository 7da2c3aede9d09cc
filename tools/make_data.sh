#!/usr/bin/env bash
# Remakes src/dat3.dat and src/dat2.dat with tools/Make_Data (see README). Needs mono, xvfb-run
# and xdotool: Cards7_Calc.CreateWeightDict shows a MessageBox before it writes dat3.dat, and
# xdotool presses its OK. Optional argument: deals per starting-hand class (default 1000000).
set -eu
cd "$(dirname "$0")/.."
dotnet build tools/Make_Data/Make_Data.csproj -c Release -o tools/Make_Data/out
xvfb-run -a bash -c '
  mono tools/Make_Data/out/Make_Data.exe src '"${1:-1000000}"' & pid=$!
  while kill -0 $pid 2>/dev/null; do sleep 5; xdotool key Return 2>/dev/null || true; done
  wait $pid'
