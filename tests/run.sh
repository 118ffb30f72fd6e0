#!/usr/bin/env bash
# Builds the program and its tests, runs them under Mono and Xvfb; the last line reads
# "N passed, N failed".
cd "$(dirname "$0")/.."
set -e
dotnet build tests -o out/tests
bash stubs/pack.sh out/tests/war3
cd out/tests
rm -f results.xml
set +e
MONO_IOMAP=all xvfb-run -a mono xunit.console.exe w3map_Restorer.Tests.dll -noappdomain -parallel none -xml results.xml
code=$?
total=$(grep -o 'total="[0-9]*"' results.xml | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' results.xml | head -1 | tr -dc 0-9)
echo "$((${total:-0} - ${failed:-0})) passed, ${failed:-0} failed"
exit $code
