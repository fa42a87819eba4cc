#!/usr/bin/env bash
# Builds and runs the project under Mono.
#   ./run.sh test          install what a new machine lacks, build the three parts, run the tests under Xvfb
#   ./run.sh game          start the game (Chimp.Core.Program), on $DISPLAY or else under Xvfb
#   ./run.sh ide [file]    start the ElbeRaIDE script editor, opening a .joint file if one is given
set -euo pipefail
caller=$PWD
cd "$(dirname "$0")"
top=$PWD

install() {
    local need=()
    for p in mono-devel libgdiplus xvfb xauth xdotool fonts-dejavu-core libgl1 libglx-mesa0 libgl1-mesa-dri subversion imagemagick; do
        dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
    done
    if [ ${#need[@]} -gt 0 ]; then
        local sudo=""
        [ "$(id -u)" = 0 ] || sudo=sudo
        $sudo apt-get update -q
        DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q --no-install-recommends "${need[@]}"
    fi
}

build() {
    dotnet build "$top/$1" -v q -nologo
}

# Runs a command on $DISPLAY, or under a new Xvfb screen when there is none.
display() {
    if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a -s "-screen 0 1280x1024x24" "$@"; fi
}

case "${1:-}" in
    test)
        install
        build tests/Tests.csproj
        build tests/Ide/IdeTests.csproj
        packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
        unset DISPLAY
        # The engine and game tests, and the IDE's, each in a process of their own.
        rc=0
        for t in tests/bin/Debug/Tests.dll tests/Ide/bin/Debug/IdeTests.dll; do
            (cd "$top/$(dirname "$t")" && display mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
                "$(basename "$t")" -parallel none -noappdomain) || rc=1
        done
        exit $rc
        ;;
    game)
        install
        build 003_Chimp/Chimp.csproj
        cd "$top/003_Chimp/bin/Debug"
        display mono Chimp.exe
        ;;
    ide)
        install
        build 002_ElbeRaIDE/ElbeRaIDE.csproj
        file=""
        [ -z "${2:-}" ] || file=$(cd "$caller" && readlink -f "$2")
        cd "$top/002_ElbeRaIDE/bin/Debug"
        display mono ElbeRaIDE.exe ${file:+"$file"}
        ;;
    *)
        sed -n '2,5p' "$0"
        exit 2
        ;;
esac
