#!/usr/bin/env bash
# Builds src/, stubs/ (with the native stand-in), host/ and tests/, then runs every test in a process of its own,
# two at a time: the engine stand-in is one world per process.
set -u
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly || exit 1
dll=tests/bin/Debug/net10.0/Tests.dll
work=$(mktemp -d)
dotnet vstest "$dll" --ListFullyQualifiedTests --ListTestsTargetPath:"$work/list" >/dev/null || exit 1
run_one() {
    if dotnet vstest "$2" --TestCaseFilter:"FullyQualifiedName=$3" >"$1/$3.log" 2>&1; then touch "$1/$3.pass"
    else echo "FAILED: $3"; grep -v '^\s*$' "$1/$3.log" | tail -40; fi
}
export -f run_one
xargs -P 2 -I{} bash -c 'run_one "$0" "$1" "$2"' "$work" "$dll" {} < "$work/list"
total=$(grep -c . "$work/list"); passed=$(ls "$work" | grep -c '\.pass$')
echo "$passed passed, $((total - passed)) failed"
[ "$total" -gt 0 ] && [ "$passed" -eq "$total" ]
