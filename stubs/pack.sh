#!/usr/bin/env bash
# Stand-in for the game's install: packs the small data files of stubs/war3 into War3.mpq
# (with Debian's smpq) beside an empty War3.exe, in the folder given (outside git).
# Usage: bash stubs/pack.sh <folder>
set -e
target=$(mkdir -p "$1" && cd "$1" && pwd)
cd "$(dirname "$0")/war3"
rm -f "$target/War3.mpq"
: > "$target/War3.exe"
find . -type f ! -name '*.md' | sed 's|^\./||' | sort | xargs smpq -c -q -M 1 "$target/War3.mpq"
