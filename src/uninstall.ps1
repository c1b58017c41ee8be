# Uninstalls the kiosk for the current user: removes <LocalApplicationData>\BrabedexKiosk.
$ErrorActionPreference = 'Stop'
$target = Join-Path ([Environment]::GetFolderPath('LocalApplicationData')) 'BrabedexKiosk'
if (Test-Path $target) { Remove-Item -Path $target -Recurse -Force }
