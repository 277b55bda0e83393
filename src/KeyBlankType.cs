/*
 * Maps stored key type numbers to KeyType and groups those types for searches. Descriptions and
 * GroupKeyTypes are both indexed by KeyBlankGroupType, so all three must keep the same order.
 * Entry 0, None, shows the "(All)" caption and has no key types.
 */
using System.Text;

namespace PIC
{
    /// <summary>
    /// Key types as stored in ICCrd2.KeyType, and the groups of them that a search can ask for.
    /// </summary>
    internal sealed class KeyBlankType
    {
        private KeyBlankType() { }

        public enum KeyType
        {
            Unknown = 0, SingleSided, DoubleSided, Track, Dimple, Tubular, BitSingleSided, BitDoubleSided,
            BitFront, BitSingleSidedPipe, BitDoubleSidedPipe, BitDoubleSidedSquareStem, QuadSided
        }

        public enum KeyBlankGroupType { None = 0, Cylinder, TrackAndDimple, Tubular, Bit, QuadSided }

        public static readonly string[] Descriptions = { ICConst.ComboAllChoice, "Cylinder", "Track / Dimple", "Tubular", "Bit / Lever", "Quad Sided" };

        /// <summary>
        /// Entry 0 is empty, so None yields "" from GetStorageTypesForSQL.
        /// </summary>
        private static readonly KeyType[][] GroupKeyTypes = {
            new KeyType[0],
            new KeyType[] { KeyType.SingleSided, KeyType.DoubleSided },
            new KeyType[] { KeyType.Track, KeyType.Dimple },
            new KeyType[] { KeyType.Tubular },
            new KeyType[] { KeyType.BitSingleSided, KeyType.BitDoubleSided, KeyType.BitFront, KeyType.BitSingleSidedPipe,
                KeyType.BitDoubleSidedPipe, KeyType.BitDoubleSidedSquareStem },
            new KeyType[] { KeyType.QuadSided } };

        public static KeyType KeyTypeFromValue(int AValue)
        {
            // A plain cast, so a number outside the enum passes through unchanged.
            return (KeyType)AValue;
        }

        /// <summary>
        /// The group's KeyType values as "a, b, c", for an SQL "in (...)".
        /// </summary>
        public static string GetStorageTypesForSQL(KeyBlankGroupType AGroup)
        {
            StringBuilder s = new StringBuilder();
            // Cylinder gives "1, 2" and TrackAndDimple gives "3, 4", the enum's underlying values.
            foreach (KeyType t in GroupKeyTypes[(int)AGroup])
            {
                if (s.Length > 0)
                    s.Append(", ");
                s.Append((int)t);
            }
            return s.ToString();
        }
    }
}
