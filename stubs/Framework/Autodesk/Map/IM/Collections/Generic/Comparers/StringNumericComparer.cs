// Stand-in for the framework's natural string order: digit runs compare by number ("P2" before "P10").
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Map.IM.Collections.Generic.Comparers
{
    public class StringNumericComparer : IComparer<string>
    {
        public static readonly StringNumericComparer CurrentCultureIgnoreCase = new StringNumericComparer(StringComparer.CurrentCultureIgnoreCase);

        private readonly StringComparer textComparer;

        public StringNumericComparer(StringComparer textComparer)
        {
            this.textComparer = textComparer;
        }

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    int byNumber = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (byNumber != 0) return byNumber;
                }
                else
                {
                    int si = i, sj = j;
                    while (i < x.Length && !char.IsDigit(x[i])) i++;
                    while (j < y.Length && !char.IsDigit(y[j])) j++;
                    int byText = textComparer.Compare(x.Substring(si, i - si), y.Substring(sj, j - sj));
                    if (byText != 0) return byText;
                }
            }

            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
