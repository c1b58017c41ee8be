# Installs the kiosk for the current user: copies BrabedexKiosk.exe from the payload folder
# (the working directory Setup sets) into <LocalApplicationData>\BrabedexKiosk.
$ErrorActionPreference = 'Stop'
$target = Join-Path ([Environment]::GetFolderPath('LocalApplicationData')) 'BrabedexKiosk'
New-Item -ItemType Directory -Force -Path $target | Out-Null
Copy-Item -Path 'BrabedexKiosk.exe' -Destination $target -Force
