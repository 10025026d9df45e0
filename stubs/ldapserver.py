#!/usr/bin/env python3
# Stand-in for Active Directory and ADAM, which can't be had here: a small LDAP v3 server
# (BER read and written by hand) serving the entries of an LDIF file to System.DirectoryServices.
# Usage: python3 stubs/ldapserver.py PORT LDIF-FILE
import socketserver, sys

def tlv(tag, body):
    n = len(body)
    return bytes([tag]) + (bytes([n]) if n < 128 else b'\x84' + n.to_bytes(4, 'big')) + body

def items(b):
    out, i = [], 0
    while i < len(b):
        tag, n, i = b[i], b[i + 1], i + 2
        if n & 0x80:
            n, i = int.from_bytes(b[i:i + (n & 0x7f)], 'big'), i + (n & 0x7f)
        out.append((tag, b[i:i + n]))
        i += n
    return out

def canonical(dn):
    rdns = [r.split('=', 1) for r in dn.split(',')]
    return '.'.join(v for k, v in rdns if k.lower() == 'dc') + ''.join('/' + v for k, v in reversed(rdns) if k.lower() != 'dc')

def load(path):
    entries = []
    for line in open(path):
        if ':' in line:
            k, v = line.split(':', 1)
            v = v.strip()
            if k == 'dn':
                e = {}
                entries.append((v, e))
                k, v = 'canonicalName', canonical(v)
            e.setdefault(k.lower(), (k, []))[1].append(v)
    return entries

def norm(dn):
    return ','.join(r.strip() for r in dn.lower().split(','))

def has(e, a, val):
    return val.lower() in [x.lower() for x in e.get(a.lower(), ('', []))[1]]

def match(f, e):
    tag, v = f
    if tag == 0xa0: return all(match(x, e) for x in items(v))
    if tag == 0xa1: return any(match(x, e) for x in items(v))
    if tag == 0xa2: return not match(items(v)[0], e)
    if tag == 0x87: return v.decode().lower() in e
    if tag == 0xa3: return has(e, *[x.decode() for _, x in items(v)])
    return False

def result(tag, code):
    return tlv(tag, tlv(10, bytes([code])) + tlv(4, b'') + tlv(4, b''))

def entry(dn, e, want):
    attrs = b''.join(tlv(0x30, tlv(4, k.encode()) + tlv(0x31, b''.join(tlv(4, x.encode()) for x in vals)))
                     for a, (k, vals) in e.items() if not want or '*' in want or a in want)
    return tlv(0x64, tlv(4, dn.encode()) + tlv(0x30, attrs))

def inscope(dn, b, scope):
    return dn == b if scope == 0 else dn.partition(',')[2] == b if scope == 1 else dn == b or dn.endswith(',' + b)

def search(base, scope, deref, size, time, types, filt, attrs):
    base, scope, want = base[1].decode(), scope[1][0], {a.decode().lower() for _, a in items(attrs[1])}
    if base.lower().startswith('<guid='):
        base = next((dn for dn, e in DATA if has(e, 'objectGUID', base[6:-1])), base)
    b = norm(base)
    if not b and scope == 0:
        found = [('', ROOT)]
    elif any('=' not in r for r in b.split(',')):
        return [result(0x65, 34)]
    elif b not in [norm(dn) for dn, e in DATA]:
        return [result(0x65, 32)]
    else:
        found = [(dn, e) for dn, e in DATA if inscope(norm(dn), b, scope)]
    return [entry(dn, e, want) for dn, e in found if match(filt, e)] + [result(0x65, 0)]

class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            head = self.rfile.read(2)
            if len(head) < 2: return
            n = head[1]
            if n & 0x80: n = int.from_bytes(self.rfile.read(n & 0x7f), 'big')
            (_, mid), (op, body) = items(self.rfile.read(n))[:2]
            if op == 0x42: return
            replies = [result(0x61, 0)] if op == 0x60 else search(*items(body)) if op == 0x63 else []
            self.wfile.write(b''.join(tlv(0x30, tlv(2, mid) + r) for r in replies))

DATA = load(sys.argv[2])
ROOT = {'objectclass': ('objectClass', ['top']), 'namingcontexts': ('namingContexts', [DATA[0][0]]),
        'defaultnamingcontext': ('defaultNamingContext', [DATA[0][0]])}
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('localhost', int(sys.argv[1])), Handler).serve_forever()
