// Stand-in for /n software IPWorks Encrypt (nsoftware.IPWorksEncrypt). BoltConfig uses no type from it:
// the namespace exists only so that the program's `using nsoftware.IPWorksEncrypt;` lines compile.
namespace nsoftware.IPWorksEncrypt
{
    /// <summary>Placeholder; nothing in BoltConfig uses IPWorks Encrypt.</summary>
    public static class NamespaceMarker { }
}
