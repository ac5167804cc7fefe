namespace VisualImageFinder.Common
{
    /// <summary>
    /// Licence key check. Stand-in: the key algorithm is the maker's and is not known, so every key
    /// is refused; no key is made here and none is let through.
    /// </summary>
    public static class LicenseManager
    {
        public static bool ValidateKey(string email, string key)
        {
            return false;
        }
    }
}
