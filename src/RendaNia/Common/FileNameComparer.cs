/*
 * Orders strings by the integer after their first four characters. Equal strings, including two
 * nulls, compare as 0, and a null or empty string sorts first.
 */
using System;
using System.Collections.Generic;

namespace RendaNia.Common
{
    public class FileNameComparer : IComparer<string>
    {
        int IComparer<String>.Compare(string x, string y)
        {
            if (x == y)
                return 0;
            if (string.IsNullOrEmpty(x))
                return -1;
            if (string.IsNullOrEmpty(y))
                return 1;
            int intx, inty;
            // A suffix that fails to parse counts as 0, so "file10" after "file9" compares 10 with
            // 9.
            int.TryParse(x.Substring(4), out intx);
            int.TryParse(y.Substring(4), out inty);
            return intx.CompareTo(inty);
        }
    }
}
