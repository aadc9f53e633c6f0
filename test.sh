#!/bin/bash
# Installs the Debian packages the runs need when missing, builds everything and runs every test.
# The last line printed is the totals: "N passed, N failed".
cd "$(dirname "$0")"
need=()
for p in mono-fastcgi-server4 mono-devel nginx-light chromium; do
    dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
    as_root=$([ "$(id -u)" = 0 ] || echo sudo)
    $as_root apt-get update && DEBIAN_FRONTEND=noninteractive $as_root apt-get install -y "${need[@]}" || exit 1
fi
if ! dotnet build All.slnx; then
    echo "0 passed, 1 failed"
    exit 1
fi
out=$(mktemp)
dotnet test All.slnx --no-build 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
passed=$(grep -oE 'Passed: +[0-9]+,' "$out" | grep -oE '[0-9]+' | awk '{s+=$1} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+,' "$out" | grep -oE '[0-9]+' | awk '{s+=$1} END {print s+0}')
rm -f "$out"
[ "$status" = 0 ] || [ "$failed" != 0 ] || failed=1
echo "$passed passed, $failed failed"
[ "$status" = 0 ] && [ "$failed" = 0 ]
