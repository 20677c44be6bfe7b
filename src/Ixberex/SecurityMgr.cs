// Stand-in for the device-integrity check (the app signature check): this host has no app
// signature, so it logs and blocks nothing.

namespace Ixberex
{
    /// <summary>
    /// Checks at start that the app runs unmodified.
    /// </summary>
    public class SecurityMgr : TSingleton<SecurityMgr>
    {
        public void DoSecurityChecker()
        {
            Log.i("SecurityMgr: no app signature on this host, nothing checked");
        }
    }
}
