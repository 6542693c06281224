# Stand-in world for the launcher, sourced by run.sh and .ci/run: lays out stand-in installs of Steam
# (steam.exe), RedM (RedM.exe, RedM.app/CitizenFX.ini), RDR2 (RDR2.exe) and the launcher's updater, each a
# script that records how it was started, and with how many arguments, in $WORLD/started.log; a "cheatengine"
# process to be killed; their registry values through Mono's registry; a TLS certificate for api.ipify.org
# trusted for Mono; then starts stubs/launcherhost.py and exports the settings that point the launcher at it.
# Usage: . stubs/world.sh LAUNCHER_DIR...
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export WORLD=${WORLD:-$(dirname "$stubs")/world} LAUNCHERHOST_PORT=${LAUNCHERHOST_PORT:-8642}
mkdir -p "$WORLD/RedM/RedM.app" "$WORLD/Steam" "$WORLD/RDR2" "$WORLD/run"
recorder() { printf '#!/bin/sh\necho "%s $* ($# arguments)" >> "%s/started.log"\n' "$(basename "$1")" "$WORLD" > "$1"; chmod +x "$1"; }
for exe in Steam/steam.exe RedM/RedM.exe RDR2/RDR2.exe; do recorder "$WORLD/$exe"; done
for dir in "$@"; do mkdir -p "$dir"; recorder "$dir/Launcher Auto Updater.exe"; done
[ -f "$WORLD/RedM/RedM.app/CitizenFX.ini" ] || printf '[Game]\nSavedBuildNumber=1311\n' > "$WORLD/RedM/RedM.app/CitizenFX.ini"
cp /bin/sleep "$WORLD/cheatengine"
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\\Software\\Valve\\Steam\", \"SteamPath\", \"$WORLD/Steam\");
  Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\\Software\\Valve\\Steam\\ActiveProcess\", \"ActiveUser\", 39734314);
  Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\CitizenFX_RedM\", \"InstallLocation\", \"$WORLD/RedM\");
  Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Rockstar Games\\Red Dead Redemption 2\", \"InstallFolder\", \"$WORLD/RDR2\");"
if [ ! -f "$WORLD/ipify.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=api.ipify.org -addext subjectAltName=DNS:api.ipify.org \
    -keyout "$WORLD/ipify.key" -out "$WORLD/ipify.pem" 2>/dev/null
fi
# cert-sync --user makes the user store this one certificate; an older one of the same name must go first
rm -rf "$HOME/.config/.mono/certs/Trust" "$HOME/.config/.mono/new-certs/Trust"
cert-sync --user "$WORLD/ipify.pem" >/dev/null
export XDG_RUNTIME_DIR=$WORLD/run MONO_IOMAP=all
export http_proxy=http://127.0.0.1:$LAUNCHERHOST_PORT https_proxy=http://127.0.0.1:$LAUNCHERHOST_PORT
python3 "$stubs/launcherhost.py" "$stubs/launcherhost.json" "$WORLD/state.json" "$WORLD/ipify.pem" "$WORLD/ipify.key" "$LAUNCHERHOST_PORT" &
LAUNCHERHOST_PID=$!
sleep 1
