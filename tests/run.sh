#!/usr/bin/env bash
# The test command: builds the program and its tests and runs them under Xvfb against the test
# database bankdocfirm_test, with the printer and Excel stand-ins. Run as root (see README.md).
set -e
cd "$(dirname "$0")/.."
db/setup.sh bankdocfirm_test
stubs/printer.sh
dotnet build tests/BankDocFirm.Tests -nologo -v q
dotnet build-server shutdown >/dev/null 2>&1 || true
PATH="$PWD/stubs:$PATH" LANG=C.UTF-8 xvfb-run -a mono \
	"${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	tests/BankDocFirm.Tests/bin/Debug/net48/BankDocFirm.Tests.dll -parallel none
