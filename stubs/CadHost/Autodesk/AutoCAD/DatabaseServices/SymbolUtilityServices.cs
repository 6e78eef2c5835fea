// Stand-in for the CAD host's symbol name services: the rules a block or layer name must follow.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class SymbolUtilityServices
    {
        private const string ForbiddenCharacters = "<>/\\\":;?*=,`";

        /// <summary>
        /// Throws when the name is empty, longer than 255 characters, starts or ends with a blank, or
        /// holds a character that names may not hold ('|' only when not allowed).
        /// </summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 255 || name.Trim() != name)
                throw new ArgumentException("Invalid symbol name length or blanks: \"" + name + "\"", nameof(name));
            foreach (char c in name)
            {
                if (ForbiddenCharacters.IndexOf(c) >= 0 || char.IsControl(c) || (c == '|' && !allowVerticalBar))
                    throw new ArgumentException("Invalid character '" + c + "' in symbol name \"" + name + "\"", nameof(name));
            }
        }
    }
}
