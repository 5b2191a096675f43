"""SMTP server for the mail tests (Debian's python3-aiosmtpd): listens on 127.0.0.1, allows AUTH without TLS,
and stores each message it receives as JSON in the folder given as its argument. Prints its port, then serves
until its standard input closes."""
import base64
import email
import json
import os
import socket
import sys
import uuid
from email import policy

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

folder = sys.argv[1]


class Store:
    async def handle_DATA(self, server, session, envelope):
        message = email.message_from_bytes(envelope.content, policy=policy.default)
        body = message.get_body(preferencelist=("plain", "html"))
        record = {
            "mail_from": envelope.mail_from,
            "rcpt_tos": envelope.rcpt_tos,
            "subject": message["subject"],
            "from": message["from"],
            "to": message["to"],
            "cc": message["cc"],
            "body": body.get_content().strip() if body else "",
            "attachments": [{"name": part.get_filename(),
                             "data": base64.b64encode(part.get_payload(decode=True)).decode()}
                            for part in message.iter_attachments()],
        }
        path = os.path.join(folder, uuid.uuid4().hex)
        with open(path + ".tmp", "w") as out:
            json.dump(record, out)
        os.rename(path + ".tmp", path + ".json")
        return "250 OK"


def authenticate(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True)


probe = socket.socket()
probe.bind(("127.0.0.1", 0))
port = probe.getsockname()[1]
probe.close()
controller = Controller(Store(), hostname="127.0.0.1", port=port, auth_require_tls=False, authenticator=authenticate)
controller.start()
print(port, flush=True)
sys.stdin.read()
controller.stop()
