#!/usr/bin/env bash
# Builds the site and serves it on 127.0.0.1:$PORT (default 8080) through Apache httpd and mod_mono,
# with mod-mono-server4 on 127.0.0.1:$BACKEND (default PORT+1) as its backend. Ctrl-C stops both.
# SITE, when set, is a folder that gets a fresh copy of the built site (and so an empty database).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
source_site=$root/src/ClaimDi.Service/Claimdi.WCF.Consumer
export PORT=${PORT:-8080}
export BACKEND=${BACKEND:-$((PORT + 1))}
dotnet build "$source_site" -nologo -v quiet
site=${SITE:-$source_site}
if [ "$site" != "$source_site" ]; then
  mkdir -p "$site/App_Data"
  cp -r "$source_site"/{Global.asax,Web.config,bin,Languages,Watermark} "$site/"
  cp "$source_site/App_Data/Schema.sql" "$site/App_Data/"
fi
export RUNDIR=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$RUNDIR"' EXIT
trap exit INT TERM
mod-mono-server4 --port "$BACKEND" --address 127.0.0.1 --applications "/:$site" --nonstop &
apache2 -f "$root/host/httpd.conf" -DFOREGROUND &
echo "ClaimDi back end on http://127.0.0.1:$PORT/"
wait -n
