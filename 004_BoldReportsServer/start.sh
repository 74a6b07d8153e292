#!/usr/bin/env bash
# Starts the report service (004) on 127.0.0.1: nginx on $BOLDREPORTS_PORT (8080) sends /reportservice/ to
# fastcgi-mono-server4 hosting the site, and the rest of the site to the report-server stand-in (stubs/ReportServer),
# which names no Azure blob storage: drafts stay in the site's DesignerCache folder.
# The site, the stand-in's store, pid files and logs go to $BOLDREPORTS_RUN (<repo>/.run).
# Usage: bash 004_BoldReportsServer/start.sh        (start, or restart)
#        bash 004_BoldReportsServer/start.sh stop
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
run=${BOLDREPORTS_RUN:-$root/.run}
port=${BOLDREPORTS_PORT:-8080}
fcgi_port=${BOLDREPORTS_FASTCGI_PORT:-9100}
rs_port=${BOLDREPORTS_REPORTSERVER_PORT:-5100}
mkdir -p "$run"

stop() {
  for name in nginx fastcgi reportserver; do
    if [ -f "$run/$name.pid" ]; then
      pid=$(cat "$run/$name.pid")
      kill "$pid" 2>/dev/null || true
      for i in $(seq 1 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
      rm -f "$run/$name.pid"
    fi
  done
}
stop
[ "${1:-}" = stop ] && exit 0

need=""
command -v mono >/dev/null || need="$need mono-devel ca-certificates-mono libgdiplus"
[ -x /usr/sbin/nginx ] || need="$need nginx-light"
command -v fastcgi-mono-server4 >/dev/null || need="$need mono-fastcgi-server4"
if [ -n "$need" ]; then
  (apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need) > "$run/apt.log" 2>&1 || { tail -20 "$run/apt.log"; exit 1; }
fi

cd "$root"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build 004_BoldReportsServer/BoldReportsServer.csproj -nologo -v q > "$run/build.log" 2>&1 || { grep -E "error" "$run/build.log" | sort -u | head -20; exit 1; }
dotnet build stubs/ReportServer/ReportServer.csproj -nologo -v q >> "$run/build.log" 2>&1 || { grep -E "error" "$run/build.log" | sort -u | head -20; exit 1; }
dotnet build stubs/vbnc/vbnc.csproj -nologo -v q >> "$run/build.log" 2>&1 || { grep -E "error" "$run/build.log" | sort -u | head -20; exit 1; }

# The site folder: what the project folder holds for the web server, and its bin/.
site=$run/site
rm -rf "$site/bin"
mkdir -p "$site/bin" "$site/App_Data"
cp -r 004_BoldReportsServer/Global.asax 004_BoldReportsServer/Web.config 004_BoldReportsServer/log4net.config \
  004_BoldReportsServer/BoldLicense.txt 004_BoldReportsServer/ShapeData "$site/"
cp 004_BoldReportsServer/bin/*.dll 004_BoldReportsServer/bin/*.pdb 004_BoldReportsServer/bin/*.dll.config 004_BoldReportsServer/bin/*.so "$site/bin/"

# The report-server stand-in writes the service's PrivateKeys.dat from its store's token key.
nohup dotnet stubs/ReportServer/bin/Debug/net10.0/ReportServer.dll --urls "http://127.0.0.1:$rs_port" --store "$run/store" \
  --site-config "$site/Web.config" --keys-file "$site/App_Data/PrivateKeys.dat" > "$run/reportserver.log" 2>&1 &
echo $! > "$run/reportserver.pid"

# Mono's VBCodeProvider runs vbnc from the PATH for a report's Code block: the stand-in (stubs/vbnc). ASP.NET runs
# shadow copies of bin/ (Mono ignores the site's hostingEnvironment shadowCopyBinAssemblies), so ADOMD.NET's dll.config finds
# libGetConsoleWindow.so through LD_LIBRARY_PATH.
PATH="$root/stubs/vbnc/bin/Debug/net48:$PATH" LD_LIBRARY_PATH="$site/bin" MONO_IOMAP=all nohup fastcgi-mono-server4 "/applications=/reportservice:$site/" "/socket=tcp:127.0.0.1:$fcgi_port" \
  > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<EOF
pid $run/nginx.pid;
error_log $run/nginx/error.log;
events {}
http {
  access_log $run/nginx/access.log;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  client_max_body_size 100m;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location /reportservice/ {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_read_timeout 300s;
      fastcgi_pass 127.0.0.1:$fcgi_port;
    }
    location / {
      proxy_set_header Host \$http_host;
      proxy_pass http://127.0.0.1:$rs_port;
    }
  }
}
EOF
/usr/sbin/nginx -c "$run/nginx.conf" -p "$run/nginx"

# The first request compiles the site; wait until the service answers through nginx.
for i in $(seq 1 60); do
  code=$(curl -s -o /dev/null -w "%{http_code}" "http://127.0.0.1:$port/reportservice/api/Viewer/GetResource" || true)
  if [ "$code" != "000" ] && [ "$code" != "502" ] && [ "$code" != "504" ]; then
    echo "report service: http://127.0.0.1:$port/reportservice/ (answered $code); report server stand-in behind http://127.0.0.1:$port/"
    exit 0
  fi
  sleep 2
done
echo "the report service did not answer; logs in $run" >&2
exit 1
