#!/usr/bin/env bash
# Starts the portal under Mono's ASP.NET (stubs/Xsp, in place of xsp4) with the Flow server stand-in:
#   bash 123_ElbeRixPortalWeb/start.sh [portal port, 8080] [Flow server port, 5090]
# The portal's data (Database/portal.db) is kept in App_Data/portal; log in as admin/admin.
set -euo pipefail
cd "$(dirname "$0")"
port=${1:-8080}; flow=${2:-5090}
dotnet build -v q -nologo -clp:ErrorsOnly
dotnet build ../stubs/FlowServer -v q -nologo -clp:ErrorsOnly
cat > local.config <<CONFIG
<appSettings>
  <add key="flowServerAddress" value="http://127.0.0.1:$flow/" />
  <add key="FlowServerAddress" value="http://127.0.0.1:$flow/" />
  <add key="PortalDataPath" value="$PWD/App_Data/portal" />
</appSettings>
CONFIG
dotnet ../stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll --urls "http://127.0.0.1:$flow" &
trap 'kill $!' EXIT
mono bin/Xsp.exe --root . --address 127.0.0.1 --port "$port"
