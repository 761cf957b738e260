/*
 * Holds a three-part file version that can be copied, compared with >= and <=, and written as
 * Major.Minor.Private.
 */
using System;
using System.Diagnostics;

namespace SelbeBex.Statics
{
    /// <summary>
    /// Versione Major.Minor.Private di un file (serializzabile in XML).
    /// </summary>
    [Serializable]
    public class FileVersion : ICloneable
    {
        public int MajorPart { get; set; }
        public int MinorPart { get; set; }
        public int PrivatePart { get; set; }

        public void LoadFromFileVersionInfo(FileVersionInfo pInfo)
        {
            MajorPart = pInfo.FileMajorPart;
            MinorPart = pInfo.FileMinorPart;
            PrivatePart = pInfo.FilePrivatePart;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Orders by major, then minor, then private. For example, 2.1.5 against 2.3.0 is decided
        /// by minor, so 2.1.5 &lt;= 2.3.0 is true. Null sorts below any instance, and two nulls are
        /// equal.
        /// </summary>
        private static int Compare(FileVersion a, FileVersion b)
        {
            if (ReferenceEquals(a, null)) { return ReferenceEquals(b, null) ? 0 : -1; }
            if (ReferenceEquals(b, null)) { return 1; }
            if (a.MajorPart != b.MajorPart) { return a.MajorPart.CompareTo(b.MajorPart); }
            if (a.MinorPart != b.MinorPart) { return a.MinorPart.CompareTo(b.MinorPart); }
            return a.PrivatePart.CompareTo(b.PrivatePart);
        }
        public static bool operator >=(FileVersion a, FileVersion b) { return Compare(a, b) >= 0; }
        public static bool operator <=(FileVersion a, FileVersion b) { return Compare(a, b) <= 0; }

        public override string ToString()
        {
            return MajorPart + "." + MinorPart + "." + PrivatePart;
        }
    }
}
