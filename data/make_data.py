"""Makes the sample data files beside PIC.exe: PIC.db3 from PIC.sql, the bitting tables
(PIC.bit, in Bitting.cs's layout) and blank placeholder pictures (PIC.kb and PIC.ap, in
ICKeyPic's layout). Usage: python3 make_data.py OUTPUT_FOLDER"""
import os
import sqlite3
import struct
import sys

HERE = os.path.dirname(os.path.abspath(__file__))

# Table number: (pack algorithm 0 2-bit / 1 4-bit / 2 byte, scale character, hyphen positions,
# bittings in code order). Each cut is stored as its character less the scale character.
TABLES = {
    1: (1, '0', [], ['32461', '15135', '15211', '44121', '54151', '26651', '55412', '15234', '25153', '56215',
                     '56231', '56151', '52465', '43454', '33226', '21535', '43643', '51154', '23244', '16155',
                     '33635', '45411', '34661', '16636']),
    2: (2, '0', [], ['3342', '1232', '1313']),
    3: (0, '1', [0], ['3232', '3222', '4224', '3113']),
    4: (1, '0', [], ['432653', '463312', '124232']),
    5: (2, 'A', [], ['MDDKMS', 'QSKSKM', 'SBMBMS']),
    6: (1, '0', [], ['56436', '46314', '32514', '12326', '24441', '24453', '24536', '43642', '21222', '62145',
                     '23312', '45355', '32655', '66614', '65444', '41464', '12124', '21351', '11525', '13511',
                     '25426', '33534', '11444', '43121']),
}

# Picture number: (width, height).
KEY_PICTURES = {1: (100, 40), 2: (40, 40), 3: (100, 40)}
ASP_PICTURES = {1: (200, 120), 2: (160, 100)}


def pack(bitting, algorithm, scale):
    values = [ord(c) - ord(scale) for c in bitting]
    per_byte = {0: 4, 1: 2, 2: 1}[algorithm]
    values += [0] * (-len(values) % per_byte)
    out = bytearray()
    for i in range(0, len(values), per_byte):
        b = 0
        for v in values[i:i + per_byte]:
            b = (b << (8 // per_byte)) | v
        out.append(b)
    return bytes(out)


def table(algorithm, scale, hyphens, bittings):
    entries = [pack(b, algorithm, scale) for b in bittings]
    positions = (hyphens + [255] * 4)[:4]
    header = struct.pack('<BBcB4BBi??', 15, len(bittings[0]) + len(hyphens), scale.encode(), algorithm,
                         *positions, len(entries[0]), len(entries), False, False)
    return struct.pack('<i', 0) + header + b''.join(entries)


def indexed(blocks):
    """An Int32 count, (number, offset) pairs, then the blocks; offsets count from the index's end."""
    index, body = b'', b''
    for number, block in blocks.items():
        index += struct.pack('<ii', number, len(body))
        body += block
    return struct.pack('<i', len(blocks)) + index + body


def blank_bmp(width, height):
    row = b'\xff' * (width * 3) + b'\0' * (-width * 3 % 4)
    pixels = row * height
    return (b'BM' + struct.pack('<IHHI', 54 + len(pixels), 0, 0, 54)
            + struct.pack('<IiiHHIIiiII', 40, width, height, 1, 24, 0, len(pixels), 2835, 2835, 0, 0) + pixels)


def pictures(sizes):
    return indexed({n: (lambda bmp: struct.pack('<i', len(bmp)) + bmp)(blank_bmp(w, h)) for n, (w, h) in sizes.items()})


def main(out):
    os.makedirs(out, exist_ok=True)
    db = os.path.join(out, 'PIC.db3')
    if os.path.exists(db):
        os.remove(db)
    with sqlite3.connect(db) as conn, open(os.path.join(HERE, 'PIC.sql')) as sql:
        conn.executescript(sql.read())
    for name, data in (('PIC.bit', indexed({n: table(*t) for n, t in TABLES.items()})),
                       ('PIC.kb', pictures(KEY_PICTURES)), ('PIC.ap', pictures(ASP_PICTURES))):
        with open(os.path.join(out, name), 'wb') as f:
            f.write(data)


if __name__ == '__main__':
    main(sys.argv[1])
