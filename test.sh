#!/usr/bin/env bash
# Builds every part, the stand-ins and the tests, then runs the tests under Mono.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build TelteLor.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Debug/net48
run() { MONO_IOMAP=all mono "$runner" Tests.dll -noappdomain; }
if [ -z "$DISPLAY" ]; then run() { MONO_IOMAP=all xvfb-run -a mono "$runner" Tests.dll -noappdomain; }; fi
run
