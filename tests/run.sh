#!/usr/bin/env bash
# Builds every project, then runs the xunit tests under mono (the runtime Unity's scripts use).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build NorviVo.sln -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -n 1)
cd tests/bin/Debug
set +e
mono "$runner" Tests.dll -parallel none "$@" | tee run.log
rc=${PIPESTATUS[0]}
awk -F'[:,] *' '/Tests  Total:/ { print $2 - $4 - $6 - $8 " passed, " $4 + $6 " failed, " $8 " skipped" }' run.log
exit $rc
