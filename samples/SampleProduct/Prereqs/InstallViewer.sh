#!/bin/sh
# Installs the sample viewer prerequisite: records it as an installed product in the installed-product
# store of the Windows Installer stand-in (MSI_STORE, else $HOME/.msi-store).
store="${MSI_STORE:-$HOME/.msi-store}"
grep -qi '^\[{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E51}\]' "$store" 2>/dev/null && exit 0
printf '\n[{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E51}]\nName=Sample Viewer\nVersion=1.0.0\nState=5\nLocation=\nLanguage=1033\nUpgradeCode=\n' >> "$store"
