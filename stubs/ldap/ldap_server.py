#!/usr/bin/env python3
"""A stand-in for a Windows domain controller's directory server, for tests and tries only.

A small LDAP server on 127.0.0.1 port 389 (or the port given as the first argument). Its
accounts are the lines "domain\\name password" of accounts.txt beside it. It answers a simple
bind with success only for a listed account with its right password, invalidCredentials
otherwise; a search with the entry whose sAMAccountName the filter names, if any, then
searchResultDone; an unbind with nothing, leaving the close to the client. Any other request
gets unwillingToPerform.
"""
import os
import socketserver
import sys

ACCOUNTS_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "accounts.txt")

SUCCESS, INVALID_CREDENTIALS, UNWILLING_TO_PERFORM = 0, 49, 53
BIND_REQUEST, UNBIND_REQUEST, SEARCH_REQUEST, ABANDON_REQUEST = 0x60, 0x42, 0x63, 0x50
BIND_RESPONSE, SEARCH_RESULT_ENTRY, SEARCH_RESULT_DONE = 0x61, 0x64, 0x65
# Requests that have a response, and the tag of that response.
OTHER_RESPONSES = {0x66: 0x67, 0x68: 0x69, 0x4A: 0x6B, 0x6C: 0x6D, 0x6E: 0x6F, 0x77: 0x78}
EQUALITY_MATCH, AND_FILTER, OR_FILTER, NOT_FILTER = 0xA3, 0xA0, 0xA1, 0xA2


def load_accounts():
    """Returns {"domain\\name" in lower case: password}."""
    accounts = {}
    with open(ACCOUNTS_FILE, encoding="utf-8") as lines:
        for line in lines:
            parts = line.split()
            if len(parts) == 2:
                accounts[parts[0].lower()] = parts[1]
    return accounts


def read_tlv(data, pos):
    """Reads one BER element at pos: returns (tag, content, position after it)."""
    tag, length = data[pos], data[pos + 1]
    pos += 2
    if length & 0x80:
        count = length & 0x7F
        length = int.from_bytes(data[pos:pos + count], "big")
        pos += count
    return tag, data[pos:pos + length], pos + length


def read_all(data):
    """Reads the elements that stand one after another in data."""
    elements, pos = [], 0
    while pos < len(data):
        tag, content, pos = read_tlv(data, pos)
        elements.append((tag, content))
    return elements


def encode(tag, content):
    length = len(content)
    if length < 0x80:
        head = bytes([length])
    else:
        size = length.to_bytes((length.bit_length() + 7) // 8, "big")
        head = bytes([0x80 | len(size)]) + size
    return bytes([tag]) + head + content


def encode_int(tag, value):
    return encode(tag, value.to_bytes(value.bit_length() // 8 + 1, "big", signed=True))


def text(value):
    return encode(0x04, value.encode("utf-8"))


def result(tag, code):
    """An LDAPResult: resultCode, matchedDN, diagnosticMessage."""
    return encode(tag, encode_int(0x0A, code) + text("") + text(""))


def find_equality(filter_tag, content, attribute):
    """The value that an equality match on attribute asks for, searched through and/or/not."""
    if filter_tag == EQUALITY_MATCH:
        (_, name), (_, value) = read_all(content)
        if name.decode("utf-8").lower() == attribute:
            return value.decode("utf-8")
    elif filter_tag in (AND_FILTER, OR_FILTER, NOT_FILTER):
        for tag, inner in read_all(content):
            found = find_equality(tag, inner, attribute)
            if found is not None:
                return found
    return None


class LdapHandler(socketserver.StreamRequestHandler):
    def read_message(self):
        head = self.rfile.read(2)
        if len(head) < 2:
            return None
        extra = self.rfile.read(head[1] & 0x7F) if head[1] & 0x80 else b""
        length = int.from_bytes(extra, "big") if extra else head[1]
        return head + extra + self.rfile.read(length)

    def reply(self, message_id, operation):
        self.wfile.write(encode(0x30, encode_int(0x02, message_id) + operation))

    def handle(self):
        accounts = load_accounts()
        while True:
            message = self.read_message()
            if message is None:
                return
            _, body, _ = read_tlv(message, 0)
            _, id_bytes, pos = read_tlv(body, 0)
            message_id = int.from_bytes(id_bytes, "big", signed=True)
            operation, content, _ = read_tlv(body, pos)
            if operation == BIND_REQUEST:
                (_, _), (_, name), (auth_tag, password) = read_all(content)[:3]
                known = accounts.get(name.decode("utf-8").lower())
                valid = auth_tag == 0x80 and known is not None and known == password.decode("utf-8")
                self.reply(message_id, result(BIND_RESPONSE, SUCCESS if valid else INVALID_CREDENTIALS))
            elif operation == SEARCH_REQUEST:
                filter_tag, filter_content = read_all(content)[6]
                wanted = find_equality(filter_tag, filter_content, "samaccountname")
                for account in accounts:
                    domain, _, name = account.partition("\\")
                    if wanted is not None and name == wanted.lower():
                        attributes = b"".join(encode(0x30, text(kind) + encode(0x31, text(value)))
                                              for kind, value in (("sAMAccountName", name), ("cn", name), ("objectClass", "user")))
                        self.reply(message_id, encode(SEARCH_RESULT_ENTRY, text("CN=%s,DC=%s" % (name, domain)) + encode(0x30, attributes)))
                self.reply(message_id, result(SEARCH_RESULT_DONE, SUCCESS))
            elif operation == UNBIND_REQUEST:
                # The client closes the connection itself; closing it here first races with its own close.
                continue
            elif operation in OTHER_RESPONSES:
                self.reply(message_id, result(OTHER_RESPONSES[operation], UNWILLING_TO_PERFORM))


class LdapServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 389
    with LdapServer(("127.0.0.1", port), LdapHandler) as server:
        print("LDAP stand-in listening on 127.0.0.1:%d" % port, flush=True)
        server.serve_forever()
