/*
 * String transforms keyed by a second string, one for each direction.
 */
namespace LicenseVerificationLibrary.Obfuscator
{
    public interface IObfuscator
    {
        string Obfuscate(string original, string key);

        string Unobfuscate(string obfuscated, string key);
    }
}
