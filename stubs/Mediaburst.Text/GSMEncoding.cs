// Stands in for Mediaburst.Text.GSMEncoding: GSM 03.38 default alphabet, one byte per character, the
// extension table behind the escape byte 0x1B; characters outside both become '?'.
using System.Collections.Generic;
using System.Text;

namespace Mediaburst.Text
{
    public class GSMEncoding : Encoding
    {
        private const byte Escape = 0x1B;
        private const byte Unknown = 0x3F;

        private const string Basic =
            "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\u001bÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?" +
            "¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";

        private static readonly Dictionary<char, byte> Extension = new Dictionary<char, byte>
        {
            { '\f', 0x0A }, { '^', 0x14 }, { '{', 0x28 }, { '}', 0x29 }, { '\\', 0x2F },
            { '[', 0x3C }, { '~', 0x3D }, { ']', 0x3E }, { '|', 0x40 }, { '€', 0x65 }
        };

        private static readonly Dictionary<char, byte> ToGsm = new Dictionary<char, byte>();
        private static readonly Dictionary<byte, char> FromExtension = new Dictionary<byte, char>();

        static GSMEncoding()
        {
            for (int i = 0; i < Basic.Length; i++)
            {
                if (i != Escape)
                {
                    ToGsm[Basic[i]] = (byte)i;
                }
            }
            foreach (KeyValuePair<char, byte> pair in Extension)
            {
                FromExtension[pair.Value] = pair.Key;
            }
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            int bytes = 0;
            for (int i = index; i < index + count; i++)
            {
                bytes += !ToGsm.ContainsKey(chars[i]) && Extension.ContainsKey(chars[i]) ? 2 : 1;
            }
            return bytes;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            int start = byteIndex;
            for (int i = charIndex; i < charIndex + charCount; i++)
            {
                if (ToGsm.TryGetValue(chars[i], out byte code))
                {
                    bytes[byteIndex++] = code;
                }
                else if (Extension.TryGetValue(chars[i], out code))
                {
                    bytes[byteIndex++] = Escape;
                    bytes[byteIndex++] = code;
                }
                else
                {
                    bytes[byteIndex++] = Unknown;
                }
            }
            return byteIndex - start;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            int chars = 0;
            for (int i = index; i < index + count; i++, chars++)
            {
                if (bytes[i] == Escape && i + 1 < index + count)
                {
                    i++;
                }
            }
            return chars;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            int start = charIndex;
            for (int i = byteIndex; i < byteIndex + byteCount; i++)
            {
                if (bytes[i] == Escape && i + 1 < byteIndex + byteCount)
                {
                    i++;
                    chars[charIndex++] = FromExtension.TryGetValue(bytes[i], out char c) ? c : '?';
                }
                else
                {
                    chars[charIndex++] = bytes[i] < Basic.Length ? Basic[bytes[i]] : '?';
                }
            }
            return charIndex - start;
        }

        public override int GetMaxByteCount(int charCount) => charCount * 2;

        public override int GetMaxCharCount(int byteCount) => byteCount;
    }
}
