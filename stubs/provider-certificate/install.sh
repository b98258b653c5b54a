#!/usr/bin/env bash
# Stands in for the provider certificate that a dental provider gets from the certificate
# authority named by ICD.ini's ProviderCertIssuedBy. Makes a test CA "EvtaTro Test Provider CA"
# and the certificate of Dr. Ada Tooth (provider 123456789, office 1234, an account of the
# SecureSend stand-in) with openssl, and installs it with its private key into Mono's
# CurrentUser "My" store.
# Run: bash stubs/provider-certificate/install.sh
# It may run any number of times: a certificate still valid for a day is installed again as it
# is (no duplicate), otherwise a new one is made. The files are kept in the folder below.
set -euo pipefail
dir="${XDG_DATA_HOME:-$HOME/.local/share}/evtatro-test-certificate"
mkdir -p "$dir"
cd "$dir"

if [ ! -f provider.pfx ] || ! openssl x509 -in provider.crt -noout -checkend 86400 >/dev/null; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=EvtaTro Test Provider CA" \
        -keyout ca.key -out ca.crt 2>/dev/null
    # Subject parts are given last first: .NET shows it as "CN=..., OU=ID OID - ..., OU=ID SITE OID - ..., O=...".
    openssl req -new -newkey rsa:2048 -nodes \
        -subj "/O=EvtaTro Test/OU=ID SITE OID - 1.2.3.4.6.1234/OU=ID OID - 1.2.3.4.5.123456789/CN=Dr. Ada Tooth" \
        -keyout provider.key -out provider.csr 2>/dev/null
    openssl x509 -req -in provider.csr -CA ca.crt -CAkey ca.key -set_serial "0x$(openssl rand -hex 8)" \
        -days 825 -out provider.crt 2>/dev/null
    # Mono reads the key of a .pfx only when the .pfx is encrypted with 3DES.
    openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 \
        -inkey provider.key -in provider.crt -passout pass:test -out provider.pfx
fi

# -importKey stores only the key (named after the certificate); -add puts the certificate itself
# into the store. Both leave an already installed one as it is.
certmgr -importKey -c -p test My provider.pfx >/dev/null
certmgr -add -c My provider.crt >/dev/null
echo "Installed $(openssl x509 -in provider.crt -noout -subject) into Mono's CurrentUser My store."
